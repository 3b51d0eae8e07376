/*
 * Overlays translucent text watermarks on a graph: a connection-status message and two conditional
 * notices, one of them driven by max gain in the current memory and one by open-ear fittings. The
 * labels are created once in the constructor and kept in a dictionary keyed by WatermarkId;
 * Decorate sets their text and visibility, adds them to the graph and subscribes to axis changes,
 * and UnDecorate reverses both. Vertical positions follow the Y axis midpoint and are recalculated
 * whenever the axis object is replaced or reports a change. Text and visibility are refreshed from
 * GraphingData property-change notifications, each property name updating only the watermark that
 * depends on it.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;
using System.Drawing;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    public class WatermarkDecorator : GraphDecoratorBase
    {
        #region Members
        /// <summary>
        /// Set only at the end of Decorate and cleared at the end of UnDecorate.
        /// </summary>
        private bool _isDecorated;
        // <summary>
        // Indicates whether or not this decorator is applied to the associated GraphControl.
        // </summary>
        public bool IsDecorated
        {
            get { return _isDecorated; }
        }

        /// <summary>
        /// Keys for the three labels held in _watermarkLabels.
        /// </summary>
        private enum WatermarkId
        {
            Standard,
            Fog,
            NAOpenEar
        }

        /// <summary>
        /// Holds exactly one label per WatermarkId, filled by the constructor.
        /// </summary>
        private Dictionary<WatermarkId, GraphLabel> _watermarkLabels = new Dictionary<WatermarkId, GraphLabel>();
        #endregion Members

        #region Constructors
        public WatermarkDecorator(IGraphingData graphingData, Hia.Audiology.Side side, Zenrovio.Graphing.GraphControl.GraphControl graphControl) :
            base(graphingData, side, graphControl)
        {            
            // X positions are fixed at 1000, 700 and 1300; the Y values are placeholders that
            // SetWatermarkLabelCoordinates replaces on Decorate.
            _watermarkLabels.Add(WatermarkId.Standard, CreateGraphLabel(string.Empty, new PointF(1000, CalculateMidYAxis())));            
            _watermarkLabels.Add(WatermarkId.Fog, CreateGraphLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_Fog), new PointF(700, CalculateMidYAxis() + 10)));
            _watermarkLabels.Add(WatermarkId.NAOpenEar, CreateGraphLabel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_NAOpenEar), new PointF(1300, CalculateMidYAxis() - 10)));
        }
        #endregion Constructors

        #region GraphDecoratorBase Overrides
        protected override void Decorate()
        {
            // A second Decorate would add duplicate labels and handlers, so it is skipped.
            if (IsDecorated)
            {
                return;
            }

            base.Decorate();

            // Text and visibility are set before the labels are added, so a stale watermark is
            // never shown.
            UpdateWatermark();

            // Add a YAxisChanged event handler to the GraphControl.
            GraphControl.YAxisChanged += GraphControl_YAxisChanged;

            // Add a Changed event handler to the GraphControl's YAxis.
            GraphControl.YAxis.Changed += YAxis_Changed;

            // Add the watermark labels.            
            foreach (GraphLabel watermarkLabel in _watermarkLabels.Values)
            {
                // The same label instances are added on every decorate cycle.
                GraphControl.Labels.Add(watermarkLabel);
            }

            // Position the watermark labels.
            SetWatermarkLabelCoordinates();

            // Set last, so IsDecorated reads false while decoration is still in progress.
            _isDecorated = true;
        }

        protected override void UnDecorate()
        {
            // Skipped when not decorated so handlers are not removed twice.
            if (!IsDecorated)
            {
                return;
            }

            // Remove the YAxisChanged event handler from the GraphControl.
            GraphControl.YAxisChanged -= GraphControl_YAxisChanged;

            // Remove the Changed event handler from the GraphControl's YAxis.
            GraphControl.YAxis.Changed -= YAxis_Changed;

            // Remove the watermark labels.            
            foreach (GraphLabel watermarkLabel in _watermarkLabels.Values)
            {
                // Removes the first entry equal to each label; Equals is used instead of an index
                // because other decorators may have shifted the list.
                for (int index = 0; index < GraphControl.Labels.Count; index++)
                {
                    if (watermarkLabel.Equals(GraphControl.Labels[index]))
                    {
                        GraphControl.Labels.RemoveAt(index);
                        break;
                    }
                }
            }            

            // Base teardown runs after the labels are gone.
            base.UnDecorate();
            _isDecorated = false;
        }

        #endregion GraphDecoratorBase Overrides

        #region Methods

        /// <summary>
        /// The 128 alpha makes the gray text about half transparent, so the curves stay readable
        /// under it.
        /// </summary>
        private GraphLabel CreateGraphLabel(string text, PointF anchorPoint)
        {
            return new Zenrovio.Graphing.GraphControl.GraphLabel(
                    text,
                    new Font("Arial", 22.0f, FontStyle.Bold), /* set to 22 FontSize to make things look better with lower res display */
                    Color.FromArgb(128, Color.Gray),
                    315,
                    new Border(new LineStyle(), false),
                    Color.Transparent,
                    false,
                    true,
                    false,
                    anchorPoint,
                    StringAlignment.Center,
                    StringAlignment.Center,
                    AxisType.Primary,
                    AxisType.Primary
                );
        }

        /// <summary>
        /// Fog and NAOpenEar sit 10 units either side of the midpoint, swapped on a reversed axis
        /// so they keep their on-screen order; for example, Min -10 and Max 120 give a midpoint of
        /// 55, Fog at 65 and NAOpenEar at 45, or Fog 45 and NAOpenEar 65 when reversed.
        /// </summary>
        private void SetWatermarkLabelCoordinates()
        {
            float midYAxis = CalculateMidYAxis();

            _watermarkLabels[WatermarkId.Standard].AnchorPoint.Y = midYAxis;
            // Only Y is changed; X keeps the value set in the constructor.
            _watermarkLabels[WatermarkId.Fog].AnchorPoint.Y = midYAxis + (GraphControl.YAxis.Reversed ? -10 : 10);
            _watermarkLabels[WatermarkId.NAOpenEar].AnchorPoint.Y = midYAxis + (GraphControl.YAxis.Reversed ? 10 : -10);
        }

        /// <summary>
        /// Midpoint as Min plus half the range: Min -10, Max 120 gives -10 + 65 = 55.
        /// </summary>
        private float CalculateMidYAxis()
        {
            return System.Convert.ToSingle(GraphControl.YAxis.Min + ((GraphControl.YAxis.Max - GraphControl.YAxis.Min) / 2.0));
        }

        /// <summary>
        /// Picks the status text: empty when the side is unsupported, when a live instrument can be
        /// reached or when the side came from the cloud; otherwise a not-sendable, not-downloadable
        /// or offline message.
        /// </summary>
        private void UpdateWatermark()
        {
            if (GraphingData.IsSideSupported)
            {
                if (GraphingData.IsFittingInstrumentSourceLive)
                {
                    // If we can't communciate with the instrument then notify the user that any adjustments made to the fitting will not be sent to the instrument.
                    if (GraphingData.CanCommunicateWithLiveInstrument)
                    {
                        _watermarkLabels[WatermarkId.Standard].Value = string.Empty;
                    }
                    else
                    {
                        _watermarkLabels[WatermarkId.Standard].Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_NotSendable);
                    }
                }
                else if (GraphingData.IsSideFromCloud)                
                {
                    _watermarkLabels[WatermarkId.Standard].Value = string.Empty;
                }
                else if (GraphingData.WasSideOriginallyLive)
                {
                    // Display a watermark indicating that this fitting was downloaded and any adjustments made to the fitting will not be able to be sent back to the instrument.
                    _watermarkLabels[WatermarkId.Standard].Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_NotDownloadable);
                }
                else
                {
                    _watermarkLabels[WatermarkId.Standard].Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWindow_Offline);
                }
            }
            else
            {
                _watermarkLabels[WatermarkId.Standard].Value = string.Empty;
            }

            // The label is hidden whenever its text is empty, so each empty-text branch above also
            // hides it.
            _watermarkLabels[WatermarkId.Standard].Visible = (_watermarkLabels[WatermarkId.Standard].Value != string.Empty);
            
            UpdateFogWatermark();
            UpdateNaOpenEarWatermark();
        }

        private void UpdateFogWatermark()
        {
            // The short-circuit means the instrument is asked about max gain only when the side is
            // supported; the label shows only for an enabled current memory.
            _watermarkLabels[WatermarkId.Fog].Visible = GraphingData.IsSideSupported && GraphingData.Instrument.CurrentlyInMaxGain(GraphingData.CurrentMemoryIndex) && GraphingData.IsCurrentMemoryEnabled;
        }

        private void UpdateNaOpenEarWatermark()
        {
            // Shown only on the Manual or ActivityLevels views, for an open-ear fitting, when the
            // fitting lacks the SquareOffHearingLoss feature.
            _watermarkLabels[WatermarkId.NAOpenEar].Visible = GraphingData.IsSideSupported && ViewTypeDoesNotSupportOpenEar(AppController.Instance.ActiveView) && GraphingData.IsOpenEar && !GraphingData.SupportsFeature(FittingFeatures.SquareOffHearingLoss);
        }

        private static bool ViewTypeDoesNotSupportOpenEar(IView view)
        {
            return view.IsViewType(FittingViewType.Manual) || view.IsViewType(FittingViewType.ActivityLevels);
        }

        #endregion Methods

        #region Event Handlers
        /// <summary>
        /// Moves the Changed subscription from the old axis to the new one, so later range changes
        /// on the new axis still reposition the labels.
        /// </summary>
        private void GraphControl_YAxisChanged(object sender, AxisChangedEventArgs e)
        {
            e.PreviousAxis.Changed -= YAxis_Changed;
            e.CurrentAxis.Changed += YAxis_Changed;

            SetWatermarkLabelCoordinates();
        }        

        private void YAxis_Changed(object sender, System.EventArgs e)
        {
            SetWatermarkLabelCoordinates();
        }

        /// <summary>
        /// Base handling runs first; the property name then decides which watermark is refreshed.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            // Model curves can change the max-gain state that the fog label depends on.
            if (e.PropertyName == "ModelCurves")
            {
                UpdateFogWatermark();
            }

            if (e.PropertyName == "IsCurrentMemoryEnabled")
            {
                UpdateFogWatermark();
            }

            // A change to the connection-status text reruns the full update, which also refreshes
            // the other two labels.
            if (e.PropertyName == "ConnectionStatusWatermarkText")
            {
                UpdateWatermark();
            }

            if (e.PropertyName == "IsOpenEar")
            {
                UpdateNaOpenEarWatermark();
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Open-ear visibility depends on the active view, so it is recomputed when the view
        /// changes.
        /// </summary>
        private void Instance_ViewChanged(object sender, Framework.MVC.ViewChangedEventArgs e)
        {
            UpdateNaOpenEarWatermark();
        }
    }
}
