/*
 * Models what happens when a geofence position is reached. It holds either a heating/cooling mode
 * or another action, never both, because each of the two setters clears the other field.
 * ManualTemperature holds a Celsius value that is used in Manual mode. FromString builds an
 * instance from server text and ToServerString writes that text back.
 * ToStringWithTemperatureUnitMeasure builds the label shown to the user.
 */
using System.Globalization;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.Models.Enum;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;

namespace JalnoVel.Models
{
    /// <summary>
    /// descrive le azioni possibili quando si raggiunge una posizione geofencing
    /// </summary>
    public class HomeAction
    {
        #region Properties

        /// <summary>
        /// mode con cui eseguire il riscaldamento/raffreddamento;
        /// setta a null "OtherHomeAction"
        /// </summary>
        private ThermoIceMode? _homeHVACMode;
        public ThermoIceMode? HomeHVACMode
        {
            get => _homeHVACMode;
            // Clearing the other action keeps the two choices exclusive. In an object initializer,
            // whichever of the two properties is assigned last is the one that survives.
            set
            {
                _otherHomeAction = null;
                _homeHVACMode = value;
            }
        }

        /// <summary>
        /// temperatura da raggiungere;
        /// disponibile se "HomeHVACMode" ha valore "Manual"
        /// </summary>
        private decimal _manualTemperature;
        public decimal ManualTemperature
        {
            get => _manualTemperature;
            set
            {
                _manualTemperature = value;
            }
        }

        /// <summary>
        /// azione da eseguire,
        /// setta null il campo "HomeHVACMode"
        /// </summary>
        private GeofencingHomeAction? _otherHomeAction;
        public GeofencingHomeAction? OtherHomeAction
        {
            get => _otherHomeAction;
            set
            {
                _homeHVACMode = null;
                _otherHomeAction = value;
            }
        }

        #endregion

        #region Servizi di parsing e display

        /// <summary>
        /// Reads server text in three steps. An empty string gives NoAction. An HvacMode name gives
        /// that mode, mapped through FromHvacMode, with a default of 20. Otherwise an
        /// invariant-culture float such as "21.5" gives Manual at 21.5, and anything that does not
        /// parse falls back to NoAction.
        /// </summary>
        public static HomeAction FromString(string fromString)
        {
            if(string.IsNullOrEmpty(fromString))
            {
                return new HomeAction()
                {
                    ManualTemperature = 20,
                    OtherHomeAction = GeofencingHomeAction.NoAction
                };
            }
            else
            {
                bool isOptimal = System.Enum.TryParse(fromString, out HvacMode homeHvacMode);
                if(isOptimal)
                {
                    return new HomeAction()
                    {
                        ManualTemperature = 20,
                        HomeHVACMode = homeHvacMode.FromHvacMode()
                    };
                }
                else
                {
                    // The invariant culture reads "21.5" the same way whatever the phone's locale
                    // is.
                    bool isManual = float.TryParse(fromString, NumberStyles.Float, CultureInfo.InvariantCulture, out float temp);
                    if (isManual)
                    {
                        return new HomeAction()
                        {
                            HomeHVACMode = ThermoIceMode.Manual,
                            ManualTemperature = temp.ToDecimal("0.0")
                        };
                    }
                    else
                    {
                        return new HomeAction()
                        {
                            ManualTemperature = 20,
                            OtherHomeAction = GeofencingHomeAction.NoAction
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Builds the label in one of three ways. If an action is set, it returns that action's
        /// display name. For Manual, it returns Manual's display name plus the temperature
        /// converted from Celsius to the requested unit. For any other mode, it returns "HVAC" plus
        /// the mode's name.
        /// </summary>
        public string ToStringWithTemperatureUnitMeasure(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            if (OtherHomeAction != null)
            {
                // The ?? 0 only unwraps the nullable, since the check above already excludes null.
                return EnumExtensions<GeofencingHomeAction>.GetDisplayValue(OtherHomeAction ?? 0);
            }
            else
            {
                if (HomeHVACMode == ThermoIceMode.Manual) //caso di modalità manuale
                {
                    return EnumExtensions<ThermoIceMode>.GetDisplayValue(ThermoIceMode.Manual) + " " + UnitConversionHelper.TemperatureInUnitToStringWithFormatAndUnit(ManualTemperature, TemperatureUnitMeasure.Celsius, temperatureUnitMeasure, "0.0");
                }
                else //caso di modalità automatica
                {
                    return "HVAC " + EnumExtensions<ThermoIceMode>.GetDisplayValue(HomeHVACMode ?? ThermoIceMode.Comfort);
                }
            }
        }

        /// <summary>
        /// Inverse of FromString, with one loss: any action is sent as an empty string, which
        /// FromString reads back as NoAction. Manual sends the temperature formatted "0.0". Any
        /// other mode sends its HvacMode name, with a null mode falling back to Comfort.
        /// </summary>
        public string ToServerString()
        {
            if (OtherHomeAction != null) //passo solo l'azione "other"
            {
                return string.Empty;
            }
            else
            {
                if (HomeHVACMode == ThermoIceMode.Manual) //caso di modalità manuale
                {
                    return ManualTemperature.ToStringFormat("0.0");
                }
                else //caso di modalità automatica
                {
                    return (HomeHVACMode ?? ThermoIceMode.Comfort).ToHvacMode().ToString();
                }
            }
        }

        #endregion Servizi di parsing e display
    }

}
