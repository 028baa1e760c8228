/*
 * Validation rule contract: Check tests a string, and Message holds the matching error text.
 */
namespace JalnoVel.Libraries.FormValidation.Contracts
{
    /// <summary>
    /// IValidator
    /// </summary>
    public interface IValidator
    {
        string Message { get; set; }

        bool Check(string value);
    }
}
