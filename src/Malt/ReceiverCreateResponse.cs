namespace Malt {
	/// <summary>
	/// The receiver as the server stored it.
	/// </summary>
	public class ReceiverCreateResponse : Receiver {
		public ReceiverCreateResponse( object properties ) : base( properties ) {}
	}
}
