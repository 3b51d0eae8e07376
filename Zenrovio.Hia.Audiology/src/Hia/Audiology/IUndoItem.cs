/*
 * Contract for undoable objects: they raise transaction events and turn their state to and from
 * bytes.
 */
using System;

namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Handler shape for the begin and end events, which carry UndoTransactionEventArgs.
   /// </summary>
   public delegate void UndoTransationEventHandler(object sender, UndoTransactionEventArgs e);

   public interface IUndoItem
   {
      event UndoTransationEventHandler UndoTransationBegin;
      event UndoTransationEventHandler UndoTransactionEnd;
      event EventHandler UndoTransactionRollBack;
      event EventHandler UndoTransactionAbort;
      /// <summary>
      /// Output is meant to be passed back to DeserializeIntoForUndo to restore state.
      /// </summary>
      byte[] SerializeForUndo();
      void DeserializeIntoForUndo(byte[] serializedData);
      void DeserializeIntoForUndo(byte[] serializedData, bool skipAidIsKingData);
      Guid UniqueObjectInstanceID { get; }
   }
}
