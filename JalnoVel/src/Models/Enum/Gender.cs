/*
 * Gender options. Each carries a display name and an EnumMember string that is used when it is
 * serialized.
 */
using System;
using System.Runtime.Serialization;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum Gender
    {
        [Display(Name = "gender_male")]
        [EnumMember(Value = "543210000")]
        Male,

        [Display(Name = "gender_female")]
        [EnumMember(Value = "543210001")]
        Female
    }
}
