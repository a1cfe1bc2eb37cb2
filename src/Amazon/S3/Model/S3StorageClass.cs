/*
 * Storage class choice; Standard is member zero and so the default value.
 */
namespace Amazon.S3.Model
{
	public enum S3StorageClass
	{
		Standard,
		ReducedRedundancy
	}
}
