/*
 * Marks a camera-backed actuator channel as virtual and holds its Camera.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public class NetworkCameraVirtualActuator : ActuatorChannel
    {
        public override bool IsVirtual { get { return true; } }
        public virtual Camera AssociatedCamera { get; set; }
    }
}
