/*
 * Base classes that no file declared: the inputs and operations of LogicRule and the loads of
 * LoadController. Written from their subclasses and callers: an input or operation re-raises the
 * notifications of what it binds, a logic input converts to bool, numeric inputs compare by Value,
 * and a load reports "OnOff" when the OnOff feedback of its channel changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class LogicInput : INotifyPropertyChanged, IBindsOnPropertyChange, IReferencesObjects
    {
        public abstract bool Value { get; }
        [ExcludeFromJson]
        public virtual DateTime LastUpdate { get; protected set; }
        public abstract bool IsValid { get; }
        internal abstract bool ReadAtStart { get; }
        [ExcludeFromJson]
        public abstract IEnumerable<object> ReferencedObjects { get; }

        public abstract void BindPropertyChange();
        public abstract void UnbindPropertyChange();

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Unlike LogicOperation, raising a notification here leaves LastUpdate untouched, so
        /// subclasses must set LastUpdate themselves when their value changes.
        /// </summary>
        protected void FirePropertyChanged(string propName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));

        /// <summary>
        /// Reads Value on every conversion, so a null input throws NullReferenceException instead
        /// of converting to false.
        /// </summary>
        public static implicit operator bool(LogicInput input) => input.Value;
    }

    public abstract class LogicOperation : INotifyPropertyChanged, IBindsOnPropertyChange, IReferencesInputs, IReferencesObjects
    {
        public abstract string Name { get; }
        [ExcludeFromJson]
        public bool Value => Compute();
        [ExcludeFromJson]
        public DateTime LastUpdate { get; protected set; }
        public abstract bool IsValid { get; }
        internal abstract bool ReadAtStart { get; }
        [ExcludeFromJson]
        public abstract IEnumerable<object> ReferencedInputs { get; }
        [ExcludeFromJson]
        public abstract IEnumerable<object> ReferencedObjects { get; }

        public abstract bool Compute();
        public abstract void BindPropertyChange();
        public abstract void UnbindPropertyChange();

        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propName)
        {
            // Only the name "LastUpdate" stamps the time, and it does so before handlers run, so a
            // handler reading LastUpdate sees the new time; any other name leaves it unchanged.
            if (propName == nameof(LastUpdate))
                LastUpdate = DateTime.Now;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }

#pragma warning disable CS0660, CS0661 // compared by Value only, as ComparisonOperation needs
    public abstract class NumericInput : INotifyPropertyChanged, IBindsOnPropertyChange
    {
        public abstract double Value { get; }
        [ExcludeFromJson]
        public virtual DateTime LastUpdate { get; protected set; }
        public abstract bool IsValid { get; }
        internal abstract bool ReadAtStart { get; }

        /// <summary>
        /// The defaults do nothing, so a subclass with no sources to watch need not override them.
        /// </summary>
        public virtual void BindPropertyChange() { }
        public virtual void UnbindPropertyChange() { }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));

        /// <summary>
        /// The null-conditional reads give double? operands, so two null inputs are equal, and a
        /// null input against a value of 3 gives null == 3, which is false (and != gives true).
        /// </summary>
        public static bool operator ==(NumericInput a, NumericInput b) => a?.Value == b?.Value;
        public static bool operator !=(NumericInput a, NumericInput b) => a?.Value != b?.Value;
        /// <summary>
        /// The ordering operators read Value directly, so a null operand throws
        /// NullReferenceException rather than comparing as false.
        /// </summary>
        public static bool operator <(NumericInput a, NumericInput b) => a.Value < b.Value;
        public static bool operator >(NumericInput a, NumericInput b) => a.Value > b.Value;
        public static bool operator <=(NumericInput a, NumericInput b) => a.Value <= b.Value;
        public static bool operator >=(NumericInput a, NumericInput b) => a.Value >= b.Value;
    }
#pragma warning restore CS0660, CS0661

    public class ElectricLoad : INotifyPropertyChanged, IBindsOnPropertyChange
    {
        public enum LoadState { Connected, Disconnected, UserReconnected }

        public FunctionChannel Load { get; set; }
        [ExcludeFromJson]
        public LoadState LogicState { get; set; }

        /// <summary>
        /// This is resolved again on every access and is null when Load is null, is not IOnOff, or
        /// has no OnOff. Call UnbindPropertyChange before replacing Load so the handler is removed
        /// from the same property it was added to.
        /// </summary>
        private ChannelProperty OnOffProperty => (Load as IOnOff)?.OnOff.UnderlyingChannelProperty;

        /// <summary>
        /// Each call adds another subscription, so binding twice without unbinding makes every
        /// feedback change raise "OnOff" twice.
        /// </summary>
        public void BindPropertyChange()
        {
            if (OnOffProperty != null)
                OnOffProperty.PropertyChanged += OnOff_PropertyChanged;
        }

        public void UnbindPropertyChange()
        {
            if (OnOffProperty != null)
                OnOffProperty.PropertyChanged -= OnOff_PropertyChanged;
        }

        private void OnOff_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Feedback" changes are forwarded, renamed to "OnOff"; changes to any other
            // channel property are ignored.
            if (e.PropertyName == "Feedback")
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("OnOff"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
