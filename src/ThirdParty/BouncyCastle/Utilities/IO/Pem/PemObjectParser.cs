/*
 * Turns a PemObject into a parsed result, returned untyped as object.
 */
namespace ThirdParty.BouncyCastle.Utilities.IO.Pem
{
	public interface PemObjectParser
	{
		object ParseObject(PemObject obj);
	}
}
