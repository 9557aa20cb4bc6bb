
/*
 * Writes an object as JSON text to a path through the shared serializer and file helpers, and
 * Restore reads it back. Restore returns default(T) when the text read is null or empty.
 */
namespace ProjectCore.Util
{
    public class TombstoneUtil
    {
        public static void Tombstone(object target, string path)
        {
            string json = ProjectBase.Util.SerializerHelper.Serialize(target);
            ProjectBase.Util.FileMan.Write(path, json, true);
        }

        public static T Restore<T>(string path)
        {
            string json = ProjectBase.Util.FileMan.Read(path);
            if (string.IsNullOrEmpty(json)) return default(T);

            return ProjectBase.Util.SerializerHelper.Deserialize<T>(json);
        }
    }
}
