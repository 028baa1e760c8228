// Stands in for Mono.Android's Java.Lang, Java.Lang.Reflect and Java.Util bindings: the Java base object, classes and
// char sequences that 002 uses. There is no JVM: a Java class is named from the .NET type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public class Object
    {
        public IntPtr Handle { get; }
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { Handle = handle; }
        public Class Class => Class.FromType(GetType());
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message) : base(message) { }
    }

    public class NoSuchFieldException : Throwable
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public sealed class Class : Object
    {
        readonly Type _type;
        Class(Type type) { _type = type; }
        public static Class FromType(Type type) => new Class(type);

        /// <summary>The Java name: a Name given in the type's manifest attribute, else the lower-cased namespace and the type name.</summary>
        public string Name => JavaName(_type);

        internal static string JavaName(Type type)
        {
            var named = type.GetCustomAttributes(false).Select(a => a.GetType().GetProperty("Name")?.GetValue(a) as string).FirstOrDefault(n => !string.IsNullOrEmpty(n));
            return named ?? (type.Namespace ?? "").ToLowerInvariant() + "." + type.Name;
        }

        /// <summary>Java fields do not exist here: always NoSuchFieldException.</summary>
        public Reflect.Field GetDeclaredField(string name) => throw new NoSuchFieldException(name);
    }

    public interface ICharSequence : IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        string ToString();
    }

    public class String : Object, ICharSequence
    {
        readonly string _value;
        public String(string value) { _value = value ?? ""; }
        public char CharAt(int index) => _value[index];
        public int Length() => _value.Length;
        public override string ToString() => _value;
        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Character
    {
        /// <summary>The Java general category number of a char (19 = SURROGATE, 28 = OTHER_SYMBOL, ...).</summary>
        public static int GetType(char ch)
        {
            switch (char.GetUnicodeCategory(ch))
            {
                case System.Globalization.UnicodeCategory.UppercaseLetter: return 1;
                case System.Globalization.UnicodeCategory.LowercaseLetter: return 2;
                case System.Globalization.UnicodeCategory.DecimalDigitNumber: return 9;
                case System.Globalization.UnicodeCategory.SpaceSeparator: return 12;
                case System.Globalization.UnicodeCategory.Control: return 15;
                case System.Globalization.UnicodeCategory.Surrogate: return 19;
                case System.Globalization.UnicodeCategory.OtherPunctuation: return 24;
                case System.Globalization.UnicodeCategory.MathSymbol: return 25;
                case System.Globalization.UnicodeCategory.OtherSymbol: return 28;
                default: return 0;
            }
        }
    }

    public interface IIterable : IEnumerable { }
}

namespace Java.Lang.Reflect
{
    public sealed class Field : Java.Lang.Object
    {
        public bool Accessible { get; set; }
        public Java.Lang.Object Get(Java.Lang.Object obj) => throw new NotSupportedException();
        public void Set(Java.Lang.Object obj, Java.Lang.Object value) => throw new NotSupportedException();
    }
}

namespace Java.Util
{
    /// <summary>A Java list; what the stand-in hands out where Java returns an iterable.</summary>
    public class ArrayList : Java.Lang.Object, Java.Lang.IIterable
    {
        readonly List<object> _items;
        public ArrayList(IEnumerable items) { _items = items?.Cast<object>().ToList() ?? new List<object>(); }
        public int Size() => _items.Count;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
