/*
 * Return the first attribute of type T on an assembly, member, property, method or field, or null
 * when there is none; every overload works the same way.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Zenbeto.HappyHome20.ObjModel.JSONConvert
{
	internal static class AssemblyExtensions
	{
		/// <summary>
		/// Unlike GetCustomAttribute&lt;T&gt;, taking FirstOrDefault does not throw when several T
		/// attributes are present.
		/// </summary>
		internal static T GetFirstCustomAttribute<T>(this Assembly asm) where T: Attribute
		{
			return asm.GetCustomAttributes<T>().FirstOrDefault(); 
		}

		internal static T GetFirstCustomAttribute<T>(this MemberInfo asm) where T : Attribute
		{
			return asm.GetCustomAttributes<T>().FirstOrDefault();
		}

		internal static T GetFirstCustomAttribute<T>(this PropertyInfo asm) where T : Attribute
		{
			return asm.GetCustomAttributes<T>().FirstOrDefault();
		}

		internal static T GetFirstCustomAttribute<T>(this MethodInfo asm) where T : Attribute
		{
			return asm.GetCustomAttributes<T>().FirstOrDefault();
		}

		internal static T GetFirstCustomAttribute<T>(this FieldInfo asm) where T : Attribute
		{
			return asm.GetCustomAttributes<T>().FirstOrDefault();
		}
	}
}
