/*
 * Builds and hands out per-side lists of selectable memory environments, and forwards
 * linked-memory and environment-change events from both instruments. The left and right
 * instruments are captured once, in the constructor. The selectable lists are created on the first
 * GetEnvironmentItems call and then cached. For each memory index, one shared mediator ties the
 * left and right lists together. Event add and remove walk the instruments and memories present at
 * the moment of the call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System.Linq;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IMemoryEnvironmentService))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoryEnvironmentService : IMemoryEnvironmentService
    {
        [Import]
        public IDisplayServices DisplayServices { get; set; }

        [Import]
        public ICurrentSideProvider CurrentSideProvider { get; set; }

        /// <summary>
        /// Holds the instrument references taken at construction; this service does not read them
        /// from the model again.
        /// </summary>
        private GenericPair<IAudiologyInstrument> _Instruments;

        /// <summary>
        /// Null until the first GetEnvironmentItems call fills it; it is reused afterwards.
        /// </summary>
        private GenericPair<InstrumentMemoryList> _Environments;
        
        [ImportingConstructor]
        public MemoryEnvironmentService(FittingModel model)
        {
            _Instruments = new GenericPair<IAudiologyInstrument>(model.LeftContext.Instrument, model.RightContext.Instrument);
        }

        private IMemoryEnvironmentControl CreateControl(Side side, int index)
        {
            return new MemoryEnvironmentControl(_Instruments, DisplayServices, CurrentSideProvider, side, index);
        }

        private GenericPair<InstrumentMemoryList> CreateMemoryLists()
        {
            var memoryLists = new GenericPair<InstrumentMemoryList>(new InstrumentMemoryList(), new InstrumentMemoryList());

            var memoryListsLeft = GetAllEnvironmentLists(Side.Left);
            var memoryListsRight = GetAllEnvironmentLists(Side.Right);
            var numberOfMemories = Math.Max(memoryListsLeft.Count, memoryListsRight.Count);
            for (var i = 0; i < numberOfMemories; i++)
            {
                // One mediator per memory index is shared by that index's left and right lists,
                // and each list registers with it under its own side.
                var mediator = new SelectableEnvironmentMediator();
                foreach (var side in Side.Both.GetSingleSideIterator())
                {
                    var control = CreateControl(side, i);
                    var environmentList = side == Side.Left ? memoryListsLeft[i] : memoryListsRight[i];
                    var memoryEnvironmentList = SelectableEnvironmentFactory.MakeSelectableEnvironmentList(environmentList, control, mediator);
                    memoryLists.GetValue(side).Add(memoryEnvironmentList);
                    mediator.RegisterMemoryBank(side, memoryEnvironmentList);
                }
            }
            return memoryLists;
        }

        private List<IEnumerable<EnvironmentItem>> GetAllEnvironmentLists(Side side)
        {
            // Converts each memory into its environment list in memory order, so a list's position
            // equals its memory index.
            return _Instruments.GetValue(side).Memories.ConvertAll((memory) => (IEnumerable<EnvironmentItem>)memory.GetEnvironmentList());
        }

        public InstrumentMemoryList GetEnvironmentItems(Side side)
        {
            // The first call for either side builds both sides' lists at once.
            var memoryLists = _Environments ?? (_Environments = CreateMemoryLists());
            return memoryLists.GetValue(side);
        }

        public Side GetLinkedMemorySides(int index)
        {
            // The predicate holds for a side whose instrument is present and has a linked memory
            // with this index. A null instrument counts as not linked.
            return _Instruments.GetTrueSide((instrument, side) =>
                instrument != null && instrument.Memories.LinkedMemories.Where((mem) => mem.MemoryIndex == index).Any());
        }

        public event EventHandler LinkedMemoriesChanged
        {
            // Subscribes the handler to the linked-memories collection of each instrument in the
            // pair, so changes on either ear reach it.
            add
            {
                foreach (var ins in _Instruments.GetObjects())
                    ins.Memories.LinkedMemories.LinkedMemoriesChanged += value;
            }
            remove
            {
                foreach (var ins in _Instruments.GetObjects())
                    ins.Memories.LinkedMemories.LinkedMemoriesChanged -= value;
            }
        }

        public event MemoryEnvironmentChangeEventHandler EnvironmentChanged
        {
            // Attaches the handler to every memory that exists now; memories added later are not
            // covered, and remove walks the same set.
            add
            {
                foreach (var mem in _Instruments.GetObjects().SelectMany((ins) => ins.Memories))
                    mem.MemoryEnvironmentChanged += value;
            }
            remove
            {
                foreach (var mem in _Instruments.GetObjects().SelectMany((ins) => ins.Memories))
                    mem.MemoryEnvironmentChanged -= value;
            }
        }

        [Obsolete]
        public void TrySetEnvironment(Side masterSide, int memoryIndex, MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer)
        {
            var masterInstrument = _Instruments.GetValue(masterSide);
            var slaveInstrument = _Instruments.GetValue(masterSide);
            E2ESynchronizer.SetAndResolveMemoryEnvironments(masterInstrument, slaveInstrument, memoryIndex, newMemoryEnvironment, sync, telephoneSupport, isMasterStreamer);
        }
    }
}
