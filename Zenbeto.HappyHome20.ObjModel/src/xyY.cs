using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct xyY
    {
        // Color mixing according to CIE.
        // xyY: represents a CIE XYZ (all values out of 1, not 100)
        // xy: chromacity
        // Y: luminance
        public Double yy;
        public Double xx;
        public Double YY;
    }
}
