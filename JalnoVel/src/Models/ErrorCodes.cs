/*
 * Error codes with fixed numeric values rather than ordinal ones, so a number received from
 * elsewhere can be cast straight to a member: 101 casts to NetworkUnreachable and 500 to
 * ServerError. A number that isn't listed, such as 404, still casts without error but matches no
 * member, so a switch over these values needs a default branch.
 */
namespace JalnoVel.Models
{
    /// <summary>
    /// Error codes sent by the Service to the ThermoICE Mobile App
    /// </summary>
    public enum ErrorCodes
    {
        // Network errors start at 100 (1xx)

        /// <summary>
        /// There is not connectivity
        /// </summary>
        NetworkUnreachable = 101,

        /// <summary>
        /// Timeout to connect the network, probably the network have connectivity but not is for us
        /// </summary>
        NetworkTimeout = 102,

        /// <summary>
        /// Connection is rejected (403)
        /// </summary>
        Forbidden = 403,

        /// <summary>
        /// Generic Error. Response with no data received or other errors not handled at runtime.
        /// </summary>
        ServerError = 500,

        /// <summary>
        /// Means that at least one of multiple requests failed. Return only this error.
        /// </summary>
        MultipleRequestAtLeastOneFails = 501,
        
        /// <summary>
        /// API ErrorCode that means, that is not possible to proceed with the User-Device Association.
        /// User needs to login with the another E-Mail.
        /// </summary>
        InvalidUserEmailForAssociation = 666,

        GenericError = 999
    }
}
