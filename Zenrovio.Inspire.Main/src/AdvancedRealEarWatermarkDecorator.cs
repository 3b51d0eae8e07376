/*
 * Places three half-transparent gray watermark labels on one side's graph: connection status, an
 * earhook "open" note, and an invalid-audiometric-data warning. Each label is shown or hidden
 * according to current state. Decorate creates the labels around the vertical middle of the Y
 * axis, subscribes to Y-axis maximum changes and to the provider's last-confirmed-audiogram side
 * changes, then sets each label's text and visibility. UnDecorate unsubscribes and removes the
 * labels. The connection label is refreshed on ConnectionStatusWatermarkText property changes,
 * while the earhook label is set only during Decorate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Collections.Generic;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    internal class AdvancedRealEarWatermarkDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Keys for the three labels in _WatermarkLabels.
        /// </summary>
        private enum WatermarkType
        {
            ConnectionStatus,
            Earhook,
            InvalidAudiometricData
        }

        /// <summary>
        /// Filled in Decorate and cleared in UnDecorate. The update methods and handlers index it
        /// directly, so they need the labels to exist.
        /// </summary>
        private Dictionary<WatermarkType, GraphLabel> _WatermarkLabels = new Dictionary<WatermarkType, GraphLabel>();
        private AdvancedRealEarServicesProvider _AdvancedRealEarServicesProvider;

        /// <summary>
        /// Set before the labels are added. A repeated Decorate therefore returns before
        /// Dictionary.Add could throw on duplicate keys.
        /// </summary>
        private bool _IsDecorated;

        public AdvancedRealEarWatermarkDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, AdvancedRealEarServicesProvider advancedRealEarServicesProvider)
            : base(graphingData, side, graphControl)
        {
            _AdvancedRealEarServicesProvider = advancedRealEarServicesProvider;
            // Fonts are chosen only inside Decorate, so UseSmallFont must be set before decoration
            // to have any effect.
            UseSmallFont = false;
        }

        protected override void Decorate()
        {
            if (_IsDecorated)
                return;

            _IsDecorated = true;

            // For example, a Y axis from -10 to 50 gives a midpoint of 20. Connection is anchored
            // at (1000, 20), earhook at (750, 30) and invalid data at (1200, 10).
            float midYAxis = CalculateMidYAxis();

            _WatermarkLabels.Add(WatermarkType.ConnectionStatus, CreateAndAddLabelToGraphControl(new PointF(1000f, midYAxis)));
            _WatermarkLabels.Add(WatermarkType.Earhook, CreateAndAddLabelToGraphControl(new PointF(750f, midYAxis + 10f)));
            _WatermarkLabels.Add(WatermarkType.InvalidAudiometricData, CreateAndAddLabelToGraphControl(new PointF(1200f, midYAxis - 10f)));

            // The invalid-data text is fixed here, and only its visibility changes later.
            _WatermarkLabels[WatermarkType.InvalidAudiometricData].Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InvalidAudiometricData);
            _WatermarkLabels[WatermarkType.InvalidAudiometricData].Font = new System.Drawing.Font("Arial", 15.5F, System.Drawing.FontStyle.Bold);

            if (UseSmallFont)
            {
                _WatermarkLabels[WatermarkType.ConnectionStatus].Font = new System.Drawing.Font("Arial", 15F, System.Drawing.FontStyle.Bold);
                _WatermarkLabels[WatermarkType.Earhook].Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
                _WatermarkLabels[WatermarkType.InvalidAudiometricData].Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            }

            // Only changes to the maximum reposition the labels; a change to YAxis.Min alone does
            // not move them.
            GraphControl.YAxis.MaxChanged += YAxis_MaxChanged;
            _AdvancedRealEarServicesProvider.LastConfirmedAudiogramSideChanged += AdvancedRealEarServicesProvider_LastConfirmedAudiogramSideChanged;

            // Runs after the labels exist, because each update method indexes _WatermarkLabels.
            UpdateConnectionWatermark();
            UpdateEarhookWatermark();
            UpdateInvalidAudiogramWatermark();

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated)
                return;

            _IsDecorated = false;

            // The base is undecorated first, then this class's own subscriptions and labels are
            // torn down.
            base.UnDecorate();

            _AdvancedRealEarServicesProvider.LastConfirmedAudiogramSideChanged -= AdvancedRealEarServicesProvider_LastConfirmedAudiogramSideChanged;
            GraphControl.YAxis.MaxChanged -= YAxis_MaxChanged;

            foreach (GraphLabel label in _WatermarkLabels.Values)
            {
                RemoveLabelFromGraphControl(label);
            }

            _WatermarkLabels.Clear();
        }

        private GraphLabel CreateAndAddLabelToGraphControl(PointF anchorPoint)
        {
            // Each label starts with empty text in 18-point bold Arial, drawn in gray at alpha 128
            // of 255 and centered on its anchor point horizontally and vertically.
            GraphLabel label = new GraphLabel(string.Empty,
                new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold),
                System.Drawing.Color.FromArgb(128, System.Drawing.Color.Gray), 315.0F, new Zenrovio.Graphing.GraphControl.Border(new Zenrovio.Graphing.GraphControl.LineStyle(), false),
                System.Drawing.Color.Transparent, false, true, false, anchorPoint,
                System.Drawing.StringAlignment.Center, System.Drawing.StringAlignment.Center, Zenrovio.Graphing.GraphControl.AxisType.Bottom,
                Zenrovio.Graphing.GraphControl.AxisType.Bottom);

            GraphControl.Labels.Add(label);

            return label;
        }

        private void RemoveLabelFromGraphControl(GraphLabel label)
        {
            // Removes only the first entry in the label list that equals the given label, then
            // stops.
            for (int i = 0; i < GraphControl.Labels.Count; i++)
            {
                if (label.Equals(GraphControl.Labels[i]))
                {
                    GraphControl.Labels.RemoveAt(i);
                    return;
                }
            }
        }

        public bool UseSmallFont { get; set; }

        #region Helper Methods

        private float CalculateMidYAxis()
        {
            // Returns the midpoint of the Y axis, min + (max - min) / 2. For example, an axis from
            // 0 to 120 gives 60.
            return System.Convert.ToSingle(GraphControl.YAxis.Min + (((GraphControl.YAxis.Max - GraphControl.YAxis.Min) / 2.0)));
        }

        #endregion

        #region Event Handlers

        void YAxis_MaxChanged(object sender, EventArgs e)
        {
            // Moves the labels in place by changing AnchorPoint.Y, keeping the same +10 and -10
            // offsets used in Decorate.
            float midYAxis = CalculateMidYAxis();

            _WatermarkLabels[WatermarkType.ConnectionStatus].AnchorPoint.Y = midYAxis;
            _WatermarkLabels[WatermarkType.Earhook].AnchorPoint.Y = midYAxis + 10f;
            _WatermarkLabels[WatermarkType.InvalidAudiometricData].AnchorPoint.Y = midYAxis - 10f;
        }

        private void AdvancedRealEarServicesProvider_LastConfirmedAudiogramSideChanged(object sender, EventArgs e)
        {
            UpdateInvalidAudiogramWatermark();
        }

        #endregion

        private void UpdateEarhookWatermark()
        {
            var earhookText = string.Empty;
            var instrument = GraphingData.Instrument;
            // All three must hold: an instrument is present, its definition supports the
            // earhook-status feature, and the ear is open.
            if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ImmittanceEarhookStatus) && GraphingData.IsOpenEar)
            {
                earhookText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Open);
            }

            _WatermarkLabels[WatermarkType.Earhook].Value = earhookText;
            // Empty text hides the label, so the label is visible exactly when the conditions
            // above set "Open".
            _WatermarkLabels[WatermarkType.Earhook].Visible = (earhookText != string.Empty);
        }

        private void UpdateInvalidAudiogramWatermark()
        {
            // The warning shows whenever the last confirmed audiogram side does not include this
            // graph's side.
            _WatermarkLabels[WatermarkType.InvalidAudiometricData].Visible = !_AdvancedRealEarServicesProvider.LastConfirmedAudiogramSide.IsSideIncluded(Side);
        }

        private void UpdateConnectionWatermark()
        {
            var connectionText = GraphingData.ConnectionStatusWatermarkText;

            _WatermarkLabels[WatermarkType.ConnectionStatus].Value = connectionText;
            _WatermarkLabels[WatermarkType.ConnectionStatus].Visible = (connectionText != string.Empty);
        }

        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            // Only the connection text is re-read on property changes; other properties leave the
            // labels as they are.
            if (e.PropertyName == nameof(IGraphingData.ConnectionStatusWatermarkText))
            {
                UpdateConnectionWatermark();
            }
        }
    }
}
