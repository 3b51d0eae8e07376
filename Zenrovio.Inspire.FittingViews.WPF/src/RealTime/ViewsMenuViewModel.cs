/*
 * Backs a real-time views popup menu. It offers three data types and every display style the
 * real-time provider enumerates, and keeps their check marks in step with the provider. SetActive
 * subscribes to capture-mode, display-style, polling, frequency-translation and best-fit events,
 * and SetInactive detaches the same handlers, so the two must stay paired. When frequency
 * translation is enabled on a non-music current memory, the first two data types are relabelled.
 * The close command works only after outside code has set RealTimeControlVM.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.BestFitter;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    /// <summary>
    /// NonShared creation makes the container build a fresh instance for each import instead of
    /// handing out one shared menu model.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewsMenuViewModel : AdjustmentFittingViewModel
    {
        private DisplayStyleInfo _BarsStyle = null;
        private DisplayStyleInfo _LinesStyle = null;

        public IRealTimeProvider RealTimeProvider { get; set; }

        public string PopupLabel { get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.views); } }

        public List<DataTypeInfo> DataTypes { get; private set; }
        public List<DisplayStyleInfo> Styles { get; private set; }

        [ImportingConstructor]
        public ViewsMenuViewModel(IRealTimeProvider realTimeProvider, IFittingViewModelContext context)
            : base(context)
        {
            RealTimeProvider = realTimeProvider;

            // Order matters here: the relabelling code addresses entries by index 0 and 1, so
            // insertion gain and whole device must stay first and second.
            DataTypes = new List<DataTypeInfo>
            {
                new DataTypeInfo(UITranslator.GetString(InspireStringEnums.InspireStringKeys.insertionGain), RealTimeDataType.InsertionGain, this),
                new DataTypeInfo(UITranslator.GetString(InspireStringEnums.InspireStringKeys.wholeDevice), RealTimeDataType.WholeDevice, this),
                new DataTypeInfo(UITranslator.GetString(InspireStringEnums.InspireStringKeys.speech), RealTimeDataType.SpeechMapping, this),
            };

            Styles = new List<DisplayStyleInfo>();
            // Each enumerated style becomes an entry. Its command sets the provider's current
            // style, and its checked test compares the provider's style with the captured style
            // value, so every entry keeps its own value.
            RealTimeProvider.EnumerateDisplayStyles(
                (style, name) =>
                {
                    Styles.Add(new DisplayStyleInfo(name, style, this,
                        obj => { RealTimeProvider.DisplayManager_DisplayStyle = style; },
                        () =>
                        {
                            return RealTimeProvider.DisplayManager_DisplayStyle == style;
                        }));
                });
            // Bars and lines are picked by the style values 0 and 1. FirstOrDefault leaves a
            // property null when the provider enumerated no style with that value.
            BarsStyle = Styles.FirstOrDefault(x => x.DisplayStyle == 0);
            LinesStyle = Styles.FirstOrDefault(x => x.DisplayStyle == 1);
        }

        public DisplayStyleInfo BarsStyle
        {
            get { return _BarsStyle; }
            set
            {
                _BarsStyle = value;
                RaisePropertyChanged(() => BarsStyle);
            }
        }

        public DisplayStyleInfo LinesStyle
        {
            get { return _LinesStyle; }
            set
            {
                _LinesStyle = value;
                RaisePropertyChanged(() => LinesStyle);
            }
        }

        /// <summary>
        /// Handlers are attached to the memories each instrument has at this moment. The closing
        /// calls sync the style check marks, the data type names and the polling flag, because
        /// changes made while inactive were not observed.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            var captureManager = RealTimeProvider.CaptureManager_GetCaptureManager();
            if (captureManager != null)
            {
                captureManager.DataCaptureModeChanged += OnDataCaptureModeChanged;
            }
            RealTimeProvider.DisplayManager_SoundViewDisplayStyleChanged += OnDisplayStyleChanged;
            foreach (var fi in new FittingInstrument[] { _LeftFI, _RightFI })
            {
                if (fi != null)
                {
                    var instrument = fi.Instrument;
                    if (instrument != null)
                    {
                        foreach(var memory in instrument.Memories)
                        {
                            if(memory.FrequencyTranslation != null)
                            {
                                memory.FrequencyTranslation.FrequencyTranslationChanged += OnFrequencyTranslationChanged;
                            }
                        }
                        fi.BestFitter.BestFitComplete += BestFitter_BestFitComplete;
                    }
                }
            }
            // Called directly so the style check marks match the provider's current style without
            // waiting for a change event.
            OnDisplayStyleChanged(this, new EventArgs());
            UpdateTextBasedOnFrequencyTranslation();
            RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged += RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged;
            RaisePropertyChanged(() => IsRealTimeCurrentlyPolling);
        }

        /// <summary>
        /// Read live from the provider on every get. The polling-changed handler only raises
        /// notification so that bindings re-read it.
        /// </summary>
        public bool IsRealTimeCurrentlyPolling
        {
            get { return RealTimeProvider.CaptureManager_IsRealTimeCurrentlyPolling(); }
        }

        private void RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => IsRealTimeCurrentlyPolling);
        }

        /// <summary>
        /// Refreshing after a best fit also re-runs the frequency-translation check, through the
        /// override below.
        /// </summary>
        private void BestFitter_BestFitComplete(object sender, BestFitCompleteEventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Uses the same null checks as SetActive to decide which handlers to remove.
        /// base.SetInactive runs last, after every handler has been detached.
        /// </summary>
        protected override void SetInactive()
        {
            var captureManager = RealTimeProvider.CaptureManager_GetCaptureManager();
            if (captureManager != null)
            {
                captureManager.DataCaptureModeChanged -= OnDataCaptureModeChanged;
            }
            RealTimeProvider.DisplayManager_SoundViewDisplayStyleChanged -= OnDisplayStyleChanged;
            foreach (var fi in new FittingInstrument[] { _LeftFI, _RightFI })
            {
                if (fi != null)
                {
                    var instrument = fi.Instrument;
                    if (instrument != null)
                    {
                        foreach (var memory in instrument.Memories)
                        {
                            if (memory.FrequencyTranslation != null)
                            {
                                memory.FrequencyTranslation.FrequencyTranslationChanged -= OnFrequencyTranslationChanged;
                            }
                        }
                        fi.BestFitter.BestFitComplete -= BestFitter_BestFitComplete;
                    }
                }
            }
            RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged -= RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged;
            base.SetInactive();
        }

        /// <summary>
        /// The name update runs ahead of the base refresh, so every refresh, including the one
        /// after a best fit, re-checks frequency translation.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            UpdateTextBasedOnFrequencyTranslation();
            base.RefreshAdjustmentViewModels();
        }

        private void OnFrequencyTranslationChanged(object sender, EventArgs args)
        {
            UpdateTextBasedOnFrequencyTranslation();
        }

        /// <summary>
        /// Walks the sides from CurrentSide's single-side iterator and stops at the first current
        /// memory that has FrequencyTranslationEnabled at position 1 outside a Music environment.
        /// Example: a left memory at position 1 in Music fails the test, while a right memory at
        /// position 1 in another environment sets the flag, so entries 0 and 1 get the aggregated
        /// labels. If no side qualifies, both entries revert to insertion gain and whole device.
        /// </summary>
        private void UpdateTextBasedOnFrequencyTranslation()
        {
            bool freqTranslate = false;
            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                var fi = GetInstrument(side);
                if (fi != null)
                {
                    var currentMem = fi.CurrentMemory;
                    if (currentMem != null && currentMem.Adjustments.ContainsKey(Hia.Audiology.Instrument.AdjustmentID.FrequencyTranslationEnabled)
                        && ((Zenrovio.Hia.Audiology.Instrument.IPositionAdjustment)currentMem.Adjustments[Hia.Audiology.Instrument.AdjustmentID.FrequencyTranslationEnabled]).Position == 1
                        && currentMem.MemoryEnvironmentType != MemoryEnvironmentType.Music)
                    {
                        freqTranslate = true;
                        break;
                    }
                }
            }

            DataTypes[0].Name = freqTranslate ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.aggregatedPostGain2) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.insertionGain);
            DataTypes[1].Name = freqTranslate ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.aggregatedInput2) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.wholeDevice);
        }

        /// <summary>
        /// Only the bars and lines entries re-query their checked state here. Any other enumerated
        /// style keeps its previous check mark.
        /// </summary>
        private void OnDisplayStyleChanged(object sender, EventArgs e)
        {
            BarsStyle.UpdateCheckedState();
            LinesStyle.UpdateCheckedState();
        }

        /// <summary>
        /// A capture-mode change can move the active data type, so every entry recomputes its own
        /// check mark.
        /// </summary>
        private void OnDataCaptureModeChanged(object sender, EventArgs e)
        {
            if (DataTypes != null)
            {
                foreach (var dt in DataTypes)
                {
                    dt.UpdateCheckedState();
                }
            }

        }

        /// <summary>
        /// Assigned from outside. The close command dereferences it when executed, so it must be
        /// set before the popup is closed through the command.
        /// </summary>
        public RealTimeControlViewModel RealTimeControlVM { get; set; }
        private DelegateCommand _closeViewPopup;
        public DelegateCommand CloseViewPopupCommand
        {
            get
            {
                // Created lazily once and then reused. It can always execute, and it only clears
                // ViewsMenuIsOpen on the linked control view model.
                if (_closeViewPopup == null)
                {
                    _closeViewPopup = new DelegateCommand(
                        param => { RealTimeControlVM.ViewsMenuIsOpen = false; ; },
                        param => true);
                }
                return _closeViewPopup;
            }
        }
    }
}
