/*
 * Enum helpers. The display text of a value is the AppLocalizations string named by its
 * [Display(Name)] (the name itself when no such string exists); without [Display], the string
 * named "<enum type>_<value>" in lower case (the value's name when there is none). The wire string
 * of a value is its [EnumMember(Value)] or, without one, its name; GetEnumValueFromString reverses
 * that and throws on an unknown string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Helpers.Extensions
{
    public static class EnumExtensions<T> where T : struct
    {
        public static string GetDisplayValue(T value)
        {
            var name = Field(value)?.GetCustomAttribute<DisplayAttribute>()?.Name;
            if (name == null)
            {
                return AppLocalizations.ResourceManager.GetString($"{typeof(T).Name}_{value}".ToLower(), AppLocalizations.Culture) ?? value.ToString();
            }
            return AppLocalizations.ResourceManager.GetString(name, AppLocalizations.Culture) ?? name;
        }

        public static IEnumerable<string> GetDisplayValues() =>
            Enum.GetValues(typeof(T)).Cast<T>().Select(GetDisplayValue);

        public static string GetEnumValueString(T value) =>
            Field(value)?.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? value.ToString();

        public static T GetEnumValueFromString(string value)
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetCustomAttribute<EnumMemberAttribute>()?.Value == value)
                {
                    return (T)field.GetValue(null);
                }
            }
            return (T)Enum.Parse(typeof(T), value);
        }

        private static FieldInfo Field(T value) => typeof(T).GetField(value.ToString());
    }
}
