/*
 * Untyped signature for writing any object to a JsonWriter; ExporterFunc<T> is typed.
 */
namespace ThirdParty.Json.LitJson
{
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
}
