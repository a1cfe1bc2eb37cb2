/*
 * Typed conversion signature taking a TJson input and returning a TValue.
 */
namespace ThirdParty.Json.LitJson
{
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
