/*
 * Chooses HTTPS or HTTP; HTTPS is member zero, so it is the default.
 */
namespace Amazon.S3.Model
{
	public enum Protocol
	{
		HTTPS,
		HTTP
	}
}
