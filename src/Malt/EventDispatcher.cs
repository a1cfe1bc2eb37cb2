using System;
using System.Collections.Generic;

namespace Malt
{
	/// <summary>
	///  Event dispatching class to handle receiving callback events from native OS's
	/// </summary>
	/// @ingroup DotNet
	public class EventDispatcher<T>
	{
		private Dictionary<string, Action<T>> Listeners = new Dictionary<string, Action<T>>();
		
		/// <summary>
		///  Constructor
		/// </summary>
		public EventDispatcher()
		{
		}
		/// <summary>
		///  Method for adding listeners
		/// </summary>
		/// <param name="type">Type of event the listener will receive</param>
		/// <param name="listener">Action to handle the event</param>
		public void AddListener(string type, Action<T> listener)
		{
			// Adding the same listener twice makes it run twice per dispatch.
			if(!Listeners.ContainsKey(type))
			{
				// Seeds a null entry so that += can combine onto it. Combining a delegate with
				// null yields the listener itself.
				Listeners[type] = null;
			}
			Listeners[type] += listener;
		}
		/// <summary>
		///  Method for removing all listeners of an event type
		/// </summary>
		/// <param name="type">Type of event the listeners will receive</param>
		public void RemoveAllListeners(string type)
		{
			if(Listeners.ContainsKey(type))
			{
				Listeners.Remove(type);
			}
		}
		/// <summary>
		///  Method for removing specific listener of an event type
		/// </summary>
		/// <param name="type">Type of event the listener will receive</param>
		/// <param name="listener">Action of the event that will be removed</param>
		public void RemoveListener(string type, Action<T> listener)
		{
			if(Listeners.ContainsKey(type))
			{
				// Removing the last listener deletes the key, so no null entry is dispatched.
				Listeners[type] -= listener;
				if(Listeners[type] == null)
				{
					Listeners.Remove(type);
				}
			}
		}
		/// <summary>
		///  Method to dispatch the event to all listeners
		/// </summary>
		/// <param name="type">Event type being dispatched</param>
		/// <param name="data">The data of the event</param>
		public void DispatchEvent(string type, T data)
		{
			if (Listeners.ContainsKey(type))
			{
				// All listeners of the type run in the order they were added. An exception in one
				// of them stops the rest.
				Listeners[type](data);
			}
		}
	}
}
