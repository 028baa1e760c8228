/*
 * Plain struct pairing a 16-bit group Id with a Name.
 */
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct ZigbeeGroup
    {
        public UInt16 Id;
        public String Name;
    }
}
