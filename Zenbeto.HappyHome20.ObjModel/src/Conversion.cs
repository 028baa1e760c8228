/*
 * Turns stored setting values into typed values, and typed values back into JSON tokens.
 * DefaultConverter tries its branches in a fixed order: enums, numeric booleans, JsonConvertible
 * types, empty input, DateTime, base64 byte arrays, other complex types as JSON, and finally
 * Convert.ChangeType. ToJToken mirrors the enum and JsonConvertible cases when writing.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace Zenbeto.HappyHome20.ObjModel
{
    public static class Conversion
    {
        //Converter di Default per il deserialize dell'obj da config
        public static object DefaultConverter(object src, Type t)
        {
            if (t.IsEnum)
            {
                // Enum names are parsed case-sensitively. Doubles and floats are truncated to int
                // first, because Enum.ToObject needs an integral value.
                if (src is string)
                    return Enum.Parse(t, src as string);
                else if (src is double || src is float)
                    src = (int)Convert.ToDouble(src);
                return Enum.ToObject(t, src);
            }
            else if (t == typeof(bool) && src != null && double.TryParse(src.ToString(), out double d))
            {
                return Convert.ToBoolean(d);
            }
            else if (src != null && t.GetCustomAttributes(typeof(JsonConvertible), true).Length > 0)
            {
                // Calls the type's public static FromString, such as the ones KnxDate, KnxTime and
                // HSV define, with the source as text.
                return t.GetMethod("FromString", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { src.ToString() });
            }
            else if (src == null || src.Equals(""))
            {
                if (t.IsValueType)
                    return Activator.CreateInstance(t);
                return null;
            }
            else if (t == typeof(DateTime))
            {
                return Convert.ToDateTime(src.ToString());
            }
            else if (t == typeof(byte[]) && src is string)
            {
                return Convert.FromBase64String(src as string);
            }
            else if (!t.IsPrimitive && t != typeof(string))
            {
                return JsonConvert.DeserializeObject(src.ToString(), t);
            }
            else
                return Convert.ChangeType(src, t);
        }

        public static JToken ToJToken(this object obj)
        {
            if (obj == null)
                return null;
            if (obj.GetType().IsEnum)
            {
                // Enums are written as their names, which DefaultConverter parses back with
                // Enum.Parse.
                return new JValue(obj.ToString());
            }
            else if (obj.GetType().GetCustomAttributes(typeof(JsonConvertible), true).Length > 0)
            {
                try
                {
                    // JSON object text becomes a JObject; text that fails to parse is kept as a
                    // plain string value.
                    return JObject.Parse(obj.ToString());
                }
                catch
                {
                    return new JValue(obj.ToString());
                }
            }
            else
                return new JValue(obj);
        }
    }
}
