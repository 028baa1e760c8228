/*
 * Boolean on/off state with On, Off and Toggle commands; IIncludeExclude inherits all of these.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IOnOff
    {
        IStateProperty<bool> OnOff { get; }

        void On();
        void Off();
        void Toggle();
    }
}
