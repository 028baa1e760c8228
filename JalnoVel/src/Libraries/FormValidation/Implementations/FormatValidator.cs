namespace JalnoVel.Libraries.FormValidation.Implementations
{
    using System.Text.RegularExpressions;

    public class FormatValidator : Contracts.IValidator
    {
        /// <summary>
        /// Null or empty input passes, so this only checks the pattern; pair it with
        /// NotEmptyValidator when the field is required. The regex is rebuilt from Format on every
        /// call.
        /// </summary>
        public bool Check(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var rx = new Regex(Format);
                return rx.IsMatch(value);
            }

            return true;
        }

        public string Message { get; set; } = "Invalid format";

        public string Format { get; set; }
    }
}
