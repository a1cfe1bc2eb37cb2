/*
 * Permission levels; INVALID is member zero, so an unset value reads as invalid.
 */
namespace Amazon.S3.Model
{
	public enum S3Permission
	{
		INVALID,
		READ,
		WRITE,
		READ_ACP,
		WRITE_ACP,
		FULL_CONTROL
	}
}
