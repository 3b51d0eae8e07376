/*
 * Wraps a left and right graph curve as a binaural checkbox whose sides are the curves' Visible
 * flags, with child view models forming a tree. The constructor takes display text from each
 * curve, colors both curves, and listens for visibility changes so the view refreshes. Select and
 * deselect commands set this node's visibility and recurse into the children. The min/max helpers
 * give a rounded Y range over the sides that are currently visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class CurveCalculationViewModel : BinauralCheckBoxViewModel
    {
        public string Description { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Only a node with at least one child can be expanded.
        /// </summary>
        public bool IsExpandable { get { return SubCalculations.Count > 0; } }
        public System.Windows.Media.Brush Color { get; set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand DeselectAllCommand { get; private set; }

        internal Curve LeftCurve { get; private set; }
        internal Curve RightCurve { get; private set; }

        /// <summary>
        /// A side's checkbox state is the curve's own Visible flag, so checking a box shows or
        /// hides the curve directly.
        /// </summary>
        protected override bool LeftState
        {
            get { return LeftCurve.Visible; }
            set { LeftCurve.Visible = value; }
        }

        protected override bool RightState
        {
            get { return RightCurve.Visible; }
            set { RightCurve.Visible = value; }
        }

        public CurveCalculationViewModel()
            : this(new Curve(), new Curve(), System.Drawing.Color.Black)
        { }

        /// <summary>
        /// A null curve marks that side unsupported and is skipped by BindToCurve, but the color
        /// brush is still built from the given color.
        /// </summary>
        public CurveCalculationViewModel(Curve leftCurve, Curve rightCurve, System.Drawing.Color color)
        {
            // Constructor copies values from the passed curves
            Name = "";
            Description = "";
            IsExpanded = true;
            SubCalculations = new List<CurveCalculationViewModel>();
            SelectAllCommand = new PropagateSelectionCommand() { CurveCalculationViewModel = this, DesiredVisibleState = true };
            DeselectAllCommand = new PropagateSelectionCommand() { CurveCalculationViewModel = this, DesiredVisibleState = false };
            Color = new System.Windows.Media.SolidColorBrush(ConvertColor(color));
            LeftCurve = leftCurve;
            RightCurve = rightCurve;
            IsLeftSupported = LeftCurve != null;
            IsRightSupported = RightCurve != null;

            // The right curve is bound first and the left second, so when both exist the left
            // curve's Name, Identifier and Description are the ones that remain.
            BindToCurve(RightCurve, color);
            BindToCurve(LeftCurve, color);
        }

        /// <summary>
        /// Sets a node's binaural visibility, then repeats on each child through a new command
        /// instance, so a whole subtree is selected or deselected.
        /// </summary>
        private class PropagateSelectionCommand: ICommand
        {
            public CurveCalculationViewModel CurveCalculationViewModel { get; set; }
            public bool DesiredVisibleState { get; set; }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // This assigns through IsBinauralVisible, so only supported sides change.
                CurveCalculationViewModel.IsBinauralVisible = DesiredVisibleState;

                bool hasSubCalculations = CurveCalculationViewModel.SubCalculations != null;

                // Selecting does not reach into a collapsed node's children, while deselecting
                // always recurses, so hidden children can only be turned off.
                if (DesiredVisibleState && !CurveCalculationViewModel.IsExpanded)
                    hasSubCalculations = false;

                if (hasSubCalculations)
                    foreach (CurveCalculationViewModel viewModel in CurveCalculationViewModel.SubCalculations)
                    {
                        var command = new PropagateSelectionCommand 
                        { 
                            CurveCalculationViewModel = viewModel,
                            DesiredVisibleState = this.DesiredVisibleState
                        };

                        command.Execute(null);
                    }

                // Raised after the children are done so the node's tri-state checkbox is read
                // again.
                CurveCalculationViewModel.OnPropertyChanged(null);
            }
        }

        private System.Windows.Media.Color ConvertColor(System.Drawing.Color color)
        {
            // Copies the alpha, red, green and blue channels one to one from the drawing color
            // into the WPF color.
            return new System.Windows.Media.Color() { A = color.A, R = color.R, G = color.G, B = color.B };
        }

        private void BindToCurve(Curve curve, System.Drawing.Color color)
        {
            // Copies information from the passed curve
            if (curve != null)
            {
                if (curve.Tag is CurveCalculation)
                {
                    var calculation = (CurveCalculation)curve.Tag;
                    // Store information we use for display
                    Name = calculation.StaticDescription;
                    // With a StaticDescription of "Gain" and a DynamicMetadata of "x", Name
                    // becomes "Gain (x)", while Identifier stays "Gain".
                    if (!string.IsNullOrEmpty(calculation.DynamicMetadata))
                        Name += string.Format(System.Globalization.CultureInfo.CurrentCulture, " ({0})", calculation.DynamicMetadata);
                    Identifier = calculation.StaticDescription;
                    Description = calculation.DetailedDescription;
                }
                else
                {
                    Name = curve.LegendText;
                    Identifier = curve.LegendText;
                }

                // Every bound curve is drawn in the color also used for this node's brush.
                curve.CurveStyle.Color = color;
                // Visibility changed elsewhere, such as on the graph, raises a change for all
                // properties so the checkboxes follow the curve.
                curve.VisibleChanged += curve_VisibleChanged;
            }
        }

        void curve_VisibleChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(null);
        }

        public List<CurveCalculationViewModel> SubCalculations { get; set; }

        /// <summary>
        /// Each visible side must have at least one symbol, since LINQ Max throws on an empty
        /// sequence. The result is rounded up to a multiple of 10: for a maximum of 37.2,
        /// Ceiling(3.72) gives 4, which returns 40, and for a maximum of -12, Ceiling(-1.2) gives
        /// -1, which returns -10.
        /// </summary>
        internal double GetMaxVisibleYValue()
        {
            double maxY = double.MinValue;

            if (IsLeftVisible == true)
                maxY = Math.Max(maxY,
                    LeftCurve.Symbols.Cast<Symbol>()
                    .Max(s => s.Y));

            if (IsRightVisible == true)
                maxY = Math.Max(maxY,
                    RightCurve.Symbols.Cast<Symbol>()
                    .Max(s => s.Y));

            // Round to the nearest number divisible by 10
            return 10 * Math.Ceiling(maxY / 10);
        }

        /// <summary>
        /// This is the mirror of the maximum and rounds down. For a minimum of 37.2, Floor(3.72)
        /// gives 3, which returns 30, and for a minimum of -12, Floor(-1.2) gives -2, which returns
        /// -20. With no visible side the value starts at double.MaxValue and stays there.
        /// </summary>
        internal double GetMinVisibleYValue()
        {
            double minY = double.MaxValue;

            if (IsLeftVisible == true)
                minY = Math.Min(minY,
                    LeftCurve.Symbols.Cast<Symbol>()
                    .Min(s => s.Y));

            if (IsRightVisible == true)
                minY = Math.Min(minY,
                    RightCurve.Symbols.Cast<Symbol>()
                    .Min(s => s.Y));

            // Round to the nearest number divisible by 10
            return 10 * Math.Floor(minY / 10);
        }
    }
}
