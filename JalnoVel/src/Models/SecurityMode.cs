/*
 * Plain pair of a value string and its description text.
 */
using Zenbeto.HappyHome20.ObjModel;

namespace JalnoVel.Models
{
    public class SecurityMode
    {
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
