/*
 * Wraps an always-on logic object as a virtual actuator that can be enabled or disabled and
 * switched on or off. Every control path changes the same flag, the logic's Enabled. That path
 * covers the Enable, Disable and Toggle methods, On and Off, and both state properties. Each
 * method sets LastMethodResult to report whether a logic was present. Init registers both state
 * properties against the logic, and Dispose unregisters them. The logic must therefore be assigned
 * before Init and kept the same until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class GenericAlwaysOnLogicVirtualActuator : ActuatorChannel
        , IEnableDisable
        , IOnOff
        , IDisposable
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return new ActuationModes[] { ActuationModes.EnableDisable, ActuationModes.OnOff };
            }
        }

        public virtual IAlwaysOnLogic AssociatedAlwaysOnLogic { get; set; }
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            // The logic itself is always the first element, even when null, followed by its own
            // references. If it has none, the base list follows, or an empty list when both are
            // null.
            get { return new[] { AssociatedAlwaysOnLogic }.Concat(AssociatedAlwaysOnLogic?.ReferencedObjects ?? base.ReferencedObjects ?? new List<Object>()); }
        }

        public override FunctionCategory Category { get { return FunctionCategory.AlwaysOnBehaviour; } set { } }

        [Settable]
        [ActuationMode(ActuationModes.EnableDisable)]
        public virtual IStateProperty<bool> IsEnabled { get; protected set; }

        public virtual IStateProperty<bool> OnOff { get; protected set; }

        public void Disable()
        {
            // Set to false first, so that returning early with no associated logic reports
            // failure.
            LastMethodResult = false;
            if (AssociatedAlwaysOnLogic == null)
                return;
            AssociatedAlwaysOnLogic.Enabled = false;
            LastMethodResult = true;
        }

        public void Enable()
        {
            LastMethodResult = false;
            if (AssociatedAlwaysOnLogic == null)
                return;
            AssociatedAlwaysOnLogic.Enabled = true;
            LastMethodResult = true;
        }

        /// <summary>
        /// Off and On map directly to Disable and Enable, so both actuation modes share one result
        /// and one flag.
        /// </summary>
        public virtual void Off()
        {
            this.Disable();
        }

        public virtual void On()
        {
            this.Enable();
        }

        public virtual void Toggle()
        {
            LastMethodResult = false;
            if (AssociatedAlwaysOnLogic == null)
                return;
            // Flips the current value, for example Enabled true becomes false. With no logic,
            // LastMethodResult stays false.
            AssociatedAlwaysOnLogic.Enabled= !AssociatedAlwaysOnLogic.Enabled;
            LastMethodResult = true;
        }

        public GenericAlwaysOnLogicVirtualActuator()
        {
            // Both properties read and write the same Enabled flag. With no logic attached, reads
            // give false and writes are ignored.
            IsEnabled = new VirtualStateProperty<bool>(this, "IsEnabled", () =>
                    AssociatedAlwaysOnLogic?.Enabled ?? false,
                v => { if (AssociatedAlwaysOnLogic != null) AssociatedAlwaysOnLogic.Enabled = v; });
            OnOff = new VirtualStateProperty<bool>(this, "OnOff", () =>
                 AssociatedAlwaysOnLogic?.Enabled ?? false,
                 v => { if (AssociatedAlwaysOnLogic != null) AssociatedAlwaysOnLogic.Enabled = v; });
        }

        public override bool IsVirtual { get { return true; } }

        /// <summary>
        /// The logic is passed as it stands when Init is called, so AssociatedAlwaysOnLogic must be
        /// set first.
        /// </summary>
        [ExcludeFromJson]
        public override void Init()
        {
            (OnOff as VirtualStateProperty<bool>).Register(AssociatedAlwaysOnLogic, "Enabled", false);
            (IsEnabled as VirtualStateProperty<bool>).Register(AssociatedAlwaysOnLogic, "Enabled", false);
        }

        /// <summary>
        /// Unregisters from whatever logic is assigned at the time of the call, which should be the
        /// same instance given to Init.
        /// </summary>
        [ExcludeFromJson]
        public virtual void Dispose()
        {
            (OnOff as VirtualStateProperty<bool>)?.UnRegister(AssociatedAlwaysOnLogic, "Enabled");
            (IsEnabled as VirtualStateProperty<bool>)?.UnRegister(AssociatedAlwaysOnLogic, "Enabled");
        }
    }
}
