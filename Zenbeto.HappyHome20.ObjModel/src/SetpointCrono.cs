/*
 * A crono thermostat with user setpoints. Setpoint keeps the requested value, but the value passed
 * to the base class depends on IsActive. When active, the base gets the requested value. When
 * inactive, it gets the off setpoint for the current heat or cool mode. ActualSetpoint reads back
 * the value the base holds.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class SetpointCrono : CronoThermostat
    {
        private SetpointCronoPeriod[,][] mTable = new SetpointCronoPeriod[2, 7][];
        [TSType("SetpointCronoPeriod")]
        [DeserializeTo("mTable")]
        public override CronoPeriod[,][] Timetables { get { return mTable; } }

        /// <summary>
        /// The heating and cooling off values, and the requested setpoint kept apart from the base
        /// value.
        /// </summary>
        private double heatSetPointOff, coolSetPointOff, setpoint;
        public double HeatSetpointOff
        {
            get { return heatSetPointOff; }
            set {
                if (value != heatSetPointOff)
                {
                    heatSetPointOff = value;
                    FirePropertyChanged("HeatSetpointOff");
                    NotifyConfigChanged("HeatSetpointOff");
                }
            }
        }
        public double CoolSetpointOff
        {
            get { return coolSetPointOff; }
            set
            {
                if (value != coolSetPointOff)
                {
                    coolSetPointOff = value;
                    FirePropertyChanged("CoolSetpointOff");
                    NotifyConfigChanged("CoolSetpointOff");
                }
            }
        }

        [ExcludeFromJson]
        public double CurrentSetpointOff
        {
            // Any mode other than Heat uses the cooling off value.
            get { return this.CurrentMode == CoolHeatMode.Heat ? HeatSetpointOff : CoolSetpointOff; }
        }

        private bool isSetpointActive = true;
        public bool IsActive {
            get { return isSetpointActive; }
            set
            {
                if(isSetpointActive != value)
                {
                    isSetpointActive = value;
                    FirePropertyChanged("IsActive");
                    NotifyConfigChanged("IsActive");
                }
                // Runs on every assignment, including an unchanged one, so setting IsActive also
                // reapplies the off value after the off values or the mode have changed.
                base.Setpoint = isSetpointActive ? this.Setpoint : CurrentSetpointOff;
            }
        }
        [ExcludeFromJson]
        public override double Setpoint { get
            {
                return setpoint;
            } set
            {
                setpoint = value;
                // For example, a setpoint of 21 while inactive in Heat with HeatSetpointOff 7
                // sends 7 to the base. Setpoint still reads 21, and ActualSetpoint reads 7.
                base.Setpoint = isSetpointActive ? this.setpoint : CurrentSetpointOff;
                FirePropertyChanged("Setpoint");
                FirePropertyChanged("ActualSetpoint");
            }
        }
        [ExcludeFromJson]
        public double ActualSetpoint
        {
            get {
                // Reads the base value, which is the off setpoint whenever IsActive is false.
                return base.Setpoint;
            }
        }
    }
}
