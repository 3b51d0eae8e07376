using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Base class for one-ear and two-ear fitting set-ups. Per-side queries take a Side, and the
    /// audiogram composer is shared and fixed at construction.
    /// </summary>
    public abstract class FittingCondition
    {
        public abstract IAudiologyInstrument GetAudiologyInstrument(Side side);
        public abstract FittingInstrumentSource GetContextInitializeCondition(Side side);
        public abstract FittingFormula GetFittingFormula(Side side);
        public abstract IDataLog GetDataLog(Side side);
        public abstract RealTimeCaptureCollection GetCapturedRealTimedata(Side side);
        public abstract string FittingComments { get; }

        public abstract bool IsBinaural { get; }
        public abstract bool IsSideSupportedForFitting(Side side);
        public abstract FittingStateSerializer GetFittingStateSerializer(Side side);
        public abstract bool GetInitialDirtyState(Side side);
        public abstract bool WasSideOriginallyLive(Side side);
        public abstract void Cleanup();

        // Returns true if Audiometer is NOT Disabled OR Null for EITHER or BOTH sides
        // We want to know if we are to allow the users default view preference
        // to be set to Audiometer if ONE or BOTH sides are not Disabled
        public abstract bool IsAudiometerAllowedAsDefaultView { get; }

        /// <summary>
        /// Set once by the constructor and not checked for null here. The Side overload of
        /// CheckForAudiogramConflict dereferences it.
        /// </summary>
        private readonly AudiogramComposer _AudiogramComposer;

        private readonly HiddenUserPreferencesFacade _hiddenUserPrefs = new HiddenUserPreferencesFacade();

        public FittingCondition(AudiogramComposer audiogramComposer)
        {
            _AudiogramComposer = audiogramComposer;
        }

        /// <summary>
        /// The overload without a side does nothing here. Types that cover both ears override it to
        /// check each side.
        /// </summary>
        public virtual void CheckForAudiogramConflict(AudiogramConflictResolution? resolutionToApply)
        {
            // Do nothing by default as most cases are monaural, Binaural Derived From Monaural and (Binaural Derived From Binaural)
            // need to override this with their own Checks
        }

        /// <summary>
        /// Hands the side straight to the shared composer. The two-ear set-up calls this once per
        /// ear.
        /// </summary>
        public virtual void CheckForAudiogramConflict(Side side, AudiogramConflictResolution? resolutionToApply)
        {
            _AudiogramComposer.CheckForAudiogramConflict(side, resolutionToApply);
        }

        public virtual void DoPostInitialization(FittingFormula fittingFormula)
        {
            // Noop -- we decided to disable measured telecoil correction calculation based on the fact
            //   that Tatra10x family memories are always a multiple 12 -- due to the fact that 
            //   we alternately toggling between two sets of adjustments for telecoil measured 
            //   (primarty and secondary, based on position).  We cannot afford to re-calculate 
            //   adjustments on the fly, so PRE-CALCULATE them.  THus this noop method.
        }

        public virtual FittingInstrumentCloudInformation GetCloudInformation(Side side)
        {
            return new FittingInstrumentCloudInformation();
        }

        public AudiogramComposer AudiogramComposer
        {
            get
            {
                return _AudiogramComposer;
            }
        }

        /// <summary>
        /// Picks the advanced view from what either ear supports, and a missing ear counts as not
        /// supporting it. If neither ear is a UI2009 instrument, the view is Band. Otherwise it is
        /// FineTuningTables only when the hidden preference is off and either ear supports dual
        /// compression, and FineTuning in every other case.
        /// </summary>
        public FittingViewType AdvancedBandFittingViewType
        {
            get
            {
                // Both ears are checked, so a single UI2009 instrument on one ear is enough to
                // choose the fine-tuning views.
                var uiBasis2009 = IsUI2009Instrument(GetAudiologyInstrument(Side.Right)) ||
                                  IsUI2009Instrument(GetAudiologyInstrument(Side.Left));


                var dualCompression = InstrumentSupportsDualCompression(GetAudiologyInstrument(Side.Right)) ||
                                      InstrumentSupportsDualCompression(GetAudiologyInstrument(Side.Left));


                if (uiBasis2009)
                {
                    if (!_hiddenUserPrefs.DefaultFineTuningForOpal2TablesVsSliders && dualCompression)
                    {
                        return FittingViewType.FineTuningTables;
                    }
                    else
                    {
                        return FittingViewType.FineTuning;
                    }
                 
                }
                else
                {

                    return FittingViewType.Band;
                }
            }
        }

        /// <summary>
        /// A null instrument counts as not supporting the feature, so an absent ear never throws
        /// here.
        /// </summary>
        private bool IsUI2009Instrument(IAudiologyInstrument ai)
        {
            return ai != null && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.OriginalUIBasis2009);
        }

        private bool InstrumentSupportsDualCompression(IAudiologyInstrument ai)
        {
            return ai != null && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompression);
        }
    }
}
