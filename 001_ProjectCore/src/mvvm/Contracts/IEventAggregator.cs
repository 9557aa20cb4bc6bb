/*
 * Publish/subscribe hub keyed by event type: a published TEvent is meant for IEventSink<TEvent>
 * subscribers, with a variant that subscribes for delivery on the dispatcher.
 */
namespace ProjectCore.mvvm.Contracts
{
    public interface IEventAggregator
    {
        void Publish<TEvent>(TEvent sampleEvent);

        void Subscribe<TEvent>(IEventSink<TEvent> subscriber);

        void SubscribeOnDispatcher<TEvent>(IEventSink<TEvent> subscriber);

        void Unsubscribe<TEvent>(IEventSink<TEvent> unsubscriber);
    }
}
