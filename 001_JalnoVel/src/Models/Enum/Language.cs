using System;
using System.Runtime.Serialization;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum Language
    {
        [EnumMember(Value = "")]
        None,
        [Display(Name = nameof(LocalizationResourceManager.language_italian))]
        [EnumMember(Value = "it")]
        Italian,
        [Display(Name = nameof(LocalizationResourceManager.language_english))]
        [EnumMember(Value = "en")]
        English,
        [Display(Name = nameof(LocalizationResourceManager.language_german))]
        [EnumMember(Value = "de")]
        German,
        [Display(Name = nameof(LocalizationResourceManager.language_french))]
        [EnumMember(Value = "fr")]
        French,
        [Display(Name = nameof(LocalizationResourceManager.language_spanish))]
        [EnumMember(Value = "es")]
        Spanish,
        [Display(Name = nameof(LocalizationResourceManager.language_portoguese))]
        [EnumMember(Value = "pt")]
        Portoguese,
        [Display(Name = nameof(LocalizationResourceManager.language_romanian))]
        [EnumMember(Value = "ro")]
        Romanian
    }
}
