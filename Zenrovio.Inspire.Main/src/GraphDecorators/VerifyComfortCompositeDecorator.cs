/*
 * Builds the decorator tree for one side's verify loudness graph: a
 * VerifyLoudnessResponseCurveDecorator is the parent of the context menu, adjustment and text
 * decorators. Decorate attaches that parent to the base graph decorator and enables it depending
 * on whether verify is available; UnDecorate reverses this. For tone sweeps, PrepareToPlayTones
 * records the mute state, forces mute on and disables mute, then gathers the frequencies and
 * levels to play. RestoreMuteState restores mute from those recorded flags, so it is meaningful
 * only after PrepareToPlayTones has run.
 */
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public class VerifyComfortCompositeDecorator : IVerifyLoudnessGraphDecorator, IDecorator
    {
        #region Fields
        private readonly FittingInstrument _FittingInstrument;
        private readonly GraphDecoratorBase _BaseGraphDecorator;

        VerifyLoudnessResponseCurveDecorator ResponseCurveDecorator;
        VerifyLoudnessAdjustmentDecorator AdjustmentDecorator;
        ContextMenuDecorator ContextMenuDecorator;
        #endregion

        #region Public

        /// <summary>
        /// The adjustment decorator is built first because the constructor calls
        /// GetAdjustmentDecoratorByProductID, which reads _FittingInstrument. The context menu
        /// needs the response curve decorator, so it is created after it. All children are then
        /// added to the response curve decorator in this order.
        /// </summary>
        public VerifyComfortCompositeDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, FittingInstrument fittingInstrument, GraphDecoratorBase baseGraphDecorator, IAudiometerManager audiometerManager, VisualCuesMediatorManager visualCuesMediatorManager)
        {
            _FittingInstrument = fittingInstrument;
            _BaseGraphDecorator = baseGraphDecorator;

            //create the necessary decorators 
            AdjustmentDecorator = GetAdjustmentDecoratorByProductID(graphingData, side, graphControl, audiometerManager, visualCuesMediatorManager);
            ResponseCurveDecorator = new VerifyLoudnessResponseCurveDecorator(graphingData, side, graphControl);
            ContextMenuDecorator = new ContextMenuDecorator(graphingData, side, graphControl, ResponseCurveDecorator);

            ResponseCurveDecorator.AddDecorator(ContextMenuDecorator);
            ResponseCurveDecorator.AddDecorator(AdjustmentDecorator);
            ResponseCurveDecorator.AddDecorator(new CurrentSettingStringDecorator(graphingData, side, graphControl));
            ResponseCurveDecorator.AddDecorator(new WatermarkDecorator(graphingData, side, graphControl));
            ResponseCurveDecorator.AddDecorator(new InSituTextDecorator(graphingData, side, graphControl));
        }

        VerifyLoudnessAdjustmentDecorator GetAdjustmentDecoratorByProductID(IGraphingData graphingData, Side side, GraphControl graphControl, IAudiometerManager audiometerManager, VisualCuesMediatorManager visualCuesMediatorManager)
        {
            var verifyAdjustmentDecorator = new VerifyLoudnessAdjustmentDecorator(graphingData, side, graphControl, visualCuesMediatorManager, audiometerManager, _FittingInstrument.MuteSideManager);
            // The region is enabled only if the instrument definition reports the VerifyLoudness
            // feature.
            verifyAdjustmentDecorator.IsRegionEnabled = _FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.VerifyLoudness);
            
            return verifyAdjustmentDecorator;
        }

        #endregion

        #region IVerifyLoudnessGraphDecorator Members
        /// <summary>
        /// Stored for callers; it is not read in this class.
        /// </summary>
        public int ActiveMemoryEnteringVerifyLoudness { get; set; }

        public void SetOtherSideDecorator(IVerifyLoudnessGraphDecorator otherSideDecorator)
        {
            // Links the two sides' response curve decorators. The cast requires the other side to
            // be a VerifyComfortCompositeDecorator as well.
            this.ResponseCurveDecorator.OtherSideDecorator = ((VerifyComfortCompositeDecorator)otherSideDecorator).ResponseCurveDecorator;
        }
        #endregion

        #region IDecorator Members
        public void Decorate()
        {
            // UnDecorate undoes these steps in reverse order.
            _BaseGraphDecorator.AddDecorator(ResponseCurveDecorator);

            ResponseCurveDecorator.Decorate(true);
            ResponseCurveDecorator.Enable(VerifyComfortDirector.IsVerifyAvailable(_FittingInstrument), true);
        }

        public void UnDecorate()
        {
            ResponseCurveDecorator.UnDecorate(true);
            _BaseGraphDecorator.RemoveDecorator(ResponseCurveDecorator);
        }

        public void RestoreMuteState()
        {
            // Uses the flags recorded in PrepareToPlayTones. For example, if mute was enabled but
            // not active at sweep start, this re-enables mute and unmutes the sides.
            if (AdjustmentDecorator.MuteEnabledOnSweepStart)
                _FittingInstrument.MuteSideManager.MuteEnabled = true;

            if (!AdjustmentDecorator.MutedOnSweepStart)
                _FittingInstrument.MuteSideManager.SetMuteState(false);
        }

        /// <summary>
        /// The ref arrays are replaced with the user's selection, which may then be widened and
        /// have its levels converted.
        /// </summary>
        public void PrepareToPlayTones(bool isPlayDirectionWest, ref int[] playFrequencies, ref double[] playLevels)
        {
            VerifyLoudnessAdjustmentDecorator verifyAdjustmentDecorator = AdjustmentDecorator;
            MuteSideManager muteSideManager = _FittingInstrument.MuteSideManager;

            // Recorded before the mute changes below so that RestoreMuteState can undo them.
            verifyAdjustmentDecorator.MuteEnabledOnSweepStart = muteSideManager.MuteEnabled;
            verifyAdjustmentDecorator.MutedOnSweepStart = muteSideManager.MuteActive;

            // mute (or unmute) sides and ensure mute isn't enabled
            muteSideManager.SetMuteState(true);
            muteSideManager.MuteEnabled = false;

            // get the user selected frequencies and levels
            verifyAdjustmentDecorator.GetSelectedFrequenciesAndLevels(ref playFrequencies, ref playLevels);
            // With nothing selected, this returns with mute already forced on and no level
            // conversion.
            if (playFrequencies.Length == 0)
                return;

            // if the user only selected one frequency, play the rest going in the same direction
            if (playFrequencies.Length == 1)
            {
                // are we going up or down to another frequency?
                if (isPlayDirectionWest)
                {
                    // get all frequencies along with the selected frequency
                    verifyAdjustmentDecorator.GetAllSelectableFrequenciesAndLevelsBetweenFrequencies(int.MinValue, playFrequencies[0], ref playFrequencies, ref playLevels);
                }
                else
                {
                    verifyAdjustmentDecorator.GetAllSelectableFrequenciesAndLevelsBetweenFrequencies(playFrequencies[0], int.MaxValue, ref playFrequencies, ref playLevels);
                }
            }

            // Runs on the final list, so single and multiple selections are both converted.
            verifyAdjustmentDecorator.ConvertLevels(playFrequencies, ref playLevels);
        }
        #endregion
    }
}
