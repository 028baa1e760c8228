using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public interface IDelayedInitializable
    {
        /// <summary>
        /// Inits the component. Ideally, this method can be called or not inside the object constructor. It would have the correct effect, anyway.
        /// However, some objects contains logical dependencies toward other objects. Those other objects should already been instantiated when we
        /// initializae the component. The container should be designed accordingly: here comes the Init method, to be called when all objects in the set of dependencies have actually been created.
        /// </summary>
        void Init();
    }
    
}
