/*
 * A plain settings record for one logged series: a channel and property name or an expression,
 * plus the plot type and unit for display.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SupervisionClass]
    public class DataLogger
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public PlotType PlotType { get; set; }
        public string Unit { get; set; }
        public FunctionChannel FunctionChannel { get; set; }
        public string PropertyName { get; set; }
        public string Expression { get; set; }
    }
}
