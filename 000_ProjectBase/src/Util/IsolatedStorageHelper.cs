using System.Collections.Generic;

namespace ProjectBase.Util
{
    /// <summary>
    /// Key/value application settings kept in isolated storage. Save(key, value) changes the
    /// settings in memory; Save() writes them to storage.
    /// </summary>
    public static class IsolatedStorageHelper
    {
        private const string SettingsFile = "__ApplicationSettings";
        private static readonly object sync = new object();
        /// <summary>
        /// Null until first use; loaded lazily from SettingsFile and only touched under sync.
        /// </summary>
        private static Dictionary<string, object> settings;

        private static Dictionary<string, object> Settings
        {
            get
            {
                if (settings == null)
                {
                    string json = FileMan.Read(SettingsFile);
                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            settings = SerializerHelper.Deserialize<Dictionary<string, object>>(json);
                        }
                        catch (System.Exception)
                        {
                            // An unreadable settings file gives empty settings rather than an
                            // error; the next Save() replaces that file.
                            settings = null;
                        }
                    }
                    if (settings == null)
                    {
                        settings = new Dictionary<string, object>();
                    }
                }
                return settings;
            }
        }

        /// <summary>
        /// default(T) when the key is absent or its value is not a T.
        /// </summary>
        public static T Get<T>(string key)
        {
            lock (sync)
            {
                object value;
                // A null key or a stored null always gives default(T), because a null value is
                // never a T.
                if (key != null && Settings.TryGetValue(key, out value) && value is T)
                {
                    return (T)value;
                }
                return default(T);
            }
        }

        public static void Save(string key, object value)
        {
            if (key == null)
            {
                return;
            }
            lock (sync)
            {
                // Only memory changes here; the value reaches storage with the next Save().
                Settings[key] = value;
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                // Writes the whole dictionary and replaces the file; if nothing was read yet,
                // Settings loads the stored values first, so they are kept.
                FileMan.Write(SettingsFile, SerializerHelper.Serialize(Settings), true);
            }
        }
    }
}
