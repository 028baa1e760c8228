/*
 * Two contracts expose untyped sequences, one of referenced inputs and one of referenced objects;
 * both properties are marked ExcludeFromJson.
 */
using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public interface IReferencesInputs
    {
        [ExcludeFromJson]
        IEnumerable<Object> ReferencedInputs { get; }
    }

    public interface IReferencesObjects
    {
        [ExcludeFromJson]
        IEnumerable<Object> ReferencedObjects { get; }
    }
}
