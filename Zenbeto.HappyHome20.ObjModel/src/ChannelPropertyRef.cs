/*
 * Identifies one property of a function channel by channel and name, and looks the property up
 * through GetProp each time it is read. Two refs are equal only when they point to the same
 * channel instance and carry the same name.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public class ChannelPropertyRef
    {
        public FunctionChannel FunctionChannel { get; set; }
        public string PropertyName { get; set; }
        [ExcludeFromJson]
        public ChannelProperty Property
        {
            get { return FunctionChannel?.GetProp(this.PropertyName); }
        }
        public override bool Equals(object obj)
        {
            return obj is ChannelPropertyRef @ref && ReferenceEquals(@ref.FunctionChannel, FunctionChannel) && @ref.PropertyName == PropertyName;
        }

        public override int GetHashCode()
        {
            // A null channel or name adds 0, so a ref with neither set hashes to 0.
            return (FunctionChannel?.GetHashCode() ?? 0) + (PropertyName?.GetHashCode() ?? 0);
        }
    }
}
