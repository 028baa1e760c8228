/*
 * Defines energy-meter sensor channels for Zigbee and WiFi that expose the same thirteen float
 * state properties: power, apparent and reactive power, energy, reactive energy, RMS voltage,
 * power factor, RMS current and frequency. Each property carries an ActuationMode attribute plus
 * decimal, unit and Loggable attributes, and the nine modes used match the nine sensor interfaces
 * each class implements. The constructors create every property as a StateProperty owned by the
 * channel and named after the property. The two classes differ only in their base class, so the
 * property lists have to be kept in step by editing both.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// The nine implemented interfaces line up with the nine distinct ActuationMode values used on
    /// the properties below.
    /// </summary>
    [TSInclude]
    public class EnergyMeterZigbeeSensorChannel : ZigbeeSensorChannel,
        IElectricPowerSensor, IElectricApparentPowerSensor, IElectricReactivePowerSensor,
        IElectricEnergySensor, IElectricReactiveEnergySensor, IElectricVoltageSensor,
        IElectricPowerFactorSensor, IElectricCurrentSensor, IElectricFrequencySensor
    {
        /// <summary>
        /// ConsumedPower, ProducedPower and NetPower all share the ElectricPower mode, so that one
        /// mode groups three properties, all in W with zero decimals.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> ConsumedPower { get; protected set; }
        /// <summary>
        /// The setter is protected, so only this class or a subclass can swap the StateProperty
        /// instance; other code reads and writes through the IStateProperty it holds.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> ProducedPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> NetPower { get; protected set; }
        /// <summary>
        /// Apparent power is in VA and reactive power in VAR, which keeps them apart from real
        /// power in W even though all three are plain floats.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricApparentPower)]
        [Decimals(0), Unit("VA"), Loggable]
        public IStateProperty<float> ApparentPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricReactivePower)]
        [Decimals(0), Unit("VAR"), Loggable]
        public IStateProperty<float> ReactivePower { get; protected set; }
        /// <summary>
        /// Consumed and produced energy share the ElectricEnergy mode and are declared as
        /// whole-number Wh values.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricEnergy)]
        [Decimals(0), Unit("Wh"), Loggable]
        public IStateProperty<float> ConsumedEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricEnergy)]
        [Decimals(0), Unit("Wh"), Loggable]
        public IStateProperty<float> ProducedEnergy { get; protected set; }
        /// <summary>
        /// The reactive energy pair follows the same consumed and produced split as active energy,
        /// but in VARh under its own mode.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [Decimals(0), Unit("VARh"), Loggable]
        public IStateProperty<float> ConsumedReactiveEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [Decimals(0), Unit("VARh"), Loggable]
        public IStateProperty<float> ProducedReactiveEnergy { get; protected set; }
        /// <summary>
        /// Voltage, power factor, current and frequency each have a mode of their own with a single
        /// property.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricVoltage)]
        [Decimals(0), Unit("V"), Loggable]
        public IStateProperty<float> VoltageRMS { get; protected set; }
        /// <summary>
        /// PowerFactor is the one property with no Unit attribute because it is a ratio, and
        /// Decimals(2) keeps values such as 0.95 from being declared as whole numbers.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPowerFactor)]
        [Decimals(2), Loggable]
        public IStateProperty<float> PowerFactor { get; protected set; }
        /// <summary>
        /// Current is the other two-decimal property, so that readings under one ampere, such as
        /// 0.42 A, are not declared as whole numbers.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricCurrent)]
        [Decimals(2), Unit("A"), Loggable]
        public IStateProperty<float> ElectricalCurrentRMS { get; protected set; }
        [ActuationMode(ActuationModes.ElectricFrequency)]
        [Decimals(0), Unit("Hz"), Loggable]
        public IStateProperty<float> ElectricalFrequency { get; protected set; }

        /// <summary>
        /// Every property has to be created here; one left unassigned would stay null and fail when
        /// it is read through its interface.
        /// </summary>
        public EnergyMeterZigbeeSensorChannel()
        {
            // Each StateProperty gets this channel as its owner and the property name through
            // nameof, so a rename keeps the name string in step.
            ConsumedPower = new StateProperty<float>(this, nameof(ConsumedPower));
            ProducedPower = new StateProperty<float>(this, nameof(ProducedPower));
            NetPower = new StateProperty<float>(this, nameof(NetPower));
            ApparentPower = new StateProperty<float>(this, nameof(ApparentPower));
            ReactivePower = new StateProperty<float>(this, nameof(ReactivePower));
            ConsumedEnergy = new StateProperty<float>(this, nameof(ConsumedEnergy));
            ProducedEnergy = new StateProperty<float>(this, nameof(ProducedEnergy));
            ConsumedReactiveEnergy = new StateProperty<float>(this, nameof(ConsumedReactiveEnergy));
            ProducedReactiveEnergy = new StateProperty<float>(this, nameof(ProducedReactiveEnergy));
            VoltageRMS = new StateProperty<float>(this, nameof(VoltageRMS));
            PowerFactor = new StateProperty<float>(this, nameof(PowerFactor));
            ElectricalCurrentRMS = new StateProperty<float>(this, nameof(ElectricalCurrentRMS));
            // This is the last of the thirteen assignments; a property added above needs a
            // matching line in this block.
            ElectricalFrequency = new StateProperty<float>(this, nameof(ElectricalFrequency));
        }
    }

    /// <summary>
    /// It has the same properties, attributes and interfaces as the Zigbee channel and only derives
    /// from WiFiSensorChannel instead; a change made to one class has to be repeated here.
    /// </summary>
    [TSInclude]
    public class EnergyMeterWiFiSensorChannel : WiFiSensorChannel,
        IElectricPowerSensor, IElectricApparentPowerSensor, IElectricReactivePowerSensor,
        IElectricEnergySensor, IElectricReactiveEnergySensor, IElectricVoltageSensor,
        IElectricPowerFactorSensor, IElectricCurrentSensor, IElectricFrequencySensor
    {
        /// <summary>
        /// These are the same three ElectricPower properties in W as on the Zigbee channel.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> ConsumedPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> ProducedPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0), Unit("W"), Loggable]
        public IStateProperty<float> NetPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricApparentPower)]
        [Decimals(0), Unit("VA"), Loggable]
        public IStateProperty<float> ApparentPower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricReactivePower)]
        [Decimals(0), Unit("VAR"), Loggable]
        public IStateProperty<float> ReactivePower { get; protected set; }
        [ActuationMode(ActuationModes.ElectricEnergy)]
        [Decimals(0), Unit("Wh"), Loggable]
        public IStateProperty<float> ConsumedEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricEnergy)]
        [Decimals(0), Unit("Wh"), Loggable]
        public IStateProperty<float> ProducedEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [Decimals(0), Unit("VARh"), Loggable]
        public IStateProperty<float> ConsumedReactiveEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [Decimals(0), Unit("VARh"), Loggable]
        public IStateProperty<float> ProducedReactiveEnergy { get; protected set; }
        [ActuationMode(ActuationModes.ElectricVoltage)]
        [Decimals(0), Unit("V"), Loggable]
        public IStateProperty<float> VoltageRMS { get; protected set; }
        /// <summary>
        /// As on the Zigbee channel, this property has no unit and is declared with two decimals.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPowerFactor)]
        [Decimals(2), Loggable]
        public IStateProperty<float> PowerFactor { get; protected set; }
        [ActuationMode(ActuationModes.ElectricCurrent)]
        [Decimals(2), Unit("A"), Loggable]
        public IStateProperty<float> ElectricalCurrentRMS { get; protected set; }
        [ActuationMode(ActuationModes.ElectricFrequency)]
        [Decimals(0), Unit("Hz"), Loggable]
        public IStateProperty<float> ElectricalFrequency { get; protected set; }

        /// <summary>
        /// Like the Zigbee constructor, it creates all thirteen properties so none is null once
        /// construction ends.
        /// </summary>
        public EnergyMeterWiFiSensorChannel()
        {
            // The owner and nameof pattern is the same as in the Zigbee constructor, so each
            // property's name string matches its C# name.
            ConsumedPower = new StateProperty<float>(this, nameof(ConsumedPower));
            ProducedPower = new StateProperty<float>(this, nameof(ProducedPower));
            NetPower = new StateProperty<float>(this, nameof(NetPower));
            ApparentPower = new StateProperty<float>(this, nameof(ApparentPower));
            ReactivePower = new StateProperty<float>(this, nameof(ReactivePower));
            ConsumedEnergy = new StateProperty<float>(this, nameof(ConsumedEnergy));
            ProducedEnergy = new StateProperty<float>(this, nameof(ProducedEnergy));
            ConsumedReactiveEnergy = new StateProperty<float>(this, nameof(ConsumedReactiveEnergy));
            ProducedReactiveEnergy = new StateProperty<float>(this, nameof(ProducedReactiveEnergy));
            VoltageRMS = new StateProperty<float>(this, nameof(VoltageRMS));
            PowerFactor = new StateProperty<float>(this, nameof(PowerFactor));
            ElectricalCurrentRMS = new StateProperty<float>(this, nameof(ElectricalCurrentRMS));
            // This closes the thirteen assignments; keep this block aligned with the property list
            // above and with the Zigbee constructor.
            ElectricalFrequency = new StateProperty<float>(this, nameof(ElectricalFrequency));
        }
    }
}
