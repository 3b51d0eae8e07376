/*
 * Exposes one ear's in-situ audiometer state to a WPF graph. That state covers the background and
 * primary audiogram curves (split into measured and no-response points), the speech and Nevada
 * regions, the highlighted symbol and the active curve mode, plus commands to present a tone,
 * delete a point or reset the curve. BindToAudiometerManager must run after FittingGraphViewModel
 * is set: it takes this side's manager and the opposite side's manager from it, subscribes to
 * eight manager events and raises every property once. Nearly all manager events lead into
 * RefreshProperties, which re-raises change notifications so the view re-reads getters that
 * rebuild their values from the manager on each read. Delete and reset also act on the opposite
 * manager unless the CROS transmitter side is Right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
    /// <summary>
    /// With CreationPolicy.NonShared, MEF creates a new instance for each import instead of sharing
    /// one.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AudiometerElementsViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Manager for this view's side. It is null until bound, and while it is null the getters
        /// fall back to empty collections, false or null.
        /// </summary>
        private InSituAudiometerManager _inSituAudiometerManager;
        /// <summary>
        /// Manager for the other ear. It is only used to mirror delete and reset, and each use is
        /// null-checked.
        /// </summary>
        private InSituAudiometerManager _oppositeInSituAudiometerManager;

        /// <summary>
        /// Cached copy of the manager's curve mode, updated only in RefreshProperties when a
        /// manager exists. The three Is...CurveMode flags read this copy, so they keep the enum's
        /// default value until the first refresh with a manager.
        /// </summary>
        private InSituAudiometerManager.PrimaryInSituCurveMode _primaryInSituCurveMode;
        public FittingGraphViewModel FittingGraphViewModel { get; set; }
        public Side Side { get; private set; }

        [ImportingConstructor]
        public AudiometerElementsViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // RefreshProperties fires CanExecuteChanged for the delete command only.
            PresentToneCommand = new DelegateCommand(p => ExecutePresentTone(), p => CanPresentTone());
            DeletePointCommand = new DelegateCommand(p => ExecuteDeletePoint(), p => CanDeletePoint());
            ResetCurveCommand = new DelegateCommand(p => ExecuteResetCurve(), p => CanResetCurve());
        }

        /// <summary>
        /// FittingGraphViewModel must already be set, since it is dereferenced without a check.
        /// Side is stored and announced first because every curve getter passes it to the
        /// audiogram. Handlers are added with +=, so calling this twice without
        /// UnbindFromAudiometerManager would run each handler twice per event.
        /// </summary>
        internal void BindToAudiometerManager(Side side)
        {
            Side = side;
            RaisePropertyChanged(() => Side);

            _inSituAudiometerManager = FittingGraphViewModel.InSituAudiometerManager;
            _oppositeInSituAudiometerManager = FittingGraphViewModel.OppositeInSituAudiometerManager;

            // With no manager, no events are hooked, but RefreshProperties still runs so bindings
            // pick up the empty defaults.
            if (_inSituAudiometerManager != null)
            {
                _inSituAudiometerManager.DisplaySpeechSpectrumChanged += _inSituAudiometerManager_DisplaySpeechSpectrumChanged;
                _inSituAudiometerManager.DisplayPresentationBorderChanged += _inSituAudiometerManager_DisplayPresentationBorderChanged;
                _inSituAudiometerManager.PointOnPrimaryInSituCurveUpdated += _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated;
                _inSituAudiometerManager.HighlightSymbolUpdated += _inSituAudiometerManager_HighlightSymbolUpdated;
                _inSituAudiometerManager.InSituCurveModeChanged += _inSituAudiometerManager_InSituCurveModeChanged;
                _inSituAudiometerManager.ResetIsClicked += _inSituAudiometerManager_ResetIsClicked;
                _inSituAudiometerManager.TalkToPatientChanged += _inSituAudiometerManager_TalkToPatientChanged;
                _inSituAudiometerManager.RefreshAudiogram += _inSituAudiometerManager_RefreshAudiogram;
            }

            RefreshProperties();
        }

        /// <summary>
        /// Removes the same eight handlers that Bind added. It re-reads the managers from
        /// FittingGraphViewModel, so it detaches from whatever manager that property holds at the
        /// time of the call.
        /// </summary>
        internal void UnbindFromAudiometerManager()
        {
            _inSituAudiometerManager = FittingGraphViewModel.InSituAudiometerManager;
            _oppositeInSituAudiometerManager = FittingGraphViewModel.OppositeInSituAudiometerManager;

            if (_inSituAudiometerManager != null)
            {
                _inSituAudiometerManager.DisplaySpeechSpectrumChanged -= _inSituAudiometerManager_DisplaySpeechSpectrumChanged;
                _inSituAudiometerManager.DisplayPresentationBorderChanged -= _inSituAudiometerManager_DisplayPresentationBorderChanged;
                _inSituAudiometerManager.PointOnPrimaryInSituCurveUpdated -= _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated;
                _inSituAudiometerManager.HighlightSymbolUpdated -= _inSituAudiometerManager_HighlightSymbolUpdated;
                _inSituAudiometerManager.InSituCurveModeChanged -= _inSituAudiometerManager_InSituCurveModeChanged;
                _inSituAudiometerManager.ResetIsClicked -= _inSituAudiometerManager_ResetIsClicked;
                _inSituAudiometerManager.TalkToPatientChanged -= _inSituAudiometerManager_TalkToPatientChanged;
                _inSituAudiometerManager.RefreshAudiogram -= _inSituAudiometerManager_RefreshAudiogram;
            }
        }

        /// <summary>
        /// Called after nearly every manager event and command. It re-raises all curve, region and
        /// highlight properties so WPF re-runs their getters, which rebuild the data from the
        /// manager. The curve mode is re-cached before its three flags are raised, so they report
        /// the new mode. DisplaySpeechSpectrum, DisplayPresentationBorder and TalkToPatient are not
        /// raised here; their own handlers raise them.
        /// </summary>
        private void RefreshProperties()
        {
            RaisePropertyChanged(() => SpeechSpectrumRegion);
            RaisePropertyChanged(() => NevadaRegion);
            RaisePropertyChanged(() => BackgroundACCurve);
            RaisePropertyChanged(() => BackgroundACCurveNoResponse);
            RaisePropertyChanged(() => BackgroundUCLCurve);
            RaisePropertyChanged(() => BackgroundUCLCurveNoResponse);
            RaisePropertyChanged(() => BackgroundBCCurve);
            RaisePropertyChanged(() => BackgroundBCCurveNoResponse);
            RaisePropertyChanged(() => PrimaryACCurve);
            RaisePropertyChanged(() => PrimaryBCCurve);
            RaisePropertyChanged(() => PrimaryUCLCurve);
            RaisePropertyChanged(() => HighlightedPoint);

            if (_inSituAudiometerManager != null)
            {
                _primaryInSituCurveMode = _inSituAudiometerManager.InSituCurveMode;
                RaisePropertyChanged(() => IsATLCurveMode);
                RaisePropertyChanged(() => IsUCLCurveMode);
                RaisePropertyChanged(() => IsBCLCurveMode);
            }

            ((DelegateCommand)DeletePointCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Builds a new PointCollection on every read from the manager's full banana region.
        /// Returns an empty collection, never null, when there is no manager or no points.
        /// </summary>
        public PointCollection SpeechSpectrumRegion
        {
            get
            {
                List<Point> speechPoints = _inSituAudiometerManager?.GetSpeechBananaRegion(SpeechBananaDisplayMode.Full);
                if (speechPoints != null)
                {
                    return new PointCollection(speechPoints);
                }

                return new PointCollection();
            }
        }

        public bool DisplaySpeechSpectrum
        {
            get
            {
                if (_inSituAudiometerManager == null)
                {
                    return false;
                }

                return _inSituAudiometerManager.DisplaySpeechSpectrum;
            }
        }

        /// <summary>
        /// Only the flag is raised here; the region points themselves are refreshed by
        /// RefreshProperties.
        /// </summary>
        private void _inSituAudiometerManager_DisplaySpeechSpectrumChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => DisplaySpeechSpectrum);
        }

        /// <summary>
        /// Same empty-instead-of-null fallback as SpeechSpectrumRegion, built from the manager's
        /// Nevada region.
        /// </summary>
        public PointCollection NevadaRegion
        {
            get
            {
                List<Point> nevadaPoints = _inSituAudiometerManager?.GetNevadaRegion();
                if (nevadaPoints != null)
                {
                    return new PointCollection(nevadaPoints);
                }

                return new PointCollection();
            }
        }

        public bool DisplayPresentationBorder
        {
            get
            {
                return _inSituAudiometerManager != null && _inSituAudiometerManager.DisplayPresentationBorder;
            }
        }

        private void _inSituAudiometerManager_DisplayPresentationBorderChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => DisplayPresentationBorder);
        }

        /// <summary>
        /// Item1 is the frequency (ExecuteDeletePoint deletes at it) and Item2 the level. Null when
        /// no manager is bound.
        /// </summary>
        public Tuple<int, double> HighlightedPoint
        {
            get
            {
                return _inSituAudiometerManager?.GetHighLightSymbolPosition();
            }
        }

        /// <summary>
        /// Both audiogram lookups yield null if the manager or its FittingDataManager is missing,
        /// and ConvertCurveToSortedList turns that into an empty list.
        /// </summary>
        private Audiogram GetBackgroundAudiogram()
        {
            return _inSituAudiometerManager?.FittingDataManager?.BackgroundInSituAudiogram;
        }

        private FittingAudiogram GetPrimaryAudiogram()
        {
            return _inSituAudiometerManager?.FittingDataManager?.PrimaryInSituAudiogram;
        }

        /// <summary>
        /// Keeps only the points of one type and copies their frequency-to-value pairs into a
        /// SortedList ordered by frequency. Example: points 500:20 (Value), 1000:90 (NoResponse)
        /// and 2000:35 (Value) give {500:20, 2000:35} for Value and {1000:90} for NoResponse. A
        /// null curve gives an empty list, and SortedList.Add throws ArgumentException if a
        /// frequency key repeats.
        /// </summary>
        private SortedList<int, double> ConvertCurveToSortedList(AudiogramCurve curve, AudiogramPointType pointType)
        {
            SortedList<int, double> values = new SortedList<int, double>();
            if (curve != null)
            {
                curve.Where(p => p.Value.AudiogramPointType == pointType).ToList().ForEach(p => values.Add(p.Key, p.Value.Value));
            }

            return values;
        }

        /// <summary>
        /// Each background curve is exposed twice, once with its Value points and once with its
        /// NoResponse points, all for this view's Side.
        /// </summary>
        public SortedList<int, double> BackgroundACCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetATLCurve(Side), AudiogramPointType.Value);
            }
        }

        public SortedList<int, double> BackgroundACCurveNoResponse
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetATLCurve(Side), AudiogramPointType.NoResponse);
            }
        }

        public SortedList<int, double> BackgroundUCLCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetUCLCurve(Side), AudiogramPointType.Value);
            }
        }

        public SortedList<int, double> BackgroundUCLCurveNoResponse
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetUCLCurve(Side), AudiogramPointType.NoResponse);
            }
        }

        public SortedList<int, double> BackgroundBCCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetBoneThresholdCurve(Side), AudiogramPointType.Value);
            }
        }

        public SortedList<int, double> BackgroundBCCurveNoResponse
        {
            get
            {
                return ConvertCurveToSortedList(GetBackgroundAudiogram()?.GetBoneThresholdCurve(Side), AudiogramPointType.NoResponse);
            }
        }

        /// <summary>
        /// Primary curves go through .Curve and expose only Value points. If the primary audiogram
        /// is null, ?. skips the rest of the chain and an empty list results.
        /// </summary>
        public SortedList<int, double> PrimaryACCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetPrimaryAudiogram()?.GetATLCurve(Side).Curve, AudiogramPointType.Value);
            }
        }

        public SortedList<int, double> PrimaryBCCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetPrimaryAudiogram()?.GetBoneThresholdCurve(Side).Curve, AudiogramPointType.Value);
            }
        }

        public SortedList<int, double> PrimaryUCLCurve
        {
            get
            {
                return ConvertCurveToSortedList(GetPrimaryAudiogram()?.GetUCLCurve(Side).Curve, AudiogramPointType.Value);
            }
        }

        /// <summary>
        /// True only when the cached mode is ATLCurve; the three mode flags compare the same field,
        /// so at most one of them is true.
        /// </summary>
        public bool IsATLCurveMode
        {
            get
            {
                return _primaryInSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.ATLCurve;
            }
        }

        public bool IsUCLCurveMode
        {
            get
            {
                return _primaryInSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.UCLCurve;
            }
        }

        public bool IsBCLCurveMode
        {
            get
            {
                return _primaryInSituCurveMode == InSituAudiometerManager.PrimaryInSituCurveMode.BCLCurve;
            }
        }

        /// <summary>
        /// If the args are SideSpecificAudiogramRefreshEventArgs with IsExternal set, the curves
        /// are reset first, and ExecuteResetCurve refreshes as well. Any other args, or a failed
        /// cast that yields null, lead only to a refresh.
        /// </summary>
        private void _inSituAudiometerManager_RefreshAudiogram(object sender, EventArgs e)
        {
            InSituAudiometerManager.SideSpecificAudiogramRefreshEventArgs refreshEventArgs = e as InSituAudiometerManager.SideSpecificAudiogramRefreshEventArgs;
            if (refreshEventArgs?.IsExternal ?? false)
            {
                ExecuteResetCurve();
            }

            RefreshProperties();
        }

        /// <summary>
        /// The frequency and level are not used; the whole set of properties is re-read instead.
        /// </summary>
        private void _inSituAudiometerManager_PointOnPrimaryInSituCurveUpdated(object sender, int frequency, double level)
        {
            RefreshProperties();
        }

        private void _inSituAudiometerManager_HighlightSymbolUpdated(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void _inSituAudiometerManager_InSituCurveModeChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void _inSituAudiometerManager_ResetIsClicked(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        /// <summary>
        /// TalkToPatient is raised first. The refresh then fires the delete command's
        /// CanExecuteChanged, whose result depends on TalkToPatient.
        /// </summary>
        private void _inSituAudiometerManager_TalkToPatientChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => TalkToPatient);
            RefreshProperties();
        }

        public ICommand PresentToneCommand { get; private set; }

        public ICommand DeletePointCommand { get; private set; }

        public ICommand ResetCurveCommand { get; private set; }

        /// <summary>
        /// Talk-to-patient must be off, and the manager's AllowedToPresentTone must also pass.
        /// </summary>
        public bool CanPresentTone()
        {
            // With no manager bound, the command is disabled.
            return !TalkToPatient && _inSituAudiometerManager != null && _inSituAudiometerManager.AllowedToPresentTone();
        }

        /// <summary>
        /// Runs after CanPresentTone has passed, which implies a bound manager.
        /// </summary>
        public void ExecutePresentTone()
        {
            _inSituAudiometerManager.FireTonePresented();
        }

        /// <summary>
        /// Depends only on TalkToPatient, which is false when no manager is bound.
        /// </summary>
        public bool CanDeletePoint()
        {
            return !TalkToPatient;
        }

        /// <summary>
        /// Deletes the point at the highlighted symbol's frequency on this side's primary curve. It
        /// then deletes the same frequency on the opposite side unless the CROS transmitter side is
        /// Right. The refresh redraws the lists and re-evaluates this command.
        /// </summary>
        public void ExecuteDeletePoint()
        {
            int frequency = _inSituAudiometerManager.GetHighLightSymbolPosition().Item1;
            _inSituAudiometerManager.DeletePointOnPrimaryInSituCurve(frequency);
            if (CrosTransmitterSide != Side.Right)
            {
                _oppositeInSituAudiometerManager?.DeletePointOnPrimaryInSituCurve(frequency);
            }
            RefreshProperties();
        }

        public bool CanResetCurve()
        {
            return !TalkToPatient;
        }

        /// <summary>
        /// Resets this side's manager and, under the same CROS rule as delete, the opposite one,
        /// then refreshes. Also called from the RefreshAudiogram handler for external refreshes.
        /// </summary>
        public void ExecuteResetCurve()
        {
            _inSituAudiometerManager.HandleReset();
            if (CrosTransmitterSide != Side.Right)
            {
                _oppositeInSituAudiometerManager?.HandleReset();
            }
            RefreshProperties();
        }

        /// <summary>
        /// False when no manager is bound, which leaves delete and reset enabled and lets
        /// CanPresentTone move on to its manager check.
        /// </summary>
        public bool TalkToPatient
        {
            get
            {
                return _inSituAudiometerManager != null && _inSituAudiometerManager.TalkToPatient;
            }
        }

        /// <summary>
        /// When the manager says an estimated point should be added on the ATL curve, returns two
        /// translated texts separated by a blank line. Otherwise returns null.
        /// </summary>
        public string OpenEarToolTip
        {
            get
            {
                if (_inSituAudiometerManager.ShouldAddEstimatedPointOnATLCurve)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.InSitu_Tooltip_DemoBtnOpenEarThreshold) +
                        Environment.NewLine + Environment.NewLine +
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.InSitu_Tooltip_DemoBtnOpenEarThreshold_ExtraLine);
                }
                return null;
            }
        }

        /// <summary>
        /// UCL symbols are shown on both sides in every case.
        /// </summary>
        public bool? ShowUCLSymbolsLeft
        {
            get
            {
                return true;
            }
        }

        public bool? ShowUCLSymbolsRight
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null when the left instrument has no ModelAndTargetParameters; otherwise whether its
        /// fitting formula uses bone-conduction audiogram points.
        /// </summary>
        public bool? ShowBCSymbolsLeft
        {
            get
            {
                ModelAndTargetParameters targetParameters = _FittingViewModelContext.LeftInstrument.ModelAndTargetParameters;
                return targetParameters?.FittingFormula.UsesBoneConductionAudiogramPoints();
            }
        }

        /// <summary>
        /// Right-ear counterpart of ShowBCSymbolsLeft.
        /// </summary>
        public bool? ShowBCSymbolsRight
        {
            get
            {
                ModelAndTargetParameters targetParameters = _FittingViewModelContext.RightInstrument.ModelAndTargetParameters;
                return targetParameters?.FittingFormula.UsesBoneConductionAudiogramPoints();
            }
        }
    }
}
