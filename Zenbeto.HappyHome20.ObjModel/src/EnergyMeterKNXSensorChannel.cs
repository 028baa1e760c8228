/*
 * Models a KNX energy meter sensor channel with thirteen float measurements covering power,
 * energy, voltage, current, power factor and frequency. Each property declares its unit, its
 * display decimals, that it is loggable, and the KNX com objects that feed it. The constructor
 * creates every state property with only the owning channel and its name and passes no setter. No
 * property is marked Settable, so the channel offers no set action for any measurement.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;


namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class EnergyMeterKNXSensorChannel :
        KNXSensorChannel,
        IElectricPowerSensor, IElectricApparentPowerSensor, IElectricReactivePowerSensor,
        IElectricEnergySensor, IElectricReactiveEnergySensor,
        IElectricVoltageSensor, IElectricPowerFactorSensor, IElectricCurrentSensor, IElectricFrequencySensor
    {
        #region ActuationModes
        /// <summary>
        /// Consumed power can come from a W or a KW com object, while the property's unit is W with
        /// no decimals. This class does no scaling between the two.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPower)]
        [DependantComObjs("PowerConsumedW", "PowerConsumedKW")]
        [Decimals(0)]
        [Unit("W")]
        [Loggable]
        public IStateProperty<float> ConsumedPower { get; protected set; }

        [ActuationMode(ActuationModes.ElectricPower)]
        [DependantComObjs("PowerProducedW", "PowerProducedKW")]
        [Decimals(0)]
        [Unit("W")]
        [Loggable]
        public IStateProperty<float> ProducedPower { get; protected set; }

        /// <summary>
        /// Net power lists six com object layouts. Four are signed W or KW values in either sign
        /// convention, named by which direction is negative. Two join an absolute KW or W value
        /// with a PowerLoadType object through an ampersand.
        /// </summary>
        [DependantComObjs("PowerW(-consumed|+produced)", "PowerW(+consumed|-produced)", "PowerKW(-consumed|+produced)", "PowerKW(+consumed|-produced)", "PowerAbsoluteKW&PowerLoadType", "PowerAbsoluteW&PowerLoadType")]
        [ActuationMode(ActuationModes.ElectricPower)]
        [Decimals(0)]
        [Unit("W")]
        [Loggable]
        public IStateProperty<float> NetPower { get; protected set; }

        /// <summary>
        /// Apparent and reactive power carry the DependantComObjs attribute with no names, so no
        /// com object is mapped to them.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricApparentPower)]
        [DependantComObjs()]
        [Decimals(0)]
        [Unit("VA")]
        [Loggable]
        public IStateProperty<float> ApparentPower { get; protected set; }

        [ActuationMode(ActuationModes.ElectricReactivePower)]
        [DependantComObjs()]
        [Decimals(0)]
        [Unit("VAR")]
        [Loggable]
        public IStateProperty<float> ReactivePower { get; protected set; }

        /// <summary>
        /// Energy totals come from Wh or KWh objects and are shown as whole Wh. A float holds every
        /// whole number only up to 16,777,216, so a larger total cannot represent each single Wh.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricEnergy)]
        [DependantComObjs("ConsumedEnergyWh", "ConsumedEnergyKWh")]
        [Decimals(0)]
        [Unit("Wh")]
        [Loggable]
        public IStateProperty<float> ConsumedEnergy { get; protected set; }

        [ActuationMode(ActuationModes.ElectricEnergy)]
        [DependantComObjs("ProducedEnergyWh", "ProducedEnergyKWh")]
        [Decimals(0)]
        [Unit("Wh")]
        [Loggable]
        public IStateProperty<float> ProducedEnergy { get; protected set; }

        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [DependantComObjs("ConsumedReactiveEnergyVARh", "ConsumedReactiveEnergyKVARh")]
        [Decimals(0)]
        [Unit("VARh")]
        [Loggable]
        public IStateProperty<float> ConsumedReactiveEnergy { get; protected set; }

        [ActuationMode(ActuationModes.ElectricReactiveEnergy)]
        [DependantComObjs("ProducedReactiveEnergyVARh", "ProducedReactiveEnergyKVARh")]
        [Decimals(0)]
        [Unit("VARh")]
        [Loggable]
        public IStateProperty<float> ProducedReactiveEnergy { get; protected set; }

        [ActuationMode(ActuationModes.ElectricVoltage)]
        [DependantComObjs("ElectricVoltage")]
        [Decimals(0)]
        [Unit("V")]
        [Loggable]
        public IStateProperty<float> VoltageRMS { get; protected set; }

        /// <summary>
        /// Power factor has no unit, so no Unit attribute is set, and it shows two decimals, for
        /// example 0.95.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPowerFactor)]
        [DependantComObjs(nameof(PowerFactor))]
        [Decimals(2)]
        [Loggable]
        public IStateProperty<float> PowerFactor { get; protected set; }

        /// <summary>
        /// Current uses two decimals, so 1.25 A displays as 1.25 rather than being rounded to a
        /// whole ampere as the zero-decimal properties are.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricCurrent)]
        [DependantComObjs("ElectricCurrent")]
        [Decimals(2)]
        [Unit("A")]
        [Loggable]
        public IStateProperty<float> ElectricalCurrentRMS { get; protected set; }

        [ActuationMode(ActuationModes.ElectricFrequency)]
        [DependantComObjs("ElectricFrequency")]
        [Decimals(0)]
        [Unit("Hz")]
        [Loggable]
        public IStateProperty<float> ElectricalFrequency { get; protected set; }
        #endregion

        public EnergyMeterKNXSensorChannel() : base()
        {
            // Unlike the clock channels, no property is given a setter argument, which matches the
            // absence of Settable.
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
            ElectricalFrequency = new StateProperty<float>(this, nameof(ElectricalFrequency));
        }
    }
}
