using System;
using System.Runtime.Serialization;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum UserRole
    {
        [Display(Name = nameof(LocalizationResourceManager.userrole_base))]
        [EnumMember(Value = "enduser")]
        Base,
        [Display(Name = nameof(LocalizationResourceManager.userrole_admin))]
        [EnumMember(Value = "superuser")]
        Administrator
    }
}
