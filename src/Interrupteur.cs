/*
 * Calls the TurnOn delegate, if assigned, whenever any collider enters its 2D trigger.
 */
using UnityEngine;

public class Interrupteur : MonoBehaviour
{

	public OnTriggerEnterDelegate TurnOn;

	public delegate void OnTriggerEnterDelegate();

	void Start()
	{
	}

	void Update()
	{
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (TurnOn != null)
		{
			TurnOn();
		}
	}
}
