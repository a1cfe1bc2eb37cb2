using UnityEngine;
using System.Collections.Generic;

namespace Malt
{
	/// <summary>
	///  Adapter for Native functions that will initiate a callback
	/// </summary>
	/// @ingroup DotNet
	public class MaltNativeAdapter : MonoBehaviour
	{
		/// <summary>
		///  The name of the surrogate GameObject that will be used to facilitate callbacks
		/// </summary>
		public const string SURROGATE_NAME = "MaltNativeAdapter";

		/// <summary>
		///  A delegate that listeners must conform to
		/// </summary>
		public delegate void Listener( string data );
		/// <summary>
		/// Static, so the listeners are shared by every caller. Entries are keyed by the callback
		/// name that native code sends.
		/// </summary>
		private static Dictionary<string, Listener> Listeners = new Dictionary<string, Listener>();
		private static GameObject _Surrogate = null;

		/// <summary>
		///  Method to add a listener
		/// </summary>
		/// <param name="type">String identifying the callback type</param>
		/// <param name="listener">Delegate that is called when the notification is dispatched</param>
		public static void AddListener(string type, Listener listener)
		{
			// The surrogate GameObject must exist for native messages to arrive, so it is created
			// when the first listener is added.
			CreateSurrogate();
			if(!Listeners.ContainsKey(type))
			{
				Listeners[type] = null;
			}
			Listeners[type] += listener;
		}
		/// <summary>
		///  Method to delete all listeners of a certain type
		/// </summary>
		/// <param name="type">String identifiying the callback type</param>
		public static void RemoveAllListeners(string type)
		{
			if( Listeners.ContainsKey(type) )
			{
				Listeners.Remove(type);
			}
		}
		/// <summary>
		///  Method to delete a particular listener
		/// </summary>
		/// <param name="type">String identifying the callback type</param>
		/// <param name="listener">Delegate to be deleted</param>
		public static void RemoveListener(string type, Listener listener)
		{
			if( Listeners.ContainsKey(type) )
			{
				Listeners[type] -= listener;
				if( Listeners[type] == null )
				{
					Listeners.Remove(type);
				}
			}
		}
		/// <summary>
		///  Method to dispatch the callback to the specified Delegate
		/// </summary>
		/// <param name="type">String identifying the callback type</param>
		/// <param name="data">String containing the payload data</param>
		public static void Dispatch(string type, string data)
		{
			if (Listeners.ContainsKey(type))
			{
				Listeners[type](data);
			}
		}
		/// <summary>
		///  Method to create the GameObject used as the surrogate to the callback
		/// </summary>
		private static void CreateSurrogate()
		{
			if( _Surrogate == null )
			{
				// Native code addresses its messages by this object name. It must stay equal to
				// the name passed to the plugin at initialization.
				_Surrogate = new GameObject(SURROGATE_NAME);
				_Surrogate.AddComponent<MaltNativeAdapter>();
				// Kept across scene loads, so callbacks that arrive after a scene change still
				// reach it.
				DontDestroyOnLoad(_Surrogate);
			}
		}
		/// <summary>
		///  Method for initializing the GameObject
		/// </summary>		
		public void Start()
		{
			// Also keeps an adapter across scene loads when it was not created by CreateSurrogate.
			DontDestroyOnLoad(this);
		}
		/// <summary>
		///  Delegate method that is called when a notification has occurred
		/// </summary>
		/// <param name="message">String containing the notification in the format of _TYPE_:_DATA_</param>
		public void Message(string message)
		{
			// Splits on the first colon only, so the data may itself contain colons. For example,
			// "Type:a:b" gives the type "Type" and the data "a:b".
			string[] rMessage = message.Split(new char[]{':'}, 2);
			if ( rMessage.Length == 1) 
			{
				// A message with no colon is dispatched as a type with null data.
				Dispatch(rMessage[0], null); 
			} else if(rMessage.Length == 2) {
				Dispatch(rMessage[0], rMessage[1]);
			} else { 
				Debug.LogWarning("Message returned from native code that does not match expected _TYPE_:_DATA_ format."); 
			}
		}
	}
}
