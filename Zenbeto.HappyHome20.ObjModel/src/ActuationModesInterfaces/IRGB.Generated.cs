/*
 * Colour held as HSV state, with two setters: one takes an HSV value, the other its three
 * components as doubles.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IRGB
    {
        IStateProperty<HSV> HSV { get; }
        [InternalUse] IStateProperty<HSV> LastHSVValue { get; }
        void SetHSV(HSV hsv);
        void SetHSV(double h, double s, double v);
    }
}
