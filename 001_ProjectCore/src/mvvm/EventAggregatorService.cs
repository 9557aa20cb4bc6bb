/*
 * Keeps weakly held subscribers per event type and delivers published events to them. Publish
 * prunes dead entries under the lock and calls the sinks outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectCore.mvvm.Contracts;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// Routes each published event to the live sinks subscribed for its type, on the UI thread
    /// for entries subscribed through SubscribeOnDispatcher. Dead subscribers are dropped.
    /// </summary>
    public class EventAggregatorService : IEventAggregator
    {
        /// <summary>
        /// Keyed by the generic argument, not the runtime type. An event published as TEvent = Base
        /// reaches only Base subscribers. This dictionary is also the lock for every operation.
        /// </summary>
        private readonly Dictionary<Type, List<EventEntry>> _entries = new Dictionary<Type, List<EventEntry>>();

        public void Publish<TEvent>(TEvent sampleEvent)
        {
            List<EventEntry> list;
            lock (_entries)
            {
                if (!_entries.TryGetValue(typeof(TEvent), out list))
                    return;
                list.RemoveAll(entry => !entry.Subscriber.IsAlive);
                // The snapshot lets handlers subscribe or unsubscribe during delivery without
                // changing the list being iterated.
                list = list.ToList();
            }
            foreach (var entry in list)
            {
                // A sink collected after the snapshot gives a null Target and is skipped.
                var sink = entry.Subscriber.Target as IEventSink<TEvent>;
                if (sink == null)
                    continue;
                if (entry.ExecuteOnDispatcher)
                    UltraLightLocator.ExecuteOnUI(() => sink.HandleEvent(sampleEvent));
                else
                    sink.HandleEvent(sampleEvent);
            }
        }

        public void Subscribe<TEvent>(IEventSink<TEvent> subscriber)
        {
            Add(subscriber, false);
        }

        public void SubscribeOnDispatcher<TEvent>(IEventSink<TEvent> subscriber)
        {
            Add(subscriber, true);
        }

        public void Unsubscribe<TEvent>(IEventSink<TEvent> unsubscriber)
        {
            lock (_entries)
            {
                List<EventEntry> list;
                if (_entries.TryGetValue(typeof(TEvent), out list))
                    list.RemoveAll(entry => ReferenceEquals(entry.Subscriber.Target, unsubscriber));
            }
        }

        private void Add<TEvent>(IEventSink<TEvent> subscriber, bool onDispatcher)
        {
            lock (_entries)
            {
                List<EventEntry> list;
                if (!_entries.TryGetValue(typeof(TEvent), out list))
                    _entries[typeof(TEvent)] = list = new List<EventEntry>();
                // There is no duplicate check, so a sink subscribed twice gets each event twice.
                list.Add(EventEntry.Create(onDispatcher, new WeakReference(subscriber)));
            }
        }
    }
}
