/// <summary>
/// Store item categories: basic, characters, hats, premium, cogs and gems.
/// </summary>
public enum Category
{
	Basic,
	Characters,
	Hats,
	Premium,
	Cogs,
	Gems
}
