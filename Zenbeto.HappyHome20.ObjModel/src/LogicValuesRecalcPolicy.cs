/*
 * Bit flags that can be combined, e.g. OnChange | Periodical = 3.
 */
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Flags]
    public enum LogicValuesRecalcPolicy
    {
        OnChange = 0x0001,
        Periodical = 0x0002,
        AtEveryReport = 0x0004
    }
}
