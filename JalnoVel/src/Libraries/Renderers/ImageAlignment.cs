/*
 * The two horizontal alignment choices for an image: left or right.
 */
namespace JalnoVel.Libraries.Renderers
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
