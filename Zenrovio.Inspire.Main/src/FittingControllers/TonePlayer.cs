/*
 * Plays indicator tones on hearing instruments that are live and able to communicate. Update
 * records which sides have the enabling adjustment. Play intersects those sides with the live
 * ones, and picks a tone or voice sequence for each side from its presentation adjustment. It then
 * subscribes once to the generator's completion event and starts the generator. FinishedPlaying is
 * raised when that completion arrives. Update must run before Play; otherwise TonePlayableSide is
 * still None and Play only shows a warning. The factory hands the same two sequences to every
 * player it creates.
 */
using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class TonePlayer
    {
        /// <summary>
        /// Only the two adjustment names are kept from attributes; they are looked up later by name
        /// on each instrument.
        /// </summary>
        public TonePlayer(IndicatorToneAdjustmentAttributes attributes, ToneSequence toneSequence, ToneSequence voiceIndicator)
        {
            enabledAdjustmentName = attributes._EnabledAdjustmentName;
            presentationAdjustmentName = attributes._FrequencyAdjustmentName;

            this.toneSequence = toneSequence;
            this.voiceIndicator = voiceIndicator;
        }

        private readonly string enabledAdjustmentName;
        private readonly string presentationAdjustmentName;
        private readonly ToneSequence toneSequence;
        private readonly ToneSequence voiceIndicator;

        /// <summary>
        /// Stays None until Update has run at least once.
        /// </summary>
        private Side _tonePlayableSide = Side.None;
        public Side TonePlayableSide
        {
            get { return _tonePlayableSide; }
            private set { _tonePlayableSide = value; }
        }

        public void Update(FittingModel state)
        {
            TonePlayableSide = GetTonePlayableSide(new InstrumentPair(state));
        }

        /// <summary>
        /// A side is added only when its instrument exists and has an adjustment named
        /// enabledAdjustmentName. For example, only the right instrument having it yields
        /// Side.Right.
        /// </summary>
        private Side GetTonePlayableSide(InstrumentPair instruments)
        {
            SideHelper sideHelper = new SideHelper();
            if (instruments.left != null && instruments.left.Adjustments[enabledAdjustmentName] != null)
            {
                sideHelper.Add(Side.Left);
            }
            if(instruments.right != null && instruments.right.Adjustments[enabledAdjustmentName] != null)
            {
                sideHelper.Add(Side.Right);
            }
            return sideHelper.Side;
        }

        public Boolean Play(FittingModel state)
        {
            // Live sides intersected with playable sides. For example, live Both and playable Left
            // gives Left; live Right and playable Left gives None.
            SideHelper helper = new SideHelper(new SideHelper(GetLiveSide(state)).GetIntersection(TonePlayableSide));

            // Nothing can play, so the user is warned and false tells the caller that no tone
            // started.
            if (helper.IsNone)
            {
                SimpleCustomWpfMessageBox.Show(
                    UITranslator.GetString(InspireStringKeys.IDS_NO_AVAILABLE_INSTRUMENT),
                    UITranslator.GetString(InspireStringKeys.Warning), MessageBoxButtons.OK,
                    CustomMessageBoxIcon.None);
                return false;
            }

            // The tracked name is always toneSequence's, even for sides that will play the voice
            // indicator.
            TrackData.IndicatorsTonePlayed(toneSequence.ToString());

            foreach (Side side in helper.SingleSideIterator)
            {
                // Each side gets its own sequence, because each instrument's presentation type is
                // checked separately.
                state.FittingDataManager.GenerateToneSequenceManager.SetToneSequence(side, DetermineToneSequenceToPlay(state.GetHostInstrument(side)));
            }

            // The model is kept so the completion handler can reach the same generator to
            // unsubscribe.
            _Model = state;
            // The handler is attached before Begin, so completion is handled even if it is raised
            // while Begin runs.
            _Model.FittingDataManager.GenerateToneSequenceManager.ToneSequenceGenerator.FeatureCommandCompleted += new EventHandler<FeatureCommandCompletedEventArgs>(ToneSequenceGenerator_FeatureCommandCompleted);
            state.FittingDataManager.GenerateToneSequenceManager.ToneSequenceGenerator.Begin(helper.Side);
            return true;
        }

        /// <summary>
        /// One-shot handler: it detaches itself and then notifies listeners. Removing a new
        /// delegate with the same target and method works through delegate equality.
        /// </summary>
        void ToneSequenceGenerator_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            _Model.FittingDataManager.GenerateToneSequenceManager.ToneSequenceGenerator.FeatureCommandCompleted -= new EventHandler<FeatureCommandCompletedEventArgs>(ToneSequenceGenerator_FeatureCommandCompleted);
            FireFinishedPlaying();
        }

        public event EventHandler FinishedPlaying;
        private FittingModel _Model;
        /// <summary>
        /// Raised only when at least one listener is attached.
        /// </summary>
        private void FireFinishedPlaying()
        {
            if (FinishedPlaying != null)
                FinishedPlaying(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts from the supported sides and removes each side whose instrument is not an
        /// end-user live instrument or cannot communicate. For example, supported Both with only
        /// the left connected gives Left.
        /// </summary>
        private Side GetLiveSide(FittingModel fitting)
        {
            SideHelper helper = new SideHelper(fitting.SupportedSide);
            foreach (Side side in helper.SingleSideIterator)
                if (fitting.FittingDataManager.GetInstrument(side).Source != FittingInstrumentSource.EndUserLiveInstrument
                    || !fitting.FittingDataManager.GetInstrument(side).CanCommunicateWithLiveInstrument)
                    helper.Remove(side);
            return helper.Side;
        }

        /// <summary>
        /// Presentation type Kind3 selects the voice indicator. A missing adjustment, one that is
        /// not an IPresentationAdjustment, or any other type falls back to toneSequence.
        /// </summary>
        private ToneSequence DetermineToneSequenceToPlay(IAudiologyInstrument instrument)
        {
            IPresentationAdjustment ind = instrument.Adjustments[presentationAdjustmentName] as IPresentationAdjustment;
            if (ind != null)
            {
                return ( ind.CurrentPresentationType == IndicatorPresentationType.Kind3)
                    ? voiceIndicator
                    : toneSequence;
            }
            else
            {
                return toneSequence;
            }

        }
    }

    /// <summary>
    /// Builds TonePlayers that share one tone sequence and one voice sequence, and differ only in
    /// their adjustment attributes.
    /// </summary>
    public class TonePlayerFactory
    {
        private readonly ToneSequence toneSequence;
        private readonly ToneSequence voiceIndicator;

        public TonePlayerFactory(ToneSequence toneSequence, ToneSequence voiceIndicator)
        {
            this.toneSequence = toneSequence;
            this.voiceIndicator = voiceIndicator;
        }

        public TonePlayer CreateTonePlayer(IndicatorToneAdjustmentAttributes attributes)
        {
            return new TonePlayer(attributes, toneSequence, voiceIndicator);
        }
    }
}
