/*
 * Serves as the abstract base for a device channel, holding a name-keyed dictionary of
 * ChannelProperty objects and a list of name/value settings. The string indexer and the
 * DynamicObject overrides both send reads to a property's Feedback and writes to its State.
 * Settings are matched by exact name, and the presence of a CHANNEL_OFFLINE setting marks the
 * channel offline. Init, ScheduleRead and Read do nothing here and are left for subclasses to
 * override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class FunctionChannel : DynamicObject, INotifyPropertyChanged, IDelayedInitializable, IReferencesObjects
    {
        /// <summary>
        /// Removes one trailing "Impl" from the runtime type name, so FooImpl becomes Foo; a name
        /// without that suffix is unchanged.
        /// </summary>
        [ExcludeFromJson]
        public string TypeName => Regex.Replace(GetType().Name, "Impl$", "");

        [ExcludeFromJson]
        public virtual bool IsOffline
        {
            get
            {
                // Copies Settings to a local so the null check and the search both use the same
                // list; the setting's value is never checked.
                var s = Settings;
                return s != null && s.Any(x => x.Name == "CHANNEL_OFFLINE");
            }
        }

        public HADevice ContainingDevice;
        public abstract bool IsActuator { get; }
        public virtual Functions ImplementedFunction { get; set; }

        public virtual FunctionCategory Category { get; set; }

        public virtual T ReconfigureTo<T>() where T : class 
        {
            // Succeeds only for the channel's exact runtime type; a base type or any other type
            // throws.
            if( typeof(T) == GetType()) return this as T;
            throw new InvalidOperationException();
        }
        public virtual IDictionary<Functions, Type> AllowedAlternativeFunctions { get; set; } = new Dictionary<Functions,Type>();

        public virtual string Id { get; set; }

        public virtual string Description { get; set; }

        public virtual List<FunctionChannel> AssociatedChannels { get; internal set; } = new List<FunctionChannel>();
        public virtual List<string> AssociatedChannelsNames { get; internal set; } = new List<string>();

        public virtual bool IsVirtual { get; internal set; }

        public virtual bool IsHidden { get; set; }

        [ExcludeFromJson]
        public bool LastMethodResult { get; protected set; }

        [MainLocation]
        public virtual Dictionary<string, ChannelProperty> Properties { get; } = new Dictionary<string, ChannelProperty>();

        public virtual List<Setting> Settings { get; set; } = new List<Setting>();

        internal static string Capitalize(string s)
        {
            // Uppercases only the first character, so "level" becomes "Level"; null and
            // one-character strings are returned unchanged.
            return s?.Length >= 2 ? s[0].ToString().ToUpper() + s.Substring(1) : s;
        }

        public ChannelProperty GetProp(string pn)
        {
            // Unlike the indexer, capitalizes the name first, so "level" finds the key "Level"; an
            // absent key gives null.
            return !Properties.ContainsKey(Capitalize(pn)) ? null : Properties[Capitalize(pn)];
        }

        [ExcludeFromJson]
        public object this[string propName]
        {
            // Reads return Feedback, but writes assign State; an unknown name reads as null, and a
            // write to it is ignored.
            get => !Properties.ContainsKey(propName) ? null : Properties[propName].Feedback;
            set { if (Properties.ContainsKey(propName)) { Properties[propName].State = value; } }
        }

        public object GetSetting(string name)
        {
            return Settings.Find(x => x.Name == name)?.Value;
        }

        public void SetSetting(string name, object value)
        {
            var setting = Settings.Find(x => x.Name == name);
            // Creates the setting the first time its name is used, so later calls update that
            // entry instead of adding another.
            if (setting == null) { Settings.Add(setting = new Setting { Name = name }); }
            setting.Value = value;
        }

        [ExcludeFromJson]
        public virtual IEnumerable<ActuationModes> AllowedActuationModes { get; }

        [ExcludeFromJson]
        public virtual IEnumerable<object> ReferencedObjects => AssociatedChannels ?? new List<FunctionChannel>();

        public virtual void Init()
        {
        }

        protected virtual void ScheduleRead(string propName)
        {
        }

        [ExcludeFromJson]
        public virtual IEnumerable<ReadAction> Read(bool initial)
        {
            return new ReadAction[] { };
        }

        protected virtual void FirePropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var value = this[binder.Name];
            // A property whose Feedback is null is handled like a missing one and falls back to
            // the DynamicObject default, which reports failure.
            if (value != null)
            {
                result = value;
                return true;
            }
            else
            {
                return base.TryGetMember(binder, out result);
            }
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            if (Properties.ContainsKey(binder.Name))
            {
                // Writes go through the indexer, so the value is stored in the property's State.
                this[binder.Name] = value;
                return true;
            }
            else
            {
                return base.TrySetMember(binder, value);
            }
        }
    }
}
