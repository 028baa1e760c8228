/*
 * Generates a TypeScript declaration file from the public types of the executing assembly whose
 * namespaces are listed in its TSNamespaces attribute. Convert collects those types and has
 * ReorderTypeList move each class behind its base class, so bases are declared first. It then
 * writes enums, and classes, structs and interfaces with their fields, properties and, for
 * TSInclude types, void methods. TSType turns each .NET type into TypeScript text. IsIncluded
 * drops types marked ExcludeFromJson and members marked ExcludeFromJson or InternalUse. Attributes
 * on types, properties and methods become Reflect.metadata decorator lines in the output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel.GenerateBindings
{
    using Zenbeto.HappyHome20.ObjModel.JSONConvert;
    using Zenbeto.HappyHome20.ObjModel.Utils;
    using Zenbeto.Utils;
    using System.Globalization;

    public static class ToTypeScript
    {
        /// <summary>
        /// Filter for fields and properties: a member is kept unless it carries ExcludeFromJson or
        /// InternalUse; the type argument is not consulted.
        /// </summary>
        public static bool IsIncluded(Type t, MemberInfo mi)
        {
            return mi.GetCustomAttribute<ExcludeFromJson>() == null &&
                mi.GetCustomAttribute<InternalUse>() == null;
        }

        /// <summary>
        /// Filter for exported types and implemented interfaces; unlike the member overload it
        /// ignores InternalUse.
        /// </summary>
        public static bool IsIncluded(Type t)
        {
            return t.GetCustomAttribute<ExcludeFromJson>() == null;
        }
        /// <summary>
        /// Interfaces matched by short name (IComparable`1 is the generic IComparable&lt;T&gt;)
        /// that are left out of the generated extends/implements lists.
        /// </summary>
        private static readonly string[] ExcludedInterfaces = new string[]
        {
            "IDynamicMetaObjectProvider",
            "INotifyPropertyChanged",
            "IDisposable",
            "IConvertible",
            "IComparable",
            "IComparable`1"
        };

        /// <summary>
        /// Places the base type first, then moves t to directly after its base in exportedTypes, so
        /// every exported class follows its exported ancestors. Example: with B : A, the list [B,
        /// A] gives [A, B]. Handling A leaves A in place, because its base object is not in the
        /// list. Handling B removes it, leaving [A], and inserts it at index 0 + 1. Bases that are
        /// not exported are ignored.
        /// </summary>
        private static void ReorderTypeList(List<Type> exportedTypes, SortedSet<string> exportedTypesNames, Type t)
        {
            if (t.BaseType != null && !t.BaseType.IsPrimitive)
            {
                if (exportedTypes.Contains(t.BaseType))
                {
                    ReorderTypeList(exportedTypes, exportedTypesNames, t.BaseType);
                    exportedTypes.Remove(t);
                    // The index is looked up after removing t, because the removal can shift the
                    // base's position.
                    int bt = exportedTypes.IndexOf(t.BaseType);
                    exportedTypes.Insert(bt + 1, t);
                }
            }
            // Runs whether or not t moved, so the pending set always shrinks; a base visited
            // through the recursion is removed here too.
            exportedTypesNames.Remove(t.FullName);
        }

        /// <summary>
        /// Writes the whole file to fileName in one pass; namespaceSuffix is appended to the first
        /// configured namespace to name the TypeScript namespace. Types are written in
        /// exportedTypes order after reordering.
        /// </summary>
        public static void Convert(string fileName, string namespaceSuffix)
        {
            var asm = Assembly.GetExecutingAssembly();
            using (TextWriter writer = new StreamWriter(fileName))
            {
                // The assembly must carry TSNamespaces with at least one namespace: a missing
                // attribute fails on the next line and an empty list fails at First().
                var htna = asm.GetCustomAttribute<TSNamespaces>();

                var namespaces = htna.Namespaces;

                // for each type we need to know where it was used
                Dictionary<string, List<Type>> type_to_files = new Dictionary<string, List<Type>>();

                writer.WriteLine("namespace " + namespaces.First() + namespaceSuffix);
                writer.WriteLine("{");
                writer.WriteLine();
                // Preamble shared by every generated class: ITypeInfo carries the $class string
                // each class sets to its C# name, DateTime is aliased to string, and Ref<T> holds
                // only a path string.
                writer.WriteLine("\texport interface ITypeInfo");
                writer.WriteLine("\t{");
                writer.WriteLine("\t\t$class : string;");
                writer.WriteLine("\t}");
                writer.WriteLine();
                writer.WriteLine("\texport type DateTime = string;");
                writer.WriteLine();
                writer.WriteLine("\texport class Ref<T> implements ITypeInfo");
                writer.WriteLine("\t{");
                writer.WriteLine("\t\t$class : string = \"Ref\";");
                writer.WriteLine("\t\tpath : string;");
                writer.WriteLine("\t}");
                writer.WriteLine();

                // Candidates are the assembly's public types whose namespace is in the configured
                // list and that are not marked ExcludeFromJson.
                List<Type> exportedTypes =
                        new List<Type>(
                            asm.GetExportedTypes().Where(x => namespaces.Contains(x.Namespace) && IsIncluded(x)));

                SortedSet<string> exportedTypesNames = new SortedSet<string>(
                    exportedTypes.Select(x => x.FullName));

                // Each pass takes the alphabetically first pending full name and resolves it back
                // to a Type; ReorderTypeList removes at least that name, so the loop ends.
                while (exportedTypesNames.Count > 0)
                {
                    ReorderTypeList(exportedTypes, exportedTypesNames, asm.GetType(exportedTypesNames.First()));
                }


                foreach (var t in exportedTypes)
                {
                    if (t.IsEnum)
                    {
                        // Values are omitted while they count up by one from the previous value,
                        // starting at 0; a gap gets an explicit value. Example: values 0, 1, 5
                        // give A, B, C = 5.
                        long lastValue = -1;
                        writer.WriteLine("\texport enum " + t.Name);
                        writer.WriteLine("\t{");
                        // Enum.GetNames and Enum.GetValues list members in the same value order,
                        // so index i pairs a name with its value, widened to long for comparison.
                        for (int i = 0; i < Enum.GetNames(t).Length; i++)
                        {
                            var num = System.Convert.ToInt64(Enum.GetValues(t).GetValue(Enum.GetValues(t).GetLowerBound(0) + i));

                            // Flags enums always get explicit values, since their members are bit
                            // masks; the last member gets no trailing comma.
                            writer.WriteLine("\t\t" + Enum.GetNames(t)[i] +
                                (t.GetCustomAttribute<FlagsAttribute>() != null || num != lastValue + 1 ? " = " + num : "")
                                + (i == Enum.GetNames(t).Length - 1 ? "" : ","));

                            lastValue = num;
                        }
                        writer.WriteLine("\t}");
                        writer.WriteLine();

                    }
                    else if (t.IsClass || t.IsValueType || t.IsInterface)
                    {
                        // Structs are emitted as TypeScript classes too; only interfaces become
                        // interfaces.
                        var type = t.IsInterface ? "interface" : "class";
                        var hasInheritance = false;

                        // A DomoticBus attribute on a class or struct becomes a 'bus' decorator
                        // holding its BusName.
                        if (!t.IsInterface && t.GetCustomAttribute<DomoticBus>() != null)
                        {
                            writer.WriteLine("\t@Reflect.metadata('bus', '" + t.GetCustomAttribute<DomoticBus>().BusName + "')");
                        }

                        writer.Write("\texport " + type + " " + t.Name + " ");

                        // Bases of object, ValueType and DynamicObject produce no extends clause;
                        // any other base is written by its short name.
                        if (t.BaseType != null
                            && !t.BaseType.Equals(typeof(object))
                            && !t.BaseType.Equals(typeof(System.ValueType))
                            && !t.BaseType.Equals(typeof(System.Dynamic.DynamicObject)))
                        {
                            writer.Write("extends " + t.BaseType.Name);
                            hasInheritance = true;
                        }

                        // Every emitted type is tied to ITypeInfo: classes implement it and
                        // interfaces extend it. Example: class Light : Device gives 'export class
                        // Light extends Device implements ITypeInfo'.
                        writer.Write(" " + (t.IsInterface ? hasInheritance ? ", " : "extends " : "implements ") + "ITypeInfo");

                        // GetInterfaces also returns interfaces inherited through the base class
                        // or other interfaces, so those are listed again on the derived type;
                        // interfaces in ExcludedInterfaces or marked ExcludeFromJson are skipped.
                        for (int i = 0; i < t.GetInterfaces().Length; i++)
                        {
                            if (IsIncluded(t.GetInterfaces()[i]) &&
                                !ExcludedInterfaces.Contains(t.GetInterfaces()[i].Name))
                            {
                                writer.Write(", " + t.GetInterfaces()[i].Name);
                            }
                        }

                        writer.WriteLine();
                        writer.WriteLine("\t{");
                        if (!t.IsInterface)
                        {
                            // $class is initialised to the C# short name, so each instance carries
                            // its own class name.
                            writer.WriteLine("\t\t$class : string = \"" + t.Name + "\";");
                            writer.WriteLine("\t\t");
                        }

                        // Only public instance fields declared on this type are written; inherited
                        // ones come through the extends clause.
                        foreach (var f in (t
                            .GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                            .Where(x => IsIncluded(t, x))))
                        {
                            writer.WriteLine("\t\t" + Zenbeto.HappyHome20.ObjModel.JSONConvert.JSONSerialize.JSCase(f.Name, f) + (TSType(f.FieldType, f).Contains("[nullable]") ? "?" : "" ) + " : " + TSType(f.FieldType, f) + ";");

                            // A field of a non-Flags enum type, or of a nullable one, also gets a
                            // private member named after the field plus _Enum. That member is
                            // initialised to the enum object itself; Flags enums get none.
                            if (f.FieldType.IsEnum || (f.FieldType.Name == "Nullable`1" && f.FieldType.GetGenericArguments()[0].IsEnum))
                            {
                                if ((Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType).GetCustomAttribute<FlagsAttribute>() == null)
                                {
                                    string key = Zenbeto.HappyHome20.ObjModel.JSONConvert.JSONSerialize.JSCase(f.Name) +
                                      "_Enum = " + (f.FieldType.Name == "Nullable`1" ? f.FieldType.GetGenericArguments()[0].Name : f.FieldType.Name);

                                    // type_to_files records which types already declared each such
                                    // member. A type derived from one of them skips it, which
                                    // relies on bases being written first.
                                    if (type_to_files.ContainsKey(key))
                                    {
                                        if (type_to_files[key].Any(y => t.IsSubclassOf(y)))
                                        {
                                            // This continue skips only the private member; the
                                            // field line itself was already written above.
                                            continue;
                                        }
                                    }

                                    if (!type_to_files.ContainsKey(key))
                                    {
                                        type_to_files[key] = new List<Type>();
                                    }

                                    type_to_files[key].Add(t);

                                    writer.WriteLine("\t\tprivate " + key + ";");
                                }
                            }
                        }

                        foreach (var p in (t
                            .GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                            .Where(x => IsIncluded(t, x))))
                        {
                            // Each attribute present on the property becomes a decorator line
                            // written directly above it, in this fixed order.
                            Attributes.Range range = p.GetCustomAttribute<Attributes.Range>();
                            Decimals dec = p.GetCustomAttribute<Decimals>();
                            Settable setta = p.GetCustomAttribute<Settable>();
                            ActuationModeAttribute actuationM = p.GetCustomAttribute<ActuationModeAttribute>();
                            Actionable actionable = p.GetCustomAttribute<Actionable>();
                            Loggable loggable = p.GetCustomAttribute<Loggable>();
                            Unit mu = p.GetCustomAttribute<Unit>();
                            DependantComObjs ff = p.GetCustomAttribute<DependantComObjs>();
                            IsBinding isBinding = p.GetCustomAttribute<IsBinding>();

                            if (range != null)
                            {
                                // Range bounds use invariant formatting, so the decimal separator
                                // is always a dot, e.g. 0.5 rather than 0,5 under some cultures.
                                writer.WriteLine("\t\t@Reflect.metadata('range', [" + range.Min.ToString(CultureInfo.InvariantCulture.NumberFormat) + ", " + range.Max.ToString(CultureInfo.InvariantCulture.NumberFormat) + "])");
                            }

                            if(dec != null)
                            {
                                writer.WriteLine($"\t\t@Reflect.metadata('decimals', {dec.Number})");
                            }

							if(setta != null)
							{
                                writer.WriteLine("\t\t@Reflect.metadata('settable', true)");
                            }

                            if (actuationM != null)
							{
                                writer.WriteLine($"\t\t@Reflect.metadata('actuationMode', '{actuationM.ActuationMode}')");
                            }

                            if(actionable != null)
							{
                                writer.WriteLine("\t\t@Reflect.metadata('actionable', true)");
                            }

                            if (loggable != null)
                            {
                                writer.WriteLine("\t\t@Reflect.metadata('loggable', true)");
                            }

                            if (mu != null)
							{
                                writer.WriteLine("\t\t@Reflect.metadata('unit', '"+ mu.MeasurementUnit + "')");
                            }

                            if (ff != null)
                            {
                                // The dependent object names become an array of single-quoted
                                // strings, e.g. ['a', 'b'].
                                writer.WriteLine("\t\t@Reflect.metadata('dependantComObjs', ["+ String.Join(", ", ff.ComObjs.Select(y => "'" + y + "'"))+"])");
                            }

                            if(isBinding != null)
							{
                                writer.WriteLine("\t\t@Reflect.metadata('isBinding', true)");
                            }

                            // Uses the same optional marker as fields; properties with an
                            // actuation mode also get an explicit undefined initializer (void 0).
                            writer.WriteLine("\t\t" + Zenbeto.HappyHome20.ObjModel.JSONConvert.JSONSerialize.JSCase(p.Name, p) + (TSType(p.PropertyType, p).Contains("[nullable]") ? "?" : "")  + " : " + TSType(p.PropertyType, p) + (actuationM != null ? " = void 0" : "") + ";");

                            // IStateProperty<T> wraps the value type, so the enum check looks at
                            // T, matching how TSType unwraps it.
                            Type realType = p.PropertyType;
                            if(realType.Name == "IStateProperty`1")
							{
                                realType = realType.GetGenericArguments()[0];
                            }

                            if (realType.IsEnum || (realType.Name == "Nullable`1" && realType.GetGenericArguments()[0].IsEnum))
                            {
                                // Interfaces get no _Enum member, since TypeScript interfaces
                                // cannot hold private or initialised members.
                                if (!t.IsInterface && (Nullable.GetUnderlyingType(realType) ?? realType).GetCustomAttribute<FlagsAttribute>() == null)
                                {
                                    string key2 = Zenbeto.HappyHome20.ObjModel.JSONConvert.JSONSerialize.JSCase(p.Name) +
                                        "_Enum = " + (realType.Name == "Nullable`1" ? realType.GetGenericArguments()[0].Name : realType.Name);

                                    if (type_to_files.ContainsKey(key2))
                                    {
                                        if (type_to_files[key2].Any(y => t.IsSubclassOf(y)))
                                        {
                                            continue;
                                        }

                                    }

                                    if (!type_to_files.ContainsKey(key2))
                                    {
                                        type_to_files[key2] = new List<Type>();
                                    }

                                    type_to_files[key2].Add(t);

                                    writer.WriteLine("\t\tprivate " + key2 + ";");
                                }
                            }
                        }

                        // Methods are written only for types marked TSInclude.
                        if (t.GetCustomAttribute<TSInclude>() != null)
                        {
                            // Only void methods that are not property setters are taken. Overloads
                            // sharing a name collapse to the first one, through
                            // MethodNameComparer.
                            foreach (var m in
                                t
                                    .GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                                    .Where(m => m.ReturnType == typeof(void) && !m.Name.StartsWith("set_"))
                                    .Distinct(new MethodNameComparer()))
                            {

                                ActuationModeAttribute actuationM = m.GetCustomAttribute<ActuationModeAttribute>();
                                Attributes.Range range = m.GetCustomAttribute<Attributes.Range>();
                                Actionable actionable = m.GetCustomAttribute<Actionable>();
                                AssociatedProperty ap = m.GetCustomAttribute<AssociatedProperty>();

                                if (actuationM != null)
                                {
                                    writer.WriteLine($"\t\t@Reflect.metadata('actuationMode', '{actuationM.ActuationMode}')");
                                }

                                if (range != null)
                                {
                                    writer.WriteLine("\t\t@Reflect.metadata('range', [" + range.Min.ToString(CultureInfo.InvariantCulture.NumberFormat) + ", " + range.Max.ToString(CultureInfo.InvariantCulture.NumberFormat) + "])");
                                }

                                if (actionable != null)
                                {
                                    writer.WriteLine("\t\t@Reflect.metadata('actionable', true)");
                                }

                                if(ap != null)
								{
                                    writer.WriteLine("\t\t@Reflect.metadata('associatedProperty', '" + ap.PropertyName + "')");
                                }

                                // Parameter types go through TSType without the method, so no
                                // TSType attribute override applies to them. The return type
                                // always maps to void, because of the filter above. Classes get an
                                // empty body and interfaces a bare signature.
                                writer.WriteLine("\t\t" + Zenbeto.HappyHome20.ObjModel.JSONConvert.JSONSerialize.JSCase(m.Name, m) + "(" +
                                    String.Join(", ", m.GetParameters().Select(p => p.Name + ": " + TSType(p.ParameterType)))
                                    + ") : "
                                    + TSType(m.ReturnType, m)
                                    + (t.IsInterface ? ";" : " { }"));
                            }
                        }

                        writer.WriteLine("\t}");
                        writer.WriteLine();
                    }
                }

                writer.WriteLine("}");

                writer.Close();
            }
        }

        /// <summary>
        /// Maps a .NET type to TypeScript text, with mi being the member that declared it. Wrappers
        /// (IStateProperty, arrays, lists, dictionaries, Nullable) are unwrapped first and pass mi
        /// down, so a member's TSType attribute replaces the innermost type. Example: a
        /// List&lt;Foo&gt; property marked TSType with Bar gives Bar[]. Order matters: bool must be
        /// tested before the primitive number rule.
        /// </summary>
        static string TSType(Type t, MemberInfo mi = null)
        {
            if (t.Name == "IStateProperty`1")
            {
                return TSType(t.GetGenericArguments()[0], mi);
            }
            else if (t.Name == "Void")
            {
                return "void";
            }
            else if (t.IsArray)
            {
                return TSType(t.GetElementType(), mi) + string.Join("", Enumerable.Repeat("[]", t.GetArrayRank()));
            }
            else if (t.Name.Contains("List`1") || t.Name.Contains("Set`1") || t.Name == "IEnumerable`1")
            {
                // Matched by name fragment, so List, IList, HashSet, ISet and similar one-argument
                // collections, plus IEnumerable<T>, all become arrays.
                return TSType(t.GetGenericArguments()[0], mi) + "[]";
            }
            else if (t.Name == "IDictionary`2" || t.Name == "Dictionary`2")
            {
                return "{ [ key : string /* " + ReflectionUtils.GetHumanReadableName(t.GetGenericArguments()[0]) + " */ ] : " + TSType(t.GetGenericArguments()[1], mi) + " }";
            }
            else if (t.Name == "Nullable`1")
            {
                // The '[nullable]' text is the marker Convert searches for when it adds '?'.
                return "/* [nullable] */ " + TSType(t.GetGenericArguments()[0], mi);
            }

            else if (mi?.GetCustomAttribute<TSType>() != null)
            {
                // Reached only for non-wrapper types, so the attribute overrides every rule below,
                // including the Ref wrapping.
                return mi.GetCustomAttribute<TSType>().TypescriptType;
            }
            else if (typeof(Type).Equals(t))
            {
                // System.Type values are written as strings holding a type name.
                return "string /*typename*/";
            }
            else if (typeof(bool).Equals(t))
            {
                return "boolean";
            }
            else if (t.IsPrimitive && t.IsValueType)
            {
                return "number /* " + t.Name + " */";
            }
            else if (typeof(string).Equals(t))
            {
                return "string";
            }
            else if (typeof(object).Equals(t))
            {
                return "any";
            }
            else if (HappyHomeClassesUtils.IsPtr(t, mi))
            {
                // The inner call omits mi, so the member's TSType attribute is not applied to the
                // referenced type.
                return "Ref<" + TSType(t) + ">";
            }
            else
            {
                // Any other type, such as an exported class or enum, is written by its short name;
                // it resolves only if it is declared in this file or is the DateTime alias.
                return t.Name;
            }
        }
    }

    /// <summary>
    /// Compares methods by name alone, so Distinct keeps one method per name; equality and hash
    /// both use Name, which keeps them consistent.
    /// </summary>
    internal class MethodNameComparer : IEqualityComparer<MethodInfo>
    {
        public bool Equals(MethodInfo x, MethodInfo y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(MethodInfo obj)
        {
            return obj.Name.GetHashCode();
        }
    }
}
