/// <summary>
/// Ground surface kinds; PlayerManager.Sounds picks landing sounds by them.
/// </summary>
public enum GroundSurface
{
	Default,
	Grass,
	Sand,
	Stone,
	Wood,
	Metal,
	Snow,
	Water
}
