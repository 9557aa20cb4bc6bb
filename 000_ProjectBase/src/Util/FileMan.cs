using System.IO;
using System.IO.IsolatedStorage;
using System.Text;

namespace ProjectBase.Util
{
    /// <summary>
    /// Text files in the application's isolated storage. Paths are relative; '\' and '/' both
    /// separate folders.
    /// </summary>
    public static class FileMan
    {
        /// <summary>
        /// One lock for Write, Read and Append, so these methods never read a file while another
        /// thread in this process is still writing it through them.
        /// </summary>
        private static readonly object sync = new object();

        private static string Normalize(string path)
        {
            // "\a\b.txt" and "/a/b.txt" both become "a/b.txt"; store paths are relative, so
            // leading separators are dropped.
            return path.Replace('\\', '/').TrimStart('/');
        }

        private static void CreateParent(IsolatedStorageFile store, string p)
        {
            string dir = Path.GetDirectoryName(p);
            // A path with no folder, such as "log.txt", gives an empty directory name, and nothing
            // is created.
            if (!string.IsNullOrEmpty(dir) && !store.DirectoryExists(dir))
            {
                store.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Writes content as UTF-8, creating the parent folders. An existing file is replaced when
        /// overwrite is true and left alone otherwise.
        /// </summary>
        public static void Write(string path, string content, bool overwrite)
        {
            string p = Normalize(path);
            lock (sync)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // With overwrite false, an existing file keeps its content and no folders are
                    // created.
                    if (store.FileExists(p) && !overwrite)
                    {
                        return;
                    }
                    CreateParent(store, p);
                    // FileMode.Create truncates an existing file, so shorter content leaves no old
                    // bytes behind; UTF8Encoding(false) writes no byte-order mark.
                    using (IsolatedStorageFileStream stream = store.OpenFile(p, FileMode.Create, FileAccess.Write))
                    using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
                    {
                        // Null content still creates or empties the file.
                        writer.Write(content ?? "");
                    }
                }
            }
        }

        /// <summary>
        /// The file's text, or null when the file does not exist.
        /// </summary>
        public static string Read(string path)
        {
            string p = Normalize(path);
            lock (sync)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(p))
                    {
                        return null;
                    }
                    using (IsolatedStorageFileStream stream = store.OpenFile(p, FileMode.Open, FileAccess.Read))
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        // Encoding.UTF8 here skips a leading byte-order mark if the file has one.
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        public static bool DirectoryExists(string path)
        {
            // A null or empty path gives false rather than asking about the store root.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return store.DirectoryExists(Normalize(path));
            }
        }

        /// <summary>
        /// Appends text to a file, creating it (and its folders) when missing.
        /// </summary>
        internal static void Append(string path, string text)
        {
            string p = Normalize(path);
            lock (sync)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    CreateParent(store, p);
                    // FileMode.Append opens at the end or creates the file; a null text still
                    // leaves the file behind.
                    using (IsolatedStorageFileStream stream = store.OpenFile(p, FileMode.Append, FileAccess.Write))
                    using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)))
                    {
                        writer.Write(text);
                    }
                }
            }
        }
    }
}
