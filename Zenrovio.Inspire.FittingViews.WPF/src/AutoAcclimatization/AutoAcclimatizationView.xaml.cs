/*
 * Code-behind for the acclimatization view: pointer enter and leave events switch a preview flag
 * on the hovered item's data context, and duration combo boxes forward their selection to the view
 * model. A flag drops nested selection changes while a change is being applied. It also exposes
 * fixed geometries for a quarter pie and an arrow, each also offered as a slice cut at 45 degrees.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Inspire.Controls.General.WPF;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization
{
    public partial class AutoAcclimatizationView
    {
        public AutoAcclimatizationView()
        {
            InitializeComponent();
        }


        private void OnMouseEnter_ExpMgr(object sender, MouseEventArgs e)
        {
            // If the DataContext is not an IOptionAdjustmentChoice, the event is ignored.
            var tag = ((FrameworkElement) sender).DataContext;
            if (tag is IOptionAdjustmentChoice optionAdjustmentChoice)
                ((IOptionAdjustmentChoice)tag).IsSelectionPreviewed = true;
        }

        private void OnMouseLeave_ExpMgr(object sender, MouseEventArgs e)
        {
            var tag = ((FrameworkElement) sender).DataContext;
            if (tag is IOptionAdjustmentChoice optionAdjustmentChoice)
                ((IOptionAdjustmentChoice)tag).IsSelectionPreviewed = false;
        }

        private void OnMouseEnter_AutoAcc(object sender, MouseEventArgs e)
        {
            // The DataContext must be an AutoAccButtonViewModel; otherwise the cast throws.
            var viewModel = (AutoAccButtonViewModel) ((FrameworkElement) sender).DataContext;
            viewModel.SetIsPreviewed(true);
        }

        private void OnMouseLeave_AutoAcc(object sender, MouseEventArgs e)
        {
            var viewModel = (AutoAccButtonViewModel)((FrameworkElement)sender).DataContext;
            viewModel.SetIsPreviewed(false);
        }

        private Geometry CreateArrowGeometry()
        {
            // Same arrow band as the progress control: outer radius 90, inner radius 86, head
            // pointing left.
            return Geometry.Parse("M 100 93 A 90 90 0 0 0 10 3 L 10 0 L 0 5 L 10 10 L 10 7 A 86 86 0 0 1 96 93 Z");
        }

        private Geometry CreateArrowSliceGeometry(double arc)
        {
            return new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Intersect,
                Geometry1 = CreateArrowGeometry(),
                Geometry2 = GetIntersectingGeometry(arc)
            };
        }

        private Geometry CreateQuarterPieGeometry()
        {
            return Geometry.Parse("M 0 93 L 0 13 L 10 13 A 80 80 0 0 1 90 93 Z");
        }

        private Geometry CreateSliceGeometry(double arc)
        {
            return new CombinedGeometry
            {
                GeometryCombineMode = GeometryCombineMode.Intersect,
                Geometry1 = CreateQuarterPieGeometry(),
                Geometry2 = GetIntersectingGeometry(arc)
            };
        }

        /// <summary>
        /// Unlike the progress control's version, arc is already in radians; π/4 puts the far
        /// vertex at (707.1, -614.1).
        /// </summary>
        private Geometry GetIntersectingGeometry(double arc)
        {
            return new PathGeometry()
            {
                Figures = new PathFigureCollection(new[]
                {
                    new PathFigure
                    {
                        StartPoint = new Point(0d, 93d),
                        IsClosed = true,
                        Segments = new PathSegmentCollection(new PathSegment[]
                        {
                            new LineSegment {Point = new Point(Math.Cos(arc)*1000d, 93d - Math.Sin(arc)*1000d)},
                            new LineSegment {Point = new Point(1000, 93)},
                        })
                    }
                })
            };
        }

        /// <summary>
        /// π/4 radians is 45 degrees, so the slice is the part of the quarter pie between the
        /// baseline and the 45-degree line.
        /// </summary>
        public Geometry Slice => CreateSliceGeometry(Math.PI / 4d);
        public Geometry QuarterPie => CreateQuarterPieGeometry();
        public Geometry Arrow => CreateArrowGeometry();
        public Geometry ArrowSlice => CreateArrowSliceGeometry(Math.PI / 4d);

        // flag to avoid re-entrant code.
        private bool _durationChangingInternally;

        /// <summary>
        /// Called when the user changes the duration selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DurationComboBox_OnSelectionChangedRight(object sender, SelectionChangedEventArgs e)
        {
            DurationComboBoxChanged(sender, Side.Right);
        }

        private void DurationComboBox_OnSelectionChangedLeft(object sender, SelectionChangedEventArgs e)
        {
            DurationComboBoxChanged(sender, Side.Both);
        }

        /// <summary>
        /// Change the duration for the specified side.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="side"></param>
        private void DurationComboBoxChanged(object sender, Side side)
        {
            // A SelectionChanged raised while SetDurationOption is running returns here instead of
            // setting the option again.
            if (_durationChangingInternally)
                return;
            _durationChangingInternally = true;
            ComboBox combo = null;
            try
            {
                combo = sender as ComboBox;
                // If the DataContext is not an AutoAcclimatizationViewModel, nothing is set; a
                // sender that is not a ComboBox throws at this access.
                var dataContext = combo.DataContext as AutoAcclimatizationViewModel;
                // A cleared selection is passed on as null.
                dataContext?.SetDurationOption(side, (AudiologyAdjustmentOption) combo.SelectedItem);
            }
            finally
            {
                // Runs even if SetDurationOption throws, so later selections are not ignored for
                // good.
                _durationChangingInternally = false;
            }
        }

    }
}
