/*
 * Wraps the static Messenger event bus for game objects. Notify broadcasts an event with zero to
 * three typed arguments, ListenTo subscribes a handler and Ignore unsubscribes it. Each argument
 * count goes through its own generic Messenger type, so a listener and a broadcaster should use
 * the same argument types.
 */
using UnityEngine;
using System;

namespace Core {
	public class BaseGameEntity : MonoBehaviour
	{
		/// <summary>
		/// Every Notify overload passes MessengerMode.DONT_REQUIRE_LISTENER, while ListenTo and
		/// Ignore pass no mode.
		/// </summary>
		public void Notify (string eventName)
		{
			Messenger.Broadcast (eventName, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		
		public void Notify<T1> (string eventName, T1 arg1)
		{
			Messenger<T1>.Broadcast (eventName, arg1, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		
		public void Notify<T1, T2> (string eventName, T1 arg1, T2 arg2)
		{
			Messenger<T1, T2>.Broadcast (eventName, arg1, arg2, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		
		public void Notify<T1, T2, T3> (string eventName, T1 arg1, T2 arg2, T3 arg3)
		{
			Messenger<T1, T2, T3>.Broadcast (eventName, arg1, arg2, arg3, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		/// <summary>
		/// ListenTo and Ignore are protected, so only subclasses subscribe themselves; Notify is
		/// public and lets any caller raise events.
		/// </summary>
		protected void ListenTo (string eventName, Action handler)
		{
			Messenger.AddListener (eventName, handler);
		}
		
		protected void ListenTo<T1> (string eventName, Action<T1> handler)
		{
			Messenger<T1>.AddListener (eventName, handler);
		}
		
		protected void ListenTo<T1, T2> (string eventName, Action<T1, T2> handler)
		{
			Messenger<T1, T2>.AddListener (eventName, handler);
		}
		
		protected void ListenTo<T1, T2, T3> (string eventName, Action<T1, T2, T3> handler)
		{
			Messenger<T1, T2, T3>.AddListener (eventName, handler);
		}
		
		/// <summary>
		/// Pass the same handler and type arguments given to ListenTo, so the removal reaches the
		/// same Messenger type.
		/// </summary>
		protected void Ignore (string eventName, Action handler)
		{
			Messenger.RemoveListener (eventName, handler);
		}
		
		protected void Ignore<T1> (string eventName, Action<T1> handler)
		{
			Messenger<T1>.RemoveListener (eventName, handler);
		}
		
		protected void Ignore<T1, T2> (string eventName, Action<T1, T2> handler)
		{
			Messenger<T1, T2>.RemoveListener (eventName, handler);
		}
		
		protected void Ignore<T1, T2, T3> (string eventName, Action<T1, T2, T3> handler)
		{
			Messenger<T1, T2, T3>.RemoveListener (eventName, handler);
		}
	}
}
