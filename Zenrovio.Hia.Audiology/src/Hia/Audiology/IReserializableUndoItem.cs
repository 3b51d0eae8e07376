/*
 * Undo item that can raise a request and transform its serialized bytes.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   public interface IReserializableUndoItem : IUndoItem
   {
      event EventHandler RequestReserializeForUndo;
      byte[] ReserializeForUndo(byte[] serializedData);
   }
}
