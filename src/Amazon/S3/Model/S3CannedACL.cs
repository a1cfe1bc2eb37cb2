/*
 * Canned access-control choices; NoACL is member zero and so the default value.
 */
namespace Amazon.S3.Model
{
	public enum S3CannedACL
	{
		NoACL,
		Private,
		PublicRead,
		PublicReadWrite,
		AuthenticatedRead,
		BucketOwnerRead,
		BucketOwnerFullControl,
		LogDeliveryWrite
	}
}
