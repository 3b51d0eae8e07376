/*
 * Builds the speech-mapping graph for one side out of nine sub-decorators. They cover a
 * speech-mapping frequency axis, a watermark, in-situ and current-setting text, threshold and UCL
 * curves, target curves, a live real-time display and captured speech-mapping curves. Each
 * sub-decorator is created lazily by a private property and registered once, in a fixed order,
 * from the constructor. The base class then decorates and undecorates them as a group. The
 * threshold, UCL and target decorators get visibility managers built from the handlers passed in,
 * and the real-time and capture layers can also be switched on and off separately.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.RealTimeCapture;
using System.Collections.Generic;


namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Speech Mapping Graph Decorator manages instantiation and graphics manipulation in the SpeechMappingStep user control.
    /// </summary>
    public class SpeechMappingGraphDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Both handlers are read when ThresholdDecorator, UCLDecorator and TargetCurveDecorator
        /// are first created.
        /// </summary>
        private SpeechMappingTargetCurveVisibilityHandler _TargetCurveVisibilityHandler;
        private SpeechMappingAudiogramCurvesVisibilityHandler _AudiogramCurveVisibilityHandler;

        private FrequencyAxisGraphDecorator _FrequencyAxisGraphDecorator;
        private WatermarkDecorator _WatermarkDecorator;
        private InSituTextDecorator _InSituTextDecorator;
        private CurrentSettingStringDecorator _CurrentSettingStringDecorator;
        private ThresholdDecorator _ThresholdDecorator;
        private UCLDecorator _UCLDecorator;
        private TargetCurveDecorator _TargetCurveDecorator;
        private RealTimeDecorator _RealTimeDecorator;
        private RealTimeCaptureDecorator _RealTimeCaptureDecorator;
        private bool _RealTimeViewPaused;

        public SpeechMappingGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, SpeechMappingTargetCurveVisibilityHandler targetCurveVisibilityHandler, SpeechMappingAudiogramCurvesVisibilityHandler audiogramCurveVisibilityHandler)
            : base(graphingData, side, graphControl)
        {
            // The handlers are stored before the AddDecorator calls because those calls create the
            // decorators that wrap them; reversing the order would give the visibility managers
            // null handlers.
            _TargetCurveVisibilityHandler = targetCurveVisibilityHandler;
            _AudiogramCurveVisibilityHandler = audiogramCurveVisibilityHandler;

            // The base receives the decorators in this order, from the frequency axis through to
            // the real-time and capture layers.
            AddDecorator(FrequencyAxisGraphDecorator);
            AddDecorator(WatermarkDecorator);
            AddDecorator(InSituTextDecorator);
            AddDecorator(CurrentSettingStringDecorator);
            AddDecorator(ThresholdDecorator);
            AddDecorator(UCLDecorator);
            AddDecorator(TargetCurveDecorator);
            AddDecorator(RealTimeDecorator);
            AddDecorator(RealTimeCaptureDecorator);
        }

        /// <summary>
        /// Defers entirely to the base, which works on the decorators registered in the
        /// constructor.
        /// </summary>
        protected override void Decorate()
        {
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            base.UnDecorate();
        }

        /// <summary>
        /// Shows only the live real-time curves, separately from the group Decorate;
        /// UnDecorateRealTime removes them again.
        /// </summary>
        public void DecorateRealTime()
        {
            RealTimeDecorator.Decorate(true);
        }

        public void UnDecorateRealTime()
        {
            RealTimeDecorator.UnDecorate(true);
        }

        /// <summary>
        /// Shows or hides only the captured speech-mapping curves, separately from the group
        /// Decorate.
        /// </summary>
        public void DecorateRealTimeCapture()
        {
            RealTimeCaptureDecorator.Decorate(true);
        }

        public void UnDecorateRealTimeCapture()
        {
            RealTimeCaptureDecorator.UnDecorate(true);
        }

        #region Instantiate If Necessary

        /// <summary>
        /// The first call, made from the constructor, builds the decorator; later calls return the
        /// same instance.
        /// </summary>
        FrequencyAxisGraphDecorator FrequencyAxisGraphDecorator
        {
            get
            {
                // A speech-mapping-specific axis subclass is stored in the base-typed field.
                if (_FrequencyAxisGraphDecorator == null)
                    _FrequencyAxisGraphDecorator = new SpeechMappingFrequencyAxisGraphDecorator(GraphingData, Side, GraphControl);
                return _FrequencyAxisGraphDecorator;
            }
        }

        WatermarkDecorator WatermarkDecorator
        {
            get
            {
                if (_WatermarkDecorator == null)
                    _WatermarkDecorator = new WatermarkDecorator(GraphingData, Side, GraphControl);
                return _WatermarkDecorator;
            }
        }

        InSituTextDecorator InSituTextDecorator
        {
            get
            {
                if (_InSituTextDecorator == null)
                    _InSituTextDecorator = new InSituTextDecorator(GraphingData, Side, GraphControl);
                return _InSituTextDecorator;
            }
        }

        CurrentSettingStringDecorator CurrentSettingStringDecorator
        {
            get
            {
                if (_CurrentSettingStringDecorator == null)
                    _CurrentSettingStringDecorator = new CurrentSettingStringDecorator(GraphingData, Side, GraphControl);
                return _CurrentSettingStringDecorator;
            }
        }

        ThresholdDecorator ThresholdDecorator
        {
            get
            {
                if (_ThresholdDecorator == null)
                {
                    // Wrapped with a speech-mapping audiogram visibility manager tied to the
                    // audiogram handler; the UCL decorator below uses the same handler, so both
                    // follow the same audiogram visibility choices.
                    _ThresholdDecorator = new ThresholdDecorator(GraphingData, Side, GraphControl, false, false);
                    _ThresholdDecorator.CustomCurvesVisibilityManager = new SpeechMappingAudiogramCurvesVisibilityManager(_ThresholdDecorator, _AudiogramCurveVisibilityHandler);
                }
                return _ThresholdDecorator;
            }
        }

        UCLDecorator UCLDecorator
        {
            get
            {
                if (_UCLDecorator == null)
                {
                    _UCLDecorator = new UCLDecorator(GraphingData, Side, GraphControl, false);
                    _UCLDecorator.CustomCurvesVisibilityManager = new SpeechMappingAudiogramCurvesVisibilityManager(_UCLDecorator, _AudiogramCurveVisibilityHandler);
                }
                return _UCLDecorator;
            }
        }

        TargetCurveDecorator TargetCurveDecorator
        {
            get
            {
                if (_TargetCurveDecorator == null)
                {
                    // Target curves take the separate target visibility handler, not the audiogram
                    // one.
                    _TargetCurveDecorator = new TargetCurveDecorator(GraphingData, Side, GraphControl, false);
                    _TargetCurveDecorator.CustomCurvesVisibilityManager = new SpeechMappingTargetCurvesVisibilityManager(_TargetCurveDecorator, _TargetCurveVisibilityHandler);
                }
                return _TargetCurveDecorator;
            }
        }

        RealTimeDecorator RealTimeDecorator
        {
            get
            {
                if (_RealTimeDecorator == null)
                {
                    _RealTimeDecorator = new RealTimeDecorator(GraphingData, Side, GraphControl, false);
                }
                return _RealTimeDecorator;
            }
        }

        RealTimeCaptureDecorator RealTimeCaptureDecorator
        {
            get
            {
                if (_RealTimeCaptureDecorator == null)
                {
                    // SpeechMappingCapture is the only listed type, so this decorator is set up
                    // for speech-mapping captures alone.
                    List<CaptureType> decoratedTypes = new List<CaptureType>();
                    decoratedTypes.Add(CaptureType.SpeechMappingCapture);
                    _RealTimeCaptureDecorator = new RealTimeCaptureDecorator(GraphingData, Side, GraphControl, decoratedTypes);
                }
                return _RealTimeCaptureDecorator;
            }
        }

        bool RealTimeViewPaused
        {
            get
            {
                return _RealTimeViewPaused;
            }
        }
        #endregion
    }
}
