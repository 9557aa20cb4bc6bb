using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace ProjectBase.Util
{
    public static class FormSerialize
    {
        /// <summary>
        /// "name=value&amp;..." of the public instance properties of o, inherited ones included.
        /// Names are the property names verbatim; values are URL-encoded (UTF-8), numbers in
        /// invariant culture, bools as "true"/"false"; null values are left out. A null o gives "".
        /// </summary>
        public static string Serialize(object o)
        {
            StringBuilder sb = new StringBuilder();
            if (o == null)
            {
                return "";
            }
            foreach (PropertyInfo p in o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = p.GetValue(o, null);
                if (value == null)
                {
                    continue;
                }
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(Uri.EscapeDataString(p.Name)).Append('=').Append(Uri.EscapeDataString(ToText(value)));
            }
            return sb.ToString();
        }

        internal static string ToText(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
