/*
 * Installation user roles. The EnumMember values are the serialized role strings, so Base is
 * written as enduser and Administrator as superuser.
 */
using System;
using System.Runtime.Serialization;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum UserRole
    {
        [Display(Name = nameof(AppLocalizations.userrole_base))]
        [EnumMember(Value = "enduser")]
        Base,
        [Display(Name = nameof(AppLocalizations.userrole_admin))]
        [EnumMember(Value = "superuser")]
        Administrator
    }
}
