/*
 * PI output form: Pwm is 0 and Percentage is 1.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum PiOutputType
    {
        Pwm = 0x00,
        Percentage = 0x01
    }
}
