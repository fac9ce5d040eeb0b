/*
 * Serializable store item with an identifier, category, price and quantity, plus flags for
 * availability, sale and selection.
 */
using System;

[Serializable]
public class StoreVirtualProduct
{
	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	public string identifier = string.Empty;

	public string category = string.Empty;

	public bool available = true;
	public bool activeInStore = true;

	public float price;
	public bool sold;
	public int quantity;

	public bool selectable;
	public bool selected;
}
