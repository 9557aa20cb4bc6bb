/*
 * Receiver of published events of type T through HandleEvent.
 */
namespace ProjectCore.mvvm.Contracts
{
    public interface IEventSink<T>
    {
        void HandleEvent(T publishedEvent);
    }
}
