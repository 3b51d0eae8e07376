/*
 * Builds graph curves for a left and a right hearing-instrument fitting from model, target,
 * audiogram and feedback curve calculations, and exposes them as a nested tree of
 * CurveCalculationViewModel items bound to two GraphControls. BindToFitting must be called before
 * anything else: it stores the fitting and graphs, creates the commands, subscribes to fitting
 * events, builds the curves and restores the saved expand and visibility state. Each time binaural
 * fitting data changes, RefreshCurves rebuilds every curve on the UI thread. It captures the view
 * state before clearing the graphs and reapplies it to the new tree, matching items by
 * slash-joined identifier paths. Dispose unsubscribes and writes that state back to a settings
 * file, and the export commands walk the same named tree to pass visible curves to a CSV exporter
 * at fixed frequency sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using AudiologyCurve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class ModelingDataViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Per-user file that holds one text line per view-model path. It is read at the end of
        /// BindToFitting and written in Dispose, and it uses the format produced by
        /// CaptureViewState.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(AppSettings.LocalApplicationDataDirectory, "TechToolbox.ModelingData.settings");

        /// <summary>
        /// Mirrors _Fitting.ShowRMSValue once bound. Before binding it only feeds the designer.
        /// </summary>
        private bool _IsShowingRMS;
        /// <summary>
        /// Stays null until BindToFitting runs. Dispose tests it to decide whether there is
        /// anything to unbind and save.
        /// </summary>
        private FittingModel _Fitting;
        private GraphControl _LeftGraph;
        private GraphControl _RightGraph;

        /// <summary>
        /// Provides sample values so a designer can render the view without a fitting, and only the
        /// parameterless constructor calls it. Because _Fitting and both graphs are still null
        /// here, the IsShowingRMS setter pushes nothing to a fitting. The YAxisMin and YAxisMax
        /// setters parse their text but have no graph to store it in, so they only raise
        /// PropertyChanged.
        /// </summary>
        private void FillInDummyDataForDesigner()
        {
            IsShowingRMS = true;
            YAxisMin = "-150";
            YAxisMax = "-150";
            ApplyDisplaySmoothingViewModel = new BinauralCheckBoxViewModel { Name = "Use Display Smoothing" };
            // A three-level sample tree with mixed visibility and supported flags, so that every
            // row state appears in the designer.
            CurveCalculations = new List<CurveCalculationViewModel>
            {
                new CurveCalculationViewModel
                {
                    Name = "Top-Level",
                    Color = Brushes.Blue,
                    IsLeftVisible = true
                },
                new CurveCalculationViewModel
                {
                    Name = "With Nested",
                    Color = Brushes.Red,
                    IsRightVisible = true,
                    IsLeftSupported = false,
                    SubCalculations = new List<CurveCalculationViewModel>
                    {
                        new CurveCalculationViewModel
                        {
                            Name = "Second-Level",
                            Color = Brushes.Green,
                            IsBinauralVisible = false
                        },
                        new CurveCalculationViewModel
                        {
                            Name = "One More Nesting Level",
                            Color = Brushes.Yellow,
                            IsLeftVisible = true,
                            SubCalculations = new List<CurveCalculationViewModel>
                            {
                                new CurveCalculationViewModel
                                {
                                    Name = "Third-Level",
                                    Color = Brushes.Orange,
                                    IsRightVisible = false,
                                    IsLeftSupported = false
                                },
                                new CurveCalculationViewModel
                                {
                                    Name = "Third-Level",
                                    Color = Brushes.Pink,
                                    IsBinauralVisible = true,
                                    IsRightSupported = false
                                },
                                new CurveCalculationViewModel
                                {
                                    Name = "Third-Level",
                                    Color = Brushes.Purple,
                                    IsRightVisible = true
                                }
                            }
                        }
                    }
                },
            };
        }

        /// <summary>
        /// Hands out colors in sequence, one per CreateViewModel call. RefreshCurves replaces it on
        /// each rebuild so that the same creation order gives the same colors every time.
        /// </summary>
        private ColorPicker colorPicker = new ColorPicker();
        /// <summary>
        /// Saved state lines that matched no current view model. CaptureViewState appends them
        /// again, so state for curves absent in one rebuild survives until those curves come back.
        /// </summary>
        private List<string> _IgnoredLinesInViewState = new List<string>();

        /// <summary>
        /// The designer path only. Real use calls BindToFitting, which replaces CurveCalculations,
        /// ApplyDisplaySmoothingViewModel and the RMS flag with values from the fitting.
        /// </summary>
        public ModelingDataViewModel()
        {
            FillInDummyDataForDesigner();
        }

        #region Construction details

        /// <summary>
        /// Requires _Fitting to be set and at least one side to have an Instrument. The left
        /// instrument is preferred, and the right one is used when the left is null. Its frequency
        /// provider supplies the frequency sets for the export commands.
        /// </summary>
        private void CreateCommands()
        {
            IAudiologyInstrument sampleInstrument = _Fitting.LeftFittingInstrument.Instrument ?? _Fitting.RightFittingInstrument.Instrument;
            IFrequencySetProvider frequencyProvider = sampleInstrument.Model.FrequencySetProvider;

            // Opens a fixed document location through LinkToDocumentCommand, which hands the
            // string to the operating system shell.
            ShowModelingDiagramCommand = new LinkToDocumentCommand
            {
                Filename =
                    "https://intranet.example/sites/hamodeling/Model%20Block%20Diagram.docx"
            };

            DeselectAllCommand = new DeselectAllCurvesCommand(this);

            // Each export command differs only in the frequencies at which visible curves are
            // written. Here they are the provider's third-octave frequencies, and on the next line
            // its regular curve frequencies.
            Export3rdOctaveCommand = new ExportVisibleCurvesCommand(this, frequencyProvider.ThirdOctaveCurveFrequencies);
            Export100HzCommand = new ExportVisibleCurvesCommand(this, frequencyProvider.CurveFrequencies);
            // Union keeps the first occurrence of each value in order, so the set is 100, then the
            // firmware channel centers, then the firmware bandwidth, with duplicates dropped. For
            // example, centers {250, 500} and a bandwidth of 500 give {100, 250, 500}.
            int[] exportFrequencies = new[] { 100 }.Union(frequencyProvider.FirmwareChannelCenterFrequencies).Union(new[] { frequencyProvider.FirmwareBandwidth }).ToArray();
            ExportModelCentersCommand = new ExportVisibleCurvesCommand(this, exportFrequencies);
            // This command is created only when the product family's firmware is at least
            // Firmware.Tesla. Otherwise ExportTeslaModelCentersCommand stays null, so anything
            // binding to it must allow for null.
            if (sampleInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToFirmware().IsGreaterThanOrEqualTo(Firmware.Tesla))
            {
                // A fixed frequency list that does not come from the frequency provider.
                int[] teslaExportFrequencies = { 100, 156, 469, 781, 1094, 1406, 1718, 2031, 2344, 2654, 2969, 3281, 3594, 3906, 4219, 4531, 4844, 5156, 5625, 6250, 6875, 7500, 8125, 8750, 9375, 10000 };
                ExportTeslaModelCentersCommand = new ExportVisibleCurvesCommand(this, teslaExportFrequencies);
            }
        }

        public bool IsShowingRMS
        {
            get
            {
                return _IsShowingRMS;
            }
            set
            {
                // The equality check ends the round trip with the fitting. If writing ShowRMSValue
                // makes the fitting raise ShowRMSValueChanged, Fitting_ShowRMSValueChanged writes
                // the same value back, and this check stops it there without a second
                // PropertyChanged.
                if (_IsShowingRMS != value)
                {
                    _IsShowingRMS = value;
                    // Before binding, or in the designer, the value is only stored locally.
                    if (_Fitting != null)
                    {
                        _Fitting.ShowRMSValue = value;
                    }

                    OnPropertyChanged("IsShowingRMS");
                }
            }
        }

        public BinauralCheckBoxViewModel ApplyDisplaySmoothingViewModel { get; private set; }

        public ICommand DeselectAllCommand { get; private set; }

        public ICommand ShowModelingDiagramCommand { get; private set; }

        public ICommand Export100HzCommand { get; private set; }
        public ICommand Export3rdOctaveCommand { get; private set; }
        public ICommand ExportModelCentersCommand { get; private set; }
        public ICommand ExportTeslaModelCentersCommand { get; private set; }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with a property name given as a string literal, so renaming a
        /// property means changing its literal at every call site.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The order matters. The fields must be set before CreateCommands and the private
        /// BindToFitting, which both read _Fitting.
        /// </summary>
        public void BindToFitting(FittingModel fitting, GraphControl leftGraph, GraphControl rightGraph)
        {
            _Fitting = fitting;
            _LeftGraph = leftGraph;
            _RightGraph = rightGraph;

            CreateCommands();

            BindToFitting();

            // Replacing the designer sample tree with an empty list before RefreshCurves keeps
            // those sample items out of the state that RefreshCurves captures and restores.
            // Otherwise their paths would end up as ignored lines in the settings file.
            CurveCalculations = new List<CurveCalculationViewModel>();
            OnPropertyChanged("CurveCalculations");
            RefreshCurves();
            // Redraws both graphs directly. This call comes from BindToFitting, not from the
            // data-changed handler that schedules the redraws itself.
            _LeftGraph.Update();
            _RightGraph.Update();

            // The saved state is applied only after the curve tree exists, because only lines
            // whose path matches a current item take effect and the rest go to
            // _IgnoredLinesInViewState. A missing file leaves the defaults. Read errors and
            // malformed lines, such as a bad boolean or too few fields, are logged and the
            // defaults are kept.
            try
            {
                if (File.Exists(SettingsFile))
                {
                    RestoreViewState(File.ReadAllText(SettingsFile));
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Info("Unable to restore Tech Toolbox Modeling Data settings", ex);
            }
        }

        /// <summary>
        /// Does nothing when BindToFitting was never called. Otherwise it detaches both event
        /// handlers before saving, and it logs rather than throws when the settings file cannot be
        /// written.
        /// </summary>
        public void Dispose()
        {
            if (_Fitting != null)
            {
                UnbindFromFitting();
                try
                {
                    File.WriteAllText(SettingsFile, CaptureViewState());
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Unable to save Tech Toolbox Modeling Data settings", ex);
                }
            }
        }

        /// <summary>
        /// Pulls the RMS flag from the fitting first, so that the setter's own push back to the
        /// fitting writes an unchanged value. The smoothing view model has a private setter, so
        /// PropertyChanged is raised by hand to update bindings.
        /// </summary>
        private void BindToFitting()
        {
            IsShowingRMS = _Fitting.ShowRMSValue;

            ApplyDisplaySmoothingViewModel = new ApplyDisplaySmoothingViewModel(_Fitting);
            OnPropertyChanged("ApplyDisplaySmoothingViewModel");

            _Fitting.ShowRMSValueChanged += Fitting_ShowRMSValueChanged;
            _Fitting.FittingDataManager.BinauralFittingDataChanged += FittingDataManager_BinauralFittingDataChanged;
        }

        /// <summary>
        /// Removes exactly the two handlers added by the private BindToFitting. RefreshCurves also
        /// detaches and reattaches the data-changed handler on its own.
        /// </summary>
        private void UnbindFromFitting()
        {
            _Fitting.ShowRMSValueChanged -= Fitting_ShowRMSValueChanged;
            _Fitting.FittingDataManager.BinauralFittingDataChanged -= FittingDataManager_BinauralFittingDataChanged;
        }

        private void Fitting_ShowRMSValueChanged(object sender, EventArgs e)
        {
            IsShowingRMS = _Fitting.ShowRMSValue;
        }

        /// <summary>
        /// Rebuilds the curves first. Each graph's Update is queued through
        /// e.RunAfterAllEventHandlers rather than called here, so the redraw waits on that
        /// mechanism instead of running inside this handler.
        /// </summary>
        private void FittingDataManager_BinauralFittingDataChanged(object sender, FittingDataManager.BinauralFittingDataChangedEventArgs e)
        {
            RefreshCurves();

            e.RunAfterAllEventHandlers(_LeftGraph.Update);
            e.RunAfterAllEventHandlers(_RightGraph.Update);
        }

        public IEnumerable<CurveCalculationViewModel> CurveCalculations { get; private set; }

        /// <summary>
        /// Rebuilds every curve and view model from the fitting. When called off the UI thread, it
        /// reposts itself through the application's begin-invoker and returns at once, so the
        /// rebuild always runs on the UI thread and the caller does not wait for it.
        /// </summary>
        private void RefreshCurves()
        {
            IBeginInvoke beginInvoker = AppController.Instance.BeginInvoke;
            if (beginInvoker.InvokeRequired)
            {
                beginInvoker.BeginInvoke((Action)RefreshCurves);
                return;
            }

            // The data-changed handler is detached for the whole rebuild, so that any
            // BinauralFittingDataChanged raised while curves are being calculated does not call
            // back into this method. It is reattached on every exit: the early return, the normal
            // end and the catch block, which then rethrows.
            _Fitting.FittingDataManager.BinauralFittingDataChanged -= FittingDataManager_BinauralFittingDataChanged;
            try
            {
            // Captured before the graphs and tree are replaced, because the keys come from the
            // current CurveCalculations. The capture also includes the previously ignored lines.
            string state = CaptureViewState();

            // Clear existing curves
            _LeftGraph.Curves.Clear();
            _RightGraph.Curves.Clear();

            // A fresh picker makes color assignment restart with the first color on every rebuild.
            colorPicker = new ColorPicker();

            Tree<Curve> leftDynamicModelCurves = CreateDynamicModelCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
            Tree<Curve> rightDynamicModelCurves = CreateDynamicModelCurves(_Fitting.RightFittingInstrument, _RightGraph);

            // Don't show any graph curves until a Model Set has been successfully loaded
            if (leftDynamicModelCurves.Value == null && rightDynamicModelCurves.Value == null)
            {
                // Only a loaded model set gives a dynamic tree a root Value. Frequency translation
                // or tinnitus children alone do not. In that case the graphs stay cleared,
                // CurveCalculations is not replaced, and the handler is reattached before
                // returning.
                _Fitting.FittingDataManager.BinauralFittingDataChanged += FittingDataManager_BinauralFittingDataChanged;
                return;
            }

            // The dynamic-model group is expanded with its group row marked unsupported on both
            // sides. Its direct children start visible binaurally and collapsed, and the restored
            // state can then override these defaults.
            CurveCalculationViewModel combinedViewModel = CreateViewModel(leftDynamicModelCurves, rightDynamicModelCurves);
            combinedViewModel.IsRightSupported = false;
            combinedViewModel.IsLeftSupported = false;
            combinedViewModel.IsExpanded = true;
            foreach (CurveCalculationViewModel vm in combinedViewModel.SubCalculations)
            {
                vm.IsBinauralVisible = true;
                vm.IsExpanded = false;
            }

            // Static curves are built from the dynamic trees because the engineering curves are
            // taken from them.
            Tree<Curve> leftStaticModelCurves = CreateStaticModelCurves(_Fitting.LeftFittingInstrument, leftDynamicModelCurves, _LeftGraph);
            Tree<Curve> rightStaticModelCurves = CreateStaticModelCurves(_Fitting.RightFittingInstrument, rightDynamicModelCurves, _RightGraph);
            CurveCalculationViewModel staticModelViewModel = CreateViewModel(leftStaticModelCurves, rightStaticModelCurves);
            staticModelViewModel.IsRightSupported = false;
            staticModelViewModel.IsLeftSupported = false;
            staticModelViewModel.IsExpanded = true;
            // The static group starts with all its curves selected through its own
            // SelectAllCommand. RestoreViewState below can then override that per item.
            staticModelViewModel.SelectAllCommand.Execute(null);

            Tree<Curve> leftTargetCurves = CreateTargetCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
            Tree<Curve> rightTargetCurves = CreateTargetCurves(_Fitting.RightFittingInstrument, _RightGraph);
            CurveCalculationViewModel targetViewModel = CreateViewModel(leftTargetCurves, rightTargetCurves);
            targetViewModel.IsRightSupported = false;
            targetViewModel.IsLeftSupported = false;
            targetViewModel.IsExpanded = true;

            CurveCalculationViewModel MusicTargetViewModel = null;

            // Music targets are added only when the instrument definition supports the
            // FittingGoalMusic feature. As in CreateCommands, the left instrument is preferred and
            // the right one is the fallback.
            if ((_Fitting.LeftFittingInstrument.Instrument ?? _Fitting.RightFittingInstrument.Instrument).Definition.SupportsAudiologyFeature(AudiologyFeature.FittingGoalMusic))
            {
                Tree<Curve> leftmTargetCurves = CreateMusicTargetCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
                Tree<Curve> rightmTargetCurves = CreateMusicTargetCurves(_Fitting.RightFittingInstrument, _RightGraph);
                MusicTargetViewModel = CreateViewModel(leftmTargetCurves, rightmTargetCurves);
                MusicTargetViewModel.IsRightSupported = false;
                MusicTargetViewModel.IsLeftSupported = false;
                MusicTargetViewModel.IsExpanded = true;
            }
            Tree<Curve> leftElrotoCurves = CreateElrotoCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
            Tree<Curve> rightElrotoCurve = CreateElrotoCurves(_Fitting.RightFittingInstrument, _RightGraph);
            CurveCalculationViewModel ElrotoViewModel = CreateViewModel(leftElrotoCurves, rightElrotoCurve);
            ElrotoViewModel.IsRightSupported = false;
            ElrotoViewModel.IsLeftSupported = false;
            ElrotoViewModel.IsExpanded = true;

            Tree<Curve> leftAudiogramCurves = CreateAudiogramCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
            Tree<Curve> rightAudiogramCurves = CreateAudiogramCurves(_Fitting.RightFittingInstrument, _RightGraph);
            CurveCalculationViewModel AudiogramCurvesViewModel = CreateViewModel(leftAudiogramCurves, rightAudiogramCurves);
            AudiogramCurvesViewModel.IsRightSupported = false;
            AudiogramCurvesViewModel.IsLeftSupported = false;
            AudiogramCurvesViewModel.IsExpanded = true;

            Tree<Curve> leftFBCCurves = CreateFBCCurves(_Fitting.LeftFittingInstrument, _LeftGraph);
            Tree<Curve> rightFBCCurves = CreateFBCCurves(_Fitting.RightFittingInstrument, _RightGraph);
            CurveCalculationViewModel FBCViewModel = null;

            // The feedback group is added only when either side produced at least one feedback
            // curve. The other groups are always listed, even when empty.
            if (leftFBCCurves.SubValues.Count > 0 ||
                rightFBCCurves.SubValues.Count > 0)
            {
                FBCViewModel = CreateViewModel(leftFBCCurves, rightFBCCurves);
                FBCViewModel.IsRightSupported = false;
                FBCViewModel.IsLeftSupported = false;
                FBCViewModel.IsExpanded = true;
            }
            // This is the display order of the top-level groups, with the optional music and
            // feedback groups appended after the fixed five. Colors were already assigned in
            // creation order, which differs from this order.
            List<CurveCalculationViewModel> curveCalculations = (new[] { combinedViewModel, staticModelViewModel, targetViewModel, ElrotoViewModel, AudiogramCurvesViewModel }).ToList();
            if (MusicTargetViewModel != null)
            {
                curveCalculations.Add(MusicTargetViewModel);
            }
            if (FBCViewModel != null)
            {
                curveCalculations.Add(FBCViewModel);
            }
            CurveCalculations = curveCalculations;
            OnPropertyChanged("CurveCalculations");

            // The ignored list is cleared and then rebuilt by RestoreViewState, which adds back
            // any captured line with no match. This keeps such lines from piling up across
            // rebuilds.
            _IgnoredLinesInViewState.Clear();
            RestoreViewState(state);

            _Fitting.FittingDataManager.BinauralFittingDataChanged += FittingDataManager_BinauralFittingDataChanged;
            }
            catch
            {
                _Fitting.FittingDataManager.BinauralFittingDataChanged += FittingDataManager_BinauralFittingDataChanged;
                throw;
            }
        }

        /// <summary>
        /// Flattens the current tree, starting from an empty prefix.
        /// </summary>
        private Dictionary<string, CurveCalculationViewModel> GetNamedViewModels()
        {
            return GetNamedViewModels(CurveCalculations, "");
        }

        /// <summary>
        /// Each key is the parent key plus "/" plus the item's Identifier, recursively. Identifiers
        /// A containing B give "/A" and "/A/B". When two items produce the same path, the later one
        /// overwrites the earlier, so only one of them is saved, restored or exported.
        /// </summary>
        private Dictionary<string, CurveCalculationViewModel> GetNamedViewModels(IEnumerable<CurveCalculationViewModel> viewModels, string prefix)
        {
            var namedViewModels = new Dictionary<string, CurveCalculationViewModel>();
            foreach (CurveCalculationViewModel vm in viewModels)
            {
                string name = prefix + "/" + vm.Identifier;
                namedViewModels[name] = vm;
                foreach (KeyValuePair<string, CurveCalculationViewModel> pair in GetNamedViewModels(vm.SubCalculations, name))
                {
                    namedViewModels[pair.Key] = pair.Value;
                }
            }
            return namedViewModels;
        }

        private Tree<Curve> CreateDynamicModelCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            // Gain curves are used when the fitting's ViewMode is Gain, and output curves
            // otherwise.
            MainstayModelCurves dynamicModelCurves = (fi.ModelAndTargetParameters.ViewMode == ViewMode.Gain)
                                                       ? (MainstayModelCurves)fi.GetModelCurves<ModelGainCurves>()
                                                       : fi.GetModelCurves<ModelOutputCurves>();
            Tree<Curve> curveTree = new Tree<Curve>();
            
            // The root Value is set only when model curves were calculated. RefreshCurves treats a
            // null Value on both sides as "no model set loaded".
            if (dynamicModelCurves != null && dynamicModelCurves.CurveCalculations != null)
            {
                curveTree.Value = new Curve { LegendText = "Dynamic Model Curves" };
                foreach (CurveCalculation calculation in dynamicModelCurves.CurveCalculations.Values)
                {
                    curveTree.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                }
            }
            
            // The modeled frequency translation spectra are added whenever the current memory has
            // frequency translation, even without model curves.
            if (fi.CurrentMemory != null && fi.CurrentMemory.FrequencyTranslation != null)
            {
                CurveCalculation calculation = fi.CurrentMemory.FrequencyTranslation.ModeledSSpectra;
                curveTree.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
            }

            // Add tinnitus calculations
            ITinnitusDiagnostics tinnitusDiagnostics = fi.Instrument?.GetDiagnostics<ITinnitusDiagnostics>();
            // When the instrument offers tinnitus diagnostics, CurrentMemory must be non-null
            // because its MemoryIndex is read directly. The stimulus response and a flat
            // noise-level curve are added for that memory.
            if (tinnitusDiagnostics != null)
            {
                CurveCalculation tinnitusStimulus = tinnitusDiagnostics.GetStimulusResponse(fi.CurrentMemory.MemoryIndex);
                curveTree.SubValues.Add(ConvertToGraphCurves(tinnitusStimulus, parentGraph));

                // The flat curve uses the stimulus result's frequencies with every value set to
                // the memory's OverallNoiseLevel, which draws a horizontal line over the same
                // frequency range.
                AudiologyCurve curve = new AudiologyCurve(tinnitusStimulus.GetResult().Keys);
                ITinnitusMemoryController tinnitusMemory = fi.Instrument.GetFeature<ITinnitusFeature>().GetMemoryController(fi.CurrentMemory.MemoryIndex);
                curve.SetAllTo(tinnitusMemory.OverallNoiseLevel);
                CurveCalculation overallNoise = new CurveCalculation(curve, "Tinnitus Overall Noise", string.Empty);
                curveTree.SubValues.Add(ConvertToGraphCurves(overallNoise, parentGraph));
            }

            return curveTree;
        }

        /// <summary>
        /// With no instrument, it returns a titled root with no children, so the static group still
        /// appears. Otherwise it adds MLE, the engineering curves copied from the dynamic tree, and
        /// every static audiology curve whose result is non-null.
        /// </summary>
        private Tree<Curve> CreateStaticModelCurves(FittingInstrument fi, Tree<Curve> dynamicCurves, GraphControl parentGraph)
        {
            Tree<Curve> modelCurves = new Tree<Curve>();
            modelCurves.Value = new Curve { LegendText = "Static Model Curves" };
            if (fi.Instrument != null)
            {
                CurveCalculation mle = new CurveCalculation(fi.Instrument.Model.GetMLE, "MLE", string.Empty)
                {
                    DetailedDescription = "MLE = Microphone Location Effect.  It is the affect on the hearing aid input caused by wearing the aid in/over the ear, rather than in a free field."
                };
                modelCurves.SubValues.Add(ConvertToGraphCurves(mle, parentGraph));

                // The engineering curves are cloned rather than reused, because each Curve object
                // is added to a graph's Curves collection. The clones get the default style and
                // their own symbol lists.
                IEnumerable<Curve> engineeringCurves = GetStaticEngineeringCurves(dynamicCurves);
                foreach (Curve curve in engineeringCurves)
                {
                    modelCurves.SubValues.Add(new Tree<Curve> { Value = CloneCurve(curve, parentGraph) });
                }

                IEnumerable<CurveCalculation> audiologyCurves = GetStaticAudiologyCurves(fi.Instrument);
                foreach (CurveCalculation calculation in audiologyCurves)
                {
                    if (calculation.GetResult() != null)
                    {
                        modelCurves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                    }
                }
            }

            return modelCurves;
        }

        /// <summary>
        /// Looks one level below each dynamic child for a node titled "Calculate Engineering Model"
        /// and collects the curves of that node's children.
        /// </summary>
        private IEnumerable<Curve> GetStaticEngineeringCurves(Tree<Curve> dynamicCurves)
        {
            // Find the nested calculation for the calculation of engineering curves for both total and 30-15 gain.
            var calculateEngineeringTrees = dynamicCurves.SubValues
                .Select(levelResponseTree => levelResponseTree.SubValues.FirstOrDefault(subCalculationTree => subCalculationTree.Value.LegendText == "Calculate Engineering Model"))
                .Where(tree => tree != null);

            // These curves come from every such node, so the same legend usually appears more than
            // once.
            var allEngineeringCurves = new List<Curve>();

            foreach(var calculateEngineeringTree in calculateEngineeringTrees)
            {
                foreach(var calculationTree in calculateEngineeringTree.SubValues)
                {
                    allEngineeringCurves.Add(calculationTree.Value);
                }
            }
            // Since these engineering cacluations occur multiple times, creating duplicate entries in our view model, remove the duplicates. 
            // Remove cases where there are duplicate entries, and where one of the two sets doesn't actually have any data to graph.
            var engineeringCurves = new List<Curve>();
            // A curve is kept only when a different curve object has the same legend and identical
            // points, and it has at least one point. The first curve seen for each legend wins.
            // Two matching "X" curves with 30 points give one "X". A legend that occurs once is
            // not kept, and neither are matching curves that both have zero points.
            foreach (var c1 in allEngineeringCurves)
            {
                foreach (var c2 in allEngineeringCurves)
                {
                    if (c1 != c2 && AreCurvesEqual(c1, c2) && 0 < c1.Symbols.Count)
                    {
                        if (!engineeringCurves.Any(curve => curve.LegendText == c1.LegendText))
                            engineeringCurves.Add(c1);
                    }
                }
            }
            return engineeringCurves;
        }

        /// <summary>
        /// A lazy iterator, so the model is read only when the caller enumerates it. It always uses
        /// memory 0, whatever the current memory is. Results may be null, and the caller filters
        /// those out.
        /// </summary>
        IEnumerable<CurveCalculation> GetStaticAudiologyCurves(IAudiologyInstrument audiologyInstrument)
        {
            Model model = audiologyInstrument.Model;
            IMemory memory = audiologyInstrument.GetMemory(0);

            yield return new CurveCalculation(model.GetCurrentlyUsedReugCurve, "REUG", string.Empty)
                { DetailedDescription = "REUG = Real Ear Unaided Gain.  It is the amount of gain added to sound by the outer shape of the ear." };

            yield return new CurveCalculation(model.GetCurrentlyUsedRecdCurve, "RECD", string.Empty)
                { DetailedDescription = "RECD = Real Ear to Coupler Difference.  It is the difference in hearing aid response when it is inside a human ear instead of a 2cc Coupler" };
            yield return new CurveCalculation(model.GetAverageReugCurve(), "Average REUG", string.Empty);

            // Custom REUG curves are listed only when they have at least one point. The label
            // includes the model's current REUG type.
            if (model.CustomREUG.CustomDisplayCurve != null && model.CustomREUG.CustomDisplayCurve.Count > 0)
            {
                yield return new CurveCalculation(model.CustomREUG.CustomDisplayCurve, string.Format(CultureInfo.InvariantCulture, "Custom REUG ({0})", model.CurrentREUGType), string.Empty);
            }

            if (model.CustomREUGCurveForAutoREM.CustomDisplayCurve != null && model.CustomREUGCurveForAutoREM.CustomDisplayCurve.Count > 0)
            {
                yield return new CurveCalculation(model.CustomREUGCurveForAutoREM.CustomDisplayCurve, string.Format(CultureInfo.InvariantCulture, "Custom REUG For AutoREM ({0})", model.CurrentREUGType), string.Empty);
            }

            yield return new CurveCalculation(model.GetAverageRecdCurve(), "Average RECD", string.Empty);
            yield return new CurveCalculation(model.MeasuredRECDInterpolatedCurve, "Measured RECD", string.Empty);
            yield return new CurveCalculation(model.AdvancedRealEarModelError, "ARE Model Error", string.Empty);
            yield return new CurveCalculation(model.AutoRealEarModelError, "Auto Real Ear Model Error", string.Empty);

            if (model.CustomRECD.CustomDisplayCurve != null && model.CustomRECD.CustomDisplayCurve.Count > 0)
            {
                yield return new CurveCalculation(model.CustomRECD.CustomDisplayCurve, string.Format(CultureInfo.InvariantCulture, "Custom RECD ({0})", model.CurrentRECDType), string.Empty);
            }

            if (memory.FrequencyTranslation != null)
            {
                yield return new CurveCalculation(memory.FrequencyTranslation.GetSSpectra(), "Frequency Translation S-Input", string.Empty);
            }
        }


        /// <summary>
        /// With no target, the root Value stays null and CreateViewModel produces an empty,
        /// untitled group. Calculations with a null result are skipped.
        /// </summary>
        private Tree<Curve> CreateTargetCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            Target target = fi.Target;
            Tree<Curve> targetCurves = new Tree<Curve>();

            if (target != null)
            {
                targetCurves.Value = new Curve { LegendText = "Target Curves" };
                foreach (CurveCalculation calculation in GetTargetCalulations(target))
                {
                    if (calculation.GetResult() != null)
                    {
                        targetCurves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                    }
                }
            }

            return targetCurves;
        }

        private IEnumerable<CurveCalculation> GetTargetCalulations(Target target)
        {
            yield return new CurveCalculation(target.SoftTargetCurve, "Soft Target", GetInputLevelString(target.SoftLevel));
            yield return new CurveCalculation(target.AverageTargetCurve, "Moderate Target", GetInputLevelString(target.AverageLevel));
            yield return new CurveCalculation(target.LoudTargetCurve, "Loud Target", GetInputLevelString(target.LoudLevel));
            // The maximum target is resampled onto the loud target's frequencies with
            // SpectralConvert, so it shares keys with the other target curves.
            yield return new CurveCalculation(AudiologyCurve.SpectralConvert(target.MaxTargetCurve, target.LoudTargetCurve.Keys.ToArray(), ExtensionMethod.Default), "Max Target", string.Empty);
            yield return new CurveCalculation(target.CurrentRECDCurve, "RECD", string.Empty);
            yield return new CurveCalculation(target.CurrentREUGCurve, "REUG", string.Empty);
            yield return new CurveCalculation(target.CurrentMLECurve, "MLE", string.Empty);
            yield return new CurveCalculation(target.MeasuredRECDCurve, "Measured RECD", string.Empty);
            yield return new CurveCalculation(target.CustomRECDCurve, string.Format(CultureInfo.InvariantCulture, "Custom RECD ({0})", target.AcousticTransformProcedureForRECD), string.Empty);
            yield return new CurveCalculation(target.CustomReugCurve, string.Format(CultureInfo.InvariantCulture, "Custom REUG ({0})", target.AcousticTransformProcedureForREUG), string.Empty);

            var ocls = target.GetOCLs();
            if (ocls != null)
            {
                // The frequency keys are 500 through 7500 in steps of 500 (15 values) plus 200,
                // sorted, which gives 16 keys, 200, 500, 1000, up to 7500. They are paired with
                // the values returned by GetOCLs.
                AudiologyCurve curve = new AudiologyCurve(Enumerable.Range(1, 15).Select(x => x * 500).Union(new[] { 200 }).OrderBy(value => value).ToArray(), ocls);

                yield return new CurveCalculation(curve, "OCL", string.Empty);
            }
        }
        /// <summary>
        /// For example, a level of 65 gives "65 dB SPL", formatted with the invariant culture so
        /// the label is the same in every locale.
        /// </summary>
        private string GetInputLevelString(int level)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} dB SPL", level);
        }

        /// <summary>
        /// Uses the target that the fitting computes for the current memory under the
        /// FittingFormula.MusicZenrovio value. The curves come from GetElrotoCalulations, so the
        /// group lists the same soft, moderate, loud and maximum curves as the Elroto group.
        /// </summary>
        private Tree<Curve> CreateMusicTargetCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            Target target = fi.GetTargetForFittingFormula(fi.CurrentMemoryIndex, FittingFormula.MusicZenrovio);
            Tree<Curve> targetCurves = new Tree<Curve>();

            if (target != null)
            {
                targetCurves.Value = new Curve { LegendText = "Music Target Curves" };
                foreach (CurveCalculation calculation in GetElrotoCalulations(target))
                {
                    if (calculation.GetResult() != null)
                    {
                        targetCurves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                    }
                }
            }

            return targetCurves;
        }
        /// <summary>
        /// Same shape as the music group, but for the Elroto formula's target in the current
        /// memory. A null target leaves an untitled, empty root.
        /// </summary>
        private Tree<Curve> CreateElrotoCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            Target target = fi.GetTargetForFittingFormula(fi.CurrentMemoryIndex, FittingFormula.Elroto);
            Tree<Curve> targetCurves = new Tree<Curve>();

            if (target != null)
            {
                targetCurves.Value = new Curve { LegendText = "Elroto Target Curves" };
                foreach (CurveCalculation calculation in GetElrotoCalulations(target))
                {
                    if (calculation.GetResult() != null)
                    {
                        targetCurves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                    }
                }
            }

            return targetCurves;
        }
        /// <summary>
        /// The root Value is set inside the loop, so it stays null when GetAudiogramCalculations
        /// yields nothing, for example when there is no target. That gives an empty, untitled
        /// group.
        /// </summary>
        private Tree<Curve> CreateAudiogramCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            Tree<Curve> curves = new Tree<Curve>();

            foreach (CurveCalculation calculation in GetAudiogramCalculations(fi))
            {
                curves.Value = new Curve { LegendText = "Audiogram Curves" };
                if (calculation.GetResult() != null)
                {
                    curves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                }
            }

            return curves;
        }

        /// <summary>
        /// When a target exists, it yields the raw SPL threshold curve if present, then the
        /// audiogram reduced to its non-negative entries.
        /// </summary>
        private IEnumerable<CurveCalculation> GetAudiogramCalculations(FittingInstrument fi)
        {
            var target = fi.Target;
            if (target == null)
            {
                yield break;
            }
            var thresholdCurve = target.SPLThresholdRawCurve;
            if (thresholdCurve != null)
            {
                yield return new CurveCalculation(thresholdCurve, "Audiometric thresholds", string.Empty);
            }
            var audiogram = target.Audiogram;
            if (audiogram != null)
            {
                // Negative hearing levels are dropped. For example, {250: -5, 500: 10} becomes
                // {500: 10}.
                var positiveAudiogram = new AudiologyCurve();
                foreach (int frequency in audiogram.Keys)
                {
                    if (audiogram[frequency] >= 0)
                    {
                        positiveAudiogram.Add(frequency, audiogram[frequency]);
                    }
                }
                yield return new CurveCalculation(positiveAudiogram, "Audiometric thresholds (dB HL)", string.Empty);
            }
        }
        private IEnumerable<CurveCalculation> GetElrotoCalulations(Target target)
        {
            yield return new CurveCalculation(target.SoftTargetCurve, "Soft Target", GetInputLevelString(target.SoftLevel));
            yield return new CurveCalculation(target.AverageTargetCurve, "Moderate Target", GetInputLevelString(target.AverageLevel));
            yield return new CurveCalculation(target.LoudTargetCurve, "Loud Target", GetInputLevelString(target.LoudLevel));
            yield return new CurveCalculation(AudiologyCurve.SpectralConvert(target.MaxTargetCurve, target.LoudTargetCurve.Keys.ToArray(), ExtensionMethod.Default), "Max Target", string.Empty);
        }

        /// <summary>
        /// The root always has a Value, so RefreshCurves decides whether to show this group from
        /// SubValues.Count instead. The provider is set to the fitting's current memory.
        /// </summary>
        private Tree<Curve> CreateFBCCurves(FittingInstrument fi, GraphControl parentGraph)
        {
            Tree<Curve> targetCurves = new Tree<Curve>();
            MaxStableGainDataProvider maxStableGainDataProvider = new MaxStableGainDataProvider(fi) { CurrentMemoryIndex = fi.CurrentMemoryIndex };
            targetCurves.Value = new Curve { LegendText = "Feedback Cancellation Curves" };
            foreach (CurveCalculation calculation in maxStableGainDataProvider.GetNamedMSGCurveCalculations())
            {
                if (calculation.GetResult() != null)
                {
                    targetCurves.SubValues.Add(ConvertToGraphCurves(calculation, parentGraph));
                }
            }

            return targetCurves;
        }

        /// <summary>
        /// The getter reports the right graph's minimum in the current culture, or an empty string
        /// before binding. The setter parses invariant-culture integers and applies them to both
        /// graphs.
        /// </summary>
        public string YAxisMin
        {
            get
            {
                return _RightGraph != null ? _RightGraph.YAxis.Min.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
            set
            {
                if (int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out int newValue))
                {
                    if (_RightGraph != null)
                    {
                        _RightGraph.YAxis.Min = newValue;
                    }
                    if (_LeftGraph != null)
                    {
                        _LeftGraph.YAxis.Min = newValue;
                    }
                }

                // Raised even when parsing fails, so a binding reads the getter again and shows
                // the axis's actual value instead of the rejected text.
                OnPropertyChanged("YAxisMin");
            }
        }
        /// <summary>
        /// Mirrors YAxisMin for the upper bound. The right graph is the source for the getter, and
        /// both graphs are set.
        /// </summary>
        public string YAxisMax
        {
            get
            {
                return _RightGraph != null ? _RightGraph.YAxis.Max.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
            set
            {
                if (int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out int newValue))
                {
                    if (_RightGraph != null)
                    {
                        _RightGraph.YAxis.Max = newValue;
                    }
                    if (_LeftGraph != null)
                    {
                        _LeftGraph.YAxis.Max = newValue;
                    }
                }

                OnPropertyChanged("YAxisMax");
            }
        }

        private void combinedViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _ = (CurveCalculationViewModel)sender;
        }

        /// <summary>
        /// Pairs left and right trees by legend text at each level, recursively, and gives the new
        /// item the next picker color for both sides. A missing side becomes an empty tree whose
        /// Value is null.
        /// </summary>
        private CurveCalculationViewModel CreateViewModel(Tree<Curve> leftCurves, Tree<Curve> rightCurves)
        {
            var viewModel = new CurveCalculationViewModel(leftCurves.Value, rightCurves.Value, colorPicker.NextColorDescription.Color);

            if (leftCurves.Value == null && rightCurves.Value == null)
            {
                viewModel.Description = "";
            }
            else
            {
                // The description is taken from the curve's Tag only when that Tag is a string.
                // The left curve is preferred.
                viewModel.Description = (leftCurves.Value ?? rightCurves.Value).Tag as string;
            }

            viewModel.PropertyChanged += combinedViewModel_PropertyChanged;
            // Each right child is matched at most once and removed when matched, so repeated
            // legends pair in order. For example, left [A, B, A] and right [A, C] give (A, A), (B,
            // none), (A, none), then (none, C) from the loop below.
            var rightMatchedItems = new List<Tree<Curve>>(rightCurves.SubValues);

            foreach (var leftCurve in leftCurves.SubValues)
            {
                var rightCurve = rightMatchedItems.FirstOrDefault(tree => tree.Value.LegendText == leftCurve.Value.LegendText);
                if (rightCurve != null)
                {
                    rightMatchedItems.Remove(rightCurve);
                }
                viewModel.SubCalculations.Add(CreateViewModel(leftCurve, rightCurve ?? new Tree<Curve>()));
            }

            foreach (Tree<Curve> rightCurve in rightMatchedItems)
            {
                viewModel.SubCalculations.Add(CreateViewModel(new Tree<Curve>(), rightCurve));
            }

            return viewModel;
        }

        /// <summary>
        /// Mirrors a calculation and its nested sub-calculations as a curve tree. Each curve starts
        /// hidden, keeps its calculation in Tag and is added to the given graph.
        /// </summary>
        private Tree<Curve> ConvertToGraphCurves(CurveCalculation calculation, GraphControl parentGraph)
        {
            Tree<Curve> curveTree = new Tree<Curve>();
            curveTree.Value = new Curve { LegendText = calculation.StaticDescription, Tag = calculation, Visible = false };
            UpdateGraphCurve(curveTree.Value, calculation.GetResult(), parentGraph);

            foreach (CurveCalculation subCalc in calculation.SubCalculations)
            {
                curveTree.SubValues.Add(ConvertToGraphCurves(subCalc, parentGraph));
            }
            return curveTree;
        }

        /// <summary>
        /// Replaces the style and points, then adds the curve to the graph. Only points with a
        /// positive frequency key are copied, so a key of 0 or below is dropped. Values are
        /// narrowed to float.
        /// </summary>
        private Curve UpdateGraphCurve(Curve graphCurve, SortedList<int, double> audCurve, GraphControl parentGraph)
        {
            graphCurve.CurveStyle = GetDefaultCurveStyle();
            graphCurve.Symbols.Clear();

            foreach (KeyValuePair<int, double> kvp in audCurve)
            {
                if (kvp.Key > 0)
                {
                    graphCurve.Symbols.Add(new Symbol { X = kvp.Key, Y = (float)kvp.Value });
                }
            }
            parentGraph.Curves.Add(graphCurve);
            return graphCurve;
        }

        #region Restore/Capture View State

        /// <summary>
        /// Writes one line per named item in the form
        /// "path,IsExpanded,IsLeftVisible,IsRightVisible". Booleans are written as True or False,
        /// and null visibility as an empty field. For example, "/A/B\,C,True,,False". Ignored lines
        /// are then appended unchanged, so lines kept from earlier restores are written out again.
        /// </summary>
        private string CaptureViewState()
        {
            Dictionary<string, CurveCalculationViewModel> namedViewModels = GetNamedViewModels();
            var text = new StringBuilder();
            foreach (KeyValuePair<string, CurveCalculationViewModel> pair in namedViewModels)
            {
                CurveCalculationViewModel vm = pair.Value;
                text.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", EscapeCommas(pair.Key) , vm.IsExpanded, vm.IsLeftVisible, vm.IsRightVisible);
                text.AppendLine();
            }

            foreach (var ignoredLine in _IgnoredLinesInViewState)
            {
                text.AppendLine(ignoredLine);
            }

            return text.ToString();
        }

        /// <summary>
        /// Splits on Environment.NewLine to match AppendLine in CaptureViewState. A line whose path
        /// matches is applied, and any other line goes to _IgnoredLinesInViewState. A malformed
        /// line throws from bool.Parse or the array index, and the caller sees the exception.
        /// </summary>
        private void RestoreViewState(string state)
        {
            if (string.IsNullOrEmpty(state))
            {
                return;
            }

            Dictionary<string, CurveCalculationViewModel> namedViewModels = GetNamedViewModels();
            foreach (string line in state.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = SplitByUnescapedCommas(line);
                CurveCalculationViewModel viewModel;
                if (namedViewModels.TryGetValue(parts[0], out viewModel))
                {
                    viewModel.IsExpanded = bool.Parse(parts[1]);
                    viewModel.IsLeftVisible = ParseNullableBool(parts[2]);
                    viewModel.IsRightVisible = ParseNullableBool(parts[3]);
                }
                else
                {
                    _IgnoredLinesInViewState.Add(line);
                }
            }
        }

        /// <summary>
        /// Escapes only commas, which is the one character SplitByUnescapedCommas treats specially.
        /// </summary>
        private String EscapeCommas(String str)
        {
            return str.Replace(",", "\\,");
        }

        /// <summary>
        /// Splits on every comma, then rejoins each piece that ends in a backslash with the next
        /// piece, dropping the backslash. For example, "/A\,B,True,,False" gives the pieces "/A\",
        /// "B", "True", "", "False" and returns ["/A,B", "True", "", "False"].
        /// </summary>
        private static String[] SplitByUnescapedCommas(String line)
        {
            String[] escapedCommaSplit = line.Split(',');
            var reformNames = new List<String>();
            String reformName = String.Empty;
            foreach (String word in escapedCommaSplit)
            {
                if (word.EndsWith(@"\"))
                {
                    reformName = reformName + word.Substring(0, word.Length - 1) + ",";
                }
                else
                {
                    reformNames.Add(reformName + word);
                    reformName = String.Empty;
                }
            }

            return reformNames.ToArray();
        }

        /// <summary>
        /// An empty field means null, matching how CaptureViewState writes a null nullable bool.
        /// Other text must parse as True or False, without regard to case.
        /// </summary>
        private bool? ParseNullableBool(string value)
        {
            return string.IsNullOrEmpty(value) ? (bool?)null : bool.Parse(value);
        }
        #endregion

        #region Standard Defaults/Comparison
        /// <summary>
        /// The one style used for every graph curve built here, from both UpdateGraphCurve and
        /// CloneCurve.
        /// </summary>
        private static CurveStyle GetDefaultCurveStyle()
        {
            return new CurveStyle { AntiAliased = true, CurveType = Zenrovio.Graphing.GraphControl.CurveType.Linear, Width = 2.0F };
        }

        /// <summary>
        /// Legend, point count, then each X and Y in order, compared by exact float equality.
        /// Curves with the same points in a different order count as different.
        /// </summary>
        private bool AreCurvesEqual(Curve c1, Curve c2)
        {
            if (c1.LegendText != c2.LegendText)
            { return false; }
            //a cheap comparison first.
            if (c1.Symbols.Count != c2.Symbols.Count)
            { return false; }
            for (int i = 0; i < c1.Symbols.Count; i++)
            {
                // just compare the x & y, not identifiers or the symbol type.
                if (c1.Symbols[i].X != c2.Symbols[i].X)
                {
                    return false;
                }
                if (c1.Symbols[i].Y != c2.Symbols[i].Y)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies only the legend and point coordinates, not Tag or Visible, and adds the copy to
        /// the given graph.
        /// </summary>
        private Curve CloneCurve(Curve curve, GraphControl parentGraph)
        {
            Curve newCurve = new Curve();

            newCurve.LegendText = curve.LegendText;

            foreach (Symbol symbol in curve.Symbols)
            {
                newCurve.Symbols.Add(new Symbol { X = symbol.X, Y = symbol.Y });
            }

            newCurve.CurveStyle = GetDefaultCurveStyle();
            parentGraph.Curves.Add(newCurve);
            return newCurve;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Delegates to each top-level group's own DeselectAllCommand, which passes the same
        /// parameter through.
        /// </summary>
        private class DeselectAllCurvesCommand : ICommand
        {
            private readonly ModelingDataViewModel _ViewModel;

            public DeselectAllCurvesCommand(ModelingDataViewModel viewModel)
            {
                _ViewModel = viewModel;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                foreach (CurveCalculationViewModel vm in _ViewModel.CurveCalculations)
                {
                    vm.DeselectAllCommand.Execute(parameter);
                }
            }
        }

        /// <summary>
        /// Execute passes Filename to Process.Start, so the operating system decides how to open
        /// it.
        /// </summary>
        private class LinkToDocumentCommand : ICommand
        {
            public string Filename { get; set; }

            public bool CanExecute(object parameter)
            {
                return true;
            }
            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                System.Diagnostics.Process.Start(Filename);
            }
        }

        /// <summary>
        /// Writes visible curves to CSV at the frequency set given when the command was created.
        /// Visibility is read from the flattened tree when the command runs, not when it is
        /// created.
        /// </summary>
        public class ExportVisibleCurvesCommand : ICommand
        {
            private ModelingDataViewModel _ViewModel;
            private int[] _FrequenciesToExport;

            public ExportVisibleCurvesCommand(ModelingDataViewModel viewModel, int[] frequenciesToExport)
            {
                _ViewModel = viewModel;
                _FrequenciesToExport = frequenciesToExport;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                IEnumerable<CurveCalculationViewModel> visibleCurveCalculations = _ViewModel.GetNamedViewModels().Values;
                FittingInstrument visibleLeft = null;
                FittingInstrument visibleRight = null;
                
                // A side is included only when at least one item is visible on it. A side with
                // nothing visible is passed to the exporter as null.
                if (visibleCurveCalculations.Any(vm => vm.IsLeftVisible == true))
                {
                    visibleLeft = _ViewModel._Fitting.LeftFittingInstrument;
                }

                if (visibleCurveCalculations.Any(vm => vm.IsRightVisible == true))
                {
                    visibleRight = _ViewModel._Fitting.RightFittingInstrument;
                }

                // The side suffixes are added only when both sides have something visible. For
                // example, "Soft Target" becomes "Soft Target (Left)" and "Soft Target (Right)".
                bool binaural = visibleLeft != null && visibleRight != null;

                List<NamedCurve> namedCurves = GetNamedCurves(visibleCurveCalculations, binaural);
                ExportToCSV.ExportCSV(visibleLeft, visibleRight, namedCurves, _FrequenciesToExport);
            }

            /// <summary>
            /// Items with no points on a visible side are skipped. The points come from integer
            /// frequency keys in UpdateGraphCurve, so casting X back to int restores those keys.
            /// </summary>
            private static List<NamedCurve> GetNamedCurves(IEnumerable<CurveCalculationViewModel> viewModels, bool binaural)
            {
                List<NamedCurve> namedCurves = new List<NamedCurve>();
                foreach (CurveCalculationViewModel cm in viewModels)
                {
                    if (cm.IsLeftVisible == true)
                    {
                        Curve curve = cm.LeftCurve;
                        if (curve.Symbols.Count > 0)
                        {
                            string name = cm.Name;
                            if (binaural) name = name + " (Left)";
                            namedCurves.Add(new NamedCurve(name, curve.Symbols.Cast<Symbol>().ToDictionary(s => (int)s.X, s => (double)s.Y)));
                        }
                    }
                    if (cm.IsRightVisible == true)
                    {
                        Curve curve = cm.RightCurve;
                        if (curve.Symbols.Count > 0)
                        {
                            string name = cm.Name;
                            if (binaural) name = name + " (Right)";
                            namedCurves.Add(new NamedCurve(name, curve.Symbols.Cast<Symbol>().ToDictionary(s => (int)s.X, s => (double)s.Y)));
                        }
                    }
                }
                return namedCurves;
            }
        }
        #endregion
    }
}
