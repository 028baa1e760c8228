/*
 * A KnxTime state property and a setter that takes a KnxTime value.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface ITime
    {
        IStateProperty<KnxTime> Time { get; }

        void SetTime(KnxTime t);
    }
}
