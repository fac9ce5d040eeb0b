/// <summary>
/// Three grapple shooting modes, named by their values.
/// </summary>
public enum GrappleShootMode
{
    BackAndForth,
    ShootAndHang,
    ShootAndFollow
}
