/*
 * Supplies the sound-point feature with its fitting, reference and target inputs for one side,
 * read from a FittingInstrument and the user's target preferences. The three reference curves are
 * computed once in the constructor from the instrument's model output for the current memory and
 * kept in fields. The target values, memory index and star normal memory are read from the
 * instrument or preferences on each access. Canvas size and side are fixed at construction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    internal class SubjectiveSpaceVariableProvider : ISoundPointCurrentFittingVariableProvider,
                                                     ISoundPointReferenceVariableProvider,
                                                     ISoundPointTargetVariableProvider
    {
        private Side _supportedSide;
        private TargetAccessUserPreferencesFacade _targetPrefs;
        private FittingInstrument _fittingInstrument;
        private double _canvasWidth;
        private double _canvasHeight;

        private Curve _softReferenceCurve;
        private Curve _averageReferenceCurve;
        private Curve _loudReferenceCurve;

        public SubjectiveSpaceVariableProvider(FittingInstrument fittingInstrument, Side supportedSide, double canvasWidth, double canvasHeight)
        {
            _fittingInstrument = fittingInstrument;
            _targetPrefs = new TargetAccessUserPreferencesFacade();
            _supportedSide = supportedSide;
            _canvasWidth = canvasWidth;
            _canvasHeight = canvasHeight;

            // Every field GetReferenceCurves uses is assigned above, so this call must stay last.
            // Because it is virtual and called from the constructor, an override runs before any
            // derived constructor body and cannot rely on derived fields.
            GetReferenceCurves(out _softReferenceCurve, out _averageReferenceCurve, out _loudReferenceCurve);
        }

        protected virtual void GetReferenceCurves(out Curve softReferenceCurve, out Curve averageReferenceCurve, out Curve loudReferenceCurve)
        {
            // The model output uses the current memory index together with the constant LTASS
            // input and CPL coupler returned by the reference properties below.
            ModelOutputCurves mocs = new ModelOutputCurves(_fittingInstrument.Instrument, CurrentMemoryIndex,
                                                                  InputStimulusReference, CouplerReference);
            softReferenceCurve = mocs.SoftCurve.CloneCurve();
            averageReferenceCurve = mocs.MediumCurve.CloneCurve();
            loudReferenceCurve = mocs.LoudCurve.CloneCurve();
        }

        public double CanvasHeight
        {
            get { return _canvasHeight; }
        }

        public double CanvasWidth
        {
            get { return _canvasWidth; }
        }

        public int CurrentMemoryIndex
        {
            get { return _fittingInstrument.CurrentMemoryIndex; }
        }
        public bool IsInstrumentSimulated
        {
            get { return !_fittingInstrument.CanCommunicateWithLiveInstrument; }
        }

        #region ISoundPointReferenceVariableProvider

        public Curve AverageReferenceCurve
        {
            get { return _averageReferenceCurve; }
        }

        public Coupler CouplerReference
        {
            get { return Coupler.CPL; }
        }

        public InputStimulus InputStimulusReference
        {
            get { return InputStimulus.LTASS; }
        } 

        public Curve LoudReferenceCurve
        {
            get { return _loudReferenceCurve; }
        }

        public Curve SoftReferenceCurve
        {
            get { return _softReferenceCurve; }
        }

        #endregion

        #region ISoundPointTargetVariableProvider

        public double AirBoneGapPercent
        {
            get { return _fittingInstrument.ModelAndTargetParameters.TargetManager.AirBoneGapPercent; }
        }

        public int BinauralCorrection
        {
            get { return _fittingInstrument.ModelAndTargetParameters.TargetManager.BinauralCorrection; }
        }

        public Client_Type ClientType
        {
            get { return _fittingInstrument.ModelAndTargetParameters.TargetManager.ClientType; }
        }

        /// <summary>
        /// Comes from the preferences facade created in the constructor, not from the instrument.
        /// </summary>
        public int DefaultDigitalVCRange
        {
            get { return _targetPrefs.DefaultDigitalVCRange; }
        }

        public int ExperienceManagerLevel
        {
            // The sign carries whether Experience Manager is enabled: a level of 3 gives 3 when
            // enabled and -3 when disabled, and a level of 0 reads 0 either way.
            get { return (_targetPrefs.IsExperienceManagerEnabled) ? (int)_targetPrefs.DefaultExperienceManagerLevel : -(int)_targetPrefs.DefaultExperienceManagerLevel; }
        }

        public NalLimiting NalLimiting
        {
            get { return _fittingInstrument.ModelAndTargetParameters.TargetManager.Limiting; }
        }

        public int StarNormalMemoryIndex
        {
            // Looks up the star normal memory on each read rather than caching it.
            get { return _fittingInstrument.GetStarNormalMemory().MemoryIndex; }
        }

        public Side SupportedSide
        {
            get { return _supportedSide; } 
        }
        #endregion
    }
}
