/*
 * Shows the volume reset on memory change option and the self-learning availability for the
 * additional configuration accordion section, and is shared as one MEF instance. While the section
 * is active it listens to the undo manager, so every undo stack change rebuilds the adjustment
 * view models and the self-learning mappings. The checked state lives in a binaural boolean
 * composite that RefreshAdjustmentViewModels rebuilds, and writes to it go through one binaural
 * transaction. Whether the option is enabled is worked out across all supported sides, first when
 * it is read and again on every refresh. Whether the devices support it is worked out once.
 */
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.AdditionalConfigurationSection
{
    /// <summary>
    /// With the shared creation policy the container hands every importer the same instance, so
    /// cached fields such as the supported flag are common to all of them.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdditionalConfigurationViewModel : AdjustmentFittingViewModel
    {
        #region Constructors and Loading

        [ImportingConstructor]
        public AdditionalConfigurationViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        /// <summary>
        /// This is a property import, so it is set after the constructor runs. The undo handler and
        /// RefreshForAccordionSelected rely on it being set by the time they run.
        /// </summary>
        [Import]
        public SelfLearningViewModel SelfLearningViewModel { get; private set; }

        /// <summary>
        /// Subscribes before refreshing, so undo or redo while the section is shown keeps the
        /// option state current. The option state is refreshed before the base activation runs.
        /// </summary>
        protected override void SetActive()
        {
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UndoMgrOnUndoStackChanged;
            RefreshVolumeResetOnMemoryChange();

            base.SetActive();
        }

        protected override void SetInactive()
        {
            // Pairs with the subscription in SetActive. Without it the shared instance would keep
            // refreshing while inactive and would add a second handler on the next activation.
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UndoMgrOnUndoStackChanged;

            base.SetInactive();
        }

        /// <summary>
        /// Undo or redo can change adjustment positions behind the view models, so both the
        /// adjustment view models and the self-learning mappings for the current side are rebuilt.
        /// </summary>
        private void UndoMgrOnUndoStackChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
            SelfLearningViewModel.RefreshMappingsWithCurrentSide();
        }

        protected override void RefreshAdjustmentViewModels()
        {
            var volResetFactory = new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory();
            volResetFactory.Name = UITranslator.GetString(InspireStringKeys.UICUVolumeResetOnMemoryChange);
            // The tooltip ignores the adjustment and the side, so every side shows the same popup
            // text.
            volResetFactory.GetToolTip = delegate (IAdjustment adj, Side side)
            {
                return VolumeResetPopupText;
            };
            // The current composite is passed in together with the factory and a selector that
            // reads the "VolumeResetOnMemoryChangeEnabled" adjustment from each fitting
            // instrument. The returned composite replaces the field.
            _volResetAdjustmentVM = RefreshAdjustmentViewModel(
                _volResetAdjustmentVM,
                volResetFactory,
                f => f.GetAdjustment("VolumeResetOnMemoryChangeEnabled"));

            // Runs after the composite is rebuilt, so the Checked notification reads the new
            // adjustments.
            RefreshVolumeResetOnMemoryChange();

            base.RefreshAdjustmentViewModels();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Stays null until the first RefreshAdjustmentViewModels call. Until then Checked reads
        /// false and its setter does nothing.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel _volResetAdjustmentVM;

        private DelegateCommand _showVolumeResetOnMemoryChangePopupCommand;
        private bool _showVolumeResetOnMemoryChangePopup;
        private bool? _volumeResetOnMemoryChangeSupported;

        public bool VolumeResetOnMemoryChangeSupported
        {
            get
            {
                if (_volumeResetOnMemoryChangeSupported == null)
                {
                    // Every supported side must have the feature. A side with no fittable or no
                    // instrument gives null, which is not true, so the result is false. The result
                    // is cached and is not worked out again for this instance.
                    _volumeResetOnMemoryChangeSupported = SupportedSide.GetSingleSideIterator().All(x => GetInstrument(x)?.Instrument?.Has(AudiologyFeature.VolumeResetOnMemoryChange) == true);
                }

                return _volumeResetOnMemoryChangeSupported.Value;
            }
        }

        public bool DoesCurrentSideSupportSelfLearning
        {
            get
            {
                var instrument = GetAudiologyInstrument(CurrentSide);
                // A missing instrument for the current side gives false.
                return instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning) == true;
            }
        }

        private bool? _volumeResetOnMemoryChangeEnabled;

        public bool VolumeResetOnMemoryChangeEnabled
        {
            get
            {
                // On the first read the refresh assigns through the setter, so the value is no
                // longer null when it is returned.
                if (_volumeResetOnMemoryChangeEnabled == null)
                {
                    RefreshVolumeResetOnMemoryChangeEnabled();
                }

                return _volumeResetOnMemoryChangeEnabled.Value;
            }
            set { SetProperty(ref _volumeResetOnMemoryChangeEnabled, value); }
        }

        /// <summary>
        /// A side counts when its memories can change: memory change is enabled on the user
        /// controls, T2 is enabled, or the remote control is on with type position 0 or 1. Failing
        /// those, it also counts if any memory qualifies under the automatic or streaming rule
        /// below. Sides without an instrument are skipped, and the first side that counts ends the
        /// loop. Example: the left side has no instrument, and the right side has
        /// RemoteControlEnabled at 1 and RemoteControlType at 0. The loop sets memoryChangeEnabled
        /// to true for the right side.
        /// </summary>
        private void RefreshVolumeResetOnMemoryChangeEnabled()
        {
            bool memoryChangeEnabled = false;

            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                var fittable = GetInstrument(side);
                var audiologyInstrument = fittable?.Instrument;
                if (audiologyInstrument == null)
                {
                    continue;
                }

                bool isRCEnabled = false;
                var rcEnabledAdjustment = audiologyInstrument.Adjustments["RemoteControlEnabled"];
                var rcTypeAdjustment = audiologyInstrument.Adjustments["RemoteControlType"];

                // Both adjustments must exist. If either is missing, isRCEnabled stays false.
                if (rcEnabledAdjustment != null && rcTypeAdjustment != null && rcEnabledAdjustment.Position == 1)
                {
                    if (rcTypeAdjustment.Position == 0 || rcTypeAdjustment.Position == 1)
                    {
                        isRCEnabled = true;
                    }
                }

                if (!audiologyInstrument.UserControlManager.IsMemoryChangeEnabled &&
                    !audiologyInstrument.VolumeControlManager.IsT2Enabled &&
                    !isRCEnabled)
                {
                    // && binds tighter than ||. A memory matches if it is an enabled
                    // auto-streaming memory, or if its environment is automatic whether or not it
                    // is enabled.
                    if (!audiologyInstrument.Memories.Any(x => x.IsAutoStreamingMemory && x.Enabled || x.MemoryEnvironment.IsAutomaticMemoryEnvironment()))
                    {
                        continue;
                    }
                }

                memoryChangeEnabled = true;
                break;
            }
            // Goes through the property setter so bound views see the change. The result is false
            // whenever the feature is unsupported, even if memory change is possible.
            VolumeResetOnMemoryChangeEnabled = VolumeResetOnMemoryChangeSupported && memoryChangeEnabled;
        }

        public bool VolumeResetOnMemoryChangeChecked
        {
            // Reads true when any side is selected, so a state where only one side is on shows as
            // checked. A null composite reads false.
            get { return _volResetAdjustmentVM?.Adjustments.Any(x => x.IsSelected) == true; }
            set
            {
                // Skips the transaction when there is no composite or the requested state already
                // matches.
                if (_volResetAdjustmentVM == null || VolumeResetOnMemoryChangeChecked == value)
                {
                    return;
                }

                // The transaction name is the translated prefix, chosen by the new value, followed
                // by a space and the translated option name.
                string tranKey = AudiologyTranslator.GetString(value ? AudiologyStringKeys.IncreaseException : AudiologyStringKeys.ResetToDefault);
                string baseName = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeResetOnMemoryChange);
                string transactionName = tranKey + ' ' + baseName;
                // Both sides' changes are made inside one binaural fitting data transaction, which
                // ends when the using block disposes it.
                using (BinauralTransactionManager.CreateBinauralFittingDataTransaction(transactionName))
                {
                    foreach (var adj in _volResetAdjustmentVM.Adjustments)
                    {
                        adj.IsSelected = value;
                    }
                }
                RaisePropertyChanged(nameof(VolumeResetOnMemoryChangeChecked));
            }
        }

        public DelegateCommand ShowVolumeResetOnMemoryChangePopupCommand
        {
            get
            {
                // The command is created on first access and reused afterwards. Executing it only
                // sets the popup flag to true; closing the popup depends on the public setter.
                return _showVolumeResetOnMemoryChangePopupCommand ??
                    (_showVolumeResetOnMemoryChangePopupCommand = new DelegateCommand((unused) => { ShowVolumeResetOnMemoryChangePopup = true; }));
            }
        }

        public bool ShowVolumeResetOnMemoryChangePopup
        {
            get { return _showVolumeResetOnMemoryChangePopup; }
            set { SetProperty(ref _showVolumeResetOnMemoryChangePopup, value); }
        }

        /// <summary>
        /// Recomputes the enabled flag, then notifies Checked and Supported. Supported re-reads its
        /// cached value.
        /// </summary>
        public void RefreshVolumeResetOnMemoryChange()
        {
            RefreshVolumeResetOnMemoryChangeEnabled();
            RaisePropertyChanged(() => VolumeResetOnMemoryChangeChecked);
            RaisePropertyChanged(() => VolumeResetOnMemoryChangeSupported);
        }

        /// <summary>
        /// Called when the accordion opens this section, so self-learning mappings and the volume
        /// reset state match the current devices.
        /// </summary>
        public void RefreshForAccordionSelected()
        {
            SelfLearningViewModel.RefreshMappingsWithCurrentSide();
            RefreshVolumeResetOnMemoryChange();
        }

        public string VolumeResetPopupText
        {
            get
            {
                // separates text for the overlapping autostreaming + windlock tooltip
                var UIKey = InspireStringKeys.UICUVolumeResetPopupText;
                // Like the other lookups this uses ?. on GetInstrument, so a side with no
                // fittable gives a null instrument.
                var instruments = SupportedSide.GetSingleSideIterator().Select(side => GetInstrument(side)?.Instrument);
                // If any side has either auto-streaming feature, the wind variant of the text is
                // used. Sides with a null instrument do not count.
                if (instruments.Any(instrument => instrument?.HasAny(AudiologyFeature.AutoStreaming, AudiologyFeature.AutoStreamingMemory2) == true))
                {
                    UIKey = InspireStringKeys.UIUVolumeResetPopupTextWind;
                }
                return UITranslator.GetString(UIKey);
            }
        }

        #endregion

        #region Broadcasting

        protected override void OnSideChanged(EventArgs e)
        {
            // The self-learning flag depends on CurrentSide, so it is announced again before the
            // base class handles the side change.
            RaisePropertyChanged(() => DoesCurrentSideSupportSelfLearning);
            base.OnSideChanged(e);
        }

        #endregion
    }
}
