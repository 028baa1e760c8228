/*
 * Inherits every IOnOff member and adds an included flag as boolean state, plus Include and
 * Exclude commands.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IIncludeExclude : IOnOff
    {
        IStateProperty<bool> IsIncluded { get; }

        void Include();
        void Exclude();
    }
}
