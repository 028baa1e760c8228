using System;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum TapticFeedbackStatus
    {
        [Display(Name = nameof(LocalizationResourceManager.taptic_feedback_status_active))]
        ACTIVE,
        [Display(Name = nameof(LocalizationResourceManager.taptic_feedback_status_inactive))]
        INACTIVE,
    }
}
