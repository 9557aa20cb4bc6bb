/*
 * Subscriber record pairing a weak reference with a dispatcher flag. Equality and hash use a Guid
 * made when each instance is created, so two entries are equal only when they are the same object,
 * even if they share a subscriber.
 */
using System;

namespace ProjectCore.mvvm
{
    public class EventEntry
    {
        Guid _guid = Guid.NewGuid();
        public bool ExecuteOnDispatcher
        {
            get;
            set;
        }

        public WeakReference Subscriber
        {
            get;
            set;
        }

        //创建EventEntry
        public static EventEntry Create(bool executeOnDispatcher, WeakReference subscriber)
        {
            return new EventEntry
            {
                ExecuteOnDispatcher = executeOnDispatcher,
                Subscriber = subscriber
            };
        }

        //重写Equals和HashCode比较应用
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return ((EventEntry)obj)._guid.Equals(_guid);
        }

        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

    }
}
