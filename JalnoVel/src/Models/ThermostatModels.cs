/*
 * Declares the SearchState enumeration nested in Thermostat; its members take the default values 0
 * through 4, starting with Unknown.
 */
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Models.Enum;
using Newtonsoft.Json;
using JalnoVel.Helpers;
using Newtonsoft.Json.Linq;

namespace JalnoVel.Models
{
    public partial class Thermostat
    {
        public enum SearchState
        {
            Unknown,
            NoInstallation,
            Hidden,
            AlreadyAssociated,
            NotAllowed
        }
    }
}
