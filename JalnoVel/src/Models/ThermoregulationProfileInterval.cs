/*
 * A profile interval: a start and end time, an optional temperature and a ThermoIceMode. Equality
 * looks only at the two times.
 */
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;
using System;
using System.Reactive.Subjects;
using Telerik.XamarinForms.Chart;

namespace JalnoVel.Models
{
    public class ThermoregulationProfileInterval : BaseModel
    {
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public decimal? Temperature { get; set; }
        public ThermoIceMode ThermoIceMode { get; set; }

        /// <summary>
        /// True when no temperature is set or the mode is anything other than Manual.
        /// </summary>
        public bool HasActiveHVAC()
        {
            return Temperature == null || ThermoIceMode != ThermoIceMode.Manual;
        }

        #region IEquatable
        /// <summary>
        /// Two intervals with the same begin and end count as equal whatever their temperature or
        /// mode.
        /// </summary>
        public bool Equals(ThermoregulationProfileInterval other)
        {
            return BeginTime == other.BeginTime && EndTime == other.EndTime;
        }
        #endregion
    }

}
