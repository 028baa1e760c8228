/*
 * Maps the app's Language values to specific CultureInfo objects so dates and numbers format per
 * region. A new CultureInfo is created on every call.
 */
using System.Globalization;
using JalnoVel.Models.Enum;

namespace JalnoVel.Helpers
{
    public class LanguageUtils
    {
        public static CultureInfo GetCultureInfoFromLanguage(Language language)
        {
            switch (language)
            {
                case Language.English:
                    // English maps to British English rather than US English.
                    return new CultureInfo("en-GB");
                case Language.Italian:
                    return new CultureInfo("it-IT");
                case Language.French:
                    return new CultureInfo("fr-FR");
                case Language.German:
                    return new CultureInfo("de-DE");
                case Language.Spanish:
                    return new CultureInfo("es-ES");
                case Language.Portoguese:
                    return new CultureInfo("pt-PT");
                case Language.Romanian:
                    return new CultureInfo("ro-RO");
                default:
                    // Any unmapped value falls back to the device's current culture instead of
                    // throwing.
                    return CultureInfo.CurrentCulture;
            }
        }
    }
}
