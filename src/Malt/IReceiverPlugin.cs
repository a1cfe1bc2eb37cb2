/*
 * Reports an identifier through a two-string success callback, or an error string.
 */
using System;

namespace Malt
{
	public interface IReceiverPlugin
	{
		void GetIdentifier(Action<string, string> onSuccess, Action<string> onError);
	}
}
