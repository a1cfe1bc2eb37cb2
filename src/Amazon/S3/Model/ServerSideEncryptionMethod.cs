/*
 * Server-side encryption choice; None is member zero and so the default value.
 */
namespace Amazon.S3.Model
{
	public enum ServerSideEncryptionMethod
	{
		None,
		AES256
	}
}
