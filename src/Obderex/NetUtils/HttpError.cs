/*
 * Holds the type, message and numeric code of an HTTP failure and formats them as one line, code
 * first.
 */
namespace Obderex.NetUtils
{
    public class HttpError
    {
		public string type;
		public string message;
		public int code;

		public HttpError(string type = null, string message = null, int code = 0)
		{
			this.type = type;
			this.message = message;
			this.code = code;
		}

		public override string ToString ()
		{
			return string.Format("HttpError: [{0}] {1} : {2})", code.ToString(), type, message);
		}
	}
}
