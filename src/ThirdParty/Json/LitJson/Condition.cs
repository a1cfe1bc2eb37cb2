/*
 * Five internal states: InArray, InObject, NotAProperty, Property and Value; InArray default.
 */
namespace ThirdParty.Json.LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
