/// <summary>
/// Joystick types: analog or digital.
/// </summary>
public enum JoyType
{
	analog,
	digital
}
