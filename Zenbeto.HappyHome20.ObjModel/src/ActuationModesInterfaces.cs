/*
 * Models load shedding and boolean rule logic. A LoadController holds a meter, policies and the
 * loads it may shed, plus ElectricalThreshold arrays whose switch-off level comes from the
 * controller's shared power difference. Init creates the controller's runtime lists and subscribes
 * to every load, so OnOff feedback can release loads that were switched on manually. Logic inputs
 * wrap a channel property, a rule result or an operation result, and operations combine them,
 * computing results on every read rather than caching them. BindPropertyChange walks the tree
 * downward: each node binds its children before subscribing to them, and notifications travel back
 * up with their property names unchanged.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.ObjModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using System.Xml.Serialization;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Holds one switch-on level at an hour and minute; the switch-off level is derived, not
    /// stored, so ContainingLoadController must be set before TurnOffPower is read.
    /// </summary>
    [SerializeAlways]
    public class ElectricalThreshold
    {
        public int Hour { get; set; }
        public int Minute { get; set; }
        public double TurnOnPower { get; set; }
        [ExcludeFromJson]
        public double TurnOffPower
        {
            get
            {
                // Example: TurnOnPower 3000 with TurnOnPowerDifference 500 gives 3500; the value
                // is recomputed on every read, which is why it is kept out of JSON.
                return TurnOnPower + ContainingLoadController.TurnOnPowerDifference;
            }
        }
        /// <summary>
        /// Back-reference to the owning controller; this class never sets it.
        /// </summary>
        public LoadController ContainingLoadController;
    }

    public class LoadController : AlwaysOnLogicBase, INotifyPropertyChanged, IBindsOnPropertyChange
    {
        /// <summary>
        /// Seven slots, each null until assigned; only this assembly can replace the whole array.
        /// </summary>
        public ElectricalThreshold[][] Thresholds { get; internal set; } = new ElectricalThreshold[7][];

        /// <summary>
        /// One difference shared by every threshold of this controller, added to each TurnOnPower
        /// to give its TurnOffPower.
        /// </summary>
        public double TurnOnPowerDifference { get; set; }

        public int MinimumTimeOverThresholdSeconds { get; set; }

        public IElectricPowerSensor Meter { get; set; }
        public DisconnectPolicy DisconnectPolicy { get; set; }
        public ReconnectPolicy ReconnectPolicy { get; set; }
        /// <summary>
        /// When true, a disconnected load that reports it is on again counts as reconnected by the
        /// user and leaves DisconnectedLoads; when false it stays listed.
        /// </summary>
        public Boolean ManualCommandPriority { get; set; }
        public IList<ElectricLoad> Loads { get; set; }

        /// <summary>
        /// Runtime state created by Init and not serialised; Load_PropertyChanged changes
        /// DisconnectedLoads under a lock on the list itself.
        /// </summary>
        [ExcludeFromJson]
        public IList<ElectricLoad> DisconnectedLoads { get; set; }
        [ExcludeFromJson]
        public IList<ElectricLoad> ForceConnectedLoads { get; set; }

        [ExcludeFromJson]
        public bool UnderTh { get; set; }
        [ExcludeFromJson]
        public bool OverTh { get; set; }



        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            get
            {
                // Yields each load's Load, then the meter last; Loads must not be null here.
                return Loads.Select(x => x.Load).Concat(new FunctionChannel[] { Meter as FunctionChannel });
            }
        }

        protected override string ContainerName => "LoadControllers";



        #region INotifyPropertyChanged and IBindsOnPropertyChange members

        /// <summary>
        /// Each load is subscribed to and then told to bind its own sources; Init calls this only
        /// after creating the lists the handler uses.
        /// </summary>
        public override void BindPropertyChange()
        {
            foreach(var load in Loads)
            {
                load.PropertyChanged += Load_PropertyChanged;
                load.BindPropertyChange();
            }
        }

        private void Load_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every load property change is re-raised by the controller under the same name,
            // before any OnOff handling.
            FirePropertyChanged(e.PropertyName);
            //Handle actions on load status
            if(e.PropertyName == "OnOff")
            {
                // Assumes the sender is an ElectricLoad and that its Load implements IOnOff.
                var load = sender as ElectricLoad;
                //Handle disconnected loads activated from a different logic
                if ((load.Load as IOnOff).OnOff.Feedback)
                        if (DisconnectedLoads.Contains(load))
                        {
                            // The Contains check outside the lock is a cheap filter; it is
                            // repeated inside because the list may change before the lock is
                            // taken.
                            lock(DisconnectedLoads)
                            {
                                if (DisconnectedLoads.Contains(load))
                                    if (ManualCommandPriority)
                                    {
                                        //The load reached its ON state without being disconnected by logic
                                        //    -> remove it from disconnected loads list
                                        load.LogicState = ElectricLoad.LoadState.UserReconnected;
                                        DisconnectedLoads.Remove(load);
                                    }
                                //If logic is the sole priority load state stays disconnected
                            }  
                        }
            }
        }

        /// <summary>
        /// Removes only this controller's handlers; it does not call UnbindPropertyChange on the
        /// loads.
        /// </summary>
        public override void UnbindPropertyChange()
        {
            foreach (var load in Loads)
            {
                load.PropertyChanged -= Load_PropertyChanged;
            }
        }

        #endregion

        /// <summary>
        /// Must run before any load raises OnOff, since the handler reads DisconnectedLoads; both
        /// lists start empty on every call.
        /// </summary>
        public override void Init()
        {
            DisconnectedLoads = new List<ElectricLoad>();
            ForceConnectedLoads = new List<ElectricLoad>();
            BindPropertyChange();
        }
    }

    public class ChannelPropertyLogicInput : LogicInput, IChannelPropertyLogicsInput
    {
        /// <summary>
        /// Static, so one flag covers every channel input at once; while it is set, no channel
        /// input raises notifications.
        /// </summary>
        [ExcludeFromJson]
        public static bool InitialReadInProgress { get; set; }
        public ChannelPropertyRef PropertyRef { get; set; }
        public bool InitialValue { get; set; }
        public bool ReadAtInit { get; set; }
        internal override bool ReadAtStart => ReadAtInit;
        [ExcludeFromJson]
        public ChannelProperty Property => PropertyRef?.Property;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            get
            {
                return new FunctionChannel[]
                {
                    PropertyRef.FunctionChannel
                };
            }
        }

        [ExcludeFromJson]
        public override bool Value
        {
            get
            {
                // Example: with feedback true, ReadAtInit false and the flag set, this returns
                // InitialValue; once the flag clears, the same feedback returns true. Null
                // feedback always returns InitialValue.
                if(Property?.Feedback != null)
                {
                    // Convert.ToBoolean treats non-zero numbers as true and parses the strings
                    // True and False; other strings throw FormatException.
                    if(ReadAtInit || !InitialReadInProgress)  //Avoid initial read returning false incorrectly
                        return Convert.ToBoolean(Property?.Feedback);
                }
                return InitialValue;
            }
        }

        /// <summary>
        /// Invalid only while the initial read runs for an input that reads at init; inputs falling
        /// back to InitialValue stay valid.
        /// </summary>
        [ExcludeFromJson]
        public override bool IsValid => !ReadAtInit || !InitialReadInProgress;
        public override void BindPropertyChange()
        {
            // With no resolved property nothing is subscribed, and Value stays at InitialValue.
            if (Property != null)
            {
                Property.PropertyChanged += Property_PropertyChanged;
            }
        }

        public override void UnbindPropertyChange()
        {
            if (Property != null)
            {
                Property.PropertyChanged -= Property_PropertyChanged;
            }
        }

        private void Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Feedback is reported as a change of Value; LastUpdate is stamped with local time on
            // receipt, not copied from the property.
            if (!InitialReadInProgress)    //Avoid throwing property changed before initial read is complete
            {
                if (e.PropertyName == "Feedback")
                    FirePropertyChanged("Value");
                else if (e.PropertyName == "LastUpdate")
                {
                    LastUpdate = DateTime.Now;
                    FirePropertyChanged("LastUpdate");
                }
            }
        }
    }

    public class RuleOutputLogicInput : LogicInput
    {

        /// <summary>
        /// Must be set before any member is used, since every member dereferences it.
        /// </summary>
        public LogicRule Input { get; set; }

        public override DateTime LastUpdate => Input.LastUpdate;

        public override bool Value
        {
            get
            {
                // Recomputes the rule's condition on every read; a rule without a condition reads
                // false and is also invalid.
                return Input.Condition?.Compute() ?? false;
            }
        }

        internal override bool ReadAtStart => Input.Condition?.ReadAtStart ?? false;

        public override bool IsValid => Input.Condition?.IsValid ?? false;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Input.ReferencedObjects;
        public override void BindPropertyChange()
        {
            Input.PropertyChanged += Input_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            Input.PropertyChanged -= Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The rule's LastResult is reported as Value, the name that consumers of a LogicInput
            // listen for.
            if (e.PropertyName == "LastUpdate")
                FirePropertyChanged("LastUpdate");
            else if (e.PropertyName == "LastResult")
                FirePropertyChanged("Value");
        }
    }

    public class LogicOperationResultLogicInput : LogicInput, IReferencesInputs
    {
        public override bool Value
        {
            get
            {
                return Input.Compute();
            }
        }

        public LogicOperation Input { get; set; }

        /// <summary>
        /// Lists the operation itself, then everything it references; the hard cast requires Input
        /// to implement IReferencesInputs.
        /// </summary>
        [ExcludeFromJson]
        public IEnumerable<object> ReferencedInputs => new object[] { Input }.Concat(((IReferencesInputs)Input)?.ReferencedInputs ?? new object[] { });

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Input.ReferencedObjects;

        public override bool IsValid => Input.IsValid;

        internal override bool ReadAtStart => Input.ReadAtStart;
        /// <summary>
        /// Binds the operation's own inputs first, then forwards its notifications under the same
        /// names.
        /// </summary>
        public override void BindPropertyChange()
        {
            Input.BindPropertyChange();
            Input.PropertyChanged += Input_PropertyChanged;
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        public override void UnbindPropertyChange()
        {
            Input.UnbindPropertyChange();
            Input.PropertyChanged -= Input_PropertyChanged;
        }
    }

    /// <summary>
    /// Lets a single LogicInput stand where a LogicOperation is expected, named "=".
    /// </summary>
    public class LogicInputToOperationAdapter : LogicOperation
    {
        public virtual LogicInput Input { get; set; }
        public override string Name { get; } = "=";
        public override bool IsValid => Input.IsValid;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs => new object[] { Input }.Concat((Input as IReferencesInputs)?.ReferencedInputs ?? new object[] { });

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => (Input as IReferencesObjects)?.ReferencedObjects ?? new FunctionChannel[] { };

        [ExcludeFromJson]
        internal override bool ReadAtStart => Input.ReadAtStart;

        /// <summary>
        /// Relies on LogicInput's implicit conversion to bool.
        /// </summary>
        public override bool Compute()
        {
            return Input;
        }

        /// <summary>
        /// Only passes binding on to the input; the adapter subscribes to nothing, so it raises no
        /// notifications itself.
        /// </summary>
        public override void BindPropertyChange()
        {
            Input.BindPropertyChange();
        }

        public override void UnbindPropertyChange()
        {
            Input.UnbindPropertyChange();
        }
    }

    public class LogicOr : LogicOperation
    {
        public virtual LogicInput[] Inputs { get; set; }
        public override string Name { get; } = "OR";

        /// <summary>
        /// Direct inputs come first, then each input's own referenced inputs, so deeper levels are
        /// collected through the children's properties.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs => Inputs.Concat(Inputs.SelectMany((i) => (i as IReferencesInputs)?.ReferencedInputs ?? new object[] { }));

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Inputs.OfType<IReferencesObjects>().SelectMany(x => x.ReferencedObjects);
        public override bool Compute()
        {
            // Any stops at the first true input, and an empty array yields false. Example: inputs
            // true and false give true.
            return Inputs.Any(x => x);
        }
        public override bool IsValid => Inputs.All(x => x.IsValid);

        /// <summary>
        /// Claims reading at start only when every input does; an empty array claims it, because
        /// All is true on empty input.
        /// </summary>
        internal override bool ReadAtStart => Inputs.All(x => x.ReadAtStart);
        public override void BindPropertyChange()
        {
            // Each input binds its own sources before this operation subscribes to it;
            // UnbindPropertyChange undoes both in the same order.
            Array.ForEach(Inputs, x =>
            {
                x.BindPropertyChange();
                x.PropertyChanged += X_PropertyChanged;
            });
        }

        private void X_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        public override void UnbindPropertyChange()
        {
            Array.ForEach(Inputs, x =>
            {
                x.UnbindPropertyChange();
                x.PropertyChanged -= X_PropertyChanged;
            });
        }
    }

    public class LogicAnd : LogicOperation
    {
        public virtual LogicInput[] Inputs { get; set; }
        public override string Name { get; } = "AND";

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs => Inputs.Concat(Inputs.SelectMany((i) => (i as IReferencesInputs)?.ReferencedInputs ?? new object[] { }));

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Inputs.OfType<IReferencesObjects>().SelectMany(x => x.ReferencedObjects);
        public override bool Compute()
        {
            // All stops at the first false input, and an empty array yields true. Example: inputs
            // true and false give false.
            return Inputs.All(x => x);
        }
        public override bool IsValid => Inputs.All(x => x.IsValid);

        internal override bool ReadAtStart => Inputs.All(x => x.ReadAtStart);
        public override void BindPropertyChange()
        {
            Array.ForEach(Inputs, x =>
            {
                x.BindPropertyChange();
                x.PropertyChanged += X_PropertyChanged;
            });
        }


        public override void UnbindPropertyChange()
        {
            Array.ForEach(Inputs, x =>
            {
                x.UnbindPropertyChange();
                x.PropertyChanged -= X_PropertyChanged;
            });
        }

        private void X_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }
    }

    public class LogicXor : LogicOperation
    {
        public virtual LogicInput LHS { get; set; }
        public virtual LogicInput RHS { get; set; }
        public override string Name { get; } = "XOR";
        public override bool IsValid => LHS.IsValid && RHS.IsValid;

        internal override bool ReadAtStart => LHS.ReadAtStart && RHS.ReadAtStart;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs
        {
            get
            {
                return new object[] { LHS, RHS }.Concat((LHS as IReferencesInputs)?.ReferencedInputs ?? new object[] { }).Concat((RHS as IReferencesInputs)?.ReferencedInputs ?? new object[] { });
            }
        }

        /// <summary>
        /// Empty when either side is missing, even if the other side is set.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => (LHS != null && RHS != null) ? LHS.ReferencedObjects.Concat(RHS.ReferencedObjects) as IEnumerable<object> : new FunctionChannel[] { };
        public override bool Compute()
        {
            // Both sides convert to bool: true with false gives true, and two equal values give
            // false.
            return LHS ^ RHS;
        }

        public override void BindPropertyChange()
        {
            // One handler serves both sides, so a change on either side is re-raised under its own
            // name.
            LHS.BindPropertyChange();
            LHS.PropertyChanged += X_PropertyChanged;
            RHS.BindPropertyChange();
            RHS.PropertyChanged += X_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            LHS.UnbindPropertyChange();
            LHS.PropertyChanged -= X_PropertyChanged;
            RHS.UnbindPropertyChange();
            RHS.PropertyChanged -= X_PropertyChanged;
        }

        private void X_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }
    }

    public class LogicNot : LogicOperation
    {
        public virtual LogicInput Operand { get; set; }
        public override string Name { get; } = "NOT";
        public override bool IsValid => Operand.IsValid;

        internal override bool ReadAtStart => Operand.ReadAtStart;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs
        {
            get
            {
                return new object[] { Operand }.Concat((Operand as IReferencesInputs)?.ReferencedInputs ?? new object[] { });
            }
        }

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Operand.ReferencedObjects;
        public override bool Compute()
        {
            // Example: an operand that converts to true gives false.
            return !Operand;
        }

        public override void BindPropertyChange()
        {
            Operand.BindPropertyChange();
            Operand.PropertyChanged += Operand_PropertyChanged;
        }

        private void Operand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        public override void UnbindPropertyChange()
        {
            Operand.UnbindPropertyChange();
            Operand.PropertyChanged -= Operand_PropertyChanged;
        }
    }

    /// <summary>
    /// Inherits NOT's binding, validity and references; only Compute and Name differ, returning the
    /// operand unchanged.
    /// </summary>
    public class LogicPassThrough : LogicNot
    {
        public override bool Compute()
        {
            return Operand;
        }
        public override string Name { get; } = "PASSTHROUGH";
    }
}
