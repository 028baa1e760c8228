/*
 * On or off state of push notifications. Each member is bound to a localized display name through
 * its Display attribute.
 */
using System;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum PushNotificationStatus
    {
        [Display(Name = nameof(AppLocalizations.push_notification_status_active))]
        ACTIVE,
        [Display(Name = nameof(AppLocalizations.push_notification_status_inactive))]
        INACTIVE
    }
}
