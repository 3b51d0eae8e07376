/*
 * Presents the feedback canceller adjustment, plus an optional adaptive sensitivity adjustment, as
 * a single adjustment with its own position scale, labels, tooltips and taper. The constructor
 * picks one of three layouts. There are four positions when a sensitivity adjustment is given, one
 * "off" position when the canceller adjustment is null, and three positions otherwise. The
 * Position getter translates the underlying positions into a combined index, and the setter
 * translates back and raises PositionChangeAttempted. The combined taper copies the enabled state
 * of the real adjustment's position 2 through an event subscription, which Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnumsLegacy = InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class CombinedFeedbackCancellationAdjustmentProxy : FittingAdjustmentProxy
    {
        /// <summary>
        /// When non-null, this selects the four-position layout, in which combined positions 0 and
        /// 1 both also set this adjustment.
        /// </summary>
        private readonly IAdjustment _fbcSensitivityAdjustment;
        private readonly Func<string> _getAdaptiveSensitivityTooltip;
        /// <summary>
        /// Holds one label per combined position, ordered by combined index rather than by the real
        /// adjustment's positions.
        /// </summary>
        private readonly string[] _performanceStringList;
        private readonly string[] _toolTipList;
        /// <summary>
        /// The proxy's own taper, with one value per combined position. Only the slot that maps to
        /// real position 2 follows the real taper's enabled state.
        /// </summary>
        private readonly Taper _taper;

        public CombinedFeedbackCancellationAdjustmentProxy(IAdjustment fbcAdjustment,
                                                           IAdjustment fbcSensitivityAdjustment,
                                                           Func<string> getAdaptiveSensitivityTooltip)
            : base(fbcAdjustment)
        {
            _fbcSensitivityAdjustment = fbcSensitivityAdjustment;
            _getAdaptiveSensitivityTooltip = getAdaptiveSensitivityTooltip;
            if (_fbcSensitivityAdjustment!=null)
            {
                var adaptiveSensitivityString = UITranslator.GetString(EnumsLegacy.InspireStringKeys.FBCAdaptiveSensitivityAdjustment);
                List<string> performanceStrings = new List<string>();
                // Combined positions 0 and 1 are both real position 1, differing only in
                // sensitivity position 0 or 1. For example, label 0 is canceller label 1 + ", " +
                // sensitivity label 0 + " " + the adaptive sensitivity text.
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[1] + ", " + _fbcSensitivityAdjustment.PerformanceStringList[0] + " " + adaptiveSensitivityString);
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[1] + ", " + _fbcSensitivityAdjustment.PerformanceStringList[1] + " " + adaptiveSensitivityString);
                // Combined position 2 is real position 2, and combined position 3 is real position
                // 0.
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[2]);
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[0]);
                _performanceStringList = performanceStrings.ToArray();

                // Takes the values 0 to 3, one per combined position.
                _taper = new Taper(new[] { 0d, 1, 2, 3 });
                // Combined position 2 is the one that maps to real position 2, so it copies that
                // enabled state.
                _taper.EnabledStates[2] = fbcAdjustment.Taper.EnabledStates[2];
                // Keeps the slot in step with later changes. The handler is removed again in
                // Dispose.
                fbcAdjustment.Taper.EnabledStateChanged += fbcAdjustmentTaper_EnabledStateChanged;
                _toolTipList = new List<string>()
                                 {
                                     getAdaptiveSensitivityTooltip(),
                                     UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentHigh),
                                     UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentLow),
                                     UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentOff)
                                 }.ToArray();
            }
            else if (fbcAdjustment==null)
            {
                // With no canceller adjustment there is one position, labelled and tooltipped as
                // off, and no event subscription.
                _performanceStringList = new List<string>() { UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentOff) }.ToArray();
                _taper = new Taper(new[] { 0d });
                _toolTipList = new List<string>() { UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentOff) }.ToArray();
            }
            else
            {
                List<string> performanceStrings = new List<string>();
                // Three-position layout: combined 0 is real 1, combined 1 is real 2, and combined
                // 2 is real 0.
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[1]);
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[2]);
                performanceStrings.Add(fbcAdjustment.PerformanceStringList[0]);
                _performanceStringList = performanceStrings.ToArray();

                _taper = new Taper(new[] { 0d, 1, 2 });
                // In this layout combined position 1 maps to real position 2.
                _taper.EnabledStates[1] = fbcAdjustment.Taper.EnabledStates[2];
                fbcAdjustment.Taper.EnabledStateChanged += fbcAdjustmentTaper_EnabledStateChanged;
                // Gives one tooltip per combined position in the same order, and only the first
                // comes from the callback.
                _toolTipList = new List<string>()
                                 {
                                     getAdaptiveSensitivityTooltip(),
                                     UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentLow),
                                     UITranslator.GetString(EnumsLegacy.InspireStringKeys.FeedbackCancellerAdjustmentOff)
                                 }.ToArray();
            }
        }

        /// <summary>
        /// Works on a copy and then assigns the whole array, so the change goes through the
        /// EnabledStates setter rather than through a write to one element.
        /// </summary>
        void fbcAdjustmentTaper_EnabledStateChanged(object sender, EventArgs e)
        {
            var newEnabledStates=(bool[])_taper.EnabledStates.Clone();
            // The slot that mirrors real position 2 is index 2 in the four-position layout and
            // index 1 in the three-position layout.
            if (_fbcSensitivityAdjustment!=null)
            {
                newEnabledStates[2] = _RealAdjustment.Taper.EnabledStates[2];
            }
            else
            {
                newEnabledStates[1] = _RealAdjustment.Taper.EnabledStates[2];
            }

            _taper.EnabledStates = newEnabledStates;
        }

        public override void Dispose()
        {
            // The null checks cover the off-only layout, where no handler was attached.
            if (_RealAdjustment != null && _RealAdjustment.Taper != null)
            {
                _RealAdjustment.Taper.EnabledStateChanged -= fbcAdjustmentTaper_EnabledStateChanged;
            }

            base.Dispose();
        }

        public override string[] PerformanceStringList
        {
            get { return _performanceStringList; }
        }

        public override string[] ToolTipList
        {
            get { return _toolTipList; }
        }

        public override Taper Taper
        {
            get { return _taper; }
        }

        public override int Position
        {
            get
            {
                // Four-position mapping: real 0 gives 3 and real 2 gives 2. Real 1 gives the
                // sensitivity position when that is 0 or 1. Any other combination falls back to
                // base.Position.
                if (_fbcSensitivityAdjustment!=null)
                {
                    if (_RealAdjustment.Position == 0)
                    {
                        return 3;
                    }
                    if (_RealAdjustment.Position == 2)
                    {
                        return 2;
                    }
                    if (_RealAdjustment.Position == 1)
                    {
                        if (_fbcSensitivityAdjustment.Position == 0)
                        {
                            return 0;
                        }
                        if (_fbcSensitivityAdjustment.Position == 1)
                        {
                            return 1;
                        }
                        else
                        {
                            return base.Position;
                        }
                    }
                    else
                    {
                        return base.Position;
                    }
                }
                else
                {
                    // A null real adjustment means the off-only layout, which is always at
                    // position 0.
                    if (_RealAdjustment == null)
                    {
                        return 0;
                    }
                    // Three-position mapping: real 0 gives 2, real 1 gives 0 and real 2 gives 1,
                    // and the setter below is its inverse.
                    if (_RealAdjustment.Position == 0)
                    {
                        return 2;
                    }
                    if (_RealAdjustment.Position == 1)
                    {
                        return 0;
                    }
                    if (_RealAdjustment.Position == 2)
                    {
                        return 1;
                    }
                    else
                    {
                        return base.Position;
                    }
                }
            }
            set
            {
                if (_fbcSensitivityAdjustment!=null)
                {
                    // Compares against the mapped current position, so nothing is written and no
                    // event is raised when the value is unchanged.
                    var previousPosition = Position;
                    if (previousPosition != value)
                    {
                        switch (value)
                        {
                            // Setting 1 while at 0 writes real position 1 again and moves
                            // sensitivity from 0 to 1.
                            case 0:
                                _RealAdjustment.Position = 1;
                                _fbcSensitivityAdjustment.Position = 0;
                                break;
                            case 1:
                                _RealAdjustment.Position = 1;
                                _fbcSensitivityAdjustment.Position = 1;
                                break;
                            // Cases 2 and 3 leave the sensitivity adjustment at whatever position
                            // it had.
                            case 2:
                                _RealAdjustment.Position = 2;
                                break;
                            case 3:
                                _RealAdjustment.Position = 0;
                                break;
                            default:
                                base.Position = value;
                                break;
                        }

                        // Raised after the underlying writes, carrying the previous combined
                        // position and the requested value.
                        OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(previousPosition, value, value));
                    }
                }
                else
                {
                    if (_RealAdjustment == null)
                    {
                        // In the off-only layout a set is ignored and no event is raised.
                        return;
                    }
                    var previousPosition = Position;
                    if (previousPosition != value)
                    {
                        switch (value)
                        {
                            case 0:
                                _RealAdjustment.Position = 1;
                                break;
                            case 1:
                                _RealAdjustment.Position = 2;
                                break;
                            case 2:
                                _RealAdjustment.Position = 0;
                                break;
                            default:
                                base.Position = value;
                                break;
                        }

                        OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(previousPosition, value, value));
                    }

                }
            }
        }
    }
}
