/*
 * Sends data as its only parameter, or none when it is null.
 */
namespace Malt {
	public class SeatUpdateRequest : RequestObject {
		public string data;
	}
}
