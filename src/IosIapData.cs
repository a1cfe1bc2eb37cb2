/*
 * Reads an in-app purchase entry from a property table; the "sale" and "new" keys fill is_sale and
 * is_new. visible compares a fixed client version of 1 against the range, so with the defaults 0
 * and int.MaxValue an entry shows, while a min_version of 2 hides it.
 */
using UnityEngine;
using Obderex;

public class IosIapData : HashtableObject
{
	public readonly int amount;
	public readonly string cost;
	public readonly string iap_string;
	public readonly bool is_new;
	public readonly bool is_sale;
	public readonly int min_version;
	public readonly int max_version;
	
	public IosIapData(object properties) : base(properties)
	{
		iap_string		= GetString("iap_string", null);
		cost			= GetString("cost", null);
		amount			= GetInt("amount", 0);
		is_sale			= GetBool("sale", false);
		is_new			= GetBool("new", false);
		min_version		= GetInt("min_version", 0);
		max_version		= GetInt("max_version", int.MaxValue);
	}
	
	public bool visible
	{
		get
		{
			int clientVersion = 1;
			return (clientVersion >= min_version && clientVersion <= max_version);
		}
	}
}
