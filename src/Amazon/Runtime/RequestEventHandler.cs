/*
 * Delegate shape for handlers taking a sender object and RequestEventArgs.
 */
namespace Amazon.Runtime
{
	public delegate void RequestEventHandler(object sender, RequestEventArgs args);
}
