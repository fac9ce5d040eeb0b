/*
 * Serializable record for one world: its name, loft and line shapes, the neighbouring worlds and
 * its ordered nodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldPath
{
	public string name;
	public MegaLoftLayerBase path;
	public WorldPath previous;
	public WorldPath next;
	
	public MegaShapeLine line;
	public List<Node> nodes;

}
