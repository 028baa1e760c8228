// Interfaces the channels implement but no file declared; written in the Generated style, members taken from their implementers.
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IVenetianPosition
    {
        /// <summary>
        /// IStateProperty&lt;T&gt; members are left out by JSONSerialize.IsIncluded, so this state
        /// is not written to JSON by Stringify.
        /// </summary>
        IStateProperty<float> Position { get; }

        void GoToLiftPosition(float v);
    }

    [TSInclude]
    public partial interface IVenetianPositionSensor
    {
        /// <summary>
        /// Same signatures as IVenetianPosition, so a class with one Position property and one
        /// GoToLiftPosition method satisfies both interfaces.
        /// </summary>
        IStateProperty<float> Position { get; }

        void GoToLiftPosition(float v);
    }

    [TSInclude]
    public partial interface IVenetianUpDown
    {
        /// <summary>
        /// IsMoving and MovingDirection are IStateProperty members as well, so JSON serialization
        /// skips them too.
        /// </summary>
        IStateProperty<bool> IsMoving { get; }
        IStateProperty<UpDown> MovingDirection { get; }

        void Up();
        void Down();
        void StopMovement();
    }

    [TSInclude]
    public partial interface IVenetianUpDownSensor
    {
        /// <summary>
        /// Matches IVenetianUpDown member for member, plus SetMoving below.
        /// </summary>
        IStateProperty<bool> IsMoving { get; }
        IStateProperty<UpDown> MovingDirection { get; }

        void Up();
        void Down();
        /// <summary>
        /// Only this sensor variant declares SetMoving; IVenetianUpDown has no counterpart.
        /// </summary>
        void SetMoving(bool v);
        void StopMovement();
    }

    [TSInclude]
    public partial interface ILamellaeUpDownSensor { }

    [TSInclude]
    public partial interface ILockSensor { }

    [TSInclude]
    public partial interface ILuxThresholdSensor { }

    [TSInclude]
    public partial interface ISceneSensor { }

    [TSInclude]
    public partial interface IScene
    {
        void View();
    }

    [TSInclude]
    public partial interface ISceneLearn
    {
        void Learn();
    }

    [TSInclude]
    public partial interface ISceneSequencePlay
    {
        void Play();
    }

    [TSInclude]
    public partial interface ISceneSequencePause
    {
        void Pause();
    }

    [TSInclude]
    public partial interface ISceneSequenceStop
    {
        void Stop();
    }

    [TSInclude]
    public partial interface IExecuteAction
    {
        /// <summary>
        /// Read-only state declared next to SetExecute below; as an IStateProperty it is skipped by
        /// JSONSerialize.IsIncluded.
        /// </summary>
        IStateProperty<bool> Execute { get; }

        void SetExecute(bool value);
    }
}
