/*
 * Sets the player's jump count from nbJumps and shows the alternate jump icon whenever a double
 * jump is available outside water.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiJumps : MonoBehaviour
{
	public int nbJumps = 2;
	private PlayerManager p;
	private bool canDoubleJump;
	public List<ParticleSystem> parts = new List<ParticleSystem>();
	private PlayerInfo info;

	private void Start()
	{
		p = GetComponent<PlayerManager>();
		info = GetComponent<PlayerInfo>();
		// Copied only once, in Start, so later changes to nbJumps are not applied.
		p._defaultParams.jumpNb = nbJumps;
	}

	private void Update()
	{
		canDoubleJump = p._states.canDoubleJump && !p._states.inWater;
		// Comparing first assigns the sprite only when it changes.
		if (canDoubleJump && GuiManager.instance.iconJump.sprite != info.alternateJumpIcon)
		{
			GuiManager.instance.iconJump.sprite = info.alternateJumpIcon;
		}
		else if (!canDoubleJump && GuiManager.instance.iconJump.sprite != GuiManager.instance.defaultJumpSprite)
		{
			GuiManager.instance.iconJump.sprite = GuiManager.instance.defaultJumpSprite;
		}
	}
}
