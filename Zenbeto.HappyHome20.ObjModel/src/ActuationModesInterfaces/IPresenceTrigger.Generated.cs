/*
 * Boolean occupancy state plus two parameterless actions, one for the occupied case and one for
 * free.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPresenceTrigger
    {
        IStateProperty<bool> IsOccupied { get; }

        void OccupiedAction();
        void FreeAction();
    }
}
