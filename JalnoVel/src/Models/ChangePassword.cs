/*
 * Model holding an old and a new password, serialized by Json.NET under the names "oldPassword"
 * and "newPassword"; the constructor sets both.
 */
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public class ChangePassword : BaseModel
    {
        [JsonProperty("oldPassword")]
        public string OldPassword { get; set; }
        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }

        public ChangePassword(string oldPassword, string newPassword)
        {
            OldPassword = oldPassword;
            NewPassword = newPassword;
        }
    }
}
