/*
 * Holds a latitude/longitude pair in degrees and prints it as "(lat; lon)".
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public struct GpsLocation
    {
        public double LatitudeDeg;
        public double LongitudeDeg;
        public override string ToString() => $"({LatitudeDeg}; {LongitudeDeg})";
    }
}
