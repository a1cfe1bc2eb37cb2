/*
 * Sends type, identifier and active by field name; active, a bool, is never null, so it always
 * goes.
 */
namespace Malt {
	public class ReceiverCreateRequest : RequestObject {
		public string type;
		public string identifier;
		public bool active;

		public ReceiverCreateRequest( string type, string identifier, bool active ) {
			this.type = type;
			this.identifier = identifier;
			this.active = active;
		}
	}
}
