/*
 * Builds per-side lists of self-learning items for each instrument's base memories, derives a
 * symmetric Y-axis range from the largest learned delta, and grays out items that do not match the
 * selected memory. Activation loads the data, subscribes to self-learning changes on each included
 * side and activates every item; deactivation deactivates the items, clears both lists and
 * unsubscribes. Any self-learning change rebuilds both lists and reapplies the stored memory
 * selection. Side changes and selection changes ask the graph memory helper to refresh memory
 * environment names.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    [Export(typeof(ISelfLearningGraphViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelfLearningGraphViewModel : BinauralFittingViewModel, ISelfLearningGraphViewModel
    {
        private IGraphMemoryHelper _GraphMemoryHelper;
        /// <summary>
        /// Indexed by memory index when items are created, so it must cover every base memory index
        /// the helper returns.
        /// </summary>
        private List<GraphMemoryViewModel> _GraphMemoryViewModels = new List<GraphMemoryViewModel>();
        private MemoryType _CurrentMemoryType;

        [ImportingConstructor]
        public SelfLearningGraphViewModel(IGraphMemoryHelper graphMemoryHelper, ICurrentSideProvider currentSideProvider, IFittingViewModelContext context)
            : base(context)
        {
            LeftData = new ObservableCollection<SelfLearningItemViewModel>();
            RightData = new ObservableCollection<SelfLearningItemViewModel>();
            _GraphMemoryHelper = graphMemoryHelper;
            currentSideProvider.CurrentSideChanged +=
            (object e, EventArgs sender) =>
            {
                _GraphMemoryHelper.UpdateMemoryEnvironmentNames(_GraphMemoryViewModels, this);
            }
            ;
        }

        public ObservableCollection<SelfLearningItemViewModel> LeftData { get; set; }

        public ObservableCollection<SelfLearningItemViewModel> RightData { get; set; }

        /// <summary>
        /// Set only when at least one item loads; otherwise it keeps its previous value, which
        /// starts at 0.
        /// </summary>
        public int LargestYValue { get; private set; }

        /// <summary>
        /// Mirrors the top of the axis so zero sits in the middle; with deltas -4 and 2 the largest
        /// is 4 + 3 = 7, giving -7 to 7.
        /// </summary>
        public int SmallestYValue
        {
            get
            {
                return -LargestYValue;
            }
        }

        protected override void SetActive()
        {
            base.SetActive();
            // Data is loaded before the items are activated, so SetToActive reaches the new items.
            LoadData();

            // Add a selfLearning listener to all available side
            this.ForEachSideIncludedSelfLearningObject(selfLearning => WireSelfLearningChangedHandler(selfLearning));

            _GraphMemoryHelper.UpdateMemoryEnvironmentNames(_GraphMemoryViewModels, this);

            foreach (SelfLearningItemViewModel item in LeftData.Union(RightData))
            {
                item.SetToActive();
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Items are deactivated before the lists are cleared so their handlers are detached
            // while still reachable.
            foreach (SelfLearningItemViewModel item in LeftData.Union(RightData))
            {
                item.SetToInactive();
            }

            LeftData.Clear();
            RightData.Clear();

            // Remove self learning listener
            this.ForEachSideIncludedSelfLearningObject(selfLearning => UnwireSelfLearningChangedHandler(selfLearning));
        }

        public void UpdateSelectedMemory(MemoryType memoryType)
        {
            _CurrentMemoryType = memoryType;

            foreach (var item in RightData.Union(LeftData))
            {
                // An item stays active when its memory matches the selection or when AllMemories
                // is selected; every other item is grayed out.
                item.IsGrayedOut = (item.Memory.MemoryType == memoryType || memoryType == MemoryType.AllMemories) ? false : true;
            }

            _GraphMemoryHelper.UpdateMemoryEnvironmentNames(_GraphMemoryViewModels, this);
        }

        public void LoadRightData()
        {
            // A side loads only when its instrument is supported and its definition supports the
            // SelfLearningEnable feature.
            if (IsInstrumentSupported(_RightFI) && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearningEnable))
            {
                AddDataToSide(Side.Right);
            }
        }

        public void LoadLeftData()
        {
            if (IsInstrumentSupported(_LeftFI) && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearningEnable))
            {
                AddDataToSide(Side.Left);
            }
        }

        #region Private methods

        private void AddDataToSide(Side side)
        {
            FittingInstrument inst = this.GetInstrument(side);

            // No instrument on this side means no items are added.
            if (inst.Instrument == null)
            {
                return;
            }

            var dataMemory = inst.Instrument;
            ObservableCollection<SelfLearningItemViewModel> dataCollection = (side == Side.Right) ? RightData : LeftData;

            // Only look at the base memories
            foreach (int memIndex in _GraphMemoryHelper.GetBaseMemoryIndices(side))
            {
                var memory = dataMemory.GetMemory(memIndex);
                // Memories without a self-learning object are skipped, so a side can show fewer
                // items than it has base memories.
                if (memory.SelfLearning == null)
                {
                    continue;
                }
                // The learned value is converted to an int delta; emulated instruments use the
                // mock learned value in its place.
                var individualMem = Convert.ToInt32(memory.SelfLearning.LearnedVCforUI);

                if (inst.Source == FittingInstrumentSource.Emulation)
                {
                    individualMem = Convert.ToInt32(memory.SelfLearning.MockLearnedVCforUI);
                }

                dataCollection.Add(new SelfLearningItemViewModel(individualMem, _GraphMemoryViewModels[memIndex], side, memory.SelfLearning));
            }
        }

        private void LoadData()
        {
            // Graph memories are fetched again on every load, so items always refer to the current
            // set.
            _GraphMemoryViewModels = _GraphMemoryHelper.GetGraphMemories(this);

            LoadLeftData();
            LoadRightData();

            // Guarded because Max throws on an empty sequence; the +3 leaves headroom above the
            // largest absolute delta.
            if (RightData.Union(LeftData).Count() > 0)
            {
                LargestYValue = RightData.Union(LeftData).Max(x => Math.Abs(x.Delta)) + 3;
            }
        }

        private void WireSelfLearningChangedHandler(ISelfLearning selfLearning)
        {
            selfLearning.SelfLearningChanged += SelfLearning_SelfLearningChanged;
        }

        private void UnwireSelfLearningChangedHandler(ISelfLearning selfLearning)
        {
            selfLearning.SelfLearningChanged -= SelfLearning_SelfLearningChanged;
        }
        #endregion

        /// <summary>
        /// A change rebuilds both lists from scratch, then reapplies the stored selection because
        /// new items start out not grayed.
        /// </summary>
        private void SelfLearning_SelfLearningChanged(object sender, EventArgs e)
        {
            LeftData.Clear();
            RightData.Clear();
            LoadData();
            UpdateSelectedMemory(_CurrentMemoryType);
        }
    }
}
