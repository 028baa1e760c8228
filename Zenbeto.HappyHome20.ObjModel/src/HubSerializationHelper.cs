/*
 * Turns an ElveVo into a JSON string through JSONSerialize, optionally reusing object references
 * recorded while serializing a second hub. The two-hub overload reads JSONSerialize's Last*
 * collections, so each Stringify call must finish before those collections are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.ObjModel.JSONConvert;
using Zenbeto.Utils;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public static class HubSerializationHelper
    {

        public static string Serialize(this ElveVo hub)
        {
            return JSONSerialize.Stringify(hub, null, false, true);
        }

        /// <summary>
        /// Treats two objects as equal when they have the same runtime type and equal Id, and falls
        /// back to reference equality when the dynamic Id lookup throws.
        /// </summary>
        internal class HubObjectsEqualityComparer : IEqualityComparer<object>
        {

            public new bool Equals(object x, object y)
            {
                try
                {
                    return x?.GetType() == y?.GetType() && ((dynamic)x)?.Id == ((dynamic)y)?.Id;
                }
                catch(Exception)
                {
                    return x == y;
                }
            }

            public int GetHashCode(object obj)
            {
                try
                {
                    // Hashes by Id, so objects that Equals matches by Id fall into the same
                    // bucket.
                    return ((dynamic)obj).Id.GetHashCode();
                }
                catch
                {
                    return obj.GetHashCode();
                }
            }
        }

        public static string Serialize(this ElveVo hub, ElveVo hub2)
        {
            String res1 = JSONSerialize.Stringify(hub, null, false, true);
            if (JSONSerialize.LastMissingObjects.Count == 0)
                return res1;

            // The result is unused; the call matters because it refills LastReferencedObjectMap
            // with hub2's objects.
            String res2 = JSONSerialize.Stringify(hub2, null, false, true);
            var refObjs = new Dictionary<object, string>(
                JSONSerialize.LastReferencedObjectMap.
                    Where(kv => {
                        // Keeps only entries whose type has an Id member of non-primitive type.
                        var f = ReflectionUtils.GetFieldOrProperty(kv.Key.GetType(), "Id");
                        if (f == null)
                            return false;
                        var t = ReflectionUtils.GetFieldOrPropertyType(f);
                        return t?.IsPrimitive == false;
                    })
                    .ToDictionary(x => x.Key, x => x.Value), new HubObjectsEqualityComparer());

            // This is a second pass over hub. For each object, the callback returns the string
            // that hub2's pass recorded for an equal object, or null if there is none.
            return JSONSerialize.Stringify(hub, (x) =>
            {
                if (!refObjs.ContainsKey(x))
                    return null;

                return refObjs[x];
            }, false, true);
        }

    }
}
