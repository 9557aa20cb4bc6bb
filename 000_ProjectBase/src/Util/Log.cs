using System;

namespace ProjectBase.Util
{
    public static class Log
    {
        /// <summary>
        /// Appends a time-stamped line to fileName in isolated storage. Never throws (it is called
        /// from a finalizer).
        /// </summary>
        public static void WriteLine(string message, string fileName)
        {
            try
            {
                FileMan.Append(fileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
