/*
 * Reads the current and minimum integer versions from a property table, defaulting each to 0.
 */
using UnityEngine;
using Obderex;

public class ExternalVersion : HashtableObject
{
	public readonly int current;
	public readonly int minimum;
	
	public ExternalVersion(object properties) : base(properties)
	{
		current = GetInt("current", 0);
		minimum = GetInt("minimum", 0);
	}
}
