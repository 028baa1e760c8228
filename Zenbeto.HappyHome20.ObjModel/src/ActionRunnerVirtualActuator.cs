/*
 * Exposes an Action as a virtual actuator channel whose only actuation mode is ExecuteAction.
 * Writing true to the Execute state property runs the action through SetExecute. Reading Execute
 * always yields false, so it acts as a trigger and keeps no state. Id and Description are built
 * from the action's name, and the referenced objects come from the action when it supplies them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class ActionRunnerVirtualActuator : ActuatorChannel
        , IExecuteAction
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return new ActuationModes[] { ActuationModes.ExecuteAction };
            }
        }

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            // Falls back to the base list when Action is null or does not implement
            // IReferencesObjects.
            get { return (this.Action as IReferencesObjects)?.ReferencedObjects ?? base.ReferencedObjects; }
        }


        public Action Action { get; set; }

        public override string Description
        {
            get { return "Action: " + Action.Name; }
        }
        public override string Id
        {
            get { return "ACTION_" + Action.Name; }
        }

        public override Functions ImplementedFunction { get { return Functions.None; } }
        public override FunctionCategory Category { get { return FunctionCategory.AlwaysOnBehaviour; } set { } }
        public override bool IsVirtual { get { return true; } }

        [Settable]
        [ActuationMode(ActuationModes.ExecuteAction)]
        public IStateProperty<bool> Execute { get; protected set; }
        /// <summary>
        /// Writing false is ignored; only true calls Action.Go, so each true write runs the action
        /// once.
        /// </summary>
        public void SetExecute(bool value) { if (value) Action.Go(); }

        public ActionRunnerVirtualActuator() {
            // The getter returns a constant false, so clients never see a stale "executing" state
            // after a trigger.
            this.Execute = new VirtualStateProperty<bool>(this, "Execute", () => false, SetExecute);
        }
    }
}
