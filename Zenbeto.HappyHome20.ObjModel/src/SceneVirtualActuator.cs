/*
 * Exposes a Scene as a virtual actuator with two actuation modes. View recalls the scene and Learn
 * captures it, and both forward to the associated scene. Each call does nothing when no scene is
 * set. The channel reports always-on behaviour and references only its scene.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class SceneVirtualActuator : ActuatorChannel
        , IScene
        , ISceneLearn
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return new ActuationModes[] { ActuationModes.Scene, ActuationModes.SceneLearn };
            }
        }

        public virtual Scene AssociatedScene { get; set; }

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            // Always a single element, which is null when no scene is associated.
            get { return new[] { AssociatedScene }; }
        }

        public override FunctionCategory Category { get { return FunctionCategory.AlwaysOnBehaviour; } set { } }

        [Actionable]
        [ActuationMode(ActuationModes.Scene)]
        public void View()
        {
            AssociatedScene?.View();
        }

        [Actionable]
        [ActuationMode(ActuationModes.SceneLearn)]
        public void Learn()
        {
            AssociatedScene?.Learn();
        }

        public override bool IsVirtual { get { return true; } }
    }
}
