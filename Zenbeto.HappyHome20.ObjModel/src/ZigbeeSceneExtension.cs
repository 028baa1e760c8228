/*
 * Stores one cluster's part of a Zigbee scene's extension field set, as raw bytes alongside the
 * attribute values decoded from them.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// This class relates to a single ZigbeeCluster element of a Zigbee Extended Field Set
    /// </summary>
    [SerializeAlways]
    public class ZigbeeSceneExtension
    {
        public ushort ClusterId; //= ZigbeeCluster.AttributeId
        public byte[] ExtensionFieldSet; //serialized => attribute1dataType, attribute1Value, attribute2dataType, attribute2Value...
        public object[] DecodedAttributeValues;

        
    }
}
