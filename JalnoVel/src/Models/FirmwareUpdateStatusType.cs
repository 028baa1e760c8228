/*
 * Firmware update states. When serialized, each member becomes the upper-case string given in
 * EnumMember, for example InProgress becomes IN_PROGRESS.
 */
using System.Runtime.Serialization;

namespace JalnoVel.Models
{
    /// <summary>
    /// Firmware update status type.
    /// </summary>
    public enum FirmwareUpdateStatusType
    {
        [EnumMember(Value = "IN_PROGRESS")]
        InProgress,

        [EnumMember(Value = "ABORTED")]
        Aborted,

        [EnumMember(Value = "COMPLETED")]
        Completed,
    }
}
