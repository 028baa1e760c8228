/*
 * Attributes that carry no logic of their own; other code reads them by reflection to steer
 * serialization, TypeScript output, bus selection and value metadata. None declares
 * `AttributeUsage`, so each takes the language default: it can be put on any target, only once per
 * target, and it is inherited by derived classes.
 */
using System;


namespace Zenbeto.HappyHome20.Attributes
{
    public class JsonConvertible : Attribute { }

    public class MainLocation : Attribute { }
    public class ExamineDerived : Attribute { }
    public class SerializeAlways : Attribute { }
    public class ExcludeFromJson : Attribute { }
    public class PutParentHere : Attribute { }
    public class SupervisionClass : Attribute { }

    public class DeserializeTo : Attribute
    {
        /// <summary>
        /// Holds the name of the member that deserialized data is directed to; the name is stored
        /// exactly as given.
        /// </summary>
        public string MemberName;
        public DeserializeTo(string memberName) { MemberName = memberName; }
    }

    public class TSInclude : Attribute { }

    public class TSNamespaces : Attribute
    {
        /// <summary>
        /// Holds the caller's array itself, so later changes to that array show through this field.
        /// </summary>
        public readonly string[] Namespaces;

        public TSNamespaces (string[] ns)
        {
            Namespaces = ns;
        }
    }

    public class TSType : Attribute
    {
        /// <summary>
        /// Holds a TypeScript type name as free text, with no validation here.
        /// </summary>
        public readonly string TypescriptType;

        public TSType(string typeName)
        {
            TypescriptType = typeName;
        }
    }

    public class MemberForClassNamePrefix : Attribute
    {
        /// <summary>
        /// Stores the name of a member on the decorated type; `KNXSensorChannel` passes
        /// "ImplementedFunction".
        /// </summary>
        public readonly string MemberName;
        public MemberForClassNamePrefix(string prefixMemberName)
        {
            MemberName = prefixMemberName;
        }
    }

    public class Settable : Attribute { }
    public class Actionable : Attribute { }
    public class Loggable : Attribute { }
    public class InternalUse : Attribute { }

    public class IsBinding : Attribute { }
    public class IsFromInput : Attribute { } 

    /// <summary>
    /// This determines the value of Channel.DomoticBus,
    /// which determines on which bus/network this object will communicate to
    /// </summary>
    public class DomoticBus : Attribute
    {
        public string BusName { get; private set; }
        public DomoticBus(string busName)
        {
            BusName = busName;
        }
    }

    public class Unit : Attribute
    {
        /// <summary>
        /// This is the measurement unit of this object's value, e.g., C, F, mm, cm, m, km, mg, etc.
        /// </summary>
        public string MeasurementUnit { get; private set; }
        public Unit(string measUnit)
        {
            MeasurementUnit = measUnit;
        }
    }

    public class AssociatedProperty : Attribute
    {
        // The name of the getter/setter property in the same object
        public string PropertyName { get; private set; }
        public AssociatedProperty(string propName)
        {
            PropertyName = propName;
        }
    }


    /// <summary>
    /// The only attribute here with the Attribute suffix, so it is written as
    /// `[ActuationMode(...)]` in use and stores a single `ActuationModes` value.
    /// </summary>
    public class ActuationModeAttribute : Attribute
    {
        public HappyHome20.ObjModel.ActuationModes ActuationMode { get; private set; }
        public ActuationModeAttribute(ObjModel.ActuationModes actMode)
        {
            ActuationMode = actMode;
        }
    }


    public class Range : Attribute
    {
        /// <summary>
        /// Bounds are stored as given; nothing here checks that `Min` is not greater than `Max`.
        /// </summary>
        public Double Min { get; private set; }
        public Double Max { get; private set; }
        public Range(double min, double max)
        {
            Min = min; Max = max;
        }
    }

    public class Decimals : Attribute
    {
        /// <summary>
        /// Stores the integer exactly as passed, with no range check.
        /// </summary>
        public int Number { get; private set; }
        public Decimals(int num)
        {
            Number = num;
        }
    }

    public class DependantComObjs : Attribute
    {
        public string[] ComObjs { get; private set; }
        /// <summary>
        /// Because of `params`, names can be listed directly, as in `("a", "b")`; with no arguments
        /// `ComObjs` is an empty array.
        /// </summary>
        public DependantComObjs(params string[] cos)
        {
            ComObjs = cos;
        }
    }
}
