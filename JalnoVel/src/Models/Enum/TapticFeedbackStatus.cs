/*
 * On or off state of taptic feedback. Each member is bound to a localized display name through its
 * Display attribute.
 */
using System;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum TapticFeedbackStatus
    {
        [Display(Name = nameof(AppLocalizations.taptic_feedback_status_active))]
        ACTIVE,
        [Display(Name = nameof(AppLocalizations.taptic_feedback_status_inactive))]
        INACTIVE,
    }
}
