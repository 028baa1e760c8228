/*
 * Associates a displayed popup with the push notification id it belongs to.
 */
using JalnoVel.Pages.Popups;

namespace JalnoVel.Models
{
    public class PushNotificationPopup
    {
        public Popup Popup { get; set; }
        public string PushNotificationId { get; set; }
    }
}
