using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct XYZ
    {
        // Color mixing according to CIE.
        // XYZ: CIE XYZ tristimulus values
        public Double X;
        public Double Y;
        public Double Z;
    }
   
}
