/*
 * Two JSON-excluded contracts, each exposing one read-only link, to a Scene or to a SceneSequence.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public interface ISceneReference
    {
        Scene Scene { get; }
    }


    [ExcludeFromJson]
    public interface ISceneSequenceReference
    {
        SceneSequence SceneSequence { get; }
    }
}
