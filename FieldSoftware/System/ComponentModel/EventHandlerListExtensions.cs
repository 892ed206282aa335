/*
 * Invokes a delegate stored in an EventHandlerList under a key, either directly or on a
 * thread-pool thread, and does nothing when no handler is stored.
 */
using System;
using System.Threading;

namespace System.ComponentModel
{
	public static class EventHandlerListExtensions
	{
		public static void CallEvent (this EventHandlerList events, object eventKey, object sender, EventArgs args)
		{
			// A stored delegate of another type throws InvalidCastException here.
			EventHandler eh = (EventHandler)events [eventKey];

			if (eh != null) {
				eh.Invoke (sender, args);
			}
		}

		public static void CallEvent<T> (this EventHandlerList events, object eventKey, object sender, T args) where T : EventArgs
		{
			EventHandler<T> eh = (EventHandler<T>)events [eventKey];

			if (eh != null) {
				eh.Invoke (sender, args);
			}
		}

		public static void CallThreadedEvent (this EventHandlerList events, object eventKey, object sender, EventArgs args)
		{
			// Returns at once. The lookup happens only when the pool runs the item, so handlers
			// changed in between apply, and a handler exception goes unhandled on that thread.
			ThreadPool.QueueUserWorkItem ((state) => {events.CallEvent (eventKey, sender, args);});
		}

		public static void CallThreadedEvent<T> (this EventHandlerList events, object eventKey, object sender, T args) where T : EventArgs
		{
			ThreadPool.QueueUserWorkItem ((state) => {events.CallEvent<T> (eventKey, sender, args);});
		}
	}
}
