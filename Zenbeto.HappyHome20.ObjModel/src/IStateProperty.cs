using System;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// This interface specifies the needed operation in order to manage any state as:
    /// 
    /// uint16 magicNumber = ...
    /// Property MagicNumber {
    ///     get;
    ///     set {
    ///         if(magicNumber != value) {
    ///             magicNumber = value;
    ///             MagicNumberChanged?.Invoke();
    ///         }
    ///     }
    /// }
    /// 
    /// it is more important to abstract the basic properties and then expose some more behaviours like the Reset()
    /// or CycleOnState = true and so on..
    /// being the T generic anything you want boolean, uint16, intervals and so on..
    /// T can be Nullable, just remember to set the Exists property to true once is defined and to check this property every time in the getter
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Attributes.ExcludeFromJson]
    public interface IStateProperty<T>
    {
        
        /// <summary>
        /// Setter-Getter for state value, freely writable by the user
        /// </summary>
        T State { get; set; }

        /// <summary>
        /// Setter-Getter for feedback value, if applicable only by the device model. Sometimes stays synchronized with state, by other times differs since instead
        /// of state intent, it reports the current reality in the domotic system
        /// </summary>
        T Feedback { get; set; }

        /// <summary>
        /// Retrieves the channel property underlying this instance IStateProperty
        /// </summary>
        ChannelProperty UnderlyingChannelProperty { get; }

        /// <summary>
        /// Check if the field is set and defined a valid field-value
        /// </summary>
        bool Exists { get; }
        /// <summary>
        /// Check if the field is set and release an invalid value
        /// </summary>
        bool FeedbackValid { get; }
    }
}
