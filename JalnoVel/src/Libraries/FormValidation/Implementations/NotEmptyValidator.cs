/*
 * Rejects null, empty and whitespace-only values, for example "   ".
 */
namespace JalnoVel.Libraries.FormValidation.Implementations
{
    using Contracts;

    public class NotEmptyValidator : IValidator
    {
        public bool Check(string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public string Message { get; set; } = "This field is required";
    }
}
