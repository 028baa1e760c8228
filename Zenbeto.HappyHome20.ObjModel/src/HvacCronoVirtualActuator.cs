/*
 * Exposes an HvacCrono thermoregulation logic object as a virtual actuator, so the rest of the
 * program can read and drive it through state properties and actionable methods. Each state
 * property is a VirtualStateProperty whose getter lambda reads a live value from AssociatedLogic.
 * Settable properties also forward writes to one of the Set methods here. Setpoints live in the
 * logic's two-level Setpoints table, indexed first by cool/heat mode and then by HVAC mode, and
 * every method here that writes that table calls FireSetpointsChanged afterwards. AssociatedLogic
 * must be assigned before Init, which builds the associated channel list and registers the
 * properties against the logic's member names; Dispose unregisters them under the same names.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Each interface in this list matches by name one of the eleven modes added in
    /// AllowedActuationModes and the ActuationMode attributes on the members below.
    /// </summary>
    [TSInclude]
    public class HvacCronoVirtualActuator : GenericAlwaysOnLogicVirtualActuator,
        IHVACMode,
        ICoolHeat,
        ICurrentSetpoint,
        IHVACSetpoint_HeatOff,
        IHVACSetpoint_HeatEco,
        IHVACSetpoint_HeatPre,
        IHVACSetpoint_HeatCom,
        IHVACSetpoint_CoolOff,
        IHVACSetpoint_CoolEco,
        IHVACSetpoint_CoolPre,
        IHVACSetpoint_CoolCom
    {
        /// <summary>
        /// Union keeps the base modes and adds these eleven, dropping any the base already reports,
        /// so no mode appears twice in the result.
        /// </summary>
        public override IEnumerable<ActuationModes> AllowedActuationModes =>
            base.AllowedActuationModes.Union(new ActuationModes[]
                {
                    ActuationModes.HVACMode,
                    ActuationModes.CoolHeat,
                    ActuationModes.CurrentSetpoint,
                    ActuationModes.HVACSetpoint_HeatOff,
                    ActuationModes.HVACSetpoint_HeatEco,
                    ActuationModes.HVACSetpoint_HeatPre,
                    ActuationModes.HVACSetpoint_HeatCom,
                    ActuationModes.HVACSetpoint_CoolOff,
                    ActuationModes.HVACSetpoint_CoolEco,
                    ActuationModes.HVACSetpoint_CoolPre,
                    ActuationModes.HVACSetpoint_CoolCom,

                });

        /// <summary>
        /// Every read and write in this class goes through this object, and nothing here checks it
        /// for null, so it has to be set before Init runs or any property getter is read.
        /// </summary>
        public HvacCrono AssociatedLogic { get; set; }

        /// <summary>
        /// Hands the same HvacCrono instance to base-class code through the IAlwaysOnLogic type.
        /// </summary>
        [ExcludeFromJson]
        public override IAlwaysOnLogic AssociatedAlwaysOnLogic => AssociatedLogic;

        /// <summary>
        /// The category is fixed: the getter always returns Thermoregulation, and the empty setter
        /// discards any value assigned to it.
        /// </summary>
        public override FunctionCategory Category
        {
            get => FunctionCategory.Thermoregulation;
            set { }
        }

        /// <summary>
        /// Reads the logic's programmed mode; the constructor passes SetHvacProgrammedMode as this
        /// property's write method.
        /// </summary>
        [Settable]
        [ActuationMode(ActuationModes.HVACMode)]
        public IStateProperty<HvacMode> HvacProgrammedMode { get; protected set; }

        /// <summary>
        /// Read-only view of the logic's current mode: the constructor gives it no write method and
        /// it has no Settable attribute, unlike the programmed mode above. SetHvacMode is the
        /// method that writes the same logic field.
        /// </summary>
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }

        /// <summary>
        /// Backed by the logic's CurrentMode, with SetCoolHeatMode as its write method.
        /// </summary>
        [Settable]
        [ActuationMode(ActuationModes.CoolHeat)]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }
        /// <summary>
        /// No write method is given for this property; the setpoint it reads changes in 0.5 steps
        /// through CurrentSetpointUp and CurrentSetpointDown.
        /// </summary>
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// The eight setpoint properties map one to one onto cells of the Setpoints table. The Off
        /// cells have their own ranges, 2 to 10 for heating and 35 to 40 for cooling, while Eco,
        /// Pre and Com use 10 to 35.
        /// </summary>
        [Range(2, 10)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public IStateProperty<float> HeatSetpointEco { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public IStateProperty<float> HeatSetpointPre { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public IStateProperty<float> HeatSetpointCom { get; protected set; }

        /// <summary>
        /// The cooling Off range, 35 to 40, lies wholly above the 10 to 35 range of the other
        /// cooling cells, while the heating Off range lies wholly below it.
        /// </summary>
        [Range(35, 40)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public IStateProperty<float> CoolSetpointEco { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public IStateProperty<float> CoolSetpointPre { get; protected set; }
        [Range(10, 35)]
        [Decimals(1)]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public IStateProperty<float> CoolSetpointCom { get; protected set; }


        /// <summary>
        /// Adds 0.5 straight to the logic's Setpoint with no clamp in this method, so 34.8 becomes
        /// 35.3 despite the Range attribute. Unlike the table setters, it does not call
        /// FireSetpointsChanged; the CurrentSetpoint property is registered under the Setpoint name
        /// instead.
        /// </summary>
        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointUp()
        {
            AssociatedLogic.Setpoint += 0.5;
            // Runs only after the assignment above returns; an exception from the logic skips it.
            LastMethodResult = true;
        }

        /// <summary>
        /// Mirror of CurrentSetpointUp: a setpoint of 20.0 becomes 19.5.
        /// </summary>
        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointDown()
        {
            AssociatedLogic.Setpoint -= 0.5;
            LastMethodResult = true;
        }


        /// <summary>
        /// Writes t into the Heat/Off cell and then raises the logic's setpoints-changed
        /// notification. Because the write comes first, anything reacting to the notification sees
        /// the new value. This method does not clamp t to its Range.
        /// </summary>
        [Range(2, 10)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void SetHeatOffTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off] = t;
            // Setpoints is the single name under which Init registers all eight table-backed
            // properties.
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        /// <summary>
        /// Same write-then-notify sequence as SetHeatOffTemperature, applied to the Heat/Eco cell.
        /// </summary>
        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void SetHeatEcoTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void SetHeatPreTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void SetHeatComTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }




        /// <summary>
        /// Writes the Cool/Off cell. Its Range of 35 to 40 matches the CoolSetpointOff property
        /// rather than the 10 to 35 used by the other cooling setters.
        /// </summary>
        [Range(35, 40)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void SetCoolOffTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void SetCoolEcoTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void SetCoolPreTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Range(10, 35)]
        [Decimals(1)]
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void SetCoolComTemperature(float t)
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort] = t;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }




        /// <summary>
        /// Reads the Heat/Off cell, adds 0.5 and writes it back, so 7.0 becomes 7.5, followed by
        /// the same notification as the Set methods. These step methods carry no Range attribute
        /// and apply no bound.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }



        /// <summary>
        /// Step-down counterpart of the Up methods: it reads the cell, subtracts 0.5 and writes the
        /// result back, so a Heat/Off value of 5.0 becomes 4.5.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort] = AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }


        /// <summary>
        /// The cooling step methods follow the same read, add 0.5, write and notify sequence on the
        /// Cool row of the table.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureUp()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort] + 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }



        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }

        /// <summary>
        /// A Cool/Comfort value of 24.0 becomes 23.5, then the setpoints-changed notification is
        /// raised.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureDown()
        {
            AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort] = AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort] - 0.5;
            AssociatedLogic.FireSetpointsChanged();
            LastMethodResult = true;
        }




        /// <summary>
        /// Sets the logic's programmed mode. The constructor also passes this method to
        /// HvacProgrammedMode as its write method.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetHvacProgrammedMode(HvacMode mode)
        {
            AssociatedLogic.HvacProgrammedMode = mode;
            LastMethodResult = true;
        }

        /// <summary>
        /// Writes the logic's current mode directly; no state property in this class uses it as a
        /// write method.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetHvacMode(HvacMode mode)
        {
            AssociatedLogic.HvacCurrentMode = mode;
            LastMethodResult = true;
        }

        /// <summary>
        /// Assigns the logic's CurrentMode; the constructor passes this method to CurrentHeatCool
        /// as its write method.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {
            AssociatedLogic.CurrentMode = mode;
            LastMethodResult = true;
        }



        /// <summary>
        /// The getter lambdas dereference AssociatedLogic only when a value is read, so the object
        /// can be built before AssociatedLogic is assigned.
        /// </summary>
        public HvacCronoVirtualActuator() : base()
        {
            // Each property is given its own member name through nameof. The last argument, where
            // present, is the method that handles writes to the property.
            HvacProgrammedMode = new VirtualStateProperty<HvacMode>(this, nameof(HvacProgrammedMode), () => AssociatedLogic.HvacProgrammedMode, SetHvacProgrammedMode);
            // Built without a write method, so this property can only be read.
            HvacCurrentMode = new VirtualStateProperty<HvacMode>(this, nameof(HvacCurrentMode), () => AssociatedLogic.HvacCurrentMode);
            CurrentHeatCool = new VirtualStateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), () => AssociatedLogic.CurrentMode, SetCoolHeatMode);
            // Casts the logic's setpoint to float for the property; like HvacCurrentMode, it has
            // no write method.
            CurrentSetpoint = new VirtualStateProperty<float>(this, nameof(CurrentSetpoint), () => (float)AssociatedLogic.Setpoint);

            // Each getter reads one Setpoints cell and casts it to float, pairing it with the
            // setter method for the same cell.
            HeatSetpointOff = new VirtualStateProperty<float>(this, nameof(HeatSetpointOff), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Off], SetHeatOffTemperature);
            HeatSetpointEco = new VirtualStateProperty<float>(this, nameof(HeatSetpointEco), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Eco], SetHeatEcoTemperature);
            HeatSetpointPre = new VirtualStateProperty<float>(this, nameof(HeatSetpointPre), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Precomfort], SetHeatPreTemperature);
            HeatSetpointCom = new VirtualStateProperty<float>(this, nameof(HeatSetpointCom), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Heat][HvacMode.Comfort], SetHeatComTemperature);

            CoolSetpointOff = new VirtualStateProperty<float>(this, nameof(CoolSetpointOff), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Off], SetCoolOffTemperature);
            CoolSetpointEco = new VirtualStateProperty<float>(this, nameof(CoolSetpointEco), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Eco], SetCoolEcoTemperature);
            CoolSetpointPre = new VirtualStateProperty<float>(this, nameof(CoolSetpointPre), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Precomfort], SetCoolPreTemperature);
            CoolSetpointCom = new VirtualStateProperty<float>(this, nameof(CoolSetpointCom), () => (float)AssociatedLogic.Setpoints[CoolHeatMode.Cool][HvacMode.Comfort], SetCoolComTemperature);
        }


        /// <summary>
        /// Adds the channel and its name to the two parallel lists together, so index i in
        /// AssociatedChannels matches index i in AssociatedChannelsNames. A null channel is skipped
        /// and added to neither list.
        /// </summary>
        private void AddAssoc(string name, FunctionChannel fc)
        {
            if (fc != null)
            {
                AssociatedChannels.Add(fc);
                AssociatedChannelsNames.Add(name);
            }
        }

        /// <summary>
        /// Runs in order: base.Init first, then the channel list is rebuilt, then every property is
        /// registered against the logic under the name of the logic member its getter reads. The
        /// two HVAC mode registrations pass an extra true argument, and the others leave it out.
        /// All eight table-backed properties register under the same Setpoints name.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Starts each Init call from a new, empty channel list, so calling Init again does not
            // pile up entries in AssociatedChannels.
            AssociatedChannels = new List<FunctionChannel>();
            // The as cast yields null when the sensor, valve or fan member is unset or is not a
            // FunctionChannel, and AddAssoc then leaves it out. For example, with no humidity
            // sensor the lists hold one fewer entry.
            AddAssoc("TemperatureSensor", AssociatedLogic.TemperatureSensor as FunctionChannel);
            AddAssoc("HumiditySensor", AssociatedLogic.HumiditySensor as FunctionChannel);
            // ValveFunctionChannel is passed without a cast, unlike the other members.
            AddAssoc("RemoteValveController", AssociatedLogic.ValveFunctionChannel);
            AddAssoc("RemoteValveController2", AssociatedLogic.SecondStageValveFunctionChannel as FunctionChannel);
            AddAssoc("Fan1", AssociatedLogic.Fan1 as FunctionChannel);
            AddAssoc("Fan2", AssociatedLogic.Fan2 as FunctionChannel);
            AddAssoc("Fan3", AssociatedLogic.Fan3 as FunctionChannel);
            (HvacCurrentMode as VirtualStateProperty<HvacMode>).Register(AssociatedLogic, nameof(AssociatedLogic.HvacCurrentMode), true);
            (HvacProgrammedMode as VirtualStateProperty<HvacMode>).Register(AssociatedLogic, nameof(AssociatedLogic.HvacProgrammedMode), true);
            (CurrentHeatCool as VirtualStateProperty<CoolHeatMode>).Register(AssociatedLogic, nameof(AssociatedLogic.CurrentMode));
            (CurrentSetpoint as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoint));

            (HeatSetpointOff as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointEco as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointPre as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointCom as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));

            (CoolSetpointOff as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointEco as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointPre as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointCom as VirtualStateProperty<float>).Register(AssociatedLogic, nameof(AssociatedLogic.Setpoints));

        }

        /// <summary>
        /// Calls base.Dispose first, then unregisters each property with the same logic and member
        /// name used in Init. These calls read AssociatedLogic again, so it must still be assigned
        /// when Dispose runs.
        /// </summary>
        [ExcludeFromJson]
        public override void Dispose()
        {
            base.Dispose();
            (HvacCurrentMode as VirtualStateProperty<HvacMode>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.HvacCurrentMode));
            (HvacProgrammedMode as VirtualStateProperty<HvacMode>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.HvacProgrammedMode));
            (CurrentHeatCool as VirtualStateProperty<CoolHeatMode>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.CurrentMode));
            (CurrentSetpoint as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoint));

            (HeatSetpointOff as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointEco as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointPre as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (HeatSetpointCom as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));

            (CoolSetpointOff as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointEco as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointPre as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
            (CoolSetpointCom as VirtualStateProperty<float>).UnRegister(AssociatedLogic, nameof(AssociatedLogic.Setpoints));
        }


    }
}
