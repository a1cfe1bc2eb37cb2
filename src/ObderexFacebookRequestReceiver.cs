/// <summary>
/// Implementers receive a request message string through OnFacebookRequestReceived.
/// </summary>
public interface ObderexFacebookRequestReceiver
{
	void OnFacebookRequestReceived (string message);
}
