/// <summary>
/// Kinds of currency: real money, gems and cogs.
/// </summary>
public enum Currency
{
	RealMoney,
	Gems,
	Cogs
}
