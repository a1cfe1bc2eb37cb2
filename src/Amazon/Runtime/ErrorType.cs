/*
 * Three error categories: Sender, Receiver and Unknown, with Sender as default.
 */
namespace Amazon.Runtime
{
	public enum ErrorType
	{
		Sender,
		Receiver,
		Unknown
	}
}
