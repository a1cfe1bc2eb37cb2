/*
 * Reads a store entry's type, cost, quantity and new and sale flags from a property table, using
 * null, zero or false when a key is absent.
 */
using UnityEngine;

public class StoreItemData : Obderex.HashtableObject
{
	public readonly string type;
	public readonly int cost;
	public readonly int quantity;
	public readonly bool is_new;
	public readonly bool is_sale;
	
	public StoreItemData(object properties) : base(properties)
	{
		type			= GetString("type", null);
		cost			= GetInt("cost", 0);
		quantity		= GetInt("quantity", 0);
		is_new			= GetBool("new", false);
		is_sale			= GetBool("sale", false);
	}
}
