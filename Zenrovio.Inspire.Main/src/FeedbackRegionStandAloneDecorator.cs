/*
 * Shades each frequency band that the provider flags as potential feedback with a translucent gray
 * rectangle on the graph. RegenerateRegions removes any earlier rectangles and builds one region
 * per band. It runs on Decorate and on every FeedbackRegionsChanged event. UnDecorate unsubscribes
 * and removes the regions. All regions share the provider's IsMemoryEnabled visibility, read at
 * regeneration time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Region = Zenrovio.Graphing.GraphControl.Region;
using PointF = Zenrovio.Graphing.GraphControl.PointF;

namespace Zenrovio.Inspire.Main
{
    class FeedbackRegionStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        #region Member Declarations

        MaxStableGainDataProvider _MaxStableGainDataProvider;
        /// <summary>
        /// Holds the regions currently added to the graph, so they can be removed later. It is null
        /// while none are registered.
        /// </summary>
        Region[] _FeedbackRegions;
        bool _IsDecorated = false;

        #endregion

        #region Constructor(s) and Finalizer(s) 

        public FeedbackRegionStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider) :
            base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
        }

        #endregion

        #region Private Methods 

        /// <summary>
        /// Each rectangle spans Y from -20 to 90, and its X edges are clamped to at least the
        /// X-axis minimum. For example, with an axis minimum of 100, a band from 50 to 300 becomes
        /// 100 to 300, and a band from 20 to 80 collapses to zero width at 100.
        /// </summary>
        private void RegenerateRegions()
        {
            // The earlier regions are removed first, so repeated change events do not stack
            // duplicates on the graph.
            UnregisterRegions();

            List<FeedbackBand> feedbackBands = _MaxStableGainDataProvider.BandsWithPotentialFeedback;

            // An empty band list gives an empty array, so no regions are added.
            _FeedbackRegions = new Region[feedbackBands.Count];

            bool isMemoryEnabled = _MaxStableGainDataProvider.IsMemoryEnabled;
            float height = -20;
            float maxTop = 90;
            float leftAxisMin = Convert.ToSingle(GraphControl.XAxis.Min);

            for (int i = 0; i < _FeedbackRegions.Length; ++i)
            {
                Region region = new Region();
                region.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ficCouLabelFeedback);
                region.Tag = new GraphObjectDescriptor(1200);
                region.RegionStyle = new RegionStyle(Color.FromArgb(64, Color.Gray), FillGradientType.None, System.Drawing.SystemColors.Window, true);

                float leftX = Math.Max(leftAxisMin, (float)feedbackBands[i].Band.LowFrequency);
                float rightX = Math.Max(leftAxisMin, (float)feedbackBands[i].Band.HighFrequency);
                // The corners are added in order: bottom-left, top-left, top-right, bottom-right.
                region.Points.Add(new PointF(leftX, height));
                region.Points.Add(new PointF(leftX, maxTop));
                region.Points.Add(new PointF(rightX, maxTop));
                region.Points.Add(new PointF(rightX, height));

                region.Visible = isMemoryEnabled;

                _FeedbackRegions[i] = region;
                AddRegionToGraphControl(region, true);
            }
        }

        /// <summary>
        /// Removes every registered region from the graph and drops the array. It does nothing when
        /// no regions are registered.
        /// </summary>
        private void UnregisterRegions()
        {
            if (_FeedbackRegions != null)
            {
                for (int i = 0; i < _FeedbackRegions.Length; ++i)
                {
                    RemoveRegionFromGraphControl(_FeedbackRegions[i]);
                    _FeedbackRegions[i] = null;
                }
                _FeedbackRegions = null;
            }
        }

        #endregion

        #region Overrides

        protected override void Decorate()
        {
            if (_IsDecorated) { return; }

            _IsDecorated = true;

            RegenerateRegions();

            _MaxStableGainDataProvider.FeedbackRegionsChanged += new EventHandler(MaxStableGainDataProvider_FeedbackRegionsChanged);

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated) { return; }

            _IsDecorated = false;

            // The base undecoration runs before the unsubscribe, and the regions are removed last.
            base.UnDecorate();

            _MaxStableGainDataProvider.FeedbackRegionsChanged -= new EventHandler(MaxStableGainDataProvider_FeedbackRegionsChanged);

            UnregisterRegions();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Rebuilds every region from the provider's current band list.
        /// </summary>
        void MaxStableGainDataProvider_FeedbackRegionsChanged(object sender, EventArgs e)
        {
            RegenerateRegions();
        }

        #endregion 
    }
}
