/*
 * Empty base class that request models such as ChangePassword derive from.
 */
namespace JalnoVel.Models
{
    public class BaseModel
    {
        public BaseModel()
        {
        }
    }
}
