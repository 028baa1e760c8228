/*
 * Describes a named sequence of phases, each pairing an action with a wait time. It exposes start,
 * stop and pause controls whose base implementations do nothing, with Start returning no task.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel;
using System;
using System.Threading.Tasks;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// A struct, so phases are stored by value in the Phases array and a phase read from it is a
    /// copy.
    /// </summary>
    public struct SequencePhase
    {
        public string Id { get; set; }
        public Action Action { get; set; }
        public double WaitTime { get; set; }
    }

    public class SceneSequence : IDisposable
    {
        [ExcludeFromJson]
        public const Int32 INFINITE = -1;

        public string Id { get; set; }
        public string Name { get; set; }
        public string CreatorRole { get; set; }

        public SequencePhase[] Phases { get; set; }

        [ExcludeFromJson]
        public Boolean IsStarted { get; protected set; }

        [ExcludeFromJson]
        public Boolean IsStopping { get; protected set; }

        [ExcludeFromJson]
        public virtual Boolean IsPaused { get; protected set; }

        public Int32 RepetitionTimes { get; set; } = 1;

        public virtual Task Start()
        {
            return null;
        }

        public virtual void Stop()
        {

        }

        public virtual void Pause()
        {

        }

        public virtual void Dispose()
        {

        }
    }
}
