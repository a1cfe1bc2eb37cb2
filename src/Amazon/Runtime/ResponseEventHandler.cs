/*
 * Delegate shape for handlers taking a sender object and ResponseEventArgs.
 */
namespace Amazon.Runtime
{
	public delegate void ResponseEventHandler(object sender, ResponseEventArgs args);
}
