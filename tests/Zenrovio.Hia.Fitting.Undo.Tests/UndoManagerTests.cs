using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Undo;

namespace Zenrovio.Hia.Fitting.Undo.Tests
{
    /// <summary>A fitting value that records its changes as undo transactions, as instrument data does.</summary>
    class FittingGain : IUndoItem
    {
        public int Gain;
        public event UndoTransationEventHandler UndoTransationBegin;
        public event UndoTransationEventHandler UndoTransactionEnd;
        public event EventHandler UndoTransactionRollBack;
        public event EventHandler UndoTransactionAbort;
        public Guid UniqueObjectInstanceID { get; } = Guid.NewGuid();
        public byte[] SerializeForUndo() { return BitConverter.GetBytes(Gain); }
        public void DeserializeIntoForUndo(byte[] data) { Gain = BitConverter.ToInt32(data, 0); }
        public void DeserializeIntoForUndo(byte[] data, bool skipAidIsKingData) { DeserializeIntoForUndo(data); }

        public void Begin(string text) { UndoTransationBegin(this, new UndoTransactionEventArgs(text, Side.Left)); }
        public void End() { UndoTransactionEnd(this, UndoTransactionEventArgs.Empty); }
        public void Abort() { UndoTransactionAbort(this, EventArgs.Empty); }
        public void RollBack() { UndoTransactionRollBack(this, EventArgs.Empty); }
        public void Set(int gain, string text) { Begin(text); Gain = gain; End(); }
    }

    public class UndoManagerTests : IDisposable
    {
        readonly UndoManager manager = new UndoManager();
        readonly FittingGain gain = new FittingGain { Gain = 10 };

        public UndoManagerTests()
        {
            manager.UndoItemsToTrack.Add(gain);
            manager.ClearStacks();
        }

        public void Dispose() { manager.Dispose(); }

        [Fact]
        public void UndoAndRedoRestoreTheFittingChanges()
        {
            gain.Set(20, "Gain 20");
            gain.Set(30, "Gain 30");
            Assert.Equal(2, manager.UndoStack.Count());
            Assert.Equal("Gain 30", manager.UndoStack.Peek().UndoRedoText);
            Assert.Equal(Side.Left, manager.UndoStack.Peek().Side);

            manager.Undo(0);
            Assert.Equal(20, gain.Gain);
            manager.Undo(0);
            Assert.Equal(10, gain.Gain);
            Assert.Equal(2, manager.RedoStack.Count());

            manager.Redo(0);
            Assert.Equal(20, gain.Gain);
            Assert.Equal(1, manager.UndoStack.Count());
            Assert.Equal("Gain 30", manager.RedoStack.Peek().UndoRedoText);
        }

        [Fact]
        public void StackIndexMovesSeveralStepsAtOnce()
        {
            gain.Set(20, "a"); gain.Set(30, "b"); gain.Set(40, "c");
            manager.Undo(1);
            Assert.Equal(20, gain.Gain);
            Assert.Equal(2, manager.RedoStack.Count());
            manager.Redo(1);
            Assert.Equal(40, gain.Gain);
            Assert.Equal(0, manager.RedoStack.Count());
        }

        [Fact]
        public void NewChangeAfterUndoClearsRedo()
        {
            gain.Set(20, "a"); gain.Set(30, "b");
            manager.Undo(0);
            gain.Set(25, "c");
            Assert.Equal(0, manager.RedoStack.Count());
            manager.Undo(0);
            Assert.Equal(20, gain.Gain);
        }

        [Fact]
        public void OnlyChangedOutermostTransactionsAreRecorded()
        {
            gain.Set(10, "no change");
            Assert.Equal(0, manager.UndoStack.Count());

            gain.Begin("outer"); gain.Set(15, "inner"); gain.Gain = 16; gain.End();
            Assert.Equal(1, manager.UndoStack.Count());
            Assert.Equal("outer", manager.UndoStack.Peek().UndoRedoText);

            gain.Begin("aborted"); gain.Gain = 99; gain.Abort();
            Assert.Equal(1, manager.UndoStack.Count());
        }

        [Fact]
        public void RollBackRestoresStateWithoutRedo()
        {
            gain.Set(20, "a");
            gain.Begin("b"); gain.Gain = 50; gain.RollBack();
            Assert.Equal(20, gain.Gain);
            Assert.Equal(1, manager.UndoStack.Count());
            Assert.Equal(0, manager.RedoStack.Count());
        }

        [Fact]
        public void IgnoredTransactionsAndStartWithoutClearStacks()
        {
            manager.IgnoreAllTransactions = true;
            gain.Set(20, "ignored");
            manager.Undo(0);
            Assert.Equal(0, manager.UndoStack.Count());
            Assert.Equal(20, gain.Gain);

            using (UndoManager fresh = new UndoManager())
            {
                Assert.Throws<AudiologyException>(() => fresh.UndoTransactionBegin("x", Side.Right));
            }
        }

        [Fact]
        public void UndoPastTheStackThrows()
        {
            gain.Set(20, "a");
            Assert.Throws<AudiologyException>(() => manager.Undo(1));
        }

        [Fact]
        public void MissingSnapshotFileClearsHistory()
        {
            gain.Set(20, "a"); gain.Set(30, "b");
            foreach (string file in Directory.GetFiles(manager.UndoDirectory))
                File.Delete(file);
            Assert.Throws<UndoFileMissingException>(() => manager.Undo(0));
            Assert.Equal(0, manager.UndoStack.Count());
            Assert.Equal(0, manager.RedoStack.Count());
        }
    }
}
