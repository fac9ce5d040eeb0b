/*
 * Serializable player settings whose field initializers set defaults: music and effects on, touch
 * controls shown, quality level 2.
 */
using System;

[Serializable]
public class GameOptions
{
	public int lang;
	public bool soundMusic = true;
	public bool soundFX = true;
	public int qualityLevel = 2;
	public bool displayTouchControls = true;
	public bool alreadyPlayed;
	public bool hasRated;
	public bool invertYAxis;
	public JoyType joyType;
}
