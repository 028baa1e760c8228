/*
 * Holds one installation's whole configuration. This includes its identity, its Zigbee network
 * settings, and the lists of devices, channels, scenes and logic objects it contains. The logic
 * lists are merged on demand into read-only views such as AlwaysOnLogics and
 * DelayedInitializables, which are rebuilt on every read rather than stored. Two static hooks,
 * DiagnosticLog and NotifyConfigChangeHandler, are shared by all instances and let model code
 * report messages and configuration changes to whoever subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.Attributes;

namespace  Zenbeto.HappyHome20.ObjModel
{    
    public class ElveVo
    {

        public ModelVersions ModelVersion { get; set;}

        [ExcludeFromJson]
        public static event Action<string> DiagnosticLog;

        /// <summary>
        /// Raises DiagnosticLog only when something has subscribed; with no subscriber the message
        /// is dropped.
        /// </summary>
        internal static void FireDiagnosticLog(string msg)
        {
            if(DiagnosticLog != null)
                DiagnosticLog(msg);
        }

        public MACAddress Id { get; set; }

        public String  InstallationName { get; set; }

        public String InstallationIcon { get; set; }

        public DateTime CreationTime { get; set; }

        public DateTime LastModified { get; set; }

        public ZigbeeAddress ZigbeeAddress { get; set; }

        public ZigbeeRole ZigbeeRole { get; set; }

        public GpsLocation Location { get; set; }

        /// <summary>
        /// Anyone can read these Zigbee network parameters, but only code in this assembly can set
        /// them.
        /// </summary>
        public int ZigbeeRadioChannel
        {
            get;
            internal set;
        }

        public ushort ZigbeePanId
        {
            get;
            internal set;
        }

        public string ZigbeeExtPanId
        {
            get;
            internal set;
        }

        public byte[] NetworkKey { get; set;}

        [MainLocation]
        public IList<HADevice> Devices;

        [MainLocation]
        public IList<FunctionChannel> Channels { get; set; }

        [MainLocation]
        public IList<BindingGroup> BindingGroups;

        [MainLocation]
        public IList<Scene> Scenes;

        [MainLocation]
        public IList<Camera> Cameras;

        [MainLocation]
        public IList<SceneSequence> SceneSequences;

        [MainLocation]
        public IList<DataLogger> DataLoggers;

        [MainLocation]
        public IList<SupervisionView> SupervisionViews;

        [MainLocation]
        public IList<LogicRule> LogicRules;

        [MainLocation]
        public IList<Timer> Timers;

        [MainLocation]
        public IList<WeeklyProgram> WeeklyPrograms;

        [MainLocation]
        public IList<IrrigationCycle> IrrigationCycles;

        [MainLocation]
        public IList<ActionOnSystemEvent> ActionsOnSystemEvents;

        [MainLocation]
        public IList<LoadController> LoadControllers;



        
        [ExcludeFromJson]
        public IEnumerable<IAlwaysOnLogic> AlwaysOnLogics
        {
            get
            {
                // Null when LogicRules is null; any other null list counts as empty. Union is
                // deferred and drops duplicates, so each read reflects the lists' current contents
                // and an object held in two lists appears once.
                return (LogicRules == null) ? null :
                     LogicRules.Cast<IAlwaysOnLogic>()
                    .Union(Timers ?? new List<Timer>())
                    .Union(WeeklyPrograms ?? new List<WeeklyProgram>())
                    .Union(ActionsOnSystemEvents ?? new List<ActionOnSystemEvent>())
                    .Union(LoadControllers ?? new List<LoadController>())
                    .Union(IrrigationCycles ?? new List<IrrigationCycle>());
            }
        }

        /// <summary>
        /// Same sequence as AlwaysOnLogics, typed as IBindsOnPropertyChange; this compiles only
        /// because IAlwaysOnLogic converts to that interface.
        /// </summary>
        [ExcludeFromJson]
        public IEnumerable<IBindsOnPropertyChange> PropertyBoundLogics { get { return AlwaysOnLogics; } }

        [ExcludeFromJson]
        public IEnumerable<IDelayedInitializable> DelayedInitializables 
        {
            get
            {
                // Null whenever AlwaysOnLogics is null, that is whenever LogicRules is null, even
                // if Channels is filled.
                return (AlwaysOnLogics == null) ? null :
                     AlwaysOnLogics.Cast<IDelayedInitializable>()
                    .Union(Channels);
            }
        }

        [ExcludeFromJson]
        public static Action<object, string, string> NotifyConfigChangeHandler;
        internal static void NotifyConfigChanged(object sender, string path, string propertyName)
        {
            // Does nothing when no handler is assigned.
            NotifyConfigChangeHandler?.Invoke(sender, path, propertyName);
        }

        public void ChangeZigbeeRole(ZigbeeRole newRole)
        {
            ZigbeeRole = newRole;
        }
        
    }

}
