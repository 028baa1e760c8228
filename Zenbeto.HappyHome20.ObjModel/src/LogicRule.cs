/*
 * Runs a list of actions each time a boolean condition is recalculated, choosing the list by the
 * result. Condition change events drive Recalc according to RecalcPolicy. OutputPolicy decides
 * whether an unchanged result still fires actions. ActuationDelay defers them on a one-shot timer,
 * which the next actuation or Dispose cancels. Automatic recalculation happens only after
 * BindPropertyChange; ForceExecute bypasses all of it.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;


namespace Zenbeto.HappyHome20.ObjModel
{
    public class LogicRule : AlwaysOnLogicBase, IDisposable
    {
        /// <summary>
        /// Null until the first valid recalculation, so with an OnChange OutputPolicy the first
        /// computed result always runs its actions: a bool never equals a null bool?.
        /// </summary>
        private bool? lastResult;
        private DateTime lastUpdate;

        public LogicValuesRecalcPolicy RecalcPolicy { get; set; } = LogicValuesRecalcPolicy.OnChange;
        public LogicValuesRecalcPolicy OutputPolicy { get; set; } = LogicValuesRecalcPolicy.OnChange;

        /// <summary>
        /// Both keys start with empty lists. Recalc checks for the key before use, but ForceExecute
        /// indexes directly.
        /// </summary>
        public Dictionary<bool, IList<Action>> Actions { get; set; } = new Dictionary<bool, IList<Action>>
        {
            [true] = new List<Action>(),
            [false] = new List<Action>()
        };

        override protected string ContainerName => "LogicRules";

        public LogicOperation Condition { get; set; }

        public int ReEvaluationPeriodSeconds { get; set; } = 0;
        public int ActuationDelay { get; set; } = 0;

        /// <summary>
        /// Set after a Value-driven recalc so the LastUpdate event that follows does not compute
        /// again; see Condition_PropertyChanged.
        /// </summary>
        [ExcludeFromJson]
        protected bool suppressNextRecalc;

        /// <summary>
        /// Holds the pending one-shot timer for delayed actions and is replaced on each delayed
        /// actuation.
        /// </summary>
        protected System.Threading.Timer tmrActuation;

        [ExcludeFromJson]
        public bool? LastResult 
        {
            get => lastResult;
            set 
            { 
                if ((bool?)value != (bool?)lastResult)
                {
                    lastResult = value;
                    FirePropertyChanged(nameof(LastResult));
                }
            }
        }

        [ExcludeFromJson]
        public DateTime LastUpdate
        {
            get => lastUpdate;
            set
            {
                if (value != lastUpdate)
                {
                    lastUpdate = value;
                    FirePropertyChanged(nameof(LastUpdate));
                }
            }
        }

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => Actions.Values.SelectMany(x => x.OfType<IReferencesObjects>()).SelectMany(x => x.ReferencedObjects)
            .Concat(Condition?.ReferencedObjects ?? new object[] { });

        [ExcludeFromJson]
        public bool? Value => LastResult;

        [ExcludeFromJson]
        public bool LastRecalcInvalid { get; protected set; }

        [ExcludeFromJson]
        public bool ReadAtStart => Condition?.ReadAtStart ?? false;

        public override string ToString()
        {
            return "[" + Id + "] " + Name;
        }

        /// <summary>
        /// Marks and logs an invalid condition the way Recalc does, but never computes or runs
        /// actions; with a valid condition it changes nothing. Synchronized makes it share Recalc's
        /// lock on this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void FakeRecalc()
        {
            if (Condition == null)
                return;
            if (!Condition.IsValid)
            {
                LastRecalcInvalid = true;
                this.Log($"SUPPRESSING evaluation of {Name} because it is now in INVALID state");
                return;
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so recalculations triggered from different event
        /// threads run one at a time and the suppress flag and LastResult stay consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Recalc()
        {
            if (Condition == null)
                return;

            // Consumes the flag, so exactly one call is skipped, with nothing logged or updated
            // for it.
            if (suppressNextRecalc)
            {
                suppressNextRecalc = false;
                return;
            }

            // An invalid condition leaves LastResult and LastUpdate untouched and only sets
            // LastRecalcInvalid.
            if (!Condition.IsValid)
            {
                LastRecalcInvalid = true;
                this.Log($"SUPPRESSING evaluation of {Name} because it is now in INVALID state");
                return;
            }

            bool res = Condition.Compute();

            // Only run actions if the rule is Enabled and, with an OnChange OutputPolicy, only when the result changes
            if (Enabled && !(OutputPolicy == LogicValuesRecalcPolicy.OnChange && res == LastResult))
            {
                // Disposing the previous timer drops any delayed actions still pending from an
                // earlier result, even when the new actions run immediately.
                tmrActuation?.Dispose();

                if (Actions.ContainsKey(res))
                {
                    this.Log($"Executing actions for {res} in rule {Name}");
                    System.Action delayed = null;
                    foreach (Action act in Actions[res])
                    {
                        // Each action gets its own try block, so a throwing action is logged and
                        // the remaining ones still run, both immediately and inside the delayed
                        // multicast delegate.
                        void localact()
                        {
                            try
                            {
                                act?.Go();
                            }
                            catch (Exception ex)
                            {
                                this.Log($"Exception: {ex}");
                            }
                        };

                        if (ActuationDelay == 0)
                        {
                            localact();
                        }
                        else
                        {
                            delayed += localact;
                        }
                    }
                    // ActuationDelay is in seconds: with 5 the timer fires once after 5000 ms, and
                    // Timeout.Infinite stops it repeating.
                    if (delayed != null)
                    {
                        tmrActuation = new System.Threading.Timer((object state) =>
                        {
                            delayed();
                        }, null, ActuationDelay * 1000, Timeout.Infinite);
                    }
                }
                else
                {
                    this.Log($"No actions defined for {res} in rule {Name}");
                }
            }

            // Results are recorded even when the rule is disabled, so re-enabling under OnChange
            // does not fire for a result already seen.
            LastResult = res;
            LastUpdate = DateTime.Now;

            LastRecalcInvalid = false;
        }

        /// <summary>
        /// Runs the actions for the given key immediately, ignoring Enabled, both policies,
        /// ActuationDelay and the timer, and leaves LastResult and LastUpdate unchanged. A missing
        /// key makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public void ForceExecute(bool value)
        {
            foreach (var act in Actions[value])
            {
                try
                {
                    act.Go();
                }
                catch (Exception ex)
                {
                    this.Log($"Exception: {ex}");
                }
            }
        }

        /// <summary>
        /// The condition binds its own sources before this rule subscribes. A rule without a
        /// condition never recalculates from events.
        /// </summary>
        public override void BindPropertyChange()
        {
            if (Condition == null)
                return;

            Condition.BindPropertyChange();
            Condition.PropertyChanged += Condition_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            if (Condition == null)
                return;

            Condition.UnbindPropertyChange();
            Condition.PropertyChanged -= Condition_PropertyChanged;
        }

        private void Condition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Trace with AtEveryReport: the Value event recalculates and sets the flag. The
            // LastUpdate event then calls Recalc, which returns early by consuming the flag, and
            // the flag is cleared again anyway. With OnChange alone, the LastUpdate event skips
            // Recalc and only clears the flag.
            if (e.PropertyName == nameof(LogicOperation.Value))
            {
                // Check recalc policy to avoid double-recalc when both Value and LastUpdate change
                if ((RecalcPolicy & (LogicValuesRecalcPolicy.OnChange | LogicValuesRecalcPolicy.AtEveryReport)) != 0)
                {
                    Recalc();

                    // next LastUpdate change will always be triggered after Value change:
                    // - If RecalcPolicy does not include AtEvertyReport or OnChange, the value CAN'T change without LastUpdate also changing
                    // - If RecalcPolicy includes AtEvertyReport, it will happen immediately after; in either case, a second recalc is useless
                    suppressNextRecalc = true;
                }
            }
            else if (e.PropertyName == nameof(LogicOperation.LastUpdate))
            {
                if ((RecalcPolicy & LogicValuesRecalcPolicy.AtEveryReport) == LogicValuesRecalcPolicy.AtEveryReport)
                {
                    Recalc();
                }
                // Clear out suppressNextRecalc if it was set to true on the previous Value change event
                suppressNextRecalc = false;
            }
        }

        public override void Init()
        {
        }

        /// <summary>
        /// Cancels any delayed actions that have not run yet.
        /// </summary>
        public void Dispose()
        {
            tmrActuation?.Dispose();
        }
    }
}
