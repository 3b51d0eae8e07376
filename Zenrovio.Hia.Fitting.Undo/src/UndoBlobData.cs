/*
 * Holds undo snapshots as a list of entries, each pairing an object's GUID with its serialized
 * bytes. UndoManager builds these lists to encode them into a blob, and gets them back when it
 * decodes a stored snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Fitting.Undo
{
    /// <summary>
    /// collection containing a list of undo items with their initial state.
    /// 
    /// </summary>
    [Serializable()]
    class UndoBlobData : CollectionBase
    {
        public void Add(UndoBlobDataItem item)
        {
            this.List.Add(item);
        }
    }
    [Serializable()]
    struct UndoBlobDataItem
    {
        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal readonly Byte[] Data;
        [global::System.Reflection.Obfuscation(Exclude = true)]
        internal readonly Guid UniqueObjectInstanceID;

        internal UndoBlobDataItem(Guid uniqueObjectInstanceID, Byte[] data)
        {
            UniqueObjectInstanceID = uniqueObjectInstanceID;
            Data = data;
        }
    }
}
