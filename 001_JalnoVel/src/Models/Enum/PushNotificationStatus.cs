using System;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum PushNotificationStatus
    {
        [Display(Name = nameof(LocalizationResourceManager.push_notification_status_active))]
        ACTIVE,
        [Display(Name = nameof(LocalizationResourceManager.push_notification_status_inactive))]
        INACTIVE
    }
}
