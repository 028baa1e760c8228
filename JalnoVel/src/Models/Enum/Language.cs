/*
 * Languages the app offers. Each is tied to a localized display name and a two-letter code that
 * serves as its serialized string.
 */
using System;
using System.Runtime.Serialization;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum Language
    {
        /// <summary>
        /// None has no Display attribute, so unlike every other member it has no localized name.
        /// </summary>
        [EnumMember(Value = "")]
        None,
        /// <summary>
        /// nameof turns each display key into a compile-checked resource name, so renaming the
        /// resource entry without updating this line breaks the build.
        /// </summary>
        [Display(Name = nameof(AppLocalizations.language_italian))]
        [EnumMember(Value = "it")]
        Italian,
        [Display(Name = nameof(AppLocalizations.language_english))]
        [EnumMember(Value = "en")]
        English,
        [Display(Name = nameof(AppLocalizations.language_german))]
        [EnumMember(Value = "de")]
        German,
        [Display(Name = nameof(AppLocalizations.language_french))]
        [EnumMember(Value = "fr")]
        French,
        [Display(Name = nameof(AppLocalizations.language_spanish))]
        [EnumMember(Value = "es")]
        Spanish,
        /// <summary>
        /// The member and resource names are spelled Portoguese, so use that spelling when
        /// referring to them.
        /// </summary>
        [Display(Name = nameof(AppLocalizations.language_portoguese))]
        [EnumMember(Value = "pt")]
        Portoguese,
        [Display(Name = nameof(AppLocalizations.language_romanian))]
        [EnumMember(Value = "ro")]
        Romanian
    }
}
