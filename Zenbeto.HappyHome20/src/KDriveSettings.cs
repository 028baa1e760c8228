using System;

namespace Zenbeto.HappyHome20
{
    // we accept multiple formats for individualAddress:
    //   - as a number [e.g. 5119], this is the most compact format, let's call it native
    //   - as a string: "1.1.255" (levels 1 to 3 of 4-4-8 bits), let's call it human readable

    public class KDriveSettings
    {
        public Object individualAddress { get; set; }
        public string ipAddress { get; set; }
    }
}
