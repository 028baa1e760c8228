/*
 * Five plot styles, valued from Line = 0 to StepLine = 4.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum PlotType
    {
        Line,
        Histogram,
        HistogramDelta,
        Pie,
        StepLine
    }
}
