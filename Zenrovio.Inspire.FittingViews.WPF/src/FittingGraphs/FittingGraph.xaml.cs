/*
 * Drives the code-behind of a fitting graph user control: it fills in the response-curve legend
 * and clears selections on a background click. When an app setting allows, it adds test commands
 * to the context menu once the control has loaded. It also grows and shrinks the indicator grid as
 * the mouse enters and leaves, with the shrunken size tied to the graph control's width. The mouse
 * handlers share two delay timers, so that entering again cancels a shrink that has not finished.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using System.Windows.Threading;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
	/// <summary>
	/// Interaction logic for FittingGraph.xaml
	/// </summary>
    public partial class FittingGraph : UserControl
    {
		/// <summary>
		/// Set after the test menu items are added, so that a later Loaded event does not add them
		/// a second time.
		/// </summary>
		private bool _testMenuAdded;
		/// <summary>
		/// Timers from the last mouse leave: the first starts the shrink animation and the second
		/// settles the final scale. Both stay null until the mouse leaves, and mouse enter stops
		/// and clears them.
		/// </summary>
		private DispatcherTimer _mouseLeaveTimer1;
		private DispatcherTimer _mouseLeaveTimer2;

		public FittingGraph()
		{
			InitializeComponent();

			// Starts with the single-compression legend texts; callers switch to the dual texts by
			// calling the method again with true.
			this.UpdateGraphLegendForDualCRInstruments(false);
			// The test menu items are added on Loaded rather than here, because the handler reads
			// the view model from DataContext.
			this.Loaded += FittingGraph_Loaded;
		}

		private void FittingGraph_Loaded(object sender, RoutedEventArgs e)
		{
			this.AddAutomatedTestingMenuItems();
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Clicking on nothingness clears the selections
			FittingGraphViewModel vmFittingGraph = this.DataContext as FittingGraphViewModel;
			// With no view model, or one of another type, the click leaves all selections as they
			// are.
			if (vmFittingGraph != null)
			{
				vmFittingGraph.ResponseCurves.ForEachCurveViewModel(vm => vm.ClearAllSelectedIndices());
				vmFittingGraph.MusicBars.ClearAllSelections();
			}
		}

		/// <summary>
		/// Clears and then sets the legend text, sort order and report visibility on the min/max
		/// path of each of the soft, average and loud curves. It can be called again at any time to
		/// switch between the two sets of texts.
		/// </summary>
		public void UpdateGraphLegendForDualCRInstruments(bool supportsDualCompression)
		{
			//
			//  Explicitly clear out the legend text when starting
			//
			LegendHelper.SetLegendText(this._responseCurves._softCurveControl.MinMaxPath, null);
			LegendHelper.SetLegendText(this._responseCurves._averageCurveControl.MinMaxPath, null);
			LegendHelper.SetLegendText(this._responseCurves._loudCurveControl.MinMaxPath, null);

			string softTextString = UITranslator.GetString(InspireStringKeys.CurveData_SoftCurveInput);
			string averageTextString = UITranslator.GetString(InspireStringKeys.CurveData_AverageCurveInput);
			string loudTextString = UITranslator.GetString(InspireStringKeys.CurveData_LoudCurveInput);

			// In dual-compression mode, the soft and average curves show the lower-compression
			// texts and the loud curve shows the upper-compression text.
			if (supportsDualCompression)
			{
				softTextString = UITranslator.GetString(InspireStringKeys.CurveData_SoftLowerCompression);
				averageTextString = UITranslator.GetString(InspireStringKeys.CurveData_AverageLowerCompression);
				loudTextString = UITranslator.GetString(InspireStringKeys.CurveData_UpperCompression);
			}

			LegendHelper.SetLegendText(this._responseCurves._softCurveControl.MinMaxPath, softTextString);
			// Sort orders 200, 210 and 220 keep the legend entries in soft, average, loud order.
			LegendHelper.SetLegendSortOrder(this._responseCurves._softCurveControl.MinMaxPath, 200);
			LegendHelper.SetReportLegendVisibility(this._responseCurves._softCurveControl.MinMaxPath, Visibility.Collapsed);

			LegendHelper.SetLegendText(this._responseCurves._averageCurveControl.MinMaxPath, averageTextString);
			LegendHelper.SetLegendSortOrder(this._responseCurves._averageCurveControl.MinMaxPath, 210);
			LegendHelper.SetReportLegendVisibility(this._responseCurves._averageCurveControl.MinMaxPath, Visibility.Collapsed);

			LegendHelper.SetLegendText(this._responseCurves._loudCurveControl.MinMaxPath, loudTextString);
			LegendHelper.SetLegendSortOrder(this._responseCurves._loudCurveControl.MinMaxPath, 220);
			LegendHelper.SetReportLegendVisibility(this._responseCurves._loudCurveControl.MinMaxPath, Visibility.Collapsed);
		}

		private void AddAutomatedTestingMenuItems()
		{
			// Nothing is added unless the app setting is on, and then only once per control
			// because of _testMenuAdded.
			if (AutomatedTestingViewModel.AppSetting_EnableTestableCurves)
			{
				if (this._testMenuAdded)
					return;

				FittingGraphViewModel vmFittingGraph = this.DataContext as FittingGraphViewModel;

				// If the grid has no context menu, each Add is skipped by the null-conditional
				// operator, yet the flag below is still set.
				this._normalGraphsGrid.ContextMenu?.Items.Add(new Separator());

				MenuItem displayCurveDataMenuItem = new MenuItem();
				displayCurveDataMenuItem.Header = "View Curve Data";
				displayCurveDataMenuItem.IsCheckable = true;
				displayCurveDataMenuItem.IsChecked = false;
				displayCurveDataMenuItem.IsEnabled = true;
				// Each item is bound to a command on the view model's AutomatedTesting object, and
				// only "View Curve Data" is checkable.
				displayCurveDataMenuItem.Command = vmFittingGraph.AutomatedTesting.DisplayCurveData;
				this._normalGraphsGrid.ContextMenu?.Items.Add(displayCurveDataMenuItem);

				MenuItem selectSoftCurvePointMenuItem = new MenuItem();
				selectSoftCurvePointMenuItem.Header = "Select Soft Curve";
				selectSoftCurvePointMenuItem.IsCheckable = false;
				selectSoftCurvePointMenuItem.IsChecked = false;
				selectSoftCurvePointMenuItem.IsEnabled = true;
				selectSoftCurvePointMenuItem.Command = vmFittingGraph.AutomatedTesting.SelectSoftCurve;
				this._normalGraphsGrid.ContextMenu?.Items.Add(selectSoftCurvePointMenuItem);

				MenuItem selectAverageCurvePointMenuItem = new MenuItem();
				selectAverageCurvePointMenuItem.Header = "Select Average Curve";
				selectAverageCurvePointMenuItem.IsCheckable = false;
				selectAverageCurvePointMenuItem.IsChecked = false;
				selectAverageCurvePointMenuItem.IsEnabled = true;
				selectAverageCurvePointMenuItem.Command = vmFittingGraph.AutomatedTesting.SelectAverageCurve;
				this._normalGraphsGrid.ContextMenu?.Items.Add(selectAverageCurvePointMenuItem);

				MenuItem selectLoudCurvePointMenuItem = new MenuItem();
				selectLoudCurvePointMenuItem.Header = "Select Loud Curve";
				selectLoudCurvePointMenuItem.IsCheckable = false;
				selectLoudCurvePointMenuItem.IsChecked = false;
				selectLoudCurvePointMenuItem.IsEnabled = true;
				selectLoudCurvePointMenuItem.Command = vmFittingGraph.AutomatedTesting.SelectLoudCurve;
				this._normalGraphsGrid.ContextMenu?.Items.Add(selectLoudCurvePointMenuItem);

				MenuItem selectMaxOutputCurveMenuItem = new MenuItem();
				selectMaxOutputCurveMenuItem.Header = "Select Max Output Curve";
				selectMaxOutputCurveMenuItem.IsCheckable = false;
				selectMaxOutputCurveMenuItem.IsChecked = false;
				selectMaxOutputCurveMenuItem.IsEnabled = true;
				selectMaxOutputCurveMenuItem.Command = vmFittingGraph.AutomatedTesting.SelectMaxOutputCurve;
				this._normalGraphsGrid.ContextMenu?.Items.Add(selectMaxOutputCurveMenuItem);

				this._testMenuAdded = true;
			}
		}

		private void graphIndicatorGrid_MouseEnter(object sender, MouseEventArgs e)
		{
			// When the mouse is over the graph, increase the size of the
			// graph slightly to indicate it is active, and allow drag handling
			// to move the graph sliders around

			if (this._mouseLeaveTimer1 != null)
			{
				// Stops a pending shrink from a recent mouse leave, so that it cannot start or
				// settle after the grid has grown again.
				this._mouseLeaveTimer1.Stop();
				this._mouseLeaveTimer1 = null;
			}
			if (this._mouseLeaveTimer2 != null)
			{
				this._mouseLeaveTimer2.Stop();
				this._mouseLeaveTimer2 = null;
			}

			ExponentialEase easing = new ExponentialEase();
			easing.EasingMode = EasingMode.EaseInOut;

			// Reads the current scale, which may be part way through a shrink, so that the growth
			// starts from there without a jump.
			double currentScaleX = ((ScaleTransform)this.graphIndicatorGrid.RenderTransform).ScaleX;

			DoubleAnimation animation = new DoubleAnimation();
			animation.From = currentScaleX;
			animation.To = 1.0;
			animation.Duration = TimeSpan.FromMilliseconds(250.0);
			animation.EasingFunction = easing;

			// A new transform with a base scale of 1.0 replaces the old one. Once the animations
			// are removed after 250 ms, the property falls back to that base, which already equals
			// the end value.
			var scaleTransform = new ScaleTransform();
			this.graphIndicatorGrid.RenderTransform = scaleTransform;
			// Origin (0,0) makes the scaling grow and shrink toward the grid's top-left corner.
			this.graphIndicatorGrid.RenderTransformOrigin = new Point(0.0, 0.0);
			scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
			scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
			// The timer returned here is not stored, so a later mouse leave does not cancel it.
			Shared.Controls.WPF.Extensions.DelayInvoke(Dispatcher.CurrentDispatcher, TimeSpan.FromMilliseconds(250.0)
				, () =>
				{
					scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
					scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
				});
		}

		private void graphIndicatorGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			// When the mouse leave the graph, shrink the size back to the
			// default size. The size calculation needs to take the actual graph
			// size into account for the ultra-small graph.

			ExponentialEase easing = new ExponentialEase();
			easing.EasingMode = EasingMode.EaseInOut;

			double currentScaleX = ((ScaleTransform)this.graphIndicatorGrid.RenderTransform).ScaleX;

			DoubleAnimation animation = new DoubleAnimation();
			animation.From = currentScaleX;
			animation.To = CalculateCurrentScaleRatio();
			animation.Duration = TimeSpan.FromMilliseconds(500.0);
			animation.EasingFunction = easing;

			// The new transform's base equals the current scale, so the grid holds its size during
			// the 250 ms wait before the animation starts.
			var scaleTransform = new ScaleTransform(currentScaleX, currentScaleX);
			this.graphIndicatorGrid.RenderTransform = scaleTransform;
			this.graphIndicatorGrid.RenderTransformOrigin = new Point(0.0, 0.0);
			// The shrink begins 250 ms after the mouse leaves and runs for 500 ms.
			this._mouseLeaveTimer1 = Shared.Controls.WPF.Extensions.DelayInvoke(Dispatcher.CurrentDispatcher, TimeSpan.FromMilliseconds(250.0)
				, () =>
				{
					scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
					scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
				});

			// This runs at 750 ms, which is the 250 ms delay plus the 500 ms animation. Removing
			// the animations would drop the scale back to its base value, so the scale is then set
			// to the ratio directly. The ratio is computed again in case the width changed in the
			// meantime.
			this._mouseLeaveTimer2 = Shared.Controls.WPF.Extensions.DelayInvoke(Dispatcher.CurrentDispatcher, TimeSpan.FromMilliseconds(750.0),
				() =>
				{
					scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
					scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);

					double currentScale = CalculateCurrentScaleRatio();
					((ScaleTransform)this.graphIndicatorGrid.RenderTransform).ScaleX = currentScale;
					((ScaleTransform)this.graphIndicatorGrid.RenderTransform).ScaleY = currentScale;
				});
		}

		/// <summary>
		/// Sets the base scale from the new width. While an animation is running, the animated
		/// value still takes precedence over this base.
		/// </summary>
		private void _graphControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Adjust the scale whenever the drawing grid surface changes
			ScaleTransform scaleTransform = (ScaleTransform)this.graphIndicatorGrid.RenderTransform;
			double scale = CalculateCurrentScaleRatio();

			scaleTransform.ScaleX = scale;
			scaleTransform.ScaleY = scale;
		}

		/// <summary>
		/// The scale is the graph width divided by 372, capped at 1. For example, a width of 186
		/// gives 0.5 and a width of 500 gives 1.0. A width of 0, before layout, gives 0.
		/// </summary>
		private double CalculateCurrentScaleRatio()
		{
			// Scale is calculate to keep the icon from being too large in the small graph
			// (based in the current width of the graph control)

			double currentRatio = Math.Min(1.0, (this._graphControl.ActualWidth / 372.0));

			return currentRatio;
		}
	}
}
