/*
 * Links a ThermoICEId string to an integer push notification id, as plain data.
 */
namespace JalnoVel.Models
{
    public class GeofencePushNotificationPair
    {
        #region Properties

        public string ThermoICEId { get; set; }
        public int PushNotificationId { get; set; }

        #endregion Properties
    }

}
