namespace ProjectBase.Util
{
    public static class StringHelper
    {
        /// <summary>
        /// Lower-case extension without the dot ("a.JPG" gives "jpg"); "" when there is none.
        /// </summary>
        public static string GetExtension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            int dot = fileName.LastIndexOf('.');
            int slash = fileName.LastIndexOfAny(new char[] { '/', '\\' });
            if (dot < 0 || dot < slash || dot == fileName.Length - 1)
            {
                return "";
            }
            return fileName.Substring(dot + 1).ToLowerInvariant();
        }
    }
}
