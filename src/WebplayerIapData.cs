/*
 * Reads a web in-app purchase entry's id string, cost text, amount and sale and new flags from a
 * property table; visible is always true.
 */
using UnityEngine;
using Obderex;

public class WebplayerIapData : HashtableObject
{
	public readonly string iap_string;
	public readonly string cost;
	public readonly int amount;
	public readonly bool is_new;
	public readonly bool is_sale;
	
	public WebplayerIapData(object properties) : base(properties)
	{
		iap_string		= GetString("iap_string", null);
		cost			= GetString("cost", null);
		amount			= GetInt("amount", 0);
		is_sale			= GetBool("sale", false);
		is_new			= GetBool("new", false);
	}
	
	public bool visible
	{
		get
		{
			return true;
		}
	}
}
