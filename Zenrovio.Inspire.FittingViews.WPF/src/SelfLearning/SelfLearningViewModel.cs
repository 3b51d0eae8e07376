/*
 * View model for the binaural self-learning screen, coordinating a graph, an on/off switch and a
 * remove-self-learning view model that share the graph's left and right data. It keeps a selected
 * MemoryType in step with a memory selector list and with the shared current memory index.
 * Checking a memory item unchecks the others and pushes the new type to the three child view
 * models, and an index change from the provider maps back to a type. Side changes and activation
 * refresh memory enabled states, tooltips, the watermark, the volume-control flags and the
 * has-occurred message.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelfLearningViewModel : BinauralFittingViewModel
    {
        public event System.EventHandler CurrentMemoryTypeChanged;

        private readonly ICurrentMemoryIndexProvider _CurrentMemoryIndexProvider;
        private MemoryType _CurrentMemoryType;
        private IMemoryUpdater _MemoryUpdater;
        private bool _IsContentValid;
        private string _InvalidContentMessage;
        private string _WatermarkText;

        /// <summary>
        /// Order matters: Memories must exist before CurrentMemoryType is set, because its setter
        /// searches Memories, and the memory updater must be stored before
        /// RefreshMappingsWithCurrentSide runs.
        /// </summary>
        [ImportingConstructor]
        public SelfLearningViewModel(ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryUpdater memoryUpdater, ICurrentSideProvider currentSideProvider,
            ISelfLearningGraphViewModel graphViewModel,
            ISelfLearningOnOffViewModel selfLearningOnOffViewModel,
            IRemoveSelfLearningViewModel removeSelfLearningViewModel,
            IFittingViewModelContext context,
            IMemorySelectorViewModelFactory memorySelectorViewModelFactory)
            : base(context)
        {
            _CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            SelfLearningGraphViewModel = graphViewModel;
            SelfLearningOnOffViewModel = selfLearningOnOffViewModel;
            RemoveSelfLearningViewModel = removeSelfLearningViewModel;
            // The remove view model works on the same left and right data objects the graph holds.
            RemoveSelfLearningViewModel.LeftData = SelfLearningGraphViewModel.LeftData;
            RemoveSelfLearningViewModel.RightData = SelfLearningGraphViewModel.RightData;
            if (_CurrentMemoryIndexProvider != null)
            {
                _CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += FittingWithSideAndMemoryChangingSupport_CurrentMemoryIndexChanged;
            }

            _MemoryUpdater = memoryUpdater;

            // Item property changes are routed to MemoryItem_PropertyChanged; the list is built
            // from the provider's current index and the supported side.
            Memories = memorySelectorViewModelFactory.CreateMemories(
                _CurrentMemoryIndexProvider.CurrentMemoryIndex,
                MemoryItem_PropertyChanged,
                SupportedSide,
                false,
                true);

            // Starts from the type that matches the provider's current index.
            CurrentMemoryType = CurrentMemoryTypeFromCurrentIndex;

            // Every side change re-runs the refresh, so enabled states, watermark and messages
            // follow the current side.
            currentSideProvider.CurrentSideChanged += (sender, e) =>
                {
                    RefreshMappingsWithCurrentSide();
                };

            RefreshMappingsWithCurrentSide();
        }

        /// <summary>
        /// Refreshes first, then works out which sides have a supported instrument whose definition
        /// supports the SelfLearning feature.
        /// </summary>
        protected override void SetActive()
        {
            RefreshMappingsWithCurrentSide();

            SetFeatureSupportedSide(side =>
                           IsInstrumentSupported(GetInstrument(side)) &&
                           GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning));
            
            // With no such side, activation stops before the memory reset and before
            // base.SetActive.
            if (FeatureSupportedSide == Side.None)
            {
                return;
            }

            // Each activation resets the selection to MemoryType.AllMemories.
            CurrentMemoryType = MemoryType.AllMemories;

            // Raised by hand because these two properties are computed on read and have no
            // setters.
            RaisePropertyChanged(() => HasSelfLearningOccurredOnTheCurrentSide);
            RaisePropertyChanged(() => Message);
            base.SetActive();
        }

        protected override bool AllowUnsupportedFeatureSideAsCurrentSide
        {
            get
            {
                return true;
            }
        }

        public ISelfLearningGraphViewModel SelfLearningGraphViewModel { get; private set; }

        public ISelfLearningOnOffViewModel SelfLearningOnOffViewModel { get; private set; }

        public IRemoveSelfLearningViewModel RemoveSelfLearningViewModel { get; private set; }

        /// <summary>
        /// Both values are set only in RefreshMappingsWithCurrentSide, which raises their change
        /// notifications.
        /// </summary>
        public bool ShouldShowNoVolumeControlMessage { get; private set; }
        public Side ShouldShowNoVolumeControlSide { get; private set; }

        public IEnumerable<MemorySelectorViewModel> Memories { get; private set; }

        /// <summary>
        /// Reads and writes go straight to the shared provider, so every holder of that provider
        /// sees the same index.
        /// </summary>
        public int CurrentMemoryIndex
        {
            get
            {
                return _CurrentMemoryIndexProvider.CurrentMemoryIndex;
            }
            private set
            {
                _CurrentMemoryIndexProvider.CurrentMemoryIndex = value;
            }
        }

        public bool HasSelfLearningOccurredOnTheCurrentSide
        {
            get
            {
                // Looks among the sides covered by CurrentSide for one whose instrument has
                // self-learning applied and whose self-learning data is not marked invalid.
                return CurrentSide.DoesIncludedSideExist((side) =>
                    {
                        return GetInstrument(side).SelfLearningApplied() && !GetInstrument(side).IsSelfLearningDataInvalid;
                    });
            }
        }

        public string Message
        {
            get
            {
                // Empty unless self-learning has occurred on the current side, so a bound message
                // shows nothing then.
                if (!HasSelfLearningOccurredOnTheCurrentSide)
                {
                    return string.Empty;
                }

                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELFLEARNING_SELFLEARNING_HAS_OCCURRED_MESSAGE);
            }
        }

        public bool IsContentValid
        {
            get
            {
                return _IsContentValid;
            }

            private set
            {
                if (_IsContentValid != value)
                {
                    _IsContentValid = value;
                    RaisePropertyChanged(() => IsContentValid);
                }
            }
        }

        public string InvalidContentMessage
        {
            get
            {
                return _InvalidContentMessage;
            }

            set
            {
                if (_InvalidContentMessage != value)
                {
                    _InvalidContentMessage = value;
                    RaisePropertyChanged(() => InvalidContentMessage);
                    // Only an empty string counts as valid, so null or any text makes
                    // IsContentValid false.
                    IsContentValid = _InvalidContentMessage == string.Empty;
                }
            }
        }

        public string WatermarkText
        {
            get
            {
                return _WatermarkText;
            }

            set
            {
                if (_WatermarkText != value)
                {
                    _WatermarkText = value;
                    RaisePropertyChanged(() => WatermarkText);
                }
            }
        }

        public MemoryType CurrentMemoryType
        {
            get { return _CurrentMemoryType; }
            set
            {
                // The changed event fires only on a real change, but the matching memory item
                // below is checked on every set, even when the type is unchanged.
                if (_CurrentMemoryType != value)
                {
                    _CurrentMemoryType = value;
                    FireCurrentMemoryTypeChanged();
                }

                // DataLogHelper maps the type to a memory index; if no selector item has that
                // index, nothing is checked.
                var mem = Memories.FirstOrDefault(x => x.MemoryIndex == DataLogHelper.GetMemoryIndex(_CurrentMemoryType));

                if (mem == null)
                {
                    return;
                }

                // If the item raises a change here, MemoryItem_PropertyChanged runs and assigns
                // the same type again, so the changed event does not fire a second time.
                mem.IsChecked = true;
            }
        }

        public MemoryType CurrentMemoryTypeFromCurrentIndex
        {
            get { return DataLogHelper.GetMemoryType(this.CurrentMemoryIndex); }
        }

        /// <summary>
        /// Reacts only when an item's IsChecked becomes true; other property changes and unchecking
        /// are ignored.
        /// </summary>
        private void MemoryItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var memory = sender as MemorySelectorViewModel;
            if (memory != null)
            {
                if (WasMemoryJustSelected(memory, e.PropertyName))
                {
                    // Keeps a single selection by unchecking every other item.
                    foreach (var mem in Memories.Where(x => x.MemoryIndex != memory.MemoryIndex))
                    {
                        mem.IsChecked = false;
                    }

                    var memType = DataLogHelper.GetMemoryType(memory.MemoryIndex);
                    CurrentMemoryType = memType;

                    // The child view models are updated after CurrentMemoryType, using the type
                    // just stored.
                    SelfLearningGraphViewModel.UpdateSelectedMemory(CurrentMemoryType);
                    // The on/off switch is shown only for MemoryType.AllMemories.
                    SelfLearningOnOffViewModel.IsVisible = (memType == MemoryType.AllMemories);
                    RemoveSelfLearningViewModel.SetMemoryType(this.CurrentMemoryType);
                }
            }
        }

        private bool WasMemoryJustSelected(MemorySelectorViewModel memory, string propertyName)
        {
            // The name is taken from the IsChecked expression, so the comparison follows a rename
            // of that property.
            return memory.IsChecked == true &&
                propertyName == ExtractPropertyName(() => memory.IsChecked);
        }

        private void FireCurrentMemoryTypeChanged()
        {
            // With no subscribers nothing is raised.
            if (CurrentMemoryTypeChanged != null)
            {
                CurrentMemoryTypeChanged(this, System.EventArgs.Empty);
            }
        }

        private void FittingWithSideAndMemoryChangingSupport_CurrentMemoryIndexChanged(object sender, System.EventArgs e)
        {
            // The setter fires the event only when the type changed, and the next line fires it
            // again unconditionally, so subscribers can see it twice for one index change.
            this.CurrentMemoryType = DataLogHelper.GetMemoryType(this.CurrentMemoryIndex);
            FireCurrentMemoryTypeChanged();
        }

        /// <summary>
        /// Called from the constructor, from SetActive and on each side change. It updates memory
        /// enabled states and tooltips, then the watermark, then recomputes the volume-control
        /// flags and raises notifications for them and for the two computed properties.
        /// </summary>
        internal void RefreshMappingsWithCurrentSide()
        {
            _MemoryUpdater.UpdateMemoryEnabledState(Memories);
            _MemoryUpdater.UpdateMemoryToolTips(Memories);
            UpdateWatermark();

            ShouldShowNoVolumeControlMessage = this.ShowNoVolumeControlMessage();
            RaisePropertyChanged(() => ShouldShowNoVolumeControlMessage);

            ShouldShowNoVolumeControlSide = this.NoVolumeControlMessageSide();
            RaisePropertyChanged(() => ShouldShowNoVolumeControlSide);
            
            RaisePropertyChanged(() => HasSelfLearningOccurredOnTheCurrentSide);
            RaisePropertyChanged(() => Message);
        }

        private void UpdateWatermark()
        {
            // Picks the watermark in priority order. It is empty when both sides are shown and
            // their instruments come from different sources. Otherwise the current side's
            // instrument gives an Audioscan or IMC2 message, then a no-self-learning message if
            // either side's data is invalid, else empty.
            if (CurrentSide == Side.Both && _RightFI.Source != _LeftFI.Source)
            {
                WatermarkText = string.Empty;
            }
            else if (GetInstrument(CurrentSide).Source == FittingInstrumentSource.Audioscan)
            {
                WatermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SL_AAP_RESULTS_MESSAGE);
            }
            else if (GetInstrument(CurrentSide).Source == FittingInstrumentSource.IMC2)
            {
                WatermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SL_IMC2_RESULTS_MESSAGE);
            }
            else if (_RightFI.IsSelfLearningDataInvalid || _LeftFI.IsSelfLearningDataInvalid)
            {
                WatermarkText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SL_NO_SELF_LEARNING_ALLOWED);
            }
            else
            {
                WatermarkText = string.Empty;
            }

        }
    }
}
