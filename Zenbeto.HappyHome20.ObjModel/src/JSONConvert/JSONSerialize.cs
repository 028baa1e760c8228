/*
 * Converts object graphs to and from JSON in which every written object carries a "$class" type
 * name, and members chosen by IsPtr are written as {"$class":"Ref","path":...} instead of copies,
 * or as null when no path is known. Stringify maps each object held in a [MainLocation] collection
 * to a slash path such as "/items/0", then InternalStringify and WriteItem emit the tree using
 * that map or a caller's resolver. Parse<T> rebuilds the tree with the stack machine in
 * InternalParse and queues a RefHolder per Ref, resolving them against the root after the last
 * token, so paths may point forward. Per-call state sits in [ThreadStatic] fields, with results
 * exposed by the Last* properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.ObjModel.Utils;
using Zenbeto.Utils;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel.JSONConvert
{    
    /// <summary>
    /// Per-call fields are [ThreadStatic], so separate threads don't share a run, but a Parse or
    /// Stringify started on the same thread while another is in progress (for instance from a
    /// resolver) resets the state of the running one.
    /// </summary>
    public static class JSONSerialize
    {
        #region Dereferentiatore Path
        /// <summary>
        /// Path into the object graph, resolved from whatever root is passed in; Stringify writes
        /// it as the "path" property of a Ref object and InternalParse reads it back into Path
        /// before resolving it against the parse root.
        /// </summary>
        public class Ref
        {
            /// <summary>
            /// Segments are separated by '/' and are either member names in JSON case or decimal
            /// indexes, e.g. "/items/2/name"; empty segments, including the one before a leading
            /// slash, are skipped.
            /// </summary>
            public string Path;

            /// <summary>
            /// InternalParse creates Refs with Activator.CreateInstance, which needs this
            /// parameterless constructor.
            /// </summary>
            public Ref()
            {
            }

            public Ref(string path)
            {
                Path = path;
            }

            /// <summary>
            /// Resolves one segment at a time: a segment that parses as an int indexes an array or
            /// IList, and any other goes through FromJSCase and is read as a field or property. For
            /// "/items/2/name" it reads root.Items, then element 2, then its Name. A member whose
            /// name is all digits can't be reached, because it is taken for an index. An empty Path
            /// returns inst itself.
            /// </summary>
            public object Dereference(object inst)
            {
                foreach (var key in Path.Split('/').Where(x => x.Length > 0))
                {
                    int intKey = -1;
                    if (int.TryParse(key, out intKey))
                    {
                        if (inst.GetType().IsArray)
                        {
                            try
                            {
                                // The assignment happens only on success, so inside the catch inst
                                // is still the array and the message can report its length
                                // alongside the index, path and type.
                                inst = ((Array)inst).GetValue(intKey);
                            }
                            catch (IndexOutOfRangeException e)
                            {
                                throw new IndexOutOfRangeException(string.Format("{0} => {1} in {2} ::= {3} | Array size = {4}", e.Message, intKey, Path, inst?.GetType()?.Name, ((Array)inst)?.GetLength(0)));
                            }
                        }
                        else
                        {
                            // Non-array containers are indexed through IList, so a numeric segment
                            // expects the current object to implement it.
                            var instAsList = inst as IList;
                            try
                            {
                                inst = instAsList[intKey];
                            }
                            catch (IndexOutOfRangeException e)
                            {
                                throw new IndexOutOfRangeException(string.Format("{0} => {1} in {2} ::= {3} | List size = {4}", e.Message, intKey, Path, inst?.GetType()?.Name, instAsList?.Count));
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // A NullReferenceException, for example from inst having become null
                            // at an earlier segment, is rethrown with the member name, the full
                            // path and the current type.
                            inst = inst.GetType().GetFieldOrProperty(FromJSCase(key)).GetFieldOrPropertyValue(inst);
                        }
                        catch (NullReferenceException e)
                        {
                            throw new NullReferenceException(e.Message + " => " + FromJSCase(key) + " not found in " + Path + " ::= " + inst?.GetType()?.Name);
                        }
                    }
                }
                return inst;
            }

            /// <summary>
            /// Walks Path like Dereference, but when the last segment is a member name it writes
            /// newValue to that member of the object reached so far instead of reading it: for
            /// "/a/b" it reads root.A and sets its B. Errors here are not rewrapped with path
            /// details.
            /// </summary>
            public void SetValue(object inst, object newValue)
            {
                var keys = Path.Split('/').Where(x => x.Length > 0).ToList();
                for (int i = 0; i < keys.Count; i++)
                {
                    var key = keys[i];
                    int intKey = -1;
                    if (int.TryParse(key, out intKey))
                    {
                        if (inst.GetType().IsArray)
                        {
                            inst = ((Array)inst).GetValue(intKey);
                        }
                        else
                        {
                            inst = (inst as IList)[intKey];
                        }
                    }
                    else
                    {
                        var member = inst.GetType().GetFieldOrProperty(FromJSCase(key));
                        if (i == keys.Count - 1)
                            member.SetFieldOrPropertyValue(inst, newValue);
                        else
                            inst = member.GetFieldOrPropertyValue(inst);
                    }
                }
            }

            /// <summary>
            /// Dereferences Path, then sets propName on the result; propName is used verbatim,
            /// without FromJSCase.
            /// </summary>
            public void SetPropertyValue(object inst, string propName, object newValue)
            {
                var d = Dereference(inst);
                d.GetType().GetFieldOrProperty(propName).SetFieldOrPropertyValue(d, newValue);
            }

            /// <summary>
            /// Same lookup as SetPropertyValue, but returns the member's declared type instead of
            /// writing to it.
            /// </summary>
            public Type GetPropertyType(object inst, string propName)
            {
                var d = Dereference(inst);
                return d.GetType().GetFieldOrProperty(propName).GetMemberType();
            }
        }
        #endregion

        #region Ref Holder
        /// <summary>
        /// Assignment deferred by InternalParse whenever it reads a Ref: it records where the
        /// target belongs, so Replace can store it once the whole tree exists and the path can be
        /// resolved.
        /// </summary>
        public class RefHolder
        {
            /// <summary>
            /// Receiver of the target: the object owning Field, or the list, array or dictionary
            /// addressed by Key; InternalParse repoints it when it turns a list into an array.
            /// </summary>
            public object HoldingObj;
            /// <summary>
            /// Null for collection and dictionary slots, otherwise the field or property to set on
            /// HoldingObj.
            /// </summary>
            public MemberInfo Field;
            public Ref Ref;
            // Chiave del dizionario o indice della lista
            public object Key;

            /// <summary>
            /// Resolves Ref against inst, the parse root, and stores the result. Without a Field, a
            /// null Key appends to a list, a key into an IDictionary adds an entry, and any other
            /// Key is an int index that overwrites a slot; InternalParse reserves list slots with
            /// null, so the index still matches. Dictionary holders are never pre-added, so a key
            /// that is already present makes IDictionary.Add throw.
            /// </summary>
            public void Replace(object inst)
            {
                if (this.Field == null)
                {
                    if (Key == null)
                    {
                        ((IList)this.HoldingObj).Add(Ref.Dereference(inst));
                    }
                    else if (this.HoldingObj is IDictionary)
                    {
                        ((IDictionary)this.HoldingObj).Add(Key, Ref.Dereference(inst));
                    }
                    else
                    {
                        ((IList)this.HoldingObj)[(int)Key] = Ref.Dereference(inst);
                    }
                        
                }
                else
                {
                    this.Field.SetFieldOrPropertyValue(HoldingObj, Ref.Dereference(inst));
                }
            }
        }
        #endregion        

        /// <summary>
        /// Holders from the latest InternalParse on this thread; each parse assigns a fresh list,
        /// so earlier results stay in whatever list a caller already holds.
        /// </summary>
        [ThreadStatic]
        internal static List<RefHolder> deserializationReferences = new List<RefHolder>();

        #region JSCase to java-like case

        /// <summary>
        /// Upper-cases the first character unless StartsUpperCase already holds, turning JSON names
        /// into member names: "path" becomes "Path". "$class" comes back unchanged because '$' has
        /// no upper case, which keeps the parser's "$class" comparisons working.
        /// </summary>
        public static string FromJSCase(string ident)
        {
            if (!ident.StartsUpperCase())
                return ident.Substring(0, 1).ToUpper() + ident.Substring(1);
            else
                return ident;
        }

        /// <summary>
        /// Gate before every Type.GetType lookup in the parser: only non-empty strings of letters,
        /// digits, '_', '.' and '`' pass, so "Ns.Thing`1" is looked up while an assembly-qualified
        /// or bracketed name such as "Thing, Lib" never is.
        /// </summary>
        private static bool IsPlainTypeName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '`');
        }
        #endregion

        #region Last Op. of Deserialization

        /// <summary>
        /// Last op. of deserialization
        /// </summary>
        public static List<RefHolder> LastDeserializationReferences
        {
            // Returns the live list that InternalParse filled, not a copy; holders remain in it
            // after Replace has run.
            get
            {
                return deserializationReferences;
            }
        }
        #endregion

        #region Private deserializer function

        /// <summary>
        /// Creates the root with T's parameterless constructor and consumes its opening
        /// StartObject, so InternalParse starts inside the root and fills it in place instead of
        /// treating it as a nested value; the root's own "$class" is therefore ignored and T alone
        /// decides its type.
        /// </summary>
        private static T Parse<T>(JsonTextReader r) where T : class, new()
        {
            var result = new T();
            r.Read();
            InternalParse(result, r, "Zenbeto.HappyHome20.ObjModel");
            return result;
        }
        #endregion

        #region Public Deserializer Functions 

        /// <summary>
        /// Convert an JSON Obj, contained in a string to an instance of 'T' class
        /// </summary>
        /// <typeparam name="T">Type of parsed object</typeparam>
        /// <param name="json">JSON string to be parsed</param>
        /// <returns>Deserialized object </returns>
        public static T Parse<T>(string json) where T : class, new()
        {
            // Both readers are disposed when parsing ends, whether it returns or throws.
            using (var sr = new StringReader(json))
            using (var r = new JsonTextReader(sr))
                return Parse<T>(r);
        }

        /// <summary>
        /// Convert an JSON Obj, read from a TextReader, to an instance of 'T' class
        /// </summary>
        /// <typeparam name="T">Type of parsed object</typeparam>
        /// <param name="jsonStream">TextReader from which JSON string can read</param>
        /// <returns>Deserialized object </returns>
        public static T Parse<T>(TextReader jsonStream) where T : class, new()
        {
            // Disposing the JsonTextReader also closes jsonStream, because Newtonsoft's CloseInput
            // defaults to true, so the caller can't read further from it.
            using (var r = new JsonTextReader(jsonStream))
                return Parse<T>(r);
        }
        #endregion

        #region Internal Parser

        /// <summary>
        /// Single pass over the tokens: containers are pushed on objs as they open and attached to
        /// their parent when they close, while names, types and keys hold the member name, declared
        /// type and pending dictionary key of each open level. o and type follow the innermost open
        /// object, and curr follows the member the next value belongs to. Values read into Ref
        /// objects are queued as RefHolder entries and assigned only after the loop ends.
        /// </summary>
        private static void InternalParse(object inst, JsonTextReader r, string defaultNamespace = "Zenbeto.HappyHome20.ObjModel")
        {
            // Pila dei nomi di proprietà
            var names = new Stack<string>();
            // Pila degli oggetti incontrati
            var objs = new Stack<object>();
            // Pila di tipi di proprietà
            var types = new Stack<Type>();
            // Nome proprietà corrente
            string currName = null;
            // Pila di chiavi di un dizionario
            var keys = new Stack<object>();
            // Member on the current object that receives the next value or container; set by
            // PropertyName tokens and restored from the saved name when a container closes.
            MemberInfo curr = null;

            Type type = inst.GetType();
            var o = inst;
            object obj = null;
            // Scratch slot for converted scalar values.
            object kobj = null;

            // The list is replaced rather than cleared, so a list that a caller got from an
            // earlier parse keeps its holders.
            deserializationReferences = new List<RefHolder>();
            var references = deserializationReferences;
            // The root sits at the bottom of objs for the whole parse but never gets a names
            // entry, which is how the closing-token case recognizes the root's own EndObject and
            // skips it.
            objs.Push(inst);

            while (r.Read())
            {
                switch (r.TokenType)
                {
                    case JsonToken.StartObject:
                    case JsonToken.StartArray:
                        // When the innermost open object is a collection being filled, curr is
                        // looked up again on the object below it by the saved name, so the IsPtr
                        // test below sees the member that declared the collection; ElementAt(0) on
                        // a Stack is its top. Any exception here is swallowed and curr is left as
                        // it was.
                        if (objs.Count > 1)
                        {
                            try
                            {
                                if (names.Peek() != null)
                                    curr = objs.ElementAt<object>(0).GetType().IsCollection() ? objs.ElementAt<object>(1).GetType().GetFieldOrProperty(names.Peek()) : curr;
                            }
                            catch { }
                        }

                        // Inside a collection the new container is an element: it gets a null
                        // name, and the element type becomes its declared type.
                        if (type.IsCollection())
                        {
                            // Se la proprietà corrente è Collection, inutile salvarne il nome 
                            names.Push(null);
                            // Si salva il nome del tipo del contenuto
                            type = type.GetCollectionElementType();
                        }
                        else
                        {
                            // Salva nome proprietà corrente e suo Tipo
                            var field = type.GetFieldOrProperty(currName);
                            // currName, set by the preceding PropertyName token, names the member
                            // this container fills; it is saved so curr can be restored when the
                            // container closes.
                            names.Push(currName);


                            // DeserializeTo redirects the value into the non-public instance
                            // member of the current object that the attribute names, and that
                            // member's type decides what gets built.
                            if (field?.GetCustomAttribute<DeserializeTo>() is DeserializeTo dt)
                                field = o.GetType().GetMember(dt.MemberName, BindingFlags.NonPublic | BindingFlags.Instance)?[0];

                            type = field.GetMemberType();
                        }
                        // types keeps the declared type, while type is narrowed below to something
                        // instantiable; the closing step checks the declared one to rebuild
                        // arrays.
                        types.Push(type);

                        if (type.IsDictionary())
                        {
                            // Interface-typed dictionaries are built as Dictionary<K,V> with the
                            // same type arguments.
                            if (type.IsInterface)
                                type = typeof(Dictionary<,>).MakeGenericType(new Type[] { type.GetGenericArguments()[0], type.GetGenericArguments()[1] });
                        }
                        else
                            if (type.IsCollection())
                        {
                            // Every other collection, arrays included, is filled as a List<T> and
                            // converted back when it closes.
                            var elementType = type.GetCollectionElementType();

                            if (type.IsArray)
                            {
                                try
                                {
                                    // Multi-rank arrays are read as nested rows: with element type
                                    // E, rank 2 adds one array level and gives List<E[]>, and rank
                                    // 3 gives List<E[][]>. Any failure leaves the element type as
                                    // it was.
                                    var rank = type.GetArrayRank();
                                    while ((--rank) > 0)
                                        elementType = elementType.MakeArrayType();
                                }
                                catch (Exception) { }
                            }
                            type = typeof(List<>).MakeGenericType(new Type[] { elementType });
                        }
                        else if (type.IsPtr(curr))
                        {
                            // Members that IsPtr selects get a Ref placeholder; its path is filled
                            // from the JSON and resolved after the loop.
                            type = typeof(Ref);
                        }

                        // An abstract declared type can't be created, so null is pushed in its
                        // place, and the "$class" value that must follow replaces it with a
                        // concrete instance; until then type is null.
                        if (!type.IsAbstract)
                            obj = Activator.CreateInstance(type);
                        else
                            obj = null;

                        o = obj;
                        type = o?.GetType();

                        objs.Push(o);
                        break;

                    case JsonToken.EndObject:
                    case JsonToken.EndArray:
                        // The root's own EndObject finds names empty and does nothing; any other
                        // closing token pops the finished container into obj and makes its parent
                        // the current object.
                        if (names.Count > 0)
                        {
                            obj = o;
                            currName = names.Pop();
                            objs.Pop();
                            types.Pop();

                            if (objs.Count > 0)
                            {
                                o = objs.Peek();
                                type = o.GetType();
                            }

                            // A null name marks a collection element, and curr then keeps the
                            // member found when the collection opened.
                            if (currName != null)
                                curr = type.GetFieldOrProperty(currName);

                            // Determina se l'oggetto corrente è l'attributo $class the serializzazione:
                            // se viene riconosciuto, tutto l'oggetto verrà convertito in quanto specificato
                            // da quella stringa
                            var t = obj.GetType();
                            // A type marked MemberForClassNamePrefix names a member whose string
                            // value is prepended to the type's name in its namespace: an N.Thing
                            // whose member holds "Big" is replaced by a new N.BigThing, looked up
                            // with Type.GetType, so only in this assembly or the core library.
                            // Fields and writable properties not marked ExcludeFromJson are copied
                            // over by name; if no such type exists, obj stays as parsed.
                            string classMember = t.GetCustomAttribute<MemberForClassNamePrefix>()?.MemberName;
                            if (classMember != null)
                            {
                                string classPrefix = t.GetFieldOrProperty(classMember).GetFieldOrPropertyValue(obj).ToString();
                                Type converted = IsPlainTypeName(classPrefix) ? Type.GetType(t.Namespace + "." + classPrefix + t.Name) : null;
                                if (converted != null)
                                {
                                    var conv = Activator.CreateInstance(converted);
                                    // Assegna tutti campi dell'obj all'istanza convertita
                                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.GetFirstCustomAttribute<ExcludeFromJson>() == null))
                                        converted.GetFieldOrProperty(field.Name).SetFieldOrPropertyValue(conv, field.GetValue(obj));
                                    foreach (var prop in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.GetFirstCustomAttribute<ExcludeFromJson>() == null))
                                        if (prop.CanWrite)
                                            converted.GetFieldOrProperty(prop.Name).SetFieldOrPropertyValue(conv, prop.GetValue(obj));
                                    obj = conv;
                                }

                            }

                            // Each branch below sets parent for the PutParentHere step; a plain
                            // member close with no curr leaves the case first, so that object gets
                            // neither a parent link nor an OnDeserialized call.
                            object parent;

                            // Se si è arrivati alla fine di un dizionario
                            if (type.IsDictionary())
                            {
                                // Cerca i tipi della chiave e del valore
                                Type k = type.GetGenericArguments()[0];

                                // L'oggetto chiave corrente viene convertito partendo da json-value (uno solo)
                                // e se non è di tipo Type (che è sottotipo di object), viene convertito allo stesso
                                // modo dell'oggetto
                                kobj = type.GetCollectionElementType().Equals(typeof(Type)) ? (r.Value == null || !IsPlainTypeName(r.Value.ToString()) ? null : Type.GetType(defaultNamespace + "." + r.Value)) : (r.Value == null ? null : Convert.ChangeType(r.Value, type.GetCollectionElementType()));
                                // Closing an object inside a dictionary: the value belongs to the
                                // raw JSON key that its PropertyName token pushed. That key is
                                // converted to the dictionary's key type, enums by name, other
                                // primitives with Convert.ChangeType and any other non-string type
                                // through its static FromString(string) method, and the converted
                                // key replaces the raw one on the keys stack.
                                if (k.IsEnum)
                                    keys.Push(Enum.Parse(type.GetGenericArguments()[0], keys.Pop().ToString()));
                                else if (!typeof(string).Equals(k))
                                    if (k.IsPrimitive)
                                        keys.Push(Convert.ChangeType(keys.Pop(), k));
                                    else
                                        keys.Push(k.GetMethod("FromString").Invoke(null, new object[] { keys.Pop() }));
                                // A Ref value is not added yet; its holder performs the Add under
                                // the same key later.
                                if (obj is Ref)
                                    references.Add(new RefHolder { Field = null, HoldingObj = o, Ref = (Ref)obj, Key = keys.Pop() });
                                else
                                    type.GetMethod("Add").Invoke(o, new object[] { keys.Pop(), obj });

                                // The dictionary is still on top of objs, so Skip(1) gives the
                                // object that owns it, and that owner, not the dictionary, becomes
                                // the value's parent.
                                parent = objs.Skip(1).FirstOrDefault();
                            }
                            else
                                // Se si è arrivati alla fine di una collection
                                if (type.IsCollection())
                            {
                                // In questo caso se il tipo di contenuto dell'array non è stato già dichiarato,
                                // si assume sia lo stesso del tipo di tutti gli elementi dell'array:
                                // 1. Converte la collezione in un array
                                // 2. Recupera l'elemento dell'array
                                // 3. Recupera il tipo dell'elemento
                                // 4. Converte l'array in una lista 
                                // 5. Riporta il tipo della collezione a quello assunto dell'array (attenzione,
                                //    tipizzazione debole, se i tipi degli elementi dell'array non sono uguali
                                //    si hanno delle eccezioni)
                                if (types.Peek().IsArray && obj.GetType().IsCollection())
                                {
                                    // Reached when the collection was declared as an array and the
                                    // closed element is itself a list, that is, a row of a
                                    // multi-rank or jagged array. The row is retyped to its first
                                    // element's runtime type through Cast and ToList, then turned
                                    // into an array; an empty row or a null first element makes
                                    // the retyping throw, and the catch keeps the list's own type.
                                    // Holders pointing at the list are repointed to the new array.
                                    var srcList = obj;
                                    try
                                    {
                                        var ol = obj as IList;
                                        var tl = typeof(Enumerable).GetMethod("Cast")
                                            .MakeGenericMethod(ol[0].GetType())
                                            .Invoke(null, new[] { ol });
                                        obj = typeof(Enumerable).GetMethod("ToList")
                                            .MakeGenericMethod(ol[0].GetType())
                                            .Invoke(null, new[] { tl });

                                    }
                                    catch (Exception) { }
                                    // Example: a row read as a List<int> becomes an int[] before
                                    // it is added to the outer List<int[]>.
                                    obj = obj.GetType().GetMethod("ToArray").Invoke(obj, new object[] { });
                                    foreach (var h in references.Where(rh => ReferenceEquals(rh.HoldingObj, srcList)))
                                        h.HoldingObj = obj;
                                }
                                // Si aggiunge l'elemento corrente
                                if (obj is Ref)
                                {
                                    // A Ref element records the current Count as its index and
                                    // reserves the slot with null, so later elements keep their
                                    // positions and Replace writes the target back into that slot.
                                    references.Add(new RefHolder { Field = null, HoldingObj = o, Ref = (Ref)obj, Key = ((IList)o).Count });
                                    type.GetMethod("Add").Invoke(o, new object[] { null });
                                }
                                else
                                    type.GetMethod("Add").Invoke(o, new object[] { obj });

                                // As with dictionaries, an element's parent is the object that
                                // owns the collection.
                                parent = objs.Skip(1).FirstOrDefault();
                            }
                            else
                            {
                                // Se la proprietà corrente è Collection, inutile analizzarne il tipo
                                // perchè il suo contenuto lo è già stato
                                if (curr == null)
                                    break;

                                // The same DeserializeTo redirect as when the container opened, so
                                // the value lands in the attribute's member.
                                if (curr.GetCustomAttribute<DeserializeTo>() is DeserializeTo dt)
                                    curr = o.GetType().GetMember(dt.MemberName, BindingFlags.NonPublic | BindingFlags.Instance)?[0];
                                var subt = curr.GetMemberType();

                                // Array members were read into a List and are converted with
                                // ToArray; holders that pointed at the list move to the array.
                                if (subt.IsArray)
                                {                                    
                                    var srcList = obj;
                                    obj = obj.GetType().GetMethod("ToArray").Invoke(obj, new object[] { });
                                    foreach (var h in references.Where(rh => ReferenceEquals(rh.HoldingObj, srcList)))
                                        h.HoldingObj = obj;
                                    Array umk = obj as Array;
                                    
                                    // Rank-2 members were read as rows (the List<E[]> chosen on
                                    // opening), so a new m by n array is sized from the row count
                                    // and the first row's length, then filled cell by cell.
                                    if (subt.GetArrayRank() == 2)
                                    {
                                        Array nm = (Array)subt.GetConstructors()[0].Invoke(new object[] { umk.Length, ((Array)umk.GetValue(0)).Length });    // <= array m X n
                                        
                                        if (nm.Length > 0)
                                        {
                                            // If every cell has the runtime type of cell [0,0] and
                                            // that type differs from the declared element type,
                                            // the matrix is built with that type instead: an
                                            // object[,] whose cells are all strings becomes
                                            // string[,]. A null [0,0] or any mismatching cell
                                            // keeps the declared type.
                                            Type nullType = ((Array)umk.GetValue(0)).GetValue(0)?.GetType();

                                            for (int i = 0; i < nm.GetLength(0); i++)
                                            {
                                                if (nullType == null)
                                                    break;
                                                for (int j = 0; j < nm.GetLength(1); j++)
                                                {
                                                    if (!((Array)umk.GetValue(i)).GetValue(j).GetType().Equals(nullType))
                                                    {
                                                        nullType = null;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (nullType != null)
                                            {
                                                if (!nullType.Equals(subt.GetElementType()))
                                                    nm = (Array)nullType.MakeArrayType(2).GetConstructors()[0].Invoke(new object[] { umk.Length, ((Array)umk.GetValue(0)).Length }); // <= array m X n
                                            }
                                        }

                                        for (int i = 0; i < nm.GetLength(0); i++)
                                        {
                                            for (int j = 0; j < nm.GetLength(1); j++)
                                            {
                                                nm.SetValue((((Array)umk.GetValue(i)).GetValue(j)), i, j);
                                            }
                                        }
                                        obj = nm;
                                    }
                                }
                                // Assegna l'oggetto corrente all'attributo
                                if (obj is Ref)
                                    references.Add(new RefHolder { Field = curr, HoldingObj = o, Ref = (Ref)obj });
                                else if ((curr as PropertyInfo)?.CanWrite ?? true)
                                    curr.SetFieldOrPropertyValue(o, obj);
                                // parent is the owner of the member. Above, a Ref becomes a holder
                                // bound to curr, and any other value is stored unless curr is a
                                // read-only property; fields always accept it.
                                parent = o;
                            }

                            // war retain in parent 
                            var memberOpt = obj?.GetType()?.GetFieldOrProperties()?.Where(x => x.GetCustomAttribute<PutParentHere>() != null)?.FirstOrDefault();
                            // The first member of the closed object marked PutParentHere receives
                            // the parent chosen above, linking a child to the object that holds
                            // it.
                            if (memberOpt != null)
                                memberOpt.SetFieldOrPropertyValue(obj, parent);

                            // Then the first parameterless method marked [OnDeserialized] is
                            // invoked. It runs as soon as this object closes, after its children's
                            // hooks and before any Ref in the tree is resolved, so Ref-valued
                            // members are not yet assigned at that point.
                            var initMethod = obj.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.GetParameters().Length == 0 && x.GetFirstCustomAttribute<System.Runtime.Serialization.OnDeserializedAttribute>() != null).FirstOrDefault();
                            if (initMethod != null)
                                initMethod.Invoke(obj, new object[] { });
                        }
                        break;

                    // JSCase -> Java Case
                    case JsonToken.PropertyName:
                        // Names are case-converted for member lookup; inside a dictionary the raw
                        // name is pushed instead as the key and converted when its value arrives.
                        currName = FromJSCase((string)r.Value);
                        // Testing "$class" first keeps type out of the check while an abstract
                        // member's null placeholder has left type null.
                        if (currName != "$class" && !type.IsDictionary())
                            curr = type.GetFieldOrProperty(currName);
                        if (type != null && type.IsDictionary())
                            keys.Push((string)r.Value);
                        break;

                    case JsonToken.String:
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.Boolean:
                    case JsonToken.Null:
                    case JsonToken.Date:
                        // "$class" swaps the current object for an instance of the named type,
                        // trying Name + "Impl" in defaultNamespace via Type.GetType, then the same
                        // name in the entry assembly (Type.GetType only searches this assembly and
                        // the core library), then the bare name: "Thing" tries ...ThingImpl before
                        // ...Thing. It is ignored at the root, where names is empty, and inside
                        // Ref objects.
                        if (currName == "$class")
                        {
                            if (names.Count > 0 && (type == null || !type.Equals(typeof(Ref))))
                            {
                                bool nullSet = false;
                                // The placeholder is discarded, so "$class" must come before the
                                // object's other properties; values already set on it would be
                                // lost.
                                objs.Pop();
                                type = null;
                                if (IsPlainTypeName(r.Value.ToString()))
                                {
                                    type = Type.GetType(defaultNamespace + "." + r.Value.ToString() + "Impl");
                                    if (type == null)
                                        type = Assembly.GetEntryAssembly().GetType(defaultNamespace + "." + r.Value.ToString() + "Impl");
                                    if (type == null)
                                        type = Type.GetType(defaultNamespace + "." + r.Value.ToString());
                                }
                                // A missing or non-plain name falls back to a
                                // Dictionary<string,object> that keeps the name under "$class";
                                // with type now a dictionary, the remaining properties take the
                                // dictionary branches.
                                if (type == null)
                                {
                                    type = typeof(Dictionary<string, object>);
                                    nullSet = true;
                                }

                                obj = Activator.CreateInstance(type);
                                if (nullSet)
                                    ((Dictionary<string, object>)obj)["$class"] = r.Value.ToString();

                                o = obj;
                                type = o.GetType();
                                objs.Push(o);
                            }
                        }
                        else if (type.IsDictionary())
                        {
                            // Cerca i tipi della chiave e del valore
                            Type k = type.GetGenericArguments()[0];

                            // L'oggetto chiave corrente viene convertito partendo da json-value (uno solo)
                            // e se non è di tipo Type (che è sottotipo di object), viene convertito allo stesso
                            // modo dell'oggetto
                            if (type.GetCollectionElementType().Equals(typeof(Type)))
                                kobj = r.Value == null || !IsPlainTypeName(r.Value.ToString()) ? null : Type.GetType(defaultNamespace + "." + r.Value);
                            else if (type.GetCollectionElementType().IsEnum)
                                if (r.Value == null)
                                    kobj = null;
                                else if (r.Value.GetType().IsPrimitive)
                                    kobj = Enum.ToObject(type.GetCollectionElementType(), r.Value);
                                else
                                    kobj = Enum.Parse(type.GetCollectionElementType(), r.Value.ToString());
                            else
                                kobj = r.Value == null ? null : Convert.ChangeType(r.Value, type.GetCollectionElementType());  
                                                    
                            // A scalar inside a dictionary: the value was converted just above to
                            // the collection element type, Type values by name in
                            // defaultNamespace, enums from a number or a name, and the rest with
                            // Convert.ChangeType, needed because Newtonsoft reports integers as
                            // long and floats as double. The key pushed by PropertyName is
                            // converted as for object values, so {"On": 3} into Dictionary<E,int>
                            // adds E.On with the long 3 turned into int 3.
                            if (k.IsEnum)
                                keys.Push(Enum.Parse(type.GetGenericArguments()[0], keys.Pop().ToString()));
                            else if (!typeof(string).Equals(k))
                                if (k.IsPrimitive)
                                    keys.Push(Convert.ChangeType(keys.Pop(), k));
                                else
                                    keys.Push(k.GetMethod("FromString").Invoke(null, new object[] { keys.Pop() }));

                            type.GetMethod("Add").Invoke(o, new object[] { keys.Pop(), kobj });
                        }                        
                        else if (type.IsCollection())
                        {
                            // Array and list elements: enums are parsed from the value's text,
                            // which Enum.Parse accepts as a name or as a number, and other values
                            // are changed to the element type.
                            if (type.GetCollectionElementType().IsEnum)
                                kobj = r.Value == null ? null : Enum.Parse(type.GetCollectionElementType(), r.Value.ToString());
                            else
                                kobj = r.Value == null ? null : Convert.ChangeType(r.Value, type.GetCollectionElementType());
                            type.GetMethod("Add").Invoke(o, new object[] { kobj });
                        }
                        else if (curr != null)
                        {
                            if (curr?.GetCustomAttribute<DeserializeTo>() is DeserializeTo dt)
                                curr = o.GetType().GetMember(dt.MemberName, BindingFlags.NonPublic | BindingFlags.Instance)?[0];
                            // Read-only properties are skipped without error, while fields are
                            // always written.
                            if ((curr as PropertyInfo)?.CanWrite ?? true)
                            {
                                // Enum and nullable-enum members accept null or "" as the type's
                                // default (0 for an enum, null for the nullable), a name through
                                // Enum.Parse with the default on failure, and a number through
                                // Enum.ToObject.
                                if (curr.GetMemberType().IsEnum || curr.GetMemberType().Name == "Nullable`1" && curr.GetMemberType().GetGenericArguments()[0].IsEnum)
                                {
                                    Type tempType = curr.GetMemberType();
                                    if (tempType.Name == "Nullable`1")
                                        tempType = tempType.GetGenericArguments()[0];
                                    if (r.Value == null || r.Value.Equals(""))
                                        kobj = Activator.CreateInstance(curr.GetMemberType());
                                    else if (r.Value is string)
                                    {
                                        try
                                        {
                                            kobj = Enum.Parse(tempType, (string)r.Value);
                                        }
                                        catch (Exception) { kobj = Activator.CreateInstance(curr.GetMemberType()); }
                                    }
                                    else
                                        kobj = Enum.ToObject(tempType, r.Value);

                                }
                                else if (r.Value is string && typeof(DateTime).Equals(curr.GetMemberType()))
                                    kobj = DateTime.ParseExact(r.Value.ToString(), "s", CultureInfo.InvariantCulture);
                                else if (r.Value is System.Numerics.BigInteger && typeof(ulong).Equals(curr.GetMemberType()))
                                    kobj = BitConverter.ToUInt64(((System.Numerics.BigInteger)r.Value).ToByteArray(), 0);
                                else if (curr.GetMemberType().Name == "Nullable`1")
                                    kobj = r.Value == null ? null : Activator.CreateInstance(curr.GetMemberType(), Convert.ChangeType(r.Value, curr.GetMemberType().GetGenericArguments()[0]));
                                else
                                    kobj = r.Value == null ? null : Convert.ChangeType(r.Value, curr.GetMemberType());
                                // The other member types were converted above: date strings with
                                // the same "s" pattern WriteItem uses, while a value the reader
                                // already turned into a DateTime falls through to
                                // Convert.ChangeType; integers too large for long, which
                                // Newtonsoft hands over as BigInteger, through their little-endian
                                // bytes (ulong.MaxValue arrives as eight 0xFF bytes plus a 0x00
                                // sign byte, of which the first eight are read); nullables by
                                // converting the inner value; and the rest with
                                // Convert.ChangeType.
                                curr.SetFieldOrPropertyValue(o, kobj);
                            }
                        }
                        break;                        
                }
            }
            // Only now, with the whole tree built, are the holders resolved against the root, so a
            // Ref may name an object that appears later in the text; holders whose Ref has no path
            // stay unassigned.
            foreach (var holder in references.Where(x => x.Ref?.Path != null))
                holder.Replace(inst);
        }
        #endregion

        #region Private Serialization Fields

        /// <summary>
        /// Object to path, filled by AnalyzeMember and read by WriteItem for IsPtr members; it
        /// compares objects with their own Equals and GetHashCode, unlike the identity check
        /// walkStack uses.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<object, string> refobjsMap;

        /// <summary>
        /// Objects on the current Analyze recursion chain; its depth also selects which entry of
        /// each main-location chain is compared.
        /// </summary>
        [ThreadStatic]
        private static Stack<object> walkStack;

        /// <summary>
        /// Types on the current ExtractMainLocations chain, stopping the recursion at a type that
        /// is already being expanded.
        /// </summary>
        [ThreadStatic]
        private static Stack<Type> typeWalkStack;

        /// <summary>
        /// Members from the root type down to the one being examined, copied root-first into
        /// mainLocations.
        /// </summary>
        [ThreadStatic]
        private static Stack<MemberInfo> memberInfoStack;

        /// <summary>
        /// Caller's object-to-path function; a non-null result takes precedence over refobjsMap.
        /// </summary>
        [ThreadStatic]
        private static Func<object, string> refobjsResolver;

        /// <summary>
        /// Objects that an IsPtr member pointed to but that had no path; each was written as null.
        /// </summary>
        [ThreadStatic]
        public static List<object> missingElements;

        /// <summary>
        /// Element type to the chain of members leading from the root type to its main collection.
        /// </summary>
        [ThreadStatic]
        public static Dictionary<Type, List<MemberInfo>> mainLocations;

        [ThreadStatic]
        private static Stack<string> Paths = new Stack<string>();

        private static string lastName = "";

        #endregion

        #region Last Op. of Serialization
        /// <summary>
        /// Map from the most recent Stringify on this thread; null on a thread that has not called
        /// Stringify yet.
        /// </summary>
        public static Dictionary<object, string> LastReferencedObjectMap
        {
            get
            {
                return refobjsMap;
            }
        }

        public static List<object> LastMissingObjects
        {
            get
            {
                return missingElements;
            }
        }
        #endregion

        #region Case conversion utilities functions

        /// <summary>
        /// Returns ident unchanged when StartsUpperCase holds and otherwise lower-cases its first
        /// character; FromJSCase upper-cases the first character on reading, so members are found
        /// either way.
        /// </summary>
        public static string JSCase(string ident, MemberInfo mi=null)
        {
            if (!ident.StartsUpperCase())
                return ident.Substring(0, 1).ToLower() + ident.Substring(1);
            else
                return ident;
        }

        /// <summary>
        /// Decides what is walked and written: static fields, members marked ExcludeFromJson, and
        /// members whose type is IStateProperty&lt;T&gt; for any T (matched by generic type name)
        /// are left out.
        /// </summary>
        public static bool IsIncluded(Type t, MemberInfo mi)
        {
            return !((mi as FieldInfo)?.IsStatic ?? false) &&
                   mi.GetFirstCustomAttribute<ExcludeFromJson>() == null &&
                   mi.GetMemberType().Name != "IStateProperty`1";
        }
        #endregion

        #region Stringifiers

        /// <summary>
        /// Recursive serialization of 'obj' object
        /// </summary>
        /// <param name="obj">object to be serialized</param>
        /// <param name="w">JSONwriter object to be used</param>
        /// <param name="referencedObjectsResolver">A delegate function to map objects to assigned "path" (by the programmer)</param>
        public static void Stringify(object inst, JsonTextWriter w, Func<object, string> referencedObjectsResolver = null, bool skipAnalysis = false)
        {
            // Every run starts from fresh maps and stacks on this thread, so the results of an
            // earlier run remain only in collections a caller already took.
            refobjsMap = new Dictionary<object, string>();
            refobjsResolver = referencedObjectsResolver;
            walkStack = new Stack<object>();
            typeWalkStack = new Stack<Type>();
            memberInfoStack = new Stack<MemberInfo>();
            missingElements = new List<object>();            
            // TypesAssignable makes two keys equal when either type is assignable to the other.
            mainLocations = new Dictionary<Type, List<MemberInfo>>(new TypesAssignable());

            // With skipAnalysis set, refobjsMap stays empty, so only referencedObjectsResolver can
            // supply paths, and every other IsPtr value is written as null and added to
            // missingElements.
            if (!skipAnalysis)
            {
                // The type walk must run first, since Analyze descends only into members that lie
                // on one of the chains it records.
                ExtractMainLocations(inst.GetType());
                Analyze(inst, "", null);
            }

            Paths = new Stack<string>();
            InternalStringify((object)inst, w);


        }

        /// <summary>
        /// Recursive serialization of 'obj' object
        /// </summary>
        /// <param name="obj">object to be serialized</param>
        /// <param name="referencedObjectsResolver">A delegate function to map objects to assigned "path" (by the programmer)</param>
        public static string Stringify(object inst, Func<object, string> referencedObjectsResolver = null, bool skipAnalysis = false, bool indent = true)
        {
            using (var sw = new StringWriter())
            using (var w = new JsonTextWriter(sw))
            {
                // Indented output by default; pass indent false for compact JSON.
                if (indent)
                    w.Formatting = Formatting.Indented;
                Stringify(inst, w, referencedObjectsResolver, skipAnalysis);
                return sw.ToString();
            }
        }
        #endregion

        #region Retrieve ObsMap for T (sub-)objects in program
        /// <summary>
        /// Records, for each element type of a [MainLocation] collection member, the member chain
        /// from the root type to it, recursing only through such members. With root.Items a
        /// [MainLocation] List&lt;A&gt; and A.Children a [MainLocation] List&lt;B&gt;, it maps A to
        /// [Items] and B to [Items, Children]. With [ExamineDerived] on the element type, every
        /// other type in its assembly assignable to it gets the same chain and is expanded too.
        /// </summary>
        private static void ExtractMainLocations(Type t)
        {
            // A type already on typeWalkStack is being expanded higher up, so returning here stops
            // cycles such as a type whose collection holds its own type.
            if (t == null || typeWalkStack.Contains(t))
                return;

            typeWalkStack.Push(t);

            foreach (var mi in t.GetFieldOrProperties())
            {
                // Only members of generic type count, and the first type argument is taken: the
                // element type of a List, but the key type of a Dictionary.
                var genericParameters = mi.GetFieldOrPropertyType().GetGenericArguments();
                if (genericParameters.Length > 0)
                    // nel caso di generici LIST o DICTIONARY
                {
                    var subtype = mi.GetFieldOrPropertyType().GetGenericArguments()[0];
                    // Primitive, enum, string and date element types are passed over.
                    if (!subtype.IsPrimitive && !subtype.IsEnum && subtype != typeof(string) && subtype != typeof(DateTime) &&
                    subtype != typeof(DateTimeOffset) && subtype != typeof(DateTime?) && subtype != typeof(DateTimeOffset?))
                    {
                        // Pushed for every qualifying member, but only [MainLocation] members
                        // record a chain or recurse; Reverse turns the stack into root-first
                        // order.
                        memberInfoStack.Push(mi);

                        //foreach main list register path
                        if (mi.GetCustomAttribute<MainLocation>() != null)
                        {
                            if (subtype.GetCustomAttribute<ExamineDerived>() != null)
                            // examine derived types, sub-elements of collection basetype
                            {
                                foreach (var ot in subtype.Assembly.DefinedTypes.Where(ot => ot != subtype && subtype.IsAssignableFrom(ot)))
                                {
                                    mainLocations[ot] = memberInfoStack.Reverse().ToList();

                                    ExtractMainLocations(ot);
                                }
                            }

                            mainLocations[subtype] = memberInfoStack.Reverse().ToList();

                            ExtractMainLocations(subtype);
                        }

                        memberInfoStack.Pop();
                    }
                }
            }

            typeWalkStack.Pop();
        }
        #endregion

        #region ObsMap Initialization using reflection

        /// <summary>
        /// Visits the members of o that lie on a main-location chain at the current depth and hands
        /// each value to AnalyzeMember with the path extended by its JSON-cased name. At the root
        /// objectPath is null and chains are picked by their first member; below the root that
        /// filtered list is passed down. With walkStack depth d, a member is followed only when
        /// some chain has at least d entries and its entry d-1 is that member: at the root d is 1,
        /// so root.Items matches [Items, Children] through entry 0.
        /// </summary>
        private static void Analyze(object o, string Path, List<List<MemberInfo>> objectPath)
        {
            if (o == null)
                return;

            // Evita ricorsione infinita sui riferimenti circolari
            if (walkStack.Contains(o, new ReferenceEqualsEqualityComparer<object>()))
                return;

            // Reference identity, not Equals, detects a cycle back to an object on the current
            // chain, which is then skipped.
            walkStack.Push(o);

            // Writes every visited path to standard output.
            Console.WriteLine(Path);

            // Ciclo su tutti i campi tipo field dell'oggetto corrente, non deve esser static,
            // ExcludeFromJSON non deve essere presente ed il suo valore non deve essere nullo
            foreach (var mi in o.GetType().GetFieldOrProperties().Where(x => IsIncluded(o.GetType(), x)))
            {
                var obj2 = mi.GetFieldOrPropertyValue(o);

                var x = objectPath;
                if (objectPath == null)
                    x = mainLocations.Values.Where(y => y[0] == mi).ToList();

                if (x.Any(z => z.Count >= walkStack.Count && z[walkStack.Count - 1] == mi))
                    AnalyzeMember(obj2, mi.GetFieldOrPropertyType(), mi, Path + "/" + JSCase(mi.Name), x);
            }

            walkStack.Pop();
        }

        /// <summary>
        /// Dictionaries and other collections are walked element by element, extending the path
        /// with the key or index while mi stays the collection member, e.g. "/items/0". For any
        /// other value, the first mainLocations entry whose key type accepts t decides: if its
        /// chain ends with mi, o is recorded under p as its main location.
        /// </summary>
        public static void AnalyzeMember(object o, Type t, MemberInfo mi, string p, List<List<MemberInfo>> objectPath)
        {
            // Se l'oggetto è nullo, non serve faccio niente!
            if (o == null) return;

            bool foundMainPath = false;

            if (t.IsDictionary())
            {
                var obj = o as IDictionary;
                foreach (var key in obj.Keys)
                    AnalyzeMember(obj[key], obj[key]?.GetType(), mi, p + "/" + key, objectPath);
            }
            else if (t.IsCollection())
            {
                var lst = o as IEnumerable;
                int i = 0;
                foreach (var value in lst)
                    AnalyzeMember(value, value?.GetType(), mi, p + "/" + i++, objectPath);
            }
            else if (mainLocations.Where(x => x.Key.IsAssignableFrom(t)).FirstOrDefault().Value.Last() == mi)
            {
                // A later main path for the same object overwrites an earlier one.
                refobjsMap[o] = p;
                foundMainPath = true;
            }

            // Se l'oggetto non è di un dipo semplice, faccio l'analisi
            // delle sue sotto-proprietà, altrimenti so che sarà template
            // e la faccio solo se non è conosciuto
            if (!t.IsValueType && !t.IsPrimitive && !typeof(string).Equals(t) && !t.IsSubclassOf(typeof(System.Type)) &&
                !typeof(object).Equals(t) && !t.IsCollection())
            {
                // Reference-type objects are analysed further when this is their main location or
                // they have no path yet, so an object reached again elsewhere is not walked twice;
                // value types, strings, Type, object and collections are not descended into.
                if (foundMainPath || !refobjsMap.ContainsKey(o))
                        Analyze(o, p, objectPath);
            }
        }
        #endregion

        #region Internal stringifier

        /// <summary>
        /// Writes a non-null object as a JSON object whose first property is "$class", the runtime
        /// type's short name without namespace, which the parser resolves within its default
        /// namespace; public fields come before public properties, each filtered by IsIncluded and
        /// named by JSCase. "$class" must come first because the parser drops anything set on a
        /// placeholder before it.
        /// </summary>
        private static void InternalStringify(object inst, JsonTextWriter w)
        {
            if (inst == null)
            {
                w.WriteNull();
            }
            else
            {
                Paths.Push(lastName);
                w.WriteStartObject();
                w.WritePropertyName("$class");
                w.WriteValue(inst.GetType().Name);

                foreach (var f in inst.GetType().GetFields().Where(x => IsIncluded(inst.GetType(), x)))
                {
                    lastName = f.Name;

                    w.WritePropertyName(JSCase(f.Name));
                    WriteItem(w, f.GetValue(inst), f.FieldType, f);
                }
                foreach (var p in inst.GetType().GetProperties().Where(x => IsIncluded(inst.GetType(), x)))
                {
                    lastName = p.Name;

                    w.WritePropertyName(JSCase(p.Name));
                    WriteItem(w, p.GetValue(inst), p.PropertyType, p);
                }
                w.WriteEndObject();
                Paths.Pop();
            }
        }

        /// <summary>
        /// Writes one value as declared by t, switching to the runtime type where t is object; mi
        /// is passed down so IsPtr checks the member that holds the value, for collection and
        /// dictionary items as well.
        /// </summary>
        private static void WriteItem(JsonTextWriter w, object o, Type t, MemberInfo mi = null)
        {
            if (o == null)
            {
                w.WriteNull();
            }
            else if (t.IsArray && t.GetArrayRank() > 1)
            {
                // Multi-rank arrays become nested JSON arrays in row-major order. indexes works
                // like an odometer: after each cell the last index is increased, and whenever an
                // index reaches its dimension's length it resets to 0, that array is closed and
                // the index to its left is increased, with the inner arrays reopened afterwards.
                // For int[2,3] this writes [[c00,c01,c02],[c10,c11,c12]].
                var indexes = Enumerable.Repeat(0, t.GetArrayRank()).ToArray();
                var o_array = (Array)o;
                int dim = indexes.Length - 1;
                for (int i = 0; i < indexes.Length; i++)
                    w.WriteStartArray();
                while (dim >= 0 && o_array.Length > 0)
                {
                    WriteItem(w, o_array.GetValue(indexes), t.GetElementType());

                    dim = indexes.Length - 1;
                    do
                    {
                        indexes[dim]++;
                        if (indexes[dim] == o_array.GetLength(dim))
                        {
                            indexes[dim] = 0;
                            dim--;
                            w.WriteEndArray();
                        }
                        else
                            break;
                    } while (dim >= 0);
                    if (dim >= 0)
                    {
                        for (int i = dim + 1; i < indexes.Length; i++)
                            w.WriteStartArray();
                    }

                }
                // An empty array skips the loop, so the levels opened above are closed here: rank
                // 2 gives [[]].
                if (o_array.Length == 0)
                    for (int i = 0; i < indexes.Length; i++)
                        w.WriteEndArray();
            }
            else if (t.IsArray || t.Name.Contains("List`1") || t.Name.Contains("Set`1") || t.Name == "IEnumerable`1")
            {
                // Arrays, types whose generic name contains List`1 or Set`1, and IEnumerable<T>
                // itself become JSON arrays; each item is written by its runtime type, and null
                // items by the null check at the top.
                var list = (IEnumerable)o;
                w.WriteStartArray();
                foreach (var l in list)
                    WriteItem(w, l, l?.GetType(), mi);
                w.WriteEndArray();
            }
            else if (t.Name == "IDictionary`2" || t.Name == "Dictionary`2")
            {
                // Only IDictionary<K,V> and Dictionary<K,V>, matched by name, become JSON objects
                // keyed by ToString(); bool keys are lower-cased, so True is written as true.
                var dict = (IDictionary)o;
                w.WriteStartObject();
                foreach (var k in dict.Keys)
                {
                    w.WritePropertyName(k is bool ? k.ToString().ToLower() : k.ToString());
                    WriteItem(w, dict[k], dict[k]?.GetType(), mi);
                }
                w.WriteEndObject();
            }
            else if (typeof(DateTime).Equals(t))
            {
                // The "s" pattern (yyyy-MM-ddTHH:mm:ss, with no fraction or offset) matches the
                // ParseExact call in InternalParse.
                w.WriteValue(((DateTime)o).ToString("s", CultureInfo.InvariantCulture));
            }
            else if (typeof(string).Equals(t))
            {
                w.WriteValue((string)o);
            }
            else if (typeof(object).Equals(t))
            {
                // A member declared as object is written according to its runtime type.
                WriteItem(w, o, o.GetType());
            }
            else if (t.IsSubclassOf(typeof(System.Type)))
            {
                // Types are written by short name only; the parser resolves such names within its
                // default namespace.
                w.WriteValue((o as Type).Name);
            }
            else if (t.IsEnum)
            {
                // Enums without [Flags] are written by name and flag enums as their int value; the
                // parser accepts either form.
                if (t.GetCustomAttribute<FlagsAttribute>() == null)
                    w.WriteValue(o.ToString());
                else
                    w.WriteValue((int)o);
            }
            else if (t.IsPrimitive)
            {
                // Picks the JsonTextWriter.WriteValue overload whose parameter type is exactly t.
                var meth = w.GetType().GetMethod("WriteValue", new Type[] { t });
                meth.Invoke(w, new[] { o });
            }
            else if (t.Name == "Nullable`1")
            {
                if (o == null)
                    w.WriteNull();
                else if (t.GetGenericArguments()[0].IsEnum)
                    w.WriteValue(t.GetProperty("Value").GetGetMethod().Invoke(o, new object[] { }).ToString());
                else
                {
                    var meth = w.GetType().GetMethod("WriteValue", new Type[] { t.GetGenericArguments()[0] });
                    meth.Invoke(w, new[] { t.GetProperty("Value").GetGetMethod().Invoke(o, new object[] { }) });
                }
            }
            else if (t.IsPtr(mi))
            {
                // An IsPtr value becomes a Ref object when a path is known, from the resolver or
                // from refobjsMap, and the resolver's path wins when both exist. Without a path
                // the value is written as null and listed in missingElements.
                if (refobjsMap.ContainsKey(o) || (refobjsResolver != null && refobjsResolver(o) != null))
                {
                    w.WriteStartObject();

                    w.WritePropertyName("$class");
                    w.WriteValue("Ref");

                    w.WritePropertyName("path");
                    if (refobjsResolver != null)
                        w.WriteValue(refobjsResolver(o) ?? refobjsMap[o]);
                    else
                        w.WriteValue(refobjsMap[o]);

                    w.WriteEndObject();
                }
                else
                {
                    missingElements.Add(o);
                    w.WriteNull();
                }
            }
            else
                InternalStringify(o, w);
        }
        #endregion

        #region Equality Utilities

        /// <summary>
        /// Identity equality for the cycle check in Analyze; Enumerable.Contains only calls Equals
        /// here, so the hash is not consulted.
        /// </summary>
        internal class ReferenceEqualsEqualityComparer<T> : IEqualityComparer<T>
        {
            public bool Equals(T x, T y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Treats two types as equal when either is assignable to the other, such as a base class
        /// and its subclass; used as the mainLocations key comparer.
        /// </summary>
        internal class TypesAssignable : IEqualityComparer<Type>
        {
            public bool Equals(Type x, Type y)
            {
                return x.IsAssignableFrom(y) || y.IsAssignableFrom(x);
            }

            public int GetHashCode(Type obj)
            {
                return obj.GetHashCode();
            }
        }
        #endregion
    }
}
