/*
 * A push notification as its FCM data payload arrives on Android. The shared fields come from
 * PushNotification; the payload also names its category ("category": NORMAL, GEOFENCING or
 * GEOFENCING_PING), an action the user already chose ("actionToDo"), and may carry a title and a
 * body. Enum values arrive as their names.
 */
using JalnoVel.Models;
using Newtonsoft.Json;

namespace JalnoVel.Droid.Model
{
    public class PushNotificationDroid : PushNotification
    {
        [JsonProperty("category")]
        private CategoryType _category;

        [JsonProperty("title")]
        private string _title;

        [JsonProperty("body")]
        private string _message;

        [JsonProperty("actionToDo")]
        public ActionType? ActionToDo;

        public override string Title => _title;

        public override string Message => _message;

        public override CategoryType Category => _category;
    }
}
