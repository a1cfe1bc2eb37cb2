/*
 * Whether object metadata is copied (COPY, the default) or replaced (REPLACE).
 */
namespace Amazon.S3.Model
{
	public enum S3MetadataDirective
	{
		COPY,
		REPLACE
	}
}
