/*
 * Adds no members, so every state property and action comes unchanged from
 * OnOffKNXActuatorChannel.
 */
using Zenbeto.HappyHome20.Attributes;
namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class OnOffLightKNXActuatorChannel : OnOffKNXActuatorChannel
    {
    }
}
