/*
 * Delegate shape for handlers taking a sender object and ExceptionEventArgs.
 */
namespace Amazon.Runtime
{
	public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs args);
}
