using System;
using System.Collections.Generic;

namespace ProjectBase.Event
{
    /// <summary>
    /// Property bag passed with every event. Keys are case-sensitive strings.
    /// </summary>
    public class CommonEventArgs : EventArgs
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public CommonEventArgs()
        {
        }

        public CommonEventArgs(string key, object value)
        {
            Add(key, value);
        }

        /// <summary>
        /// Adding a key again replaces its value.
        /// </summary>
        public void Add(string key, object value)
        {
            if (key == null)
            {
                return;
            }
            values[key] = value;
        }

        /// <summary>
        /// Returns default(T) when the key is absent or the stored value is not a T.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            if (key == null || !values.TryGetValue(key, out value))
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
