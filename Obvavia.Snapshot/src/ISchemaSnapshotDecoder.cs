/*
 * Declares decoding of snapshot bytes into values keyed by GUID for a schema.
 */
using System;
using System.Collections.Generic;
using Ixrano.Message;

namespace Obvavia.Snapshot
{
    public interface ISchemaSnapshotDecoder
    {
        IReadOnlyDictionary<Guid, PhysicalValue> Decode(byte[] data, Obvavia.LanguageModel.ISchema schema);
    }
}
