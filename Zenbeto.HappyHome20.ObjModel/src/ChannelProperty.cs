/*
 * Keeps a requested State and a device-reported Feedback for one channel property and mirrors one
 * into the other. When IsFeedbackVirtual is true, each new State is copied into Feedback;
 * otherwise each new Feedback is copied into State. Each accepted change goes to GlobalLogger,
 * then to the instance and static listeners.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ChannelProperty : INotifyPropertyChanged
	{
        public static Action<string> GlobalLogger = null;
        public static bool DebugFireFeedbackPropertyChangedAlways = false;

        public static event PropertyChangedEventHandler GlobalPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        Guid guid = Guid.NewGuid();

        public FunctionChannel ContainingChannel = null;
        public string Name { get; set; }

		public bool IsInternal { get; set; } = false;
		public virtual bool IsFeedbackVirtual { get; set; } = true;

        protected object state;
        public virtual object State
        {
            get
            {
                return state;
            }
            set
            {
                // A null value always counts as a change, so assigning null repeatedly fires every
                // time. The mirroring cannot loop, because the Feedback setter copies back only
                // when IsFeedbackVirtual is false.
                if (value == null || !value.Equals(state))
                {
                    state = value;
                    FirePropertyChanged("State");

                    if (IsFeedbackVirtual)
                        Feedback = value;
                }
            }
        }

        protected object feedback;
        public virtual object Feedback
        {
            get
            {
                return feedback;
            }
            set
            {
                // This compares against the Feedback getter, which is virtual, rather than the
                // field. DebugFireFeedbackPropertyChangedAlways forces the notification even when
                // the value is equal.
                if(DebugFireFeedbackPropertyChangedAlways || value == null || !value.Equals(Feedback))
                {
                    feedback = value;
                    FirePropertyChanged("Feedback");

                    if (!IsFeedbackVirtual)
                        State = value;
                }

                // This runs on every assignment, even an unchanged one, so LastUpdate marks the
                // latest report rather than the latest change.
                LastUpdate = DateTime.UtcNow;
                FirePropertyChanged("LastUpdate");
            }
        }

        public virtual bool IsPending { get; protected set; }
        public bool IsLogged { get; protected set; } = false;

        [ExcludeFromJson]
        public virtual DateTime LastUpdate { get; set; }
        [ExcludeFromJson]
        public virtual IList<Measure> Measures => null;

        protected void FirePropertyChanged(string propName)
        {
            // Logging happens before listeners are invoked, and the message shows the State and
            // Feedback values current at that moment.
            GlobalLogger?.Invoke($"Raise PropertyChanged([{ContainingChannel?.Id}::{Name}].{propName}): {State}//{Feedback}" + 
                (IsFeedbackVirtual ? " (VIRTUAL)" : ""));

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
            GlobalPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        public override string ToString()
        {
            return "{ " + $"{ContainingChannel?.Id}::{Name} = {State}//{Feedback}" + (IsFeedbackVirtual ? " (VIRTUAL)" : "") + " }";
        }
    }
}
