/*
 * Shows a large, half-transparent grey text watermark, centred vertically on the Y axis, when
 * maximum stable gain curves cannot be shown: either the data provider reports them unavailable,
 * or the instrument source is Custom. Decorate builds the label, adds it to the graph's label
 * collection, and subscribes to Y-axis maximum changes and MSG curve changes. UnDecorate reverses
 * these steps, and _IsDecorated guards both methods. Both handlers dereference _WatermarkLabel, so
 * they are attached only while the label exists.
 */
using System;
using System.Drawing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing.GraphControl;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Watermark decorator to communicate to the practitioner that the MSG curves are not available on the hearing instrument.
    /// </summary>
    internal class MSGWatermarkStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        /// <summary>
        /// Set once at construction, so whether the Custom-fit message can appear never changes for
        /// an instance.
        /// </summary>
        private readonly FittingInstrumentSource _ContextInitializeCondition;
        private MaxStableGainDataProvider _MaxStableGainDataProvider;
        private GraphLabel _WatermarkLabel;
        private bool _IsDecorated;

        public MSGWatermarkStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider, FittingInstrumentSource contextInitializeCondition)
            : base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
            _ContextInitializeCondition = contextInitializeCondition;
        }

        /// <summary>
        /// Returns the midpoint of the Y axis range in axis units; for example, Min -10 and Max 130
        /// give -10 + 140 / 2 = 60.
        /// </summary>
        private float CalculateMidYAxis()
        {
            return Convert.ToSingle(GraphControl.YAxis.Min + (GraphControl.YAxis.Max - GraphControl.YAxis.Min) / 2);    //Need to calculate mid point since we have two layers of control nesting
        }

        /// <summary>
        /// Re-centres the watermark vertically whenever the axis maximum changes; the X anchor set
        /// in Decorate is left as it is.
        /// </summary>
        void YAxis_MaxChanged(object sender, EventArgs e)
        {
            _WatermarkLabel.AnchorPoint.Y = CalculateMidYAxis();
        }

        private void RefreshLabel()
        {
            // Missing curves take precedence over the Custom check; if neither applies, the string
            // stays empty and the label is hidden.
            string watermarkString = string.Empty;
            if (!_MaxStableGainDataProvider.AreMSGCurvesAvailable)
            {
                watermarkString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MSG_UNAVAILABLE_WATERMARK);
            }
            else if (_ContextInitializeCondition == FittingInstrumentSource.Custom)
            {
                watermarkString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MSG_UNAVAILABLE_FOR_CUSTOM_FITS_WATERMARK);
            }
            _WatermarkLabel.Value = watermarkString;
            _WatermarkLabel.Visible = watermarkString != string.Empty;
        }

        protected override void Decorate()
        {
            // Makes repeated Decorate calls a no-op, so the label is not added twice and the
            // handlers are not subscribed twice.
            if (_IsDecorated)
            {
                return;
            }
            _IsDecorated = true;

            _WatermarkLabel = new GraphLabel(string.Empty, new Font("Arial", 20.5f, FontStyle.Bold), Color.FromArgb(128, Color.Gray), 322f, new Border(new LineStyle(), false),
                                       Color.Transparent, false, true, false, new Zenrovio.Graphing.GraphControl.PointF(1000, CalculateMidYAxis()), StringAlignment.Center, StringAlignment.Center, AxisType.XAxis, AxisType.XAxis);

            // Need to directly add to the GraphLabels collection so that it is rendered below the LineCollections and other GraphObjects
            GraphControl.Labels.Add(_WatermarkLabel);

            //Updates the anchor point Y value for smaller graphs
            GraphControl.YAxis.MaxChanged += new System.EventHandler(this.YAxis_MaxChanged);
            _MaxStableGainDataProvider.MaxStableGainCurvesChanged += new System.EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);

            // Sets the initial text and visibility; after this, only MSG curve change events
            // update them.
            RefreshLabel();
            
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated)
            {
                return;
            }
            _IsDecorated = false;

            base.UnDecorate();

            // Handlers are detached before the label is set to null below, because both of them
            // dereference the label.
            GraphControl.YAxis.MaxChanged -= new System.EventHandler(this.YAxis_MaxChanged);
            _MaxStableGainDataProvider.MaxStableGainCurvesChanged -= new System.EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            
            // Removes only the first label equal to the watermark, then stops scanning.
            for (int i = 0; i < GraphControl.Labels.Count; i++)
            {
                if (_WatermarkLabel.Equals(GraphControl.Labels[i]))
                {
                    GraphControl.Labels.RemoveAt(i);
                    break;
                }
            }
            _WatermarkLabel = null;
        }

        private void MaxStableGainDataProvider_MaxStableGainCurvesChanged(object sender, System.EventArgs e)
        {
            RefreshLabel();
        }
    }
}
