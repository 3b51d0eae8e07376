/*
 * Exposes test hooks for one side's fitting graph, gated by the EnableTestableCurves app setting.
 * DisplayCurveData flips a local checked flag and copies it to the other side's instance so both
 * show or hide numerical data together; it reads FittingGraphViewModel without a null check, so
 * that must be set first. CalculateAutoTestingData turns the graph's response curves into
 * comma-separated strings and raises a change for every property, and the Uid properties give
 * side-prefixed names for the text boxes showing them. The Select commands find a named curve
 * control in the main window's visual tree and select its leftmost handle.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutomatedTestingViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Toggle state for this instance; the other side's instance also writes it directly in
        /// DisplayCurveData.
        /// </summary>
        private bool _viewCurveDataIsChecked;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public AutomatedTestingViewModel(IFittingViewModelContext vmContext)
        {
        }

        /// <summary>
        /// Chooses the right or left container grid in SelectCurve and prefixes every Uid string.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Set from inside the assembly; while it is null, CalculateAutoTestingData does nothing.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        public static bool AppSetting_EnableTestableCurves
        {
            get
            {
                bool enableTestableCurves = false;
                // A missing or unparsable setting leaves the out value false, so testable curves
                // are off by default; the setting is re-read on every access.
                bool.TryParse(ConfigurationManager.AppSettings["EnableTestableCurves"], out enableTestableCurves);
                return enableTestableCurves;
            }
        }

        public bool IsCurveDataVisible
        {
            // Both the toggle and the app setting must be true, so toggling without the setting
            // changes nothing visible.
            get { return _viewCurveDataIsChecked && AppSetting_EnableTestableCurves; }
        }

        public DelegateCommand DisplayCurveData
        {
            get
            {
                // A new command object is built on every getter call.
                return new DelegateCommand(
                    param =>
                    {
                        this._viewCurveDataIsChecked = !this._viewCurveDataIsChecked;
                        this.RaisePropertyChanged(() => this.IsCurveDataVisible);
                        // Mirrors the new state onto the other side so both graphs show or hide
                        // their data together.
                        if(this.FittingGraphViewModel.OtherGraphViewModel != null)
                        {
                            this.FittingGraphViewModel.OtherGraphViewModel.AutomatedTesting._viewCurveDataIsChecked = this._viewCurveDataIsChecked;
                            this.FittingGraphViewModel.OtherGraphViewModel.AutomatedTesting.RaisePropertyChanged(() => this.IsCurveDataVisible);
                        }
                    });
            }
        }

        /// <summary>
        /// Each Select command maps to one CurveInputLevel and ignores its parameter.
        /// </summary>
        public DelegateCommand SelectSoftCurve
        {
            get
            {
                return new DelegateCommand(
                    param =>
                    {
                        this.SelectCurve(CurveInputLevel.Soft);
                    });
            }
        }

        public DelegateCommand SelectAverageCurve
        {
            get
            {
                return new DelegateCommand(
                    param =>
                    {
                        this.SelectCurve(CurveInputLevel.Medium);
                    });
            }
        }

        public DelegateCommand SelectLoudCurve
        {
            get
            {
                return new DelegateCommand(
                    param =>
                    {
                        this.SelectCurve(CurveInputLevel.Loud);
                    });
            }
        }

        public DelegateCommand SelectMaxOutputCurve
        {
            get
            {
                return new DelegateCommand(
                    param =>
                    {
                        this.SelectCurve(CurveInputLevel.MaxOutput);
                    });
            }
        }

        private void SelectCurve(CurveInputLevel cil)
        {
            // Any side other than Right uses the left grid.
            string graphContainerElementName = this.Side == Side.Right ? "rightGraphContainerGrid" : "leftGraphContainerGrid";
            string curveName = "";
            // A level not listed in the switch leaves curveName empty, so the inner search then
            // matches on an empty name.
            switch(cil)
            {
                case CurveInputLevel.Soft:
                    curveName = "_softCurveControl";
                    break;

                case CurveInputLevel.Medium:
                    curveName = "_averageCurveControl";
                    break;

                case CurveInputLevel.Loud:
                    curveName = "_loudCurveControl";
                    break;

                case CurveInputLevel.MaxOutput:
                    curveName = "_maxoutputCurveControl";
                    break;
            }

            // Two-stage search: first the side's container grid by name under the main window,
            // then the curve control by name inside that grid.
            FrameworkElement gccAvg = WPFUtilities.FindVisualDescendant(
                WPFUtilities.FindVisualDescendant(
                    Application.Current.MainWindow, depobj => (depobj is FrameworkElement) && ((FrameworkElement)depobj).Name == graphContainerElementName) as FrameworkElement, depobj => (depobj is FrameworkElement) && ((FrameworkElement)depobj).Name ==
                    curveName
                ) as FrameworkElement;
            // Only a found element is acted on; the direct cast throws InvalidCastException if the
            // named element is not a GraphCurveControl.
            if(gccAvg != null)
            {
                ((GraphCurveControl)gccAvg).AutomatedTestFunc_SelectLeftmostHandle();
            }
        }

        internal void CalculateAutoTestingData()
        {
            // Does nothing unless the setting is on and the graph is attached, in which case the
            // strings keep their previous values.
            if(AutomatedTestingViewModel.AppSetting_EnableTestableCurves && this.FittingGraphViewModel != null)
            {
                this.NumericalSoftCurveData = this.StringizeCurveData(this.FittingGraphViewModel.ResponseCurves.Soft.Curve);
                this.NumericalAverageCurveData = this.StringizeCurveData(this.FittingGraphViewModel.ResponseCurves.Average.Curve);
                this.NumericalLoudCurveData = this.StringizeCurveData(this.FittingGraphViewModel.ResponseCurves.Loud.Curve);
                this.NumericalMaxOutputCurveData = this.StringizeCurveData(this.FittingGraphViewModel.ResponseCurves.MaxOutput.Curve);
                // The frequency translation string is emptied when translation is disabled, while
                // the four response curves are always converted.
                this.NumericalFreqTranCurveData = this.FittingGraphViewModel.FrequencyTranslationCurves.IsFrequencyTranslationEnabled ? this.StringizeCurveData(this.FittingGraphViewModel.FrequencyTranslationCurves.ModeledSCurve) : "";
                // A null property name is the usual signal that all properties changed, which
                // refreshes every binding on this view model.
                this.OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Flattens a sorted curve into alternating key,value pairs in key order, for example {250:
        /// 10.5, 500: 12} gives "250,10.5,500,12"; a null or empty curve gives an empty string, and
        /// doubles are appended with current-culture formatting.
        /// </summary>
        private string StringizeCurveData(SortedList<int, double> curve)
        {
            StringBuilder sb = new StringBuilder();
            if(curve != null)
            {
                bool first = true;
                foreach(KeyValuePair<int, double> kvp in curve)
                {
                    // The first pair gets no leading comma; each later pair is preceded by one.
                    if(first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(',');
                    }
                    sb.Append(kvp.Key);
                    sb.Append(',');
                    sb.Append(kvp.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Filled only by CalculateAutoTestingData; these auto-property setters raise no
        /// notification themselves.
        /// </summary>
        public string NumericalSoftCurveData { get; set; }

        public string NumericalAverageCurveData { get; set; }

        public string NumericalLoudCurveData { get; set; }

        public string NumericalMaxOutputCurveData { get; set; }

        public string NumericalFreqTranCurveData { get; set; }

        /// <summary>
        /// Each Uid prefixes the Side enum name, for example Side.Right gives
        /// "RightSoftCurveDataTextBoxUid".
        /// </summary>
        public string SoftBoxUid
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}SoftCurveDataTextBoxUid", Side);
            }
        }

        public string AverageBoxUid
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}AverageCurveDataTextBoxUid", Side);
            }
        }

        public string LoudBoxUid
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}LoudCurveDataTextBoxUid", Side);
            }
        }

        public string MaxOutputBoxUid
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}MaxOutputCurveDataTextBoxUid", Side);
            }
        }

        public string FreqTranBoxUid
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}SpectraliQCurveDataTextBoxUid", Side);
            }
        }
    }
}
