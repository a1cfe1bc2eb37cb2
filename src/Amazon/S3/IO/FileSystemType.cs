/*
 * Distinguishes a directory entry from a file entry; Directory is the default.
 */
namespace Amazon.S3.IO
{
	public enum FileSystemType
	{
		Directory,
		File
	}
}
