/*
 * Gives typed access to one named ChannelProperty in a FunctionChannel's Properties dictionary,
 * falling back to an in-memory value while that entry is missing. Writes to State go through a
 * setter delegate, a per-value action map or the fallback. Feedback reads and writes the channel
 * property directly. VirtualStateProperty computes its value with a getter function and refreshes
 * feedback when registered source properties change. StatePropUtils adds null-tolerant reading and
 * registration helpers on the interface.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;


namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public class StateProperty<T> : IStateProperty<T>
    {
        protected FunctionChannel fc;
        protected string name;
        protected Action<T> setter;
        protected Dictionary<T, System.Action> valMap;
        protected T virtualValue;

        /// <summary>
        /// Becomes true after the first State write, or the first Feedback write in
        /// VirtualStateProperty, and then makes FeedbackValid true regardless of the channel.
        /// </summary>
        protected Boolean setOnce;

        #region Constructors

        /// <summary>
        /// Init is virtual and runs from these constructors before any subclass constructor body,
        /// so it cannot use subclass fields such as the VirtualStateProperty getter.
        /// </summary>
        public StateProperty(FunctionChannel functionChannel, string propName, Action<T> setterMethod = null)
        {
            fc = functionChannel;
            name = propName;
            setter = setterMethod;
            Init();
        }

        public StateProperty(FunctionChannel functionChannel, string propName, Dictionary<T, System.Action> valuesMethodMap)
        {
            fc = functionChannel;
            name = propName;
            valMap = valuesMethodMap;
            Init();
        }

        #endregion

        public ChannelProperty UnderlyingChannelProperty => Exists ? fc.Properties[name] : null;

        public Boolean Exists => fc.Properties.ContainsKey(name);

        protected virtual void Init()
        {
            // Create the property if the function is virtual
            if (fc.IsVirtual)
                CreateUnderlyingProperty();

        }

        // Allow this to be called from outside to create missing properties
        internal void CreateUnderlyingProperty()
        {
            // Adding only when absent avoids the duplicate-key exception Dictionary.Add would
            // throw.
            if (!Exists)
                fc.Properties.Add(name, new ChannelProperty() { ContainingChannel = fc, Name = name });
        }

        public virtual T State 
        {
            get 
            {
                if (Exists)
                {
                    // A null channel state is replaced by default(T) before the cast, so for a
                    // value type such as bool the result is false rather than an exception.
                    return (T)(fc.Properties[name].State ?? default(T));
                }
                return virtualValue;
            }
            set
            {
                // Only one route is used, in this priority: setter delegate, then value map, then
                // the fallback field. A value missing from the map is ignored, yet setOnce is
                // still set.
                if (setter != null)
                    setter(value);
                else if (valMap != null)
                {
                    if (valMap.ContainsKey(value))
                        valMap[value]();
                }
                else
                    virtualValue = value;

                setOnce = true;
            }
            
        }

        public virtual T Feedback
        {
            get => Exists ? (T)(fc.Properties[name]?.Feedback ?? default(T)) : virtualValue;
            set
            {
                if (Exists)
                    fc.Properties[name].Feedback = value;
                else
                    virtualValue = value;
            }
        }

        /// <summary>
        /// True once a value was written here, or when the channel's indexer returns non-null for
        /// this name.
        /// </summary>
        public Boolean FeedbackValid => setOnce || fc[name] != null;

        public static implicit operator T(StateProperty<T> inst) => inst.Feedback;
    }

    [ExcludeFromJson]
    public class VirtualStateProperty<T> : StateProperty<T>
    {
        Func<T> getter;
        ISet<string> remotePropNames = new HashSet<string>();

        public VirtualStateProperty(FunctionChannel functionChannel, string propName, Func<T> getterFunc, Action<T> setterMethod = null) :
            base(functionChannel, propName, setterMethod)
        {
            this.getter = getterFunc;
        }

        public VirtualStateProperty(FunctionChannel functionChannel, string propName, Func<T> getterFunc, Dictionary<T, System.Action> valuesMethodMap) :
            base(functionChannel, propName, valuesMethodMap)
        {
            this.getter = getterFunc;
        }

        /// <summary>
        /// Reading first pushes the getter's result into the underlying channel property and then
        /// returns it through the base getter. The property must therefore already exist in the
        /// channel, for example created by Init on a virtual channel.
        /// </summary>
        public override T State
        {
            get
            {
                UnderlyingChannelProperty.State = getter();
                return base.State;
            }
            set
            {
                base.State = value;
            }

        }

        public override T Feedback
        {
            get
            {
                UnderlyingChannelProperty.Feedback = getter();
                return base.Feedback;
            }
            set
            {
                base.Feedback = value;
                setOnce = true;
            }
        }

        // Register a property that triggers changes on this state property
        public void Register(INotifyPropertyChanged npc, string propName, Boolean skipInitialAssignment = false)
        {
            if (npc == null || string.IsNullOrWhiteSpace(propName) )
                return;

            // State = State runs the getter and sends its result through the write route, giving
            // the target an initial assignment.
            if (!skipInitialAssignment)
                State = State;

            // Names form one set shared by every registered source. A change of any registered
            // name on any subscribed source refreshes feedback, and UnRegister removes the name
            // for all of them.
            remotePropNames.Add(propName);
            npc.PropertyChanged += Npc_PropertyChanged;
        }

        public void UnRegister(INotifyPropertyChanged npc, string propName)
        {
            if (npc == null)
                return;

            npc.PropertyChanged -= Npc_PropertyChanged;
            remotePropNames.Remove(propName);
        }

        private void Npc_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Refreshes Feedback, not State, from the getter.
            if (remotePropNames.Contains(e.PropertyName))
                UnderlyingChannelProperty.Feedback =  getter();
        }

    }

    [ExcludeFromJson]
    public static class StatePropUtils
    {
        /// <summary>
        /// Returns defaultValue when sp is null or its feedback is not valid. For example, a
        /// thermostat without a cool/heat property yields the given default.
        /// </summary>
        public static T EnsureValid<T>(this IStateProperty<T> sp, T defaultValue)
        {
            return sp != null && sp.FeedbackValid ? sp.Feedback : defaultValue;
        }

        /// <summary>
        /// Works only when sp is a VirtualStateProperty; for any other implementation the as cast
        /// yields null and the call throws NullReferenceException.
        /// </summary>
        public static void Register<T>(this IStateProperty<T> sp, INotifyPropertyChanged npc, string propName, Boolean skipInitialAssignment = false) =>
            (sp as VirtualStateProperty<T>).Register(npc, propName, skipInitialAssignment);

        public static void UnRegister<T>(this IStateProperty<T> sp, INotifyPropertyChanged npc, string propName) =>
            (sp as VirtualStateProperty<T>).UnRegister(npc, propName);
    }
}
