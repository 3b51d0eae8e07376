/*
 * A WPF view model behind an audiogram editor. It holds six pure-tone curves (air, bone and UCL
 * for each ear), a set of nullable speech-audiometry values and shared notes. SetAudiogramData
 * decodes a stored byte array into those curves and values and then clears the CanSaveNewAudiogram
 * flag. Plotting edits, the copy and clear commands and the speech setters all set that flag again
 * and raise change notifications for the bound properties. GetAudiogramData packs the current
 * state back into bytes, always through the format-200 converter. Printing closes the editor
 * through OK or Cancel with a print flag set, and reading an audiometer reports progress and
 * results through a single overlay slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;

using Zenrovio.AudiogramModule.Data;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.FittingViews.WPF.Reports.Header;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Drawing.Image;
using UserControl = System.Windows.Controls.UserControl;
using Zenrovio.DataTracking;
using InspireStringEnums;

using DO = System.Windows;
using MC = System.Windows.Media;
namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class AudiogramEditorViewModel : AudiogramViewModelBase
    {
        #region Class Members

        /// <summary>
        /// Grid of frequencies that a plotted x value is snapped to. The octave steps come first
        /// and the inter-octave steps follow, and only that order matters: when a value is exactly
        /// midway between two entries, the earlier entry wins. For example, 625 is 125 away from
        /// both 500 and 750, and it snaps to 500.
        /// </summary>
        private static readonly List<int> FrequencyList = new List<int> { 125, 250, 500, 1000, 2000, 4000, 8000, 750, 1500, 3000, 6000 };
        /// <summary>
        /// Curve types the user can pick between. The list is static, so every instance of the
        /// editor shares it, and CurveTypeSelection hands out this same list.
        /// </summary>
        private static readonly List<PureToneAudiogramType> _curveTypeSelection = new List<PureToneAudiogramType>() { PureToneAudiogramType.Air, PureToneAudiogramType.Bone, PureToneAudiogramType.UCL };
        /// <summary>
        /// Applied to every point that UpdateCurvePoint sets or creates. Selecting the UCL curve
        /// type forces it back to false.
        /// </summary>
        private bool _isMaskedMode;
        private bool _isNoResponseMode;
        private PureToneAudiogramType _currentCurveType;
        /// <summary>
        /// Speech fields hold one value per ear or per binaural test, and null means no value was
        /// entered. GetAudiogramData writes out only the non-null ones, so leaving a field null
        /// drops that measurement from the saved data.
        /// </summary>
        private int? _speechMclLeft;
        private int? _speechMclRight;
        private int? _speechMclBinauralRight;
        private int? _speechMclBinauralLeft;
        private int? _speechUclLeft;
        private int? _speechUclRight;
        private int? _speechUclBinauralRight;
        private int? _speechUclBinauralLeft;
        private int? _speechSrtLeft;
        private int? _speechSrtRight;
        private int? _speechSrtBinaural;
        private int? _speechWrPercentLeft;
        private int? _speechWrPercentRight;
        private int? _speechWrPercentBinaural;
        private int? _speechWrPresentationLevelLeft;
        private int? _speechWrPresentationLevelRight;
        private int? _speechWrPresentationLevelBinauralRight;
        private int? _speechWrPresentationLevelBinauralLeft;
        /// <summary>
        /// Worked out once, in the constructor, by CheckPrinterAvailability. CanExecutePrintCommand
        /// reads it, so a printer installed after the editor opens is not seen.
        /// </summary>
        private bool _isPrintingAvailable;
        private bool _isAudiometerAvailable;
        private string _clientName;
        private string _clientBirthdate;
        private string _audiogramDate;
        private Image _reportHeaderImage = null;

        #endregion

        #region Constructor

        /// <summary>
        /// The client and date arguments are only held for display. They are optional and may be
        /// null.
        /// </summary>
        public AudiogramEditorViewModel(string clientName = null, string clientBirthdate = null, string audiogramDate = null)
        {
            this.ReportViewModel = new ReportHeaderViewModel(new AudiogramReportHeaderDataProvider(), new ReportHeaderWpfImageProvider())
            {
                Title = UITranslator.GetString(InspireStringKeys.AudiogramEditorReportTitle)
            };

            // The curves must exist before anything below reads them, because
            // HasLeftAudiogramData, LeftAndRightAudiogramDiffer and the pure-tone averages all
            // dereference the six curve properties.
            InitDefaultCurveLists();
            CheckPrinterAvailability();
            // Air is the starting curve type. Because it is not UCL, the setter leaves masked mode
            // as it was, which is still false here.
            CurrentCurveType = PureToneAudiogramType.Air;
            ClearAudiogramCommand = new AudiogramDelegateCommand(ExecuteClearCommand, CanExecuteClearCommand);
            CopyAudiogramCommand = new AudiogramDelegateCommand(ExecuteCopyAudiogramCommand, CanExecuteCopyAudiogramCommand);
            PrintCommand = new AudiogramDelegateCommand(ExecutePrintCommand, CanExecutePrintCommand);
            ReadAudiometerCommand = new AudiogramDelegateCommand(ExecuteReadAudiometerCommand, CanExecuteReadAudiometerCommand);

            // These values go straight into the backing fields. No bindings exist yet, so no
            // change notification is raised.
            _clientName = clientName;
            _clientBirthdate = clientBirthdate;
            _audiogramDate = audiogramDate;
            
            this.AccordionViewModel = new AccordionViewModel();
            // Three accordion sections are added: numeric, speech and notes. Each section receives
            // this view model so it can bind to the editor's state.
            this.AccordionViewModel.AddItem(new Accordion.AudiogramEditorAccordionSectionViewModel(this, UITranslator.GetString(InspireStringKeys.AudiogramEditorNumericView), Accordion.AudiogramEditorViewType.Numeric, true, "NumericView"));
            this.AccordionViewModel.AddItem(new Accordion.AudiogramEditorAccordionSectionViewModel(this, UITranslator.GetString(InspireStringKeys.AudiogramEditorSpeechView), Accordion.AudiogramEditorViewType.Speech, true, "SpeechTesting"));
            this.AccordionViewModel.AddItem(new Accordion.AudiogramEditorAccordionSectionViewModel(this, UITranslator.GetString(InspireStringKeys.AudiogramEditorNotes), Accordion.AudiogramEditorViewType.Notes, true, "Notes"));

            // Opens the numeric section on start. This needs at least one item to have been added
            // above, otherwise First would throw.
            this.AccordionViewModel.Items.First().Select();
        }

        #endregion

        #region Support Methods

        /// <summary>
        /// Creates six empty curves, one for each side and curve type. FormatType is set to 200 so
        /// a new audiogram uses the same format that GetAudiogramData writes.
        /// </summary>
        private void InitDefaultCurveLists()
        {
            // This is only a default, and SetAudiogramData overwrites it with the format of the
            // data passed in.
            this.FormatType = 200;
            this.LeftAcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Air };
            this.LeftBcCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.Bone };
            this.LeftUclCurve = new AudiogramCurve { Side = Side.Left, CurveType = PureToneAudiogramType.UCL };
            this.RightAcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Air };
            this.RightBcCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.Bone };
            this.RightUclCurve = new AudiogramCurve { Side = Side.Right, CurveType = PureToneAudiogramType.UCL };
        }

        /// <summary>
        /// Printing counts as available only when at least one printer is installed. Any exception
        /// while listing printers is treated the same as having none.
        /// </summary>
        private void CheckPrinterAvailability()
        {
            try
            {                
                // Listing installed printers goes through the operating system's printing
                // services. That call can throw, which is why it sits inside the try block.
                var printers = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
                this.IsPrintingAvailable = printers.Count > 0;
            }
            catch (Exception)
            {
                 this.IsPrintingAvailable = false;               
            }
        }

        /// <summary>
        /// Any format other than 200 is decoded with the format-100 converter. If the bytes are
        /// null, or the converter returns null, the curves, the speech values and the change flag
        /// all stay exactly as they were.
        /// </summary>
        public void SetAudiogramData(byte[] audiogramData, int format)
        {
            this.FormatType = format;
            SessionData data = null;

            if (audiogramData != null)
            {
                // Only the value 200 picks the newer converter, and every other number, 0
                // included, falls through to DataConverter100.
                if (FormatType == 200)
                {
                    DataConverter200 dataConverter = new DataConverter200();
                    data = dataConverter.SetAudiogramData(audiogramData);
                }
                else
                {
                    DataConverter100 dataConverter = new DataConverter100();
                    data = dataConverter.SetAudiogramData(audiogramData);
                }
            }

            // For each side and curve type, the decoded points are copied into a fresh observable
            // collection that replaces the curve's collection. The curve objects themselves stay
            // the same.
            if (data != null)
            {
                // CopyAudiogramPoints turns a null point list into an empty collection, so a curve
                // that is missing from the data becomes an empty curve.
                var acLeft = data.GetPointsForToneCurve(PureToneAudiogramType.Air, Side.Left);
                this.LeftAcCurve.ObservableCurvePoints = CopyAudiogramPoints(acLeft);
                var acRight = data.GetPointsForToneCurve(PureToneAudiogramType.Air, Side.Right);
                this.RightAcCurve.ObservableCurvePoints = CopyAudiogramPoints(acRight);

                var bcLeft = data.GetPointsForToneCurve(PureToneAudiogramType.Bone, Side.Left);
                this.LeftBcCurve.ObservableCurvePoints = CopyAudiogramPoints(bcLeft);
                var bcRight = data.GetPointsForToneCurve(PureToneAudiogramType.Bone, Side.Right);
                this.RightBcCurve.ObservableCurvePoints = CopyAudiogramPoints(bcRight);

                var uclLeft = data.GetPointsForToneCurve(PureToneAudiogramType.UCL, Side.Left);
                this.LeftUclCurve.ObservableCurvePoints = CopyAudiogramPoints(uclLeft);
                var uclRight = data.GetPointsForToneCurve(PureToneAudiogramType.UCL, Side.Right);
                this.RightUclCurve.ObservableCurvePoints = CopyAudiogramPoints(uclRight);

                //update properties
                RaisePropertyChanged("LeftAcCurve");
                RaisePropertyChanged("RightAcCurve");
                RaisePropertyChanged("LeftBcCurve");
                RaisePropertyChanged("RightBcCurve");
                RaisePropertyChanged("LeftUclCurve");
                RaisePropertyChanged("RightUclCurve");
                RaisePropertyChanged("HasRightAudiogramData");
                RaisePropertyChanged("HasLeftAudiogramData");
                RaisePropertyChanged("LeftAndRightAudiogramDiffer");


                //get speech values
                GetSpeechAudiogramValues(data);

                // The flag is cleared only after GetSpeechAudiogramValues has run, because every
                // speech setter that changes a value sets the flag to true. Clearing it earlier
                // would leave a freshly loaded audiogram marked as edited. The curve handlers
                // below are attached after the reset for the same reason.
                CanSaveNewAudiogram = false;

                //handle when a user changes the graph so we can save it when asked.
                this.LeftAcCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
                this.LeftBcCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
                this.LeftUclCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
                this.RightAcCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
                this.RightBcCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
                this.RightUclCurve.PropertyChanged += (a, b) => { this.CanSaveNewAudiogram = true; };
            }
        }

        /// <summary>
        /// Each of the four speech test types (MCL, UCL, SRT and WR) is read separately. For each
        /// one, the first entry for the left ear, the right ear and binaural wins, and later
        /// entries with the same output are ignored. A type with no entries, or with no entry for
        /// some output, leaves the matching properties at their current values.
        /// </summary>
        private void GetSpeechAudiogramValues(SessionData data)
        {
            bool foundLeftMcl = false, foundRightMcl = false, foundBinauralMcl = false;
            // A null list for a type means there is nothing to read for it, and that whole block
            // is skipped.
            var mclAudiograms = data.GetSpeechAudiometryAudiograms(SpeechAudiogramType.MCL);
            if (mclAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram item in mclAudiograms)
                {
                    SignalOutput output = item.MeasCond.SignalOutput1;
                    SpeechPoint point = item.GetPoint();
                    // The found flags make the first matching entry win. For example, two left-ear
                    // MCL entries at 40 and 50 set SpeechMclLeft to 40.
                    if (output == SignalOutput.ACL && foundLeftMcl == false)
                    {
                        foundLeftMcl = true;
                        SpeechMclLeft = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.ACR && foundRightMcl == false)
                    {
                        foundRightMcl = true;
                        SpeechMclRight = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.Binaural && foundBinauralMcl == false)
                    {
                        // For a binaural entry, Intensity1 goes to the Left property and
                        // Intensity2 goes to the Right property. GetSpeechAudiogram writes them
                        // back in the same pairing when saving.
                        foundBinauralMcl = true;
                        SpeechMclBinauralRight = (int)point.Intensity2;
                        SpeechMclBinauralLeft = (int)point.Intensity1;
                    }
                }
            }

            bool foundLeftUcl = false, foundRightUcl = false, foundBinauralUcl = false;
            var uclAudiograms = data.GetSpeechAudiometryAudiograms(SpeechAudiogramType.UCL);
            if (uclAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram item in uclAudiograms)
                {
                    SignalOutput output = item.MeasCond.SignalOutput1;
                    SpeechPoint point = item.GetPoint();
                    if (output == SignalOutput.ACL && foundLeftUcl == false)
                    {
                        foundLeftUcl = true;
                        SpeechUclLeft = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.ACR && foundRightUcl == false)
                    {
                        foundRightUcl = true;
                        SpeechUclRight = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.Binaural && foundBinauralUcl == false)
                    {
                        foundBinauralUcl = true;
                        SpeechUclBinauralRight = (int)point.Intensity2;
                        SpeechUclBinauralLeft = (int)point.Intensity1;
                    }
                }
            }

            // SRT has only one binaural value, taken from Intensity1.
            var srtAudiograms = data.GetSpeechAudiometryAudiograms(SpeechAudiogramType.SRT);
            bool foundLeftSrt = false, foundRightSrt = false, foundBinauralSrt = false;
            if (srtAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram item in srtAudiograms)
                {
                    SignalOutput output = item.MeasCond.SignalOutput1;
                    SpeechPoint point = item.GetPoint();

                    if (output == SignalOutput.ACL && foundLeftSrt == false)
                    {
                        foundLeftSrt = true;
                        SpeechSrtLeft = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.ACR && foundRightSrt == false)
                    {
                        foundRightSrt = true;
                        SpeechSrtRight = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.Binaural && foundBinauralSrt == false)
                    {
                        foundBinauralSrt = true;
                        SpeechSrtBinaural = (int)point.Intensity1;

                        if (SpeechSrtBinaural != null && SpeechSrtBinaural == null)
                            SpeechSrtBinaural = (int)point.Intensity2;
                    }
                }
            }

            bool foundLeftWr = false, foundRightWr = false, foundBinauralWr = false;
            var wrAudiograms = data.GetSpeechAudiometryAudiograms(SpeechAudiogramType.WR);
            if (wrAudiograms != null)
            {
                foreach (SpeechAudiometryAudiogram item in wrAudiograms)
                {
                    SignalOutput output = item.MeasCond.SignalOutput1;
                    SpeechPoint point = item.GetPoint();
                    // A word-recognition entry fills two properties: the score from ScorePct and
                    // the presentation level from Intensity1. For a binaural entry, the right
                    // level also comes from Intensity2.
                    if (output == SignalOutput.ACL && foundLeftWr == false)
                    {
                        foundLeftWr = true;
                        SpeechWrPercentLeft = (int)point.ScorePct;
                        SpeechWrPresentationLevelLeft = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.ACR && foundRightWr == false)
                    {
                        foundRightWr = true;
                        SpeechWrPercentRight = (int)point.ScorePct;
                        SpeechWrPresentationLevelRight = (int)point.Intensity1;
                    }
                    else if (output == SignalOutput.Binaural && foundBinauralWr == false)
                    {
                        foundBinauralWr = true;
                        SpeechWrPercentBinaural = (int)point.ScorePct;
                        SpeechWrPresentationLevelBinauralRight = (int)point.Intensity2;
                        SpeechWrPresentationLevelBinauralLeft = (int)point.Intensity1;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new SessionData from the current state of the editor. It adds only the curves
        /// and speech values that exist, then serializes the result with the format-200 converter.
        /// </summary>
        public byte[] GetAudiogramData()
        {
            var data = new SessionData();
            var acLeft = this.LeftAcCurve.GetPureToneAudiogram();
            var acRight = this.RightAcCurve.GetPureToneAudiogram();
            var bcLeft = this.LeftBcCurve.GetPureToneAudiogram();
            var bcRight = this.RightBcCurve.GetPureToneAudiogram();
            var uclLeft = this.LeftUclCurve.GetPureToneAudiogram();
            var uclRight = this.RightUclCurve.GetPureToneAudiogram();

            // A curve returns null from GetPureToneAudiogram when it has nothing to add, and a
            // null curve is simply skipped.
            if (acLeft != null)
                data.AddPureToneAudiogram(acLeft);
            if (acRight != null)
                data.AddPureToneAudiogram(acRight);

            if (bcLeft != null)
                data.AddPureToneAudiogram(bcLeft);

            if (bcRight != null)
                data.AddPureToneAudiogram(bcRight);

            if (uclLeft != null)
                data.AddPureToneAudiogram(uclLeft);

            if (uclRight != null)
                data.AddPureToneAudiogram(uclRight);

            //Speech
            {
                //MCL
                if (SpeechMclLeft != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.MCL, Side.Left, (int)SpeechMclLeft));

                if (SpeechMclRight != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.MCL, Side.Right, (int)SpeechMclRight));

                // A binaural MCL value is written when the left value is set. The right value is
                // passed along as the second intensity and is stored only when it is not null.
                if (SpeechMclBinauralLeft != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.MCL, Side.Binaural, (int)SpeechMclBinauralLeft, SpeechMclBinauralRight));

                //UCL
                if (SpeechUclLeft != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.UCL, Side.Left, (int)SpeechUclLeft));

                if (SpeechUclRight != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.UCL, Side.Right, (int)SpeechUclRight));

                if (SpeechUclBinauralLeft != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.UCL, Side.Binaural, (int)SpeechUclBinauralLeft, SpeechUclBinauralRight));

                //SRT
                if (SpeechSrtLeft != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.SRT, Side.Left, (int)SpeechSrtLeft));

                if (SpeechSrtRight != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.SRT, Side.Right, (int)SpeechSrtRight));

                // No second intensity is passed for binaural SRT, so the default of 0 is written
                // into Intensity2.
                if (SpeechSrtBinaural != null)
                    data.AddSpeechAudiometryAudiogram(GetSpeechAudiogram(SpeechAudiogramType.SRT, Side.Binaural, (int)SpeechSrtBinaural));

                //WR
                if (SpeechWrPercentLeft != null)
                    if (SpeechWrPresentationLevelLeft != null)
                        data.AddSpeechAudiometryAudiogram(GetSpeechWordRecognitionAudiogram(Side.Left, (int)SpeechWrPresentationLevelLeft, (int)SpeechWrPercentLeft));
                // A word-recognition result is written only when both its percent and its
                // presentation level are set. The left-ear block above follows the same rule. For
                // example, a percent of 80 with no level writes nothing for that side.
                if (SpeechWrPercentRight != null)
                    if(SpeechWrPresentationLevelRight != null)
                        data.AddSpeechAudiometryAudiogram(GetSpeechWordRecognitionAudiogram(Side.Right, (int)SpeechWrPresentationLevelRight, (int)SpeechWrPercentRight));

                // A binaural word-recognition result needs the percent and the left level. The
                // right level is optional and is passed as the second intensity.
                if (SpeechWrPercentBinaural != null)
                    if (SpeechWrPresentationLevelBinauralLeft != null)
                        data.AddSpeechAudiometryAudiogram(GetSpeechWordRecognitionAudiogram(Side.Binaural, (int)SpeechWrPresentationLevelBinauralLeft, (int)SpeechWrPercentBinaural, SpeechWrPresentationLevelBinauralRight));
            }           

            // The output is always in format 200, whatever FormatType was when the data was
            // loaded. Saving a format-100 audiogram therefore writes it back as format 200.
            DataConverter200 dataConverter = new DataConverter200();
            byte[] result = dataConverter.GetAudiogramData(data);
            return result;
        }

        /// <summary>
        /// Handles one click or edit on the graph. The x value is snapped to the nearest listed
        /// frequency and the y value to a 5 dB step clamped to -10..130. For example, a click at
        /// (980, 37) becomes 1000 Hz at 35 dB.
        /// </summary>
        public void UpdateCurveValue(Side side, double key, double value)
        {
            int keyInt = AdjustToValidFrequency(key);
            int valueInt = AdjustToValidLevel(value);

            // Binaural updates both ears. Any other value apart from Right, which includes Left,
            // updates the left ear.
            if (side == Side.Right)
            {
                UpdateRightSideCurve(keyInt, valueInt);
            }
            else if (side == Side.Binaural)
            {
                UpdateBinauralCurve(keyInt, valueInt);
            }
            else
            {
                UpdateLeftSideCurve(keyInt, valueInt);
            }

            // The averages are refreshed after every edit, because a change at 500, 1000 or 2000
            // Hz can change them.
            UpdatePureToneAverages();
        }

        /// <summary>
        /// Only notifies change for the two average properties. Their text is recomputed from the
        /// air-conduction curves each time a binding reads them.
        /// </summary>
        public void UpdatePureToneAverages()
        {
            RaisePropertyChanged("RightPureToneAverage");
            RaisePropertyChanged("LeftPureToneAverage");
        }

        /// <summary>
        /// Attaches the editor's point handler before adding the point, so that later edits to the
        /// point mark the audiogram as changed and refresh the curves.
        /// </summary>
        public void AddNewPointToCurve(AudiogramCurve curve, AudiogramPoint curvePoint)
        {
            curvePoint.PropertyChanged += pbPoint_PropertyChanged;
            curve.ObservableCurvePoints.Add(curvePoint);
            curve.RaiseObservableCurvePointsChanged();
        }

        #endregion

        #region Events

        #region ClearAudiogramCommand

        public ICommand ClearAudiogramCommand { get; set; }

        /// <summary>
        /// The command parameter must be a Side. Left clears the left ear's three curves, and any
        /// other value, including Binaural, clears the right ear's curves.
        /// </summary>
        private void ExecuteClearCommand(object obj)
        {
            Side side = (Side)obj;
            // Each curve gets a new empty collection rather than having its old one cleared.
            // Anything bound to the old collection must be told about the change, which the
            // notifications below do.
            if (side == Side.Left)
            {
                LeftAcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                LeftBcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                LeftUclCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                RaisePropertyChanged("HasLeftAudiogramData");
            }
            else
            {
                RightAcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                RightBcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                RightUclCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                RaisePropertyChanged("HasRightAudiogramData");
            }
            RaisePropertyChanged("LeftAndRightAudiogramDiffer");
            UpdatePureToneAverages();
        }

        private bool CanExecuteClearCommand()
        {
            return true;
        }

        #endregion

        #region CopyAudiogramCommand

        public ICommand CopyAudiogramCommand { get; set; }

        /// <summary>
        /// The parameter names the ear that receives the copy, and the data comes from the opposite
        /// ear. Only the curve type currently selected is copied, and the target's existing points
        /// for that type are replaced.
        /// </summary>
        private void ExecuteCopyAudiogramCommand(object obj)
        {
            Side side = (Side)obj;
            if (side == Side.Left)
            {
                switch (CurrentCurveType)
                {
                    case PureToneAudiogramType.Air:
                        LeftAcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.RightAcCurve.ObservableCurvePoints)
                        {
                            // Each point is cloned and given the editor's handler. Without the
                            // clone, an edit to one ear's point would also move the other ear's
                            // point.
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            LeftAcCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        LeftAcCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("LeftAcCurve");

                        break;
                    case PureToneAudiogramType.Bone:
                        LeftBcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.RightBcCurve.ObservableCurvePoints)
                        {
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            LeftBcCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        LeftBcCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("LeftBcCurve");
                        break;
                    case PureToneAudiogramType.UCL:
                        LeftUclCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.RightUclCurve.ObservableCurvePoints)
                        {
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            LeftUclCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        LeftUclCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("LeftUclCurve");
                        break;
                }
                // The target ear has just gained or lost points, so the has-data flag for that
                // side is raised again.
                RaisePropertyChanged("HasLeftAudiogramData");
            }
            else
            {
                switch (CurrentCurveType)
                {
                    case PureToneAudiogramType.Air:
                        RightAcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.LeftAcCurve.ObservableCurvePoints)
                        {
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            RightAcCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        RightAcCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("RightAcCurve");
                        break;
                    case PureToneAudiogramType.Bone:
                        RightBcCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.LeftBcCurve.ObservableCurvePoints)
                        {
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            RightBcCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        RightBcCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("RightBcCurve");
                        break;
                    case PureToneAudiogramType.UCL:
                        RightUclCurve.ObservableCurvePoints = new ObservableCollection<AudiogramPoint>();
                        foreach (AudiogramPoint point in this.LeftUclCurve.ObservableCurvePoints)
                        {
                            AudiogramPoint newPoint = point.Clone();
                            newPoint.PropertyChanged += pbPoint_PropertyChanged;
                            RightUclCurve.ObservableCurvePoints.Add(newPoint);
                        }
                        RightUclCurve.RaiseObservableCurvePointsChanged();
                        RaisePropertyChanged("RightUclCurve");
                        break;
                }
                RaisePropertyChanged("HasRightAudiogramData");
            }
            RaisePropertyChanged("LeftAndRightAudiogramDiffer");
            UpdatePureToneAverages();
        }

        private bool CanExecuteCopyAudiogramCommand()
        {
            return true;
        }

        #endregion

        #region Print Commands

        #region PrintCommand

        public ICommand PrintCommand { get; set; }

        /// <summary>
        /// Records the button press, then closes the editor with a print request. Any exception
        /// from either step is shown to the user as a printing error message.
        /// </summary>
        private void ExecutePrintCommand(object obj)
        {
            try
            {
                TrackData.TrackAudiogramEditorPrintButton();
                PrintAudiogram();
            }
            catch (Exception)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.AudiogramPrintingErrorMessageBoxMessage), UITranslator.GetString(InspireStringKeys.AudiogramPrintingErrorMessageBoxCaption), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Read after the editor closes to decide whether to print. It is set before the close
        /// starts, so it is already true when the dialog is gone.
        /// </summary>
        public bool ShouldPrintAfterClose { get; private set; }

        /// <summary>
        /// Closes through OK when there are changes that OK can accept, and otherwise through
        /// Cancel. The flag is set first so either path ends with printing requested.
        /// </summary>
        private void PrintAudiogram()
        {
            ShouldPrintAfterClose = true;
            if (OkCommand.CanExecute(null))
            {
                OkCommand.Execute(null);
            }
            else
            {
                CancelCommand.Execute(null);
            }
            // Records only whether the notes contain any non-whitespace text, not the text itself.
            Zenrovio.DataTracking.TrackData.TrackAudiogramEditorPrintNotes(!string.IsNullOrWhiteSpace(Notes));
        }

        /// <summary>
        /// Requires both support for audiogram reports in the office system and the printer check
        /// made at construction.
        /// </summary>
        private bool CanExecutePrintCommand()
        {
            return OfficeSystemRoot.Instance.SupportsAudiogramReport && IsPrintingAvailable;
        }

        #endregion

        #region ReadAudiometerCommand

        public ICommand ReadAudiometerCommand { get; set; }

        /// <summary>
        /// Reading is always enabled. Failures are reported through the overlay rather than by
        /// disabling the command.
        /// </summary>
        private void ExecuteReadAudiometerCommand(object obj)
        {
            DisplayReadAudiometerInProgress();
        }

        private bool CanExecuteReadAudiometerCommand()
        {
            return true;
        }

        /// <summary>
        /// Shows a progress overlay and then starts the read. The overlay view model is given three
        /// callbacks: success, close and failure.
        /// </summary>
        private void DisplayReadAudiometerInProgress()
        {
            try
            {
                ReadAudiometerOverlayViewModel overlay = new ReadAudiometerOverlayViewModel(new InventisAudiometerReader(), DisplayedReadAudiometerSuccessMessage, CloseOverlay, DisplayedReadAudiometerFailedMessage);

                AudiogramOverlayView view = new AudiogramOverlayView() { DataContext = overlay };
                ShowOverlay(view);
                // The overlay is shown before the read starts, so the progress view is on screen
                // while the read runs.
                overlay.ReadAudiometer();
            }
            catch (Exception)
            {
                // Any exception during setup or reading shows the failure overlay, which replaces
                // whatever overlay is currently shown.
                this.DisplayedReadAudiometerFailedMessage();
            }
        }

        /// <summary>
        /// Both buttons of the success overlay only close it. The message asks the user to click OK
        /// to include the imported audiogram, with the device name filled into the translated text.
        /// </summary>
        private void DisplayedReadAudiometerSuccessMessage()
        {
            AudiogramOverlayViewModel overlay = new AudiogramOverlayViewModel(CloseOverlay, CloseOverlay);
            overlay.SetOkMessage(UITranslator.GetString(InspireStringKeys.AudiogramSuccessfullyImported), string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AudiogramClickOKToIncludeImportedAudiogram), "Inventis Harp Audiometer"), UITranslator.GetString(InspireStringKeys.OkButtonText));
            AudiogramOverlayView view = new AudiogramOverlayView() { DataContext = overlay };
            ShowOverlay(view);
        }

        /// <summary>
        /// Uses the same overlay layout as the success message, but with the no-data text.
        /// </summary>
        private void DisplayedReadAudiometerFailedMessage()
        {
            AudiogramOverlayViewModel overlay = new AudiogramOverlayViewModel(CloseOverlay, CloseOverlay);
            overlay.SetOkMessage(UITranslator.GetString(InspireStringKeys.AudiogramNoDataImported), string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.AudiogramNoAudiometerDataFoundMessage), "Inventis Harp Audiometer"), UITranslator.GetString(InspireStringKeys.OkButtonText));
            AudiogramOverlayView view = new AudiogramOverlayView() { DataContext = overlay };
            ShowOverlay(view);
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Stored in the shared AudiogramManager instance rather than in this view model, so the
        /// text is the same for every reader of that manager. The setter marks the audiogram as
        /// changed even when the text is unchanged, and it raises no change notification.
        /// </summary>
        public string Notes
        {
            get { return AudiogramManager.Instance.Notes; }
            set
            {
                AudiogramManager.Instance.Notes = value;
                this.CanSaveNewAudiogram = true;
            }

        }
        #region Properties

        public ReportHeaderViewModel ReportViewModel { get; private set; }

        public int FormatType { get; set; }

        public List<PureToneAudiogramType> CurveTypeSelection
        {
            get { return _curveTypeSelection; }
        }

        /// <summary>
        /// Chooses which of the three curves on each ear the graph edits and the copy command
        /// copies.
        /// </summary>
        public PureToneAudiogramType CurrentCurveType
        {
            get { return _currentCurveType; }
            set
            {
                _currentCurveType = value;

                // Masked mode is turned off when the user picks UCL. Switching back to air or bone
                // does not turn it on again.
                if (_currentCurveType == PureToneAudiogramType.UCL)
                {
                    IsMaskedMode = false;
                }

                RaisePropertyChanged("CurrentCurveType");
            }
        }

        public bool IsMaskedMode
        {
            get
            {
                return _isMaskedMode;
            }
            set
            {
                _isMaskedMode = value;
                RaisePropertyChanged("IsMaskedMode");
            }
        }

        public bool IsNoResponseMode
        {
            get
            {
                return _isNoResponseMode;
            }
            set
            {
                _isNoResponseMode = value;
                RaisePropertyChanged("IsNoResponseMode");
            }
        }

        /// <summary>
        /// Every speech setter below follows the same pattern. Setting the same value does nothing,
        /// while a different value, including a change to or from null, marks the audiogram as
        /// changed and notifies bindings.
        /// </summary>
        public int? SpeechMclLeft
        {
            get { return _speechMclLeft; }
            set
            {
                if (_speechMclLeft != value)
                {
                    _speechMclLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechMclLeft");
                }
            }
        }

        public int? SpeechMclRight
        {
            get { return _speechMclRight; }
            set
            {
                if (_speechMclRight != value)
                {
                    _speechMclRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechMclRight");
                }
            }
        }

        public int? SpeechMclBinauralRight
        {
            get { return _speechMclBinauralRight; }
            set
            {
                if (_speechMclBinauralRight != value)
                {
                    _speechMclBinauralRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechMclBinauralRight");
                }
            }
        }

        public int? SpeechMclBinauralLeft
        {
            get { return _speechMclBinauralLeft; }
            set
            {
                if (_speechMclBinauralLeft != value)
                {
                    _speechMclBinauralLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechMclBinauralLeft");
                }
            }
        }

        public int? SpeechUclLeft
        {
            get { return _speechUclLeft; }
            set
            {
                if (_speechUclLeft != value)
                {
                    _speechUclLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechUclLeft");
                }
            }
        }

        public int? SpeechUclRight
        {
            get { return _speechUclRight; }
            set
            {
                if (_speechUclRight != value)
                {
                    _speechUclRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechUclRight");
                }
            }
        }

        public int? SpeechUclBinauralRight
        {
            get { return _speechUclBinauralRight; }
            set
            {
                if (_speechUclBinauralRight != value)
                {
                    _speechUclBinauralRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechUclBinauralRight");
                }
            }
        }

        public int? SpeechUclBinauralLeft
        {
            get { return _speechUclBinauralLeft; }
            set
            {
                if (_speechUclBinauralLeft != value)
                {
                    _speechUclBinauralLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechUclBinauralLeft");
                }
            }
        }

        public int? SpeechSrtLeft
        {
            get { return _speechSrtLeft; }
            set
            {
                if (_speechSrtLeft != value)
                {
                    _speechSrtLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechSrtLeft");
                }
            }
        }

        public int? SpeechSrtRight
        {
            get { return _speechSrtRight; }
            set
            {
                if (_speechSrtRight != value)
                {
                    _speechSrtRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechSrtRight");
                }
            }
        }

        public int? SpeechSrtBinaural
        {
            get { return _speechSrtBinaural; }
            set
            {
                if (_speechSrtBinaural != value)
                {
                    _speechSrtBinaural = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechSrtBinaural");
                }
            }
        }

        public int? SpeechWrPercentLeft
        {
            get { return _speechWrPercentLeft; }
            set
            {
                if (_speechWrPercentLeft != value)
                {
                    _speechWrPercentLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPercentLeft");
                }
            }
        }

        public int? SpeechWrPercentRight
        {
            get { return _speechWrPercentRight; }
            set
            {
                if (_speechWrPercentRight != value)
                {
                    _speechWrPercentRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPercentRight");
                }
            }
        }

        public int? SpeechWrPercentBinaural
        {
            get { return _speechWrPercentBinaural; }
            set
            {
                if (_speechWrPercentBinaural != value)
                {
                    _speechWrPercentBinaural = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPercentBinaural");
                }
            }
        }

        public int? SpeechWrPresentationLevelLeft
        {
            get { return _speechWrPresentationLevelLeft; }
            set
            {
                if (_speechWrPresentationLevelLeft != value)
                {
                    _speechWrPresentationLevelLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPresentationLevelLeft");
                }
            }
        }

        public int? SpeechWrPresentationLevelRight
        {
            get { return _speechWrPresentationLevelRight; }
            set
            {
                if (_speechWrPresentationLevelRight != value)
                {
                    _speechWrPresentationLevelRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPresentationLevelRight");
                }
            }
        }

        public int? SpeechWrPresentationLevelBinauralRight
        {
            get { return _speechWrPresentationLevelBinauralRight; }
            set
            {
                if (_speechWrPresentationLevelBinauralRight != value)
                {
                    _speechWrPresentationLevelBinauralRight = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPresentationLevelBinauralRight");
                }
            }
        }

        public int? SpeechWrPresentationLevelBinauralLeft
        {
            get { return _speechWrPresentationLevelBinauralLeft; }
            set
            {
                if (_speechWrPresentationLevelBinauralLeft != value)
                {
                    _speechWrPresentationLevelBinauralLeft = value;
                    this.CanSaveNewAudiogram = true;
                    RaisePropertyChanged("SpeechWrPresentationLevelBinauralLeft");
                }
            }
        }

        /// <summary>
        /// Setting this raises a change notification, so a binding can react if it is changed
        /// later.
        /// </summary>
        public bool IsPrintingAvailable
        {
            get { return _isPrintingAvailable; }
            set
            {
                _isPrintingAvailable = value;
                RaisePropertyChanged("IsPrintingAvailable");
            }
        }

        public Image ReportHeaderImage
        {
            get
            {
                return _reportHeaderImage;
            }
            set
            {
                _reportHeaderImage = value;
                RaisePropertyChanged("ReportHeaderImage");
            }
        }
        public bool IsAudiometerAvailable
        {
            get { return _isAudiometerAvailable; }
            set
            {
                _isAudiometerAvailable = value;
                RaisePropertyChanged("IsAudiometerAvailable");
            }
        }

        public string ClientName
        {
            get { return _clientName; }
            set
            {
                _clientName = value;
                RaisePropertyChanged("ClientName");
            }
        }

        public string ClientBirthdate
        {
            get { return _clientBirthdate; }
            set
            {
                _clientBirthdate = value;
                RaisePropertyChanged("ClientBirthdate");
            }
        }

        public string AudiogramDate
        {
            get { return _audiogramDate; }
            set
            {
                _audiogramDate = value;
                RaisePropertyChanged("AudiogramDate");
            }
        }

        public AudiogramCurve LeftAcCurve { get; set; }

        public AudiogramCurve RightAcCurve { get; set; }

        public AudiogramCurve LeftBcCurve { get; set; }

        public AudiogramCurve RightBcCurve { get; set; }

        public AudiogramCurve LeftUclCurve { get; set; }

        public AudiogramCurve RightUclCurve { get; set; }        

        /// <summary>
        /// Dirty flag for the editor. It is cleared only at the end of SetAudiogramData, and set by
        /// point edits, curve changes, speech setters and notes. CanPerformOkAction and
        /// PerformCancelAction both read it.
        /// </summary>
        public bool CanSaveNewAudiogram { get; set; }

        /// <summary>
        /// True when any of the left ear's three curves has at least one point.
        /// </summary>
        public bool HasLeftAudiogramData
        {
            get
            {
                return this.LeftAcCurve.ObservableCurvePoints.Count > 0
                    || this.LeftBcCurve.ObservableCurvePoints.Count > 0
                    || this.LeftUclCurve.ObservableCurvePoints.Count > 0;
            }
        }

        public bool HasRightAudiogramData
        {
            get
            {
                return this.RightAcCurve.ObservableCurvePoints.Count > 0
                    || this.RightBcCurve.ObservableCurvePoints.Count > 0
                    || this.RightUclCurve.ObservableCurvePoints.Count > 0;
            }
        }

        /// <summary>
        /// Compares the two ears one curve type at a time, after sorting each side by frequency.
        /// Whether two points count as equal is decided by AudiogramPoint's own Equals. Curves with
        /// different point counts always differ, and two empty curves count as equal.
        /// </summary>
        public bool LeftAndRightAudiogramDiffer
        {
            get
            {
                // The sort is stable, so points that share a frequency keep their order from the
                // collection.
                if (!this.RightAcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency).SequenceEqual(this.LeftAcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency)))
                    return true;
                if (!this.RightBcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency).SequenceEqual(this.LeftBcCurve.ObservableCurvePoints.OrderBy(p => p.Frequency)))
                    return true;
                if (!this.RightUclCurve.ObservableCurvePoints.OrderBy(p => p.Frequency).SequenceEqual(this.LeftUclCurve.ObservableCurvePoints.OrderBy(p => p.Frequency)))
                    return true;

                return false;
            }
        }
        
        /// <summary>
        /// This will let you know if the configuration used allows printing.
        /// </summary>
        public bool ConfigurationSupportsPrinting
        {
            get { return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing); }
        }     

        /// <summary>
        /// Text of the right ear's air-conduction average. It is either the number or the
        /// translated not-available string.
        /// </summary>
        public string RightPureToneAverage
        {
            get
            {
                return CalculatePureToneAverage(this.RightAcCurve);
            }
        }

        public string LeftPureToneAverage
        {
            get
            {
                return CalculatePureToneAverage(this.LeftAcCurve);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Wraps each decoded TonePoint in a new AudiogramPoint and attaches the editor's point
        /// handler. A null list gives an empty collection.
        /// </summary>
        private ObservableCollection<AudiogramPoint> CopyAudiogramPoints(ArrayList points)
        {
            ObservableCollection<AudiogramPoint> pointSet = new ObservableCollection<AudiogramPoint>();
            if (points != null)
            {
                // The untyped list is cast element by element to TonePoint, so an element of any
                // other type throws an InvalidCastException.
                foreach (TonePoint point in points)
                {
                    AudiogramPoint copy = new AudiogramPoint(point);
                    copy.PropertyChanged += pbPoint_PropertyChanged;
                    pointSet.Add(copy);
                }
            }

            return pointSet;
        }

        /// <summary>
        /// Any property change on any point marks the audiogram as changed and re-notifies every
        /// curve-related binding.
        /// </summary>
        private void pbPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.CanSaveNewAudiogram = true;
            this.RefreshCurves();
        }

        /// <summary>
        /// The curve objects stay the same, so these notifications only make bindings read the same
        /// references again and pick up changes inside them.
        /// </summary>
        public void RefreshCurves()
        {
            RaisePropertyChanged("LeftAcCurve");
            RaisePropertyChanged("RightAcCurve");
            RaisePropertyChanged("LeftBcCurve");
            RaisePropertyChanged("RightBcCurve");
            RaisePropertyChanged("LeftUclCurve");
            RaisePropertyChanged("RightUclCurve");
            RaisePropertyChanged("HasLeftAudiogramData");
            RaisePropertyChanged("HasRightAudiogramData");
            RaisePropertyChanged("LeftAndRightAudiogramDiffer");
        }

        /// <summary>
        /// Edits the left-ear curve of the current type. It then notifies both the view model
        /// property and the curve's point collection, and refreshes the flags that depend on the
        /// left ear.
        /// </summary>
        private void UpdateLeftSideCurve(int key, double value)
        {
            switch (CurrentCurveType)
            {
                case PureToneAudiogramType.Air:
                    UpdateCurvePoint(LeftAcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("LeftAcCurve");
                    LeftAcCurve.RaiseObservableCurvePointsChanged();
                    break;
                case PureToneAudiogramType.Bone:
                    UpdateCurvePoint(LeftBcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("LeftBcCurve");
                    LeftBcCurve.RaiseObservableCurvePointsChanged();
                    break;
                case PureToneAudiogramType.UCL:
                    UpdateCurvePoint(LeftUclCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("LeftUclCurve");
                    LeftUclCurve.RaiseObservableCurvePointsChanged();
                    break;
                // The switch covers the three types offered in CurveTypeSelection, and any other
                // type throws.
                default:
                    throw new NotSupportedException();
            }
            // The edit may have added or removed the ear's only point, or made the two ears match
            // or stop matching.
            RaisePropertyChanged("HasLeftAudiogramData");
            RaisePropertyChanged("LeftAndRightAudiogramDiffer");
        }

        /// <summary>
        /// Mirrors the left-side method, but for the right ear's curves and the right-ear has-data
        /// flag.
        /// </summary>
        private void UpdateRightSideCurve(int key, double value)
        {
            switch (CurrentCurveType)
            {
                case PureToneAudiogramType.Air:
                    UpdateCurvePoint(RightAcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("RightAcCurve");
                    RightAcCurve.RaiseObservableCurvePointsChanged();
                    break;
                case PureToneAudiogramType.Bone:
                    UpdateCurvePoint(RightBcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("RightBcCurve");
                    RightBcCurve.RaiseObservableCurvePointsChanged();
                    break;
                case PureToneAudiogramType.UCL:
                    UpdateCurvePoint(RightUclCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    RaisePropertyChanged("RightUclCurve");
                    RightUclCurve.RaiseObservableCurvePointsChanged();
                    break;
                default:
                    throw new NotSupportedException();
            }
            RaisePropertyChanged("HasRightAudiogramData");
            RaisePropertyChanged("LeftAndRightAudiogramDiffer");
        }

        /// <summary>
        /// Applies the same key and level to both ears in turn, right and then left. Each ear goes
        /// through UpdateCurvePoint on its own, so the same level can add a point on one ear and
        /// remove the matching point on the other.
        /// </summary>
        private void UpdateBinauralCurve(int key, double value)
        {
            switch (CurrentCurveType)
            {
                case PureToneAudiogramType.Air:
                    UpdateCurvePoint(RightAcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    UpdateCurvePoint(LeftAcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    break;
                case PureToneAudiogramType.Bone:
                    UpdateCurvePoint(RightBcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    UpdateCurvePoint(LeftBcCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    break;
                case PureToneAudiogramType.UCL:
                    UpdateCurvePoint(RightUclCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    UpdateCurvePoint(LeftUclCurve, key, value, IsMaskedMode, IsNoResponseMode);
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Averages the levels at 500, 1000 and 2000 Hz. Points marked as no response are skipped.
        /// If any of the three frequencies is missing, the method returns the translated
        /// not-available text instead of a number.
        /// </summary>
        public static string CalculatePureToneAverage(AudiogramCurve curve)
        {
            // When several points share a frequency, the first one without no-response is used.
            var point500 = curve.ObservableCurvePoints.Where(point => point.Frequency == 500 && !point.IsNoResponse).FirstOrDefault();
            var point1000 = curve.ObservableCurvePoints.Where(point => point.Frequency == 1000 && !point.IsNoResponse).FirstOrDefault();
            var point2000 = curve.ObservableCurvePoints.Where(point => point.Frequency == 2000 && !point.IsNoResponse).FirstOrDefault();

            // For example, a curve with points only at 500 and 1000 Hz returns the not-available
            // text.
            if (point500 == null || point1000 == null || point2000 == null)
                return UITranslator.GetString(InspireStringKeys.AudiogramNotAvailablePTA);

            // Math.Round here uses its default rounding, which takes a midpoint to the even
            // number. For example, levels of 20, 25 and 35 give 80 / 3 = 26.67, shown as 27.
            var average = Math.Round((point500.Level + point1000.Level + point2000.Level) / 3);

            return average.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Finds the listed frequency with the smallest absolute distance from the value. Values
        /// outside the list's range snap to the nearest end, so 100 becomes 125 and 9000 becomes
        /// 8000.
        /// </summary>
        private static int AdjustToValidFrequency(double value)
        {            
            return 
                FrequencyList.Select(frequency => new { frequency, difference = Math.Abs(frequency - value) })
                             .OrderBy(diffItem => diffItem.difference)
                             .First().frequency;                
        }

        /// <summary>
        /// Rounds to the nearest multiple of 5, with halves rounded away from zero, then clamps the
        /// result to -10..130. For example, 12.5 becomes 15, -12.6 becomes -15 and is clamped to
        /// -10, and 137 becomes 135 and is clamped to 130.
        /// </summary>
        public static int AdjustToValidLevel(double level)
        {
            int levelHolder = 5 * (int)Math.Round(level / 5, MidpointRounding.AwayFromZero);
            if (levelHolder < -10)
                levelHolder = -10;
            else if (levelHolder > 130)
                levelHolder = 130;
            return levelHolder;
        }

        /// <summary>
        /// A click acts as a toggle. If the curve has no point at that frequency, a new point is
        /// added. If the point there has a different level, it takes the new level and the current
        /// masked and no-response modes. If the point already has the same level, it is removed. A
        /// null curve is ignored.
        /// </summary>
        private void UpdateCurvePoint(AudiogramCurve curve, int key, double value, bool isMaskedMode, bool isNoResponseMode)
        {
            bool foundFrequency = false;
            AudiogramPoint pointToRemove = null;

            if (curve != null)
            {
                foreach (AudiogramPoint point in curve.ObservableCurvePoints)
                {
                    // Only the first point at the frequency is looked at, because the loop breaks
                    // as soon as it finds a match.
                    if (point.Frequency == key)
                    {
                        foundFrequency = true;
                        // Levels are compared exactly. Clicking the same snapped level a second
                        // time therefore removes the point, even when the masked or no-response
                        // mode has changed since it was placed.
                        if (point.Level.CompareTo(value) == 0)
                        {
                            pointToRemove = point;
                            break;
                        }
                        else
                        {
                            point.Level = value;
                            point.IsMasked = isMaskedMode;
                            point.IsNoResponse = isNoResponseMode;
                            break;
                        }
                    }
                }

                // A new point gets its handler before its fields are set, and it takes the current
                // masked and no-response modes.
                if (foundFrequency == false)
                {
                    AudiogramPoint newPoint = new AudiogramPoint();
                    newPoint.PropertyChanged += pbPoint_PropertyChanged;
                    newPoint.Frequency = key;
                    newPoint.Level = value;
                    newPoint.IsMasked = isMaskedMode;
                    newPoint.IsNoResponse = isNoResponseMode;
                    curve.ObservableCurvePoints.Add(newPoint);
                }

                // The point is removed after the foreach has finished, so the collection is not
                // changed while it is being enumerated.
                if (pointToRemove != null)
                {
                    curve.ObservableCurvePoints.Remove(pointToRemove);
                }
            }
        }

        /// <summary>
        /// Builds one speech audiogram holding a single point. Only the signal output depends on
        /// the side; every other measuring-condition field has the same fixed values on every call.
        /// The second intensity is written only for binaural and only when it is not null.
        /// </summary>
        private SpeechAudiometryAudiogram GetSpeechAudiogram(SpeechAudiogramType type, Side side, int intensity, int? intensity2 = 0)
        {
            MeasuringCondition measCon = new MeasuringCondition();

            // A Side value other than these three leaves SignalOutput1 at MeasuringCondition's
            // default.
            switch (side)
            {
                case Side.Left:
                    measCon.SignalOutput1 = SignalOutput.ACL;
                    break;
                case Side.Right:
                    measCon.SignalOutput1 = SignalOutput.ACR;
                    break;
                case Side.Binaural:
                    measCon.SignalOutput1 = SignalOutput.Binaural;
                    break;
            }

            // These fixed values match the word-recognition builder below, so both kinds of speech
            // entry share the same measuring condition apart from the output.
            measCon.SignalOutput2 = SignalOutput.MainDevice;
            measCon.Condition1 = Condition.SpeechMasker;
            measCon.Condition2 = Condition.All;
            measCon.SignalType1 = Signal.Speech;
            measCon.SignalType2 = Signal.Tone;
            measCon.AuxParm1 = AUXParm.SpeechAudiogram;
            measCon.AuxParm2 = AUXParm.NoAUXParm;
            measCon.dBWeighting1 = dbWeighting.Speech;
            measCon.dBWeighting2 = dbWeighting.NodBWeighting;

            SpeechAudiometryAudiogram speechAudiogram = new SpeechAudiometryAudiogram(type, measCon);

            // Intensities are narrowed to short. In the default unchecked context, a value outside
            // the short range wraps around instead of throwing.
            SpeechPoint point = new SpeechPoint() { Intensity1 = (short)intensity };

            // When the caller omits the second intensity, it defaults to 0, and for binaural that
            // 0 is written. Passing null leaves Intensity2 unset.
            if (side == Side.Binaural && intensity2 != null)
                point.Intensity2 = (short)intensity2;

            speechAudiogram.AddPoint(point);

            return speechAudiogram;
        }

        /// <summary>
        /// The same construction as GetSpeechAudiogram, but the type is fixed to WR and the point
        /// also carries the percent score.
        /// </summary>
        private SpeechAudiometryAudiogram GetSpeechWordRecognitionAudiogram(Side side, int intensity, int percent, int? intensity2 = 0)
        {
            MeasuringCondition measCon = new MeasuringCondition();

            switch (side)
            {
                case Side.Left:
                    measCon.SignalOutput1 = SignalOutput.ACL;
                    break;
                case Side.Right:
                    measCon.SignalOutput1 = SignalOutput.ACR;
                    break;
                case Side.Binaural:
                    measCon.SignalOutput1 = SignalOutput.Binaural;
                    break;
            }

            measCon.SignalOutput2 = SignalOutput.MainDevice;
            measCon.Condition1 = Condition.SpeechMasker;
            measCon.Condition2 = Condition.All;
            measCon.SignalType1 = Signal.Speech;
            measCon.SignalType2 = Signal.Tone;
            measCon.AuxParm1 = AUXParm.SpeechAudiogram;
            measCon.AuxParm2 = AUXParm.NoAUXParm;
            measCon.dBWeighting1 = dbWeighting.Speech;
            measCon.dBWeighting2 = dbWeighting.NodBWeighting;

            SpeechAudiometryAudiogram wordRecAudiogram = new SpeechAudiometryAudiogram(SpeechAudiogramType.WR, measCon);

            // The score is narrowed to short like the intensity, so a percent of 85 is stored as
            // 85.
            SpeechPoint point = new SpeechPoint() { Intensity1 = (short)intensity, ScorePct = (short)percent };

            if (side == Side.Binaural && intensity2 != null)
                point.Intensity2 = (short)intensity2;            

            wordRecAudiogram.AddPoint(point);

            return wordRecAudiogram;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// OK is allowed only when something has changed since the last load.
        /// </summary>
        protected override bool CanPerformOkAction()
        {
            return this.CanSaveNewAudiogram;
        }

        /// <summary>
        /// Accepts the close without doing any work here. The edited state stays in the curves and
        /// properties, from which GetAudiogramData builds the bytes.
        /// </summary>
        protected override bool PerformOkAction()
        {
            return true;
        }

        /// <summary>
        /// Returning false keeps the editor open.
        /// </summary>
        protected override bool PerformCancelAction()
        {
            bool doClose = true;
            // The discard prompt appears only when there are unsaved changes. Answering No keeps
            // the editor open, and any other answer closes it.
            if (CanSaveNewAudiogram && (SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.AudiogramDiscardChangesMessageText), UITranslator.GetString(InspireStringKeys.AudiogramDiscardChangesCaptionText), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question) == CustomMessageBoxResult.No))
            {
                doClose = false;
            }
            return doClose;
        }

        #endregion

        #region AccordionViewModel

        /// <summary>
        /// Holds the numeric, speech and notes sections created in the constructor.
        /// </summary>
        public AccordionViewModel AccordionViewModel { get; private set; }

        #endregion

        #region Overlay

        /// <summary>
        /// There is only one overlay slot, and showing a new overlay replaces the current one.
        /// </summary>
        public UserControl OverlayView { get; private set; }

        public bool IsOverlayVisible { get; private set; }

         /// <summary>
         /// Sets the view and the visibility flag, then notifies both so the bindings update
         /// together.
         /// </summary>
         public void ShowOverlay(AudiogramOverlayView view)
        {
            this.OverlayView = view;
            this.IsOverlayVisible = true;
            RaisePropertyChanged("OverlayView");
            RaisePropertyChanged("IsOverlayVisible");
        }

        /// <summary>
        /// Passed as the close callback to the overlay view models. It clears the slot and hides
        /// it.
        /// </summary>
        public void CloseOverlay()
        {
            this.OverlayView = null;
            this.IsOverlayVisible = false;
            RaisePropertyChanged("OverlayView");
            RaisePropertyChanged("IsOverlayVisible");
        }

        #endregion
    }
}
