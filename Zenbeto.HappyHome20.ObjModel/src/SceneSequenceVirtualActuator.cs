/*
 * Exposes a scene sequence as a virtual actuator with three actuation modes: play, pause and stop.
 * Each actionable method forwards to the matching call on AssociatedSceneSequence: Play calls
 * Start, Pause calls Pause, and Stop calls Stop. Every call is skipped without error when no
 * sequence is associated. The channel is reported as always-on behaviour, and the only object it
 * references is its sequence.
 */
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class SceneSequenceVirtualActuator : ActuatorChannel
        , ISceneSequencePlay
        , ISceneSequencePause
        , ISceneSequenceStop
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return new ActuationModes[]
                {
                    ActuationModes.SceneSequencePlay,
                    ActuationModes.SceneSequencePause,
                    ActuationModes.SceneSequenceStop
                };
            }
        }

        public virtual SceneSequence AssociatedSceneSequence { get; set; }

        public override FunctionCategory Category { get { return FunctionCategory.AlwaysOnBehaviour; } set { } }
        
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            // Always a single element, which is null when no sequence is associated.
            get { return new[] { AssociatedSceneSequence }; }
        }

        [Actionable]
        [ActuationMode(ActuationModes.SceneSequencePlay)]
        public void Play()
        {
            // Play maps to Start on the sequence.
            AssociatedSceneSequence?.Start();
        }

        [Actionable]
        [ActuationMode(ActuationModes.SceneSequencePause)]
        public void Pause()
        {
            AssociatedSceneSequence?.Pause();
        }

        [Actionable]
        [ActuationMode(ActuationModes.SceneSequenceStop)]
        public void Stop()
        {
            AssociatedSceneSequence?.Stop();
        }

        public override bool IsVirtual { get { return true; } }
    }
}
