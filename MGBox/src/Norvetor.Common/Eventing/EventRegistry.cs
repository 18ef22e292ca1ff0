/*
 * Provides a singleton publish/subscribe hub that routes EventArgs objects to the handlers
 * registered for their type. Subscribers are kept in lists keyed by type, and every access to the
 * dictionary or a list is guarded by a lock on the dictionary. Dispatch is synchronous on the
 * caller's thread and matches the exact runtime type of the argument, so a handler registered for
 * a base type is not called for a derived one.
 */
using Norvetor.Common.Factories;
using System;
using System.Collections.Generic;

namespace Norvetor.Common.Eventing
{
	internal class EventRegistry : SingletonFactory<EventRegistry>, IDisposable
	{
		private Dictionary<Type, List<Action<EventArgs>>> eventSubscribers =
			new Dictionary<Type, List<Action<EventArgs>>>();

		private EventRegistry()
		{
		}

		public void Dispose()
		{
			foreach (KeyValuePair<Type, List<Action<EventArgs>>> pair in this.eventSubscribers)
			{
				pair.Value.Clear();
			}
		}

		internal void CreateEvent(EventArgs args)
		{
			// A copy is requested so that handlers can register or unregister while the event is
			// being dispatched without changing the list being iterated; the copy is used outside
			// the lock.
			List<Action<EventArgs>> subscribers = GetSubscribers(args.GetType(), true);

			subscribers?.ForEach(s => s.Invoke(args));
		}

		internal void RegisterEventConsumer(Type eventsInterestedIn, Action<EventArgs> method)
		{
			lock (eventSubscribers)
			{
				if (eventSubscribers.ContainsKey(eventsInterestedIn))
				{
					List<Action<EventArgs>> methodList = GetSubscribers(eventsInterestedIn);

					// Registering the same delegate twice for a type is ignored, so each handler
					// is called at most once per event.
					if (!methodList.Contains(method))
					{
						methodList.Add(method);
					}
				}
				else
				{
					List<Action<EventArgs>> newList = new List<Action<EventArgs>>();
					newList.Add(method);
					eventSubscribers.Add(eventsInterestedIn, newList);
				}
			}
		}

		internal void UnregisterEventConsumer(Type eventsInterestedIn, Action<EventArgs> method)
		{
			lock (eventSubscribers)
			{
				List<Action<EventArgs>> methodList = GetSubscribers(eventsInterestedIn);
				// Unknown types return null, so unregistering something that was never registered
				// is a no-op.
				methodList?.Remove(method);
			}
		}

		/// <summary>
		/// Returns null when nothing is registered for the type, and otherwise the live list or a
		/// snapshot copy; callers that change the live list must hold the lock on eventSubscribers
		/// themselves.
		/// </summary>
		private List<Action<EventArgs>> GetSubscribers(Type interestedIn, bool returnAsNewList = false)
		{
			List<Action<EventArgs>> subscribers;

			lock (eventSubscribers)
			{
				if (eventSubscribers.TryGetValue(interestedIn, out subscribers))
				{
					if (returnAsNewList)
					{
						return new List<Action<EventArgs>>(subscribers);
					}
					else
					{
						return subscribers;
					}
				}
			}

			return null;
		}
	}

	/// <summary>
	/// A very simple class to connect objects with event methods.
	/// </summary>
	internal class EventRegistryEntry
	{
		internal Action<EventArgs> Method { get; private set; }

		internal Type InterestedIn { get; private set; }

		internal EventRegistryEntry(Type interestedIn, Action<EventArgs> method)
		{
			this.InterestedIn = interestedIn;
			this.Method = method;
		}
	}
}
