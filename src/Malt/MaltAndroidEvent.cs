namespace Malt
{
	/// <summary>
	/// Event names the Android plugin sends to MaltNativeAdapter. The values must match the native
	/// side.
	/// </summary>
	public class MaltAndroidEvent
	{
		/// <summary>
		///  Name of notification event that is sent when 
		///  a GCM message is received and this application 
		///  is running in the foreground.
		/// </summary>
		public const string GCM_RECEIVED_MESSAGE = "GcmReceivedMessage";
		/// <summary>
		///  Notification that is sent when this device's 
		///  GCM registration ID has been created and is 
		///  ready to send to Malt.
		/// </summary>
		public const string GOT_GCM_REG_ID = "GotGcmRegId";
	}
}
