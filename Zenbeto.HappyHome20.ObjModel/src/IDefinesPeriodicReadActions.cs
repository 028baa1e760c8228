/*
 * Zigbee-tagged contract exposing a list of ReadAction entries for reading attributes.
 */
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    [DomoticBus("Zigbee")]
    public interface IDefinesPeriodicReadActions
    {
        List<ReadAction> ReadAttributesActions { get; }
    }
}
