/*
 * Paired calls that attach and detach property-change handlers, marked ExcludeFromJson.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public interface IBindsOnPropertyChange
    {
        void BindPropertyChange();
        void UnbindPropertyChange();
    }
}
