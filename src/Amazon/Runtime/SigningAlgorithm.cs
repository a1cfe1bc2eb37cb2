/*
 * Selects HMAC with SHA-1 or HMAC with SHA-256; SHA-1 is the default value.
 */
namespace Amazon.Runtime
{
	public enum SigningAlgorithm
	{
		HmacSHA1,
		HmacSHA256
	}
}
