/*
 * Contract for named logic objects that can be enabled, raise property changes, bind handlers,
 * initialize late and list referenced objects; IAlwaysOnReference points to one such object.
 */
using System.ComponentModel;

namespace Zenbeto.HappyHome20.ObjModel
{
    public interface IAlwaysOnLogic : INotifyPropertyChanged, IBindsOnPropertyChange, IDelayedInitializable, IReferencesObjects
	{
        string Id { get; set; }

        string Name { get; }

		bool Enabled { get; set; }

        string CreatorRole { get; }
    }



    [Attributes.ExcludeFromJson]
    public interface IAlwaysOnReference
    {
        IAlwaysOnLogic AlwaysOnLogic { get; }
    }
}
