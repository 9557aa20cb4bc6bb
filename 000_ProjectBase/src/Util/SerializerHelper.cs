using Newtonsoft.Json;

namespace ProjectBase.Util
{
    /// <summary>
    /// JSON via Json.NET. [DataContract] classes bind only their [DataMember]s (Name honoured),
    /// other classes their public properties and fields; numbers sent as strings are converted;
    /// objects whose runtime type differs from the declared one carry "$type" (TypeNameHandling.Auto)
    /// so polymorphic lists survive a tombstone round trip. Date-like strings stay strings.
    /// </summary>
    public static class SerializerHelper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, Formatting.None, settings);
        }

        /// <summary>
        /// Throws JsonException when the text is not valid for T.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
