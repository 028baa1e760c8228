/*
 * Base for always-on logics. It holds the id, the name, the creator role and an enabled flag. A
 * real change to `Enabled` first raises `PropertyChanged` for local listeners and then reports the
 * change to `ElveVo` under the subclass's `ContainerName`. Subclasses supply binding, unbinding,
 * initialization, the container name and their referenced objects.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Timers;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class AlwaysOnLogicBase : IAlwaysOnLogic, INotifyPropertyChanged, IBindsOnPropertyChange, IDelayedInitializable, IReferencesObjects
    {
		#region Properties
		public virtual string Id { get; set; }
        public virtual string Name { get; set; }
		public virtual string CreatorRole { get; set; }

		/// <summary>
		/// Logics start enabled unless a subclass or caller changes this.
		/// </summary>
		protected bool isEnabled = true;
        public virtual bool Enabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // The equality guard keeps a repeated assignment of the same value from raising
                // either notification.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    FirePropertyChanged(nameof(Enabled));
                    NotifyConfigChanged(nameof(Enabled));
                }
            }
        }

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void FirePropertyChanged (string propName)
        {
            // With no subscribers, no event is raised.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        protected virtual void NotifyConfigChanged (string propName)
        {
            ElveVo.NotifyConfigChanged(this, ContainerName, propName);
        }
        
        #endregion
        public abstract void BindPropertyChange();
        public abstract void UnbindPropertyChange();
        public abstract void Init();
        protected abstract string ContainerName { get; }
        public abstract IEnumerable<object> ReferencedObjects { get; }
    }
}
