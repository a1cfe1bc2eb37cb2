/*
 * The four HTTP methods offered: GET, HEAD, PUT and DELETE; GET is default.
 */
namespace Amazon.S3.Model
{
	public enum HttpVerb
	{
		GET,
		HEAD,
		PUT,
		DELETE
	}
}
