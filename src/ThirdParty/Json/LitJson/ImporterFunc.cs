/*
 * Untyped object-to-object conversion signature; ImporterFunc<TJson,TValue> is its typed form.
 */
namespace ThirdParty.Json.LitJson
{
	internal delegate object ImporterFunc(object input);
}
