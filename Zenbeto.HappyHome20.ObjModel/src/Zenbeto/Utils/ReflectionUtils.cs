/*
 * Reflection helpers that build readable type names, classify collection and dictionary types by
 * their type name, and read, write or type members that may be either public fields or properties.
 * The member helpers take a `MemberInfo` and branch on whether it is a `PropertyInfo` or a
 * `FieldInfo`, so callers can treat both kinds alike.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Zenbeto.Utils
{
	public static class ReflectionUtils
	{
		/// <summary>
		/// Non-generic types return their plain name. Generic types drop the backtick arity suffix
		/// and recurse into each argument; for `Dictionary&lt;string,int&gt;`, "Dictionary`2"
		/// becomes "Dictionary", the aggregate grows "&lt;" to "&lt;String" to
		/// "&lt;String,Int32&gt;", and the result is "Dictionary&lt;String,Int32&gt;".
		/// </summary>
		public static string GetHumanReadableName(this Type t)
		{
			if (!t.IsGenericType)
			{
				return t.Name;
			}

			var b = new StringBuilder();
			b.Append(t.Name.Substring(0, t.Name.LastIndexOf("`")));
			b.Append(t.GetGenericArguments()
				.Aggregate("<", (aggregate, type) => aggregate + (aggregate == "<" ? "" : ",") + type.GetHumanReadableName()));

			b.Append(">");
			return b.ToString();
		}

		public static bool IsCollection(this Type t)
		{
			// Matching is by name only. Anything containing "List`1" or "Set`1" counts, so `List`,
			// `IList`, `HashSet` and `ISet` all match. `IEnumerable`1` and the two dictionary
			// names must match exactly, so `ICollection`1` and non-generic `IEnumerable` do not.
			return t.IsArray || t.Name.Contains("List`1") || t.Name.Contains("Set`1") || t.Name == "IEnumerable`1" || t.Name == "IDictionary`2" || t.Name == "Dictionary`2";
		}

		public static bool IsDictionary(this Type t)
		{
			return t.Name == "IDictionary`2" || t.Name == "Dictionary`2";
		}

		/// <summary>
		/// Arrays give their element type. Otherwise the last generic argument is returned, so a
		/// dictionary yields its value type. The type must be an array or a generic type, because
		/// an empty argument list makes the index -1.
		/// </summary>
		public static Type GetCollectionElementType(this Type t)
		{
			if (t.IsArray) return t.GetElementType();
			var gargs = t.GetGenericArguments();
			return t.GetGenericArguments()[gargs.Length - 1];
		}

		public static void SetFieldOrPropertyValue (this MemberInfo mi, Object obj, object value)
		{
			if (mi is PropertyInfo prop)
			{
				prop.SetValue(obj, value);
			}

			else if (mi is FieldInfo field)
			{
				field.SetValue(obj, value);
			}
		}
		/// <summary>
		/// Returns null for members that are neither properties nor fields, such as methods or
		/// events.
		/// </summary>
		public static object GetFieldOrPropertyValue (this MemberInfo mi, Object obj)
		{
			if (mi is PropertyInfo prop)
			{
				return prop.GetValue(obj);
			}

			if (mi is FieldInfo field)
			{
				return field.GetValue(obj);
			}

			return null;
		}

		public static Type GetFieldOrPropertyType (this MemberInfo mi)
		{
			if (mi is PropertyInfo prop)
			{
				return prop.PropertyType;
			}
			if (mi is FieldInfo field)
			{
				return field.FieldType;
			}
			return null;
		}

		/// <summary>
		/// Searches only public members, and a field wins over a property with the same name.
		/// </summary>
		public static MemberInfo GetFieldOrProperty (this Type t, string propName)
		{
			var ret = t.GetField(propName);
			if (ret != null) return ret;
			return t.GetProperty(propName);
		}

		/// <summary>
		/// Properties come first in the sequence, then fields.
		/// </summary>
		public static IEnumerable<MemberInfo> GetFieldOrProperties (this Type t)
		{
			var pp = t.GetProperties();
			var ff = t.GetFields();
			return pp.Cast<MemberInfo>().Concat(ff);
		}

		public static Type GetMemberType (this MemberInfo mi)
		{
			if (mi is PropertyInfo prop)
			{
				return prop.PropertyType;
			}

			if (mi is FieldInfo field)
			{
				return field.FieldType;
			}
			return null;
		}
	}
}
