/*
 * Exposes an open flag as boolean state together with separate Open and Close commands.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IOpenClose
    {
        IStateProperty<bool> IsOpen { get; }

        void Open();
        void Close();
    }
}
