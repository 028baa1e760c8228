/*
 * Models a three-phase energy meter as a KNX sensor channel made of float state properties:
 * per-phase voltage, current, power factor, power, active and reactive energy, totals across
 * phases, line-to-line voltages, total current and frequency. Each value is its own
 * IStateProperty<float>, built once in the constructor with this channel as owner and the
 * property's own name. Attributes on each property attach a unit string, a Loggable mark, an
 * actuation mode and a list of dependent communication-object names. A set of expression-bodied
 * aliases exposes the total values under shorter names, so both names reach one object.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
   /// <summary>
   /// The class holds no logic of its own beyond creating its state properties. Setters are
   /// protected, so only this class and subclasses can replace a property object. The class assigns
   /// each one only in the constructor, and none of them stays null after construction.
   /// </summary>
   [TSInclude]
   public class EnergyMeterThreePhasesKNXSensorChannel : KNXSensorChannel,
      IElectricVoltageL1_NSensor,
      IElectricCurrentL1Sensor,
      IElectricPowerFactorL1Sensor,
      IElectricPowerL1Sensor,
      IElectricEnergyL1Sensor,
      IElectricReactiveEnergyL1Sensor,
      IElectricVoltageL2_NSensor,
      IElectricCurrentL2Sensor,
      IElectricPowerFactorL2Sensor,
      IElectricPowerL2Sensor,
      IElectricEnergyL2Sensor,
      IElectricReactiveEnergyL2Sensor,
      IElectricVoltageL3_NSensor,
      IElectricCurrentL3Sensor,
      IElectricPowerFactorL3Sensor,
      IElectricPowerL3Sensor,
      IElectricEnergyL3Sensor,
      IElectricReactiveEnergyL3Sensor,
      IElectricPowerFactorTotalSensor,
      IElectricPowerFactorSensor,
      IElectricPowerTotalSensor,
      IElectricPowerSensor,
      IElectricEnergyTotalSensor,
      IElectricEnergySensor,
      IElectricReactiveEnergyTotalSensor,
      IElectricReactiveEnergySensor,
      IElectricVoltageL1_L2Sensor,
      IElectricVoltageL2_L3Sensor,
      IElectricVoltageL3_L1Sensor,
      IElectricCurrentTotalSensor,
      IElectricCurrentSensor,
      IElectricFrequencySensor
   {


      #region --- Phase 1 ---
      /// <summary>
      /// Phase-to-neutral RMS voltage of phase 1. It lists one dependent object name,
      /// "ElectricVoltage", which is the same name used by the other phase voltages and by the
      /// line-to-line voltages. The name alone therefore does not tell which property an object
      /// feeds.
      /// </summary>
      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL1_N)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L1_N { get; protected set; }

      /// <summary>
      /// RMS current of phase 1 in amperes. It shares the "ElectricCurrent" dependent name with the
      /// other phase currents and with the total current.
      /// </summary>
      [Unit("A")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricCurrentL1)]
      [DependantComObjs("ElectricCurrent")]
      public IStateProperty<float> ElectricalCurrentRMS_L1 { get; protected set; }

      /// <summary>
      /// Power factor carries no Unit attribute, unlike every other measurement here, because it is
      /// a dimensionless ratio. The same holds for the phase 2, phase 3 and total power factors.
      /// </summary>
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerFactorL1)]
      [DependantComObjs("PowerFactor")]
      public IStateProperty<float> PowerFactorL1 { get; protected set; }

      /// <summary>
      /// Consumed active power of phase 1. The two dependent names give the same quantity in W and
      /// in kW. The property itself is declared in W.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL1)]
      [DependantComObjs("PowerConsumedW", "PowerConsumedKW")]
      public IStateProperty<float> ConsumedPowerL1 { get; protected set; }

      /// <summary>
      /// Produced active power of phase 1. Consumed, produced and net power all share the
      /// ActuationMode ElectricPowerL1, so the mode alone does not pick one of the three
      /// properties.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL1)]
      [DependantComObjs("PowerProducedW", "PowerProducedKW")]
      public IStateProperty<float> ProducedPowerL1 { get; protected set; }

      /// <summary>
      /// Signed net power of phase 1. The dependent names cover both sign conventions,
      /// "-consumed|+produced" and "+consumed|-produced", in W and in kW. They also cover two
      /// absolute-value forms, each paired with a load-type object through "&amp;". Changing the
      /// sign meaning here means checking every one of these names.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL1)]
      [DependantComObjs("PowerW(-consumed|+produced)",
                        "PowerW(+consumed|-produced)",
                        "PowerKW(-consumed|+produced)",
                        "PowerKW(+consumed|-produced)",
                        "PowerAbsoluteKW&PowerLoadType",
                        "PowerAbsoluteW&PowerLoadType")]
      public IStateProperty<float> NetPowerL1 { get; protected set; }

      /// <summary>
      /// Consumed active energy of phase 1 in Wh, with Wh and kWh dependent names. The matching
      /// produced-energy property for this phase is declared further down, in the All Phases
      /// region, and uses the same ActuationMode.
      /// </summary>
      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL1)]
      [DependantComObjs("ConsumedEnergyWh", "ConsumedEnergyKWh")]
      public IStateProperty<float> ConsumedEnergyL1 { get; protected set; }

      /// <summary>
      /// Consumed reactive energy of phase 1 in VARh. Consumed and produced reactive energy share
      /// the ActuationMode ElectricReactiveEnergyL1 and differ only in their dependent names.
      /// </summary>
      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL1)]
      [DependantComObjs("ConsumedReactiveEnergyVARh", "ConsumedReactiveEnergyKVARh")]
      public IStateProperty<float> ConsumedReactiveEnergyL1 { get; protected set; }

      /// <summary>
      /// Produced reactive energy of phase 1. Its VARh and kVARh dependent names mirror the
      /// consumed ones.
      /// </summary>
      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL1)]
      [DependantComObjs("ProducedReactiveEnergyVARh", "ProducedReactiveEnergyKVARh")]
      public IStateProperty<float> ProducedReactiveEnergyL1 { get; protected set; }
      #endregion


      #region --- Phase 2 ---
      /// <summary>
      /// The phase 2 block repeats phase 1 member by member, changing only the L1 suffix to L2 in
      /// names and actuation modes. When adding a measurement, all three phase blocks and the
      /// constructor need the same change.
      /// </summary>
      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL2_N)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L2_N { get; protected set; }

      [Unit("A")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricCurrentL2)]
      [DependantComObjs("ElectricCurrent")]
      public IStateProperty<float> ElectricalCurrentRMS_L2 { get; protected set; }

      /// <summary>
      /// Power factor of phase 2, again with no Unit attribute.
      /// </summary>
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerFactorL2)]
      [DependantComObjs("PowerFactor")]
      public IStateProperty<float> PowerFactorL2 { get; protected set; }

      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL2)]
      [DependantComObjs("PowerConsumedW", "PowerConsumedKW")]
      public IStateProperty<float> ConsumedPowerL2 { get; protected set; }

      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL2)]
      [DependantComObjs("PowerProducedW", "PowerProducedKW")]
      public IStateProperty<float> ProducedPowerL2 { get; protected set; }

      /// <summary>
      /// Net power of phase 2. It uses the same six dependent names as phase 1.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL2)]
      [DependantComObjs("PowerW(-consumed|+produced)",
                        "PowerW(+consumed|-produced)",
                        "PowerKW(-consumed|+produced)",
                        "PowerKW(+consumed|-produced)",
                        "PowerAbsoluteKW&PowerLoadType",
                        "PowerAbsoluteW&PowerLoadType")]
      public IStateProperty<float> NetPowerL2 { get; protected set; }

      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL2)]
      [DependantComObjs("ConsumedEnergyWh", "ConsumedEnergyKWh")]
      public IStateProperty<float> ConsumedEnergyL2 { get; protected set; }

      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL2)]
      [DependantComObjs("ConsumedReactiveEnergyVARh", "ConsumedReactiveEnergyKVARh")]
      public IStateProperty<float> ConsumedReactiveEnergyL2 { get; protected set; }

      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL2)]
      [DependantComObjs("ProducedReactiveEnergyVARh", "ProducedReactiveEnergyKVARh")]
      public IStateProperty<float> ProducedReactiveEnergyL2 { get; protected set; }
      #endregion


      #region --- Phase 3 ---
      /// <summary>
      /// The phase 3 block follows the same pattern with the L3 suffix.
      /// </summary>
      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL3_N)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L3_N { get; protected set; }

      [Unit("A")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricCurrentL3)]
      [DependantComObjs("ElectricCurrent")]
      public IStateProperty<float> ElectricalCurrentRMS_L3 { get; protected set; }

      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerFactorL3)]
      [DependantComObjs("PowerFactor")]
      public IStateProperty<float> PowerFactorL3 { get; protected set; }

      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL3)]
      [DependantComObjs("PowerConsumedW", "PowerConsumedKW")]
      public IStateProperty<float> ConsumedPowerL3 { get; protected set; }

      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL3)]
      [DependantComObjs("PowerProducedW", "PowerProducedKW")]
      public IStateProperty<float> ProducedPowerL3 { get; protected set; }

      /// <summary>
      /// Net power of phase 3. Its dependent-name list matches the other phases; only the
      /// indentation of the argument lines differs.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerL3)]
      [DependantComObjs("PowerW(-consumed|+produced)",
                  "PowerW(+consumed|-produced)",
                  "PowerKW(-consumed|+produced)",
                  "PowerKW(+consumed|-produced)",
                  "PowerAbsoluteKW&PowerLoadType",
                  "PowerAbsoluteW&PowerLoadType")]
      public IStateProperty<float> NetPowerL3 { get; protected set; }

      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL3)]
      [DependantComObjs("ConsumedEnergyWh", "ConsumedEnergyKWh")]
      public IStateProperty<float> ConsumedEnergyL3 { get; protected set; }

      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL3)]
      [DependantComObjs("ConsumedReactiveEnergyVARh", "ConsumedReactiveEnergyKVARh")]
      public IStateProperty<float> ConsumedReactiveEnergyL3 { get; protected set; }

      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyL3)]
      [DependantComObjs("ProducedReactiveEnergyVARh", "ProducedReactiveEnergyKVARh")]
      public IStateProperty<float> ProducedReactiveEnergyL3 { get; protected set; }
      #endregion


      #region --- All Phases ---
      /// <summary>
      /// Power factor across all phases, with its own ElectricPowerFactorTotal mode.
      /// </summary>
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerFactorTotal)]
      [DependantComObjs("PowerFactor")]
      public IStateProperty<float> PowerFactorTotal { get; protected set; }
      /// <summary>
      /// This alias is expression-bodied, so it reads PowerFactorTotal on every access. If a
      /// subclass reassigns the total, the alias follows it, and both names always return the same
      /// object.
      /// </summary>
      public IStateProperty<float> PowerFactor => this.PowerFactorTotal;


      /// <summary>
      /// Total consumed power, with the same dependent names as the per-phase consumed power.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerTotal)]
      [DependantComObjs("PowerConsumedW", "PowerConsumedKW")]
      public IStateProperty<float> ConsumedPowerTotal { get; protected set; }
      /// <summary>
      /// Alias that returns ConsumedPowerTotal itself, not a copy or a separate state property.
      /// </summary>
      public IStateProperty<float> ConsumedPower => this.ConsumedPowerTotal;


      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerTotal)]
      [DependantComObjs("PowerProducedW", "PowerProducedKW")]
      public IStateProperty<float> ProducedPowerTotal { get; protected set; }
      public IStateProperty<float> ProducedPower => this.ProducedPowerTotal;


      /// <summary>
      /// Total net power. It lists one dependent name that the per-phase net powers lack:
      /// "ConsumedPowerTotal&amp;ProducedPowerTotal", which pairs the two total power properties
      /// declared just above.
      /// </summary>
      [Unit("W")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricPowerTotal)]
      [DependantComObjs("PowerW(-consumed|+produced)",
                        "PowerW(+consumed|-produced)",
                        "PowerKW(-consumed|+produced)",
                        "PowerKW(+consumed|-produced)",
                        "PowerAbsoluteKW&PowerLoadType",
                        "PowerAbsoluteW&PowerLoadType",
                        "ConsumedPowerTotal&ProducedPowerTotal")]
      public IStateProperty<float> NetPowerTotal { get; protected set; }
      /// <summary>
      /// Alias for NetPowerTotal, read through on every access.
      /// </summary>
      public IStateProperty<float> NetPower => this.NetPowerTotal;


      /// <summary>
      /// Total consumed active energy in Wh; ConsumedEnergy below returns this same object.
      /// </summary>
      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyTotal)]
      [DependantComObjs("ConsumedEnergyWh", "ConsumedEnergyKWh")]
      public IStateProperty<float> ConsumedEnergyTotal { get; protected set; }
      public IStateProperty<float> ConsumedEnergy => this.ConsumedEnergyTotal;


      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyTotal)]
      [DependantComObjs("ConsumedReactiveEnergyVARh", "ConsumedReactiveEnergyKVARh")]
      public IStateProperty<float> ConsumedReactiveEnergyTotal { get; protected set; }
      public IStateProperty<float> ConsumedReactiveEnergy => this.ConsumedReactiveEnergyTotal;


      [Unit("VARh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricReactiveEnergyTotal)]
      [DependantComObjs("ProducedReactiveEnergyVARh", "ProducedReactiveEnergyKVARh")]
      public IStateProperty<float> ProducedReactiveEnergyTotal { get; protected set; }
      public IStateProperty<float> ProducedReactiveEnergy => this.ProducedReactiveEnergyTotal;


      /// <summary>
      /// Produced active energy of phase 1. It sits in the All Phases region even though it is
      /// per-phase, and it shares ActuationMode ElectricEnergyL1 with ConsumedEnergyL1. Its
      /// dependent names are the produced-energy Wh and kWh pair.
      /// </summary>
      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL1)]
      [DependantComObjs("ProducedEnergyWh", "ProducedEnergyKWh")]
      public IStateProperty<float> ProducedEnergyL1 { get; protected set; }


      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL2)]
      [DependantComObjs("ProducedEnergyWh", "ProducedEnergyKWh")]
      public IStateProperty<float> ProducedEnergyL2 { get; protected set; }


      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyL3)]
      [DependantComObjs("ProducedEnergyWh", "ProducedEnergyKWh")]
      public IStateProperty<float> ProducedEnergyL3 { get; protected set; }


      /// <summary>
      /// Total produced active energy in Wh. It shares ElectricEnergyTotal with ConsumedEnergyTotal
      /// and differs from it only in its dependent names.
      /// </summary>
      [Unit("Wh")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricEnergyTotal)]
      [DependantComObjs("ProducedEnergyWh", "ProducedEnergyKWh")]
      public IStateProperty<float> ProducedEnergyTotal { get; protected set; }
      /// <summary>
      /// Alias for ProducedEnergyTotal; like the other aliases it has no attributes of its own.
      /// </summary>
      public IStateProperty<float> ProducedEnergy => this.ProducedEnergyTotal;
      #endregion


      #region --- Line voltage ---
      /// <summary>
      /// Line-to-line RMS voltages between phase pairs L1–L2, L2–L3 and L3–L1. Each has its own
      /// actuation mode but shares the "ElectricVoltage" dependent name with the phase-to-neutral
      /// voltages.
      /// </summary>
      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL1_L2)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L1_L2 { get; protected set; }

      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL2_L3)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L2_L3 { get; protected set; }

      [Unit("V")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricVoltageL3_L1)]
      [DependantComObjs("ElectricVoltage")]
      public IStateProperty<float> VoltageRMS_L3_L1 { get; protected set; }
      #endregion


      #region --- AllPhases ---
      /// <summary>
      /// Total RMS current across phases, with ElectricCurrentTotal as its mode.
      /// </summary>
      [Unit("A")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricCurrentTotal)]
      [DependantComObjs("ElectricCurrent")]
      public IStateProperty<float> ElectricalCurrentRMS_Total { get; protected set; }
      /// <summary>
      /// Alias that returns ElectricalCurrentRMS_Total, reading the property on each access.
      /// </summary>
      public IStateProperty<float> ElectricalCurrentRMS => this.ElectricalCurrentRMS_Total;
      #endregion


      /// <summary>
      /// Grid frequency in Hz. It is the only property with ElectricFrequency as both its mode and
      /// its dependent name.
      /// </summary>
      [Unit("Hz")]
      [Loggable]
      [ActuationMode(ActuationModes.ElectricFrequency)]
      [DependantComObjs("ElectricFrequency")]
      public IStateProperty<float> ElectricalFrequency { get; protected set; }



      /// <summary>
      /// The base KNXSensorChannel constructor runs before this body. The body then creates one
      /// StateProperty&lt;float&gt; for every auto-property declared above, 43 in all. The aliases
      /// need no assignment because they read the properties created here.
      /// </summary>
      public EnergyMeterThreePhasesKNXSensorChannel()
      {

         #region --- Phase 1 ---
         // Each state property receives this channel as owner and a name produced by nameof. That
         // keeps the string in step with the property if the property is renamed. A new property
         // that is declared but not assigned here stays null.
         VoltageRMS_L1_N = new StateProperty<float>(this, nameof(this.VoltageRMS_L1_N));
         ElectricalCurrentRMS_L1 = new StateProperty<float>(this, nameof(this.ElectricalCurrentRMS_L1));
         PowerFactorL1 = new StateProperty<float>(this, nameof(this.PowerFactorL1));
         ConsumedPowerL1 = new StateProperty<float>(this, nameof(this.ConsumedPowerL1));
         ProducedPowerL1 = new StateProperty<float>(this, nameof(this.ProducedPowerL1));
         NetPowerL1 = new StateProperty<float>(this, nameof(this.NetPowerL1));
         ConsumedEnergyL1 = new StateProperty<float>(this, nameof(this.ConsumedEnergyL1));
         ConsumedReactiveEnergyL1 = new StateProperty<float>(this, nameof(this.ConsumedReactiveEnergyL1));
         ProducedReactiveEnergyL1 = new StateProperty<float>(this, nameof(this.ProducedReactiveEnergyL1));
         #endregion


         #region --- Phase 2 ---
         VoltageRMS_L2_N = new StateProperty<float>(this, nameof(this.VoltageRMS_L2_N));
         ElectricalCurrentRMS_L2 = new StateProperty<float>(this, nameof(this.ElectricalCurrentRMS_L2));
         PowerFactorL2 = new StateProperty<float>(this, nameof(this.PowerFactorL2));
         ConsumedPowerL2 = new StateProperty<float>(this, nameof(this.ConsumedPowerL2));
         ProducedPowerL2 = new StateProperty<float>(this, nameof(this.ProducedPowerL2));
         NetPowerL2 = new StateProperty<float>(this, nameof(this.NetPowerL2));
         ConsumedEnergyL2 = new StateProperty<float>(this, nameof(this.ConsumedEnergyL2));
         ConsumedReactiveEnergyL2 = new StateProperty<float>(this, nameof(this.ConsumedReactiveEnergyL2));
         ProducedReactiveEnergyL2 = new StateProperty<float>(this, nameof(this.ProducedReactiveEnergyL2));
         #endregion


         #region --- Phase 3 ---
         VoltageRMS_L3_N = new StateProperty<float>(this, nameof(this.VoltageRMS_L3_N));
         ElectricalCurrentRMS_L3 = new StateProperty<float>(this, nameof(this.ElectricalCurrentRMS_L3));
         PowerFactorL3 = new StateProperty<float>(this, nameof(this.PowerFactorL3));
         ConsumedPowerL3 = new StateProperty<float>(this, nameof(this.ConsumedPowerL3));
         ProducedPowerL3 = new StateProperty<float>(this, nameof(this.ProducedPowerL3));
         NetPowerL3 = new StateProperty<float>(this, nameof(this.NetPowerL3));
         ConsumedEnergyL3 = new StateProperty<float>(this, nameof(this.ConsumedEnergyL3));
         ConsumedReactiveEnergyL3 = new StateProperty<float>(this, nameof(this.ConsumedReactiveEnergyL3));
         ProducedReactiveEnergyL3 = new StateProperty<float>(this, nameof(this.ProducedReactiveEnergyL3));
         #endregion

         #region --- All Phases ---
         // The totals are created in the same order as their declarations. The aliases depend only
         // on these assignments having run, not on their order.
         PowerFactorTotal = new StateProperty<float>(this, nameof(this.PowerFactorTotal));
         ConsumedPowerTotal = new StateProperty<float>(this, nameof(this.ConsumedPowerTotal));
         ProducedPowerTotal = new StateProperty<float>(this, nameof(this.ProducedPowerTotal));
         NetPowerTotal = new StateProperty<float>(this, nameof(this.NetPowerTotal));
         ConsumedEnergyTotal = new StateProperty<float>(this, nameof(this.ConsumedEnergyTotal));
         ConsumedReactiveEnergyTotal = new StateProperty<float>(this, nameof(this.ConsumedReactiveEnergyTotal));
         ProducedReactiveEnergyTotal = new StateProperty<float>(this, nameof(this.ProducedReactiveEnergyTotal));
         // The per-phase produced-energy properties are created inside the All Phases region,
         // matching where they are declared.
         ProducedEnergyL1 = new StateProperty<float>(this, nameof(this.ProducedEnergyL1));
         ProducedEnergyL2 = new StateProperty<float>(this, nameof(this.ProducedEnergyL2));
         ProducedEnergyL3 = new StateProperty<float>(this, nameof(this.ProducedEnergyL3));
         ProducedEnergyTotal = new StateProperty<float>(this, nameof(this.ProducedEnergyTotal));
         #endregion


         #region --- Line voltage ---
         // Line-to-line voltages, created like every other state property with their own names.
         VoltageRMS_L1_L2 = new StateProperty<float>(this, nameof(this.VoltageRMS_L1_L2));
         VoltageRMS_L2_L3 = new StateProperty<float>(this, nameof(this.VoltageRMS_L2_L3));
         VoltageRMS_L3_L1 = new StateProperty<float>(this, nameof(this.VoltageRMS_L3_L1));
         #endregion


         #region --- AllPhases ---
         // Total current and frequency are the last properties created. After this line no
         // declared state property remains unassigned.
         ElectricalCurrentRMS_Total = new StateProperty<float>(this, nameof(this.ElectricalCurrentRMS_Total));
         ElectricalFrequency = new StateProperty<float>(this, nameof(this.ElectricalFrequency));
         #endregion

      }

   }

}
