/*
 * Serializable lives record that defaults to 5 lives and a timestamp string.
 */
using System;
using UnityEngine;

[Serializable]
public class LifeData
{
	public int count = 5;
	/// <summary>
	/// Holds the local time at construction as a sortable year-month-day hour-minute-second string.
	/// </summary>
	public string timeToComplete = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
}
