/*
 * Models a three-phase energy meter channel on a Zigbee sensor as a set of float state properties.
 * It holds readings per phase (L1, L2, L3), totals, voltages between phase pairs, total current
 * and frequency. Every stored reading is an auto-property created once in the constructor as a
 * StateProperty owned by this channel and named after the property. Attributes on each property
 * mark it loggable, give it an actuation mode and, for most, a unit string. The unsuffixed members
 * such as ConsumedPower hold no state of their own: they return the matching Total property, so
 * the general interfaces and the three-phase ones read the same object.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Readings for L1, L2 and L3 follow one layout: voltage, current, power factor,
    /// consumed/produced/net power, and consumed and produced energy and reactive energy. A change
    /// to one phase's property (its attributes, type or constructor line) normally needs the same
    /// change for the other two to keep the phases alike.
    /// </summary>
    [TSInclude]
    public class EnergyMeterThreePhasesZigbeeSensorChannel: ZigbeeSensorChannel,
        IElectricVoltageL1_NSensor, IElectricCurrentL1Sensor, IElectricPowerFactorL1Sensor, IElectricPowerL1Sensor, 
        IElectricEnergyL1Sensor, IElectricReactiveEnergyL1Sensor, IElectricVoltageL2_NSensor, IElectricCurrentL2Sensor, 
        IElectricPowerFactorL2Sensor, IElectricPowerL2Sensor, IElectricEnergyL2Sensor, IElectricReactiveEnergyL2Sensor, 
        IElectricVoltageL3_NSensor, IElectricCurrentL3Sensor, IElectricPowerFactorL3Sensor, IElectricPowerL3Sensor, 
        IElectricEnergyL3Sensor, IElectricReactiveEnergyL3Sensor, IElectricPowerFactorTotalSensor, IElectricPowerFactorSensor, 
        IElectricPowerTotalSensor, IElectricPowerSensor, IElectricEnergyTotalSensor, IElectricEnergySensor, 
        IElectricReactiveEnergyTotalSensor, IElectricReactiveEnergySensor, IElectricVoltageL1_L2Sensor, IElectricVoltageL2_L3Sensor, 
        IElectricVoltageL3_L1Sensor, IElectricCurrentTotalSensor, IElectricCurrentSensor, IElectricFrequencySensor
    {
        /// <summary>
        /// Tagged in volts with its own actuation mode. VoltageRMS_L2_N and VoltageRMS_L3_N follow
        /// the same pattern, while the L1_L2, L2_L3 and L3_L1 voltages further down use modes of
        /// their own.
        /// </summary>
        [Loggable]
        [Unit("V")]
        [ActuationMode(ActuationModes.ElectricVoltageL1_N)]
        public IStateProperty<float> VoltageRMS_L1_N { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricCurrentL1)]
        [Unit("A")]
        public IStateProperty<float> ElectricalCurrentRMS_L1 { get; protected set; }

        /// <summary>
        /// Carries no Unit attribute, as do the other power factor properties; a power factor is a
        /// ratio with no unit.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerFactorL1)]
        public IStateProperty<float> PowerFactorL1 { get; protected set; }

        /// <summary>
        /// ConsumedPowerL1, ProducedPowerL1 and NetPowerL1 all carry the same ElectricPowerL1
        /// actuation mode, so the mode alone does not tell the three apart; only the property name
        /// does. The same sharing holds for the L2, L3 and Total power triples.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL1)]
        [Unit("W")]
        public IStateProperty<float> ConsumedPowerL1 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL1)]
        [Unit("W")]
        public IStateProperty<float> ProducedPowerL1 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL1)]
        [Unit("W")]
        public IStateProperty<float> NetPowerL1 { get; protected set; }

        /// <summary>
        /// Consumed energy in Wh; its produced counterpart ProducedEnergyL1 is declared further
        /// down with the same ElectricEnergyL1 mode.
        /// </summary>
        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL1)]
        public IStateProperty<float> ConsumedEnergyL1 { get; protected set; }

        /// <summary>
        /// Consumed and produced reactive energy share the ElectricReactiveEnergyL1 mode and the
        /// VARh unit, the same pairing used for L2, L3 and the totals.
        /// </summary>
        [Loggable]
        [Unit("VARh")]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL1)]
        public IStateProperty<float> ConsumedReactiveEnergyL1 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL1)]
        [Unit("VARh")]
        public IStateProperty<float> ProducedReactiveEnergyL1 { get; protected set; }

        [Loggable]
        [Unit("V")]
        [ActuationMode(ActuationModes.ElectricVoltageL2_N)]
        public IStateProperty<float> VoltageRMS_L2_N { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricCurrentL2)]
        [Unit("A")]
        public IStateProperty<float> ElectricalCurrentRMS_L2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerFactorL2)]
        public IStateProperty<float> PowerFactorL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL2)]
        [Unit("W")]
        public IStateProperty<float> ConsumedPowerL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL2)]
        [Unit("W")]
        public IStateProperty<float> ProducedPowerL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL2)]
        [Unit("W")]
        public IStateProperty<float> NetPowerL2 { get; protected set; }

        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL2)]
        public IStateProperty<float> ConsumedEnergyL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL2)]
        [Unit("VARh")]
        public IStateProperty<float> ConsumedReactiveEnergyL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL2)]
        [Unit("VARh")]
        public IStateProperty<float> ProducedReactiveEnergyL2 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricVoltageL3_N)]
        [Unit("V")]
        public IStateProperty<float> VoltageRMS_L3_N { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricCurrentL3)]
        [Unit("A")]
        public IStateProperty<float> ElectricalCurrentRMS_L3 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerFactorL3)]
        public IStateProperty<float> PowerFactorL3 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL3)]
        [Unit("W")]
        public IStateProperty<float> ConsumedPowerL3 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL3)]
        [Unit("W")]
        public IStateProperty<float> ProducedPowerL3 { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerL3)]
        [Unit("W")]
        public IStateProperty<float> NetPowerL3 { get; protected set; }

        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL3)]
        public IStateProperty<float> ConsumedEnergyL3 { get; protected set; }

        [Loggable]
        [Unit("VARh")]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL3)]
        public IStateProperty<float> ConsumedReactiveEnergyL3 { get; protected set; }

        [Loggable]
        [Unit("VARh")]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyL3)]
        public IStateProperty<float> ProducedReactiveEnergyL3 { get; protected set; }

        /// <summary>
        /// Power factor for the whole meter, without a unit like the per-phase ones, and the target
        /// of the PowerFactor alias below.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.ElectricPowerFactorTotal)]
        public IStateProperty<float> PowerFactorTotal { get; protected set; }

        /// <summary>
        /// Read-only alias evaluated on each access, so it returns whichever object
        /// PowerFactorTotal holds at that moment, including a replacement a subclass assigns
        /// through the protected setter. The alias carries no attributes of its own.
        /// </summary>
        public IStateProperty<float> PowerFactor => PowerFactorTotal;

        [Loggable]
        [Unit("W")]
        [ActuationMode(ActuationModes.ElectricPowerTotal)]
        public IStateProperty<float> ConsumedPowerTotal { get; protected set; }
        /// <summary>
        /// Same alias pattern as PowerFactor. ConsumedPower, ProducedPower, NetPower,
        /// ConsumedEnergy, ProducedEnergy, the reactive energy aliases and ElectricalCurrentRMS all
        /// forward to their Total property and add no state or attributes.
        /// </summary>
        public IStateProperty<float> ConsumedPower => ConsumedPowerTotal;


        [Loggable]
        [Unit("W")]
        [ActuationMode(ActuationModes.ElectricPowerTotal)]
        public IStateProperty<float> ProducedPowerTotal { get; protected set; }
        public IStateProperty<float> ProducedPower => ProducedPowerTotal;

        [Loggable]
        [Unit("W")]
        [ActuationMode(ActuationModes.ElectricPowerTotal)]
        public IStateProperty<float> NetPowerTotal { get; protected set; }
        public IStateProperty<float> NetPower => NetPowerTotal;


        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyTotal)]
        public IStateProperty<float> ConsumedEnergyTotal { get; protected set; }
        public IStateProperty<float> ConsumedEnergy => ConsumedEnergyTotal;


        [Loggable]
        [Unit("VARh")]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyTotal)]
        public IStateProperty<float> ConsumedReactiveEnergyTotal { get; protected set; }
        public IStateProperty<float> ConsumedReactiveEnergy => ConsumedReactiveEnergyTotal;

        [Loggable]
        [Unit("VARh")]
        [ActuationMode(ActuationModes.ElectricReactiveEnergyTotal)]
        public IStateProperty<float> ProducedReactiveEnergyTotal { get; protected set; }
        public IStateProperty<float> ProducedReactiveEnergy => ProducedReactiveEnergyTotal;

        /// <summary>
        /// Produced active energy per phase and in total is declared after the totals but built by
        /// the constructor like the rest. Each property shares its actuation mode with the matching
        /// consumed energy property.
        /// </summary>
        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL1)]
        public IStateProperty<float> ProducedEnergyL1 { get; protected set; }

        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL2)]
        public IStateProperty<float> ProducedEnergyL2 { get; protected set; }

        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyL3)]
        public IStateProperty<float> ProducedEnergyL3 { get; protected set; }

        [Loggable]
        [Unit("Wh")]
        [ActuationMode(ActuationModes.ElectricEnergyTotal)]
        public IStateProperty<float> ProducedEnergyTotal { get; protected set; }
        public IStateProperty<float> ProducedEnergy => ProducedEnergyTotal;


        /// <summary>
        /// Voltages between pairs of phases, each with its own actuation mode, unlike the power and
        /// energy properties, which share modes.
        /// </summary>
        [Loggable]
        [Unit("V")]
        [ActuationMode(ActuationModes.ElectricVoltageL1_L2)]
        public IStateProperty<float> VoltageRMS_L1_L2 { get; protected set; }

        [Loggable]
        [Unit("V")]
        [ActuationMode(ActuationModes.ElectricVoltageL2_L3)]
        public IStateProperty<float> VoltageRMS_L2_L3 { get; protected set; }

        [Loggable]
        [Unit("V")]
        [ActuationMode(ActuationModes.ElectricVoltageL3_L1)]
        public IStateProperty<float> VoltageRMS_L3_L1 { get; protected set; }

        /// <summary>
        /// Total current has the ElectricCurrentTotal mode and is also exposed through the
        /// ElectricalCurrentRMS alias below.
        /// </summary>
        [Loggable]
        [Unit("A")]
        [ActuationMode(ActuationModes.ElectricCurrentTotal)]
        public IStateProperty<float> ElectricalCurrentRMS_Total { get; protected set; }
        public IStateProperty<float> ElectricalCurrentRMS => ElectricalCurrentRMS_Total;

        /// <summary>
        /// Frequency in hertz; it has no per-phase or total variant.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.ElectricFrequency)]
        [Unit("Hz")]
        public IStateProperty<float> ElectricalFrequency { get; protected set; }

        /// <summary>
        /// Builds every stored reading up front so none of the properties is null after
        /// construction. Each StateProperty gets this channel as owner and its name from nameof,
        /// which keeps the name string equal to the property name through renames. No third
        /// argument is passed, unlike the generic channels, which hand their SetValue method to
        /// StateProperty. A property added above must also be created here, or it stays null.
        /// </summary>
        public EnergyMeterThreePhasesZigbeeSensorChannel() 
        {
            // The creation order mirrors the declarations: L1, L2 and L3 readings, then the
            // totals, then the produced energy properties, line-to-line voltages, total current
            // and frequency.
            this.VoltageRMS_L1_N = new StateProperty<float>(this, nameof(VoltageRMS_L1_N));
            this.ElectricalCurrentRMS_L1 = new StateProperty<float>(this, nameof(ElectricalCurrentRMS_L1));
            this.PowerFactorL1 = new StateProperty<float>(this, nameof(PowerFactorL1));
            this.ConsumedPowerL1 = new StateProperty<float>(this, nameof(ConsumedPowerL1));
            this.ProducedPowerL1 = new StateProperty<float>(this, nameof(ProducedPowerL1));
            this.NetPowerL1 = new StateProperty<float>(this, nameof(NetPowerL1));
            this.ConsumedEnergyL1 = new StateProperty<float>(this, nameof(ConsumedEnergyL1));
            this.ConsumedReactiveEnergyL1 = new StateProperty<float>(this, nameof(ConsumedReactiveEnergyL1));
            this.ProducedReactiveEnergyL1 = new StateProperty<float>(this, nameof(ProducedReactiveEnergyL1));
            this.VoltageRMS_L2_N = new StateProperty<float>(this, nameof(VoltageRMS_L2_N));
            this.ElectricalCurrentRMS_L2 = new StateProperty<float>(this, nameof(ElectricalCurrentRMS_L2));
            this.PowerFactorL2 = new StateProperty<float>(this, nameof(PowerFactorL2));
            this.ConsumedPowerL2 = new StateProperty<float>(this, nameof(ConsumedPowerL2));
            this.ProducedPowerL2 = new StateProperty<float>(this, nameof(ProducedPowerL2));
            this.NetPowerL2 = new StateProperty<float>(this, nameof(NetPowerL2));
            this.ConsumedEnergyL2 = new StateProperty<float>(this, nameof(ConsumedEnergyL2));
            this.ConsumedReactiveEnergyL2 = new StateProperty<float>(this, nameof(ConsumedReactiveEnergyL2));
            this.ProducedReactiveEnergyL2 = new StateProperty<float>(this, nameof(ProducedReactiveEnergyL2));
            this.VoltageRMS_L3_N = new StateProperty<float>(this, nameof(VoltageRMS_L3_N));
            this.ElectricalCurrentRMS_L3 = new StateProperty<float>(this, nameof(ElectricalCurrentRMS_L3));
            this.PowerFactorL3 = new StateProperty<float>(this, nameof(PowerFactorL3));
            this.ConsumedPowerL3 = new StateProperty<float>(this, nameof(ConsumedPowerL3));
            this.ProducedPowerL3 = new StateProperty<float>(this, nameof(ProducedPowerL3));
            this.NetPowerL3 = new StateProperty<float>(this, nameof(NetPowerL3));
            this.ConsumedEnergyL3 = new StateProperty<float>(this, nameof(ConsumedEnergyL3));
            this.ConsumedReactiveEnergyL3 = new StateProperty<float>(this, nameof(ConsumedReactiveEnergyL3));
            this.ProducedReactiveEnergyL3 = new StateProperty<float>(this, nameof(ProducedReactiveEnergyL3));
            this.PowerFactorTotal = new StateProperty<float>(this, nameof(PowerFactorTotal));
            this.ConsumedPowerTotal = new StateProperty<float>(this, nameof(ConsumedPowerTotal));
            this.ProducedPowerTotal = new StateProperty<float>(this, nameof(ProducedPowerTotal));
            this.NetPowerTotal = new StateProperty<float>(this, nameof(NetPowerTotal));
            this.ConsumedEnergyTotal = new StateProperty<float>(this, nameof(ConsumedEnergyTotal));
            this.ConsumedReactiveEnergyTotal = new StateProperty<float>(this, nameof(ConsumedReactiveEnergyTotal));
            this.ProducedReactiveEnergyTotal = new StateProperty<float>(this, nameof(ProducedReactiveEnergyTotal));
            this.ProducedEnergyL1 = new StateProperty<float>(this, nameof(ProducedEnergyL1));
            this.ProducedEnergyL2 = new StateProperty<float>(this, nameof(ProducedEnergyL2));
            this.ProducedEnergyL3 = new StateProperty<float>(this, nameof(ProducedEnergyL3));
            this.ProducedEnergyTotal = new StateProperty<float>(this, nameof(ProducedEnergyTotal));
            this.VoltageRMS_L1_L2 = new StateProperty<float>(this, nameof(VoltageRMS_L1_L2));
            this.VoltageRMS_L2_L3 = new StateProperty<float>(this, nameof(VoltageRMS_L2_L3));
            this.VoltageRMS_L3_L1 = new StateProperty<float>(this, nameof(VoltageRMS_L3_L1));
            this.ElectricalCurrentRMS_Total = new StateProperty<float>(this, nameof(ElectricalCurrentRMS_Total));
            // The alias getters need no line here because they read the Total properties already
            // created above.
            this.ElectricalFrequency = new StateProperty<float>(this, nameof(ElectricalFrequency));
        }
    }
}
