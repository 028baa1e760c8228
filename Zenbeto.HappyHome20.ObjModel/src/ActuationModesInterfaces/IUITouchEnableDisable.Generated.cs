/*
 * Touch-enabled flag as boolean state, with separate parameterless commands to enable and disable
 * touch.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IUITouchEnableDisable
    {
        IStateProperty<bool> IsTouchEnabled { get; }

        void UITouchEnable();
        void UITouchDisable();
    }
}
