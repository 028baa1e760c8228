/*
 * Direction pair with implicit values Up = 0 and Down = 1.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum UpDown
    {
        Up,
        Down
    }
}
