using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace ProjectBase.Util
{
    public static class UtilTools
    {
        /// <summary>
        /// SHA-1 of the UTF-8 bytes of s (null as ""), as 40 lower-case hex digits.
        /// </summary>
        public static string GetHashCodeSha1(string s)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return MD5.ToHex(sha1.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
            }
        }

        /// <summary>
        /// Name/value pairs of the public instance properties of obj (null values as ""), in
        /// declaration order. Null obj gives null.
        /// </summary>
        public static Dictionary<string, string> GetProperty<T>(T obj)
        {
            if (obj == null)
            {
                return null;
            }
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = p.GetValue(obj, null);
                result[p.Name] = value == null ? "" : FormSerialize.ToText(value);
            }
            return result;
        }
    }
}
