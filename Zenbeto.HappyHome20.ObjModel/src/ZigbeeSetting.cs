/*
 * Setting whose Name and Value are read live from its Zigbee attribute. CorrespondingAttribute can
 * only be assigned inside the class, and both getters need it to be non-null.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeSetting : Setting
    {
        public ZigbeeAttribute CorrespondingAttribute
        {
            get; private set;
        }

        public override string Name
        {
            get
            {
                return CorrespondingAttribute.Name;
            }
        }

        public override object Value
        {
            get
            {
                return CorrespondingAttribute.Value;
            }
        }
    }
}
