/*
 * Produces a PemObject on demand through a single Generate method.
 */
namespace ThirdParty.BouncyCastle.Utilities.IO.Pem
{
	public interface PemObjectGenerator
	{
		PemObject Generate();
	}
}
