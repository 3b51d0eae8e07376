using System;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Hia.Audiology;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Provides a fitting condition where a fitting instance is loaded from the Office System (Cloud).
    /// </summary> 
    public class LoadedFromOfficeSystemFittingCondition: MonauralFittingCondition
    {

        IOfficeSystemFitting _SideSpecificFitting;
        IDataLog _DataLog;
        bool _WasSideOriginallyLive;
        RealTimeCaptureCollection _CapturedRealTimeData;


        /// <summary>
        /// Creates a new BinauralFittingCondition where the underlying side-specific
        /// fitting conditions are initialized with data received from the Office System (Cloud).  
        /// </summary>
        /// <param name="fitting">The OfficeSystemFitting that contains the loaded fitting. This can be left or right; its
        /// sibling is also checked if it exists.</param>
        /// <returns>A BinauralFittingCondition that contains both sides retrieved using the OfficeSystem bridge.</returns>
        public static BinauralFittingCondition CreateLoadedFromOfficeSystemBinauralFittingCondition(IOfficeSystemFitting fitting)
        {
            AudiogramComposer ac = new FittingAudiogramComposer();
            IOfficeSystemFitting rightFitting, leftFitting;
            FetchFittings(fitting, out rightFitting, out leftFitting);
            BasicLogManager.GetLogger(typeof(LoadedFromOfficeSystemFittingCondition)).Info("Start New Fitting. Fitting Type: Retrieved");
            // A side is created only when its fitting was found; a null side stays null in the
            // binaural condition. Both sides share one audiogram composer, and calledFromChild is
            // false because this is a plain office-system load.
            return new BinauralFittingCondition(rightFitting == null ? null : new LoadedFromOfficeSystemFittingCondition(rightFitting, CreateAudiologyInstrument(rightFitting), ac, false), leftFitting == null ? null : new LoadedFromOfficeSystemFittingCondition(leftFitting, CreateAudiologyInstrument(leftFitting), ac, false));
        }


        /// <summary>
        /// Always true except in full mode with an instrument present, where it depends on
        /// four-channel audiogram support.
        /// </summary>
        public override bool IsAudiometerAllowedAsDefaultView
        {
            get
            {
                IAudiologyInstrument ai = GetAudiologyInstrument(Side);
                if (ai != null)
                {
                    if (AppController.Instance.InspireIsInFullMode)
                    {
                        return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.FourChannelAudiogram);
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the initial dirty state for the given side. A fitting loaded from the Office System starts clean.
        /// </summary>
        /// <param name="side">Side index.</param>
        /// <returns>Always false.</returns>
        public override bool GetInitialDirtyState(Hia.Audiology.Side side)
        {
            return false;
        }


        /// <summary>
        /// Splits a single office-system fitting into right and left. The passed fitting is always
        /// kept for its own side; a sibling is kept only when it fetches to a non-null fitting
        /// whose instrument is valid, otherwise that side is null.
        /// </summary>
        static void FetchFittings(IOfficeSystemFitting fitting, out IOfficeSystemFitting rightFitting, out IOfficeSystemFitting leftFitting)
        {
            rightFitting = null;
            leftFitting = null;

            
            OfficeSystemSide side = fitting.Side;

            switch (side)
            {
                // Both is rejected because a single fitting has to name one ear; the message and
                // parameter name describe the local variable, not a caller argument.
                case OfficeSystemSide.Unknown:
                    throw new ArgumentException("The side specified cannot be unknown", "side");
                case OfficeSystemSide.Left:
                    leftFitting = fitting;

                    if (fitting.Sibling != null)
                    {
                        rightFitting = fitting.Sibling;

                        // The sibling may not be loaded yet, so it is fetched before its Fitting
                        // is read.
                        if (rightFitting.NeedsFetch)
                            rightFitting.Fetch();

                        // A missing or invalid sibling drops only that side, so the session can
                        // still open one ear instead of failing.
                        if (rightFitting.Fitting == null)
                        {
                            rightFitting = null;
                            return;
                        }
                        // The cast assumes every office-system fitting holds a
                        // FittingStateSerializer; any other type throws InvalidCastException here.
                        if (((FittingStateSerializer)rightFitting.Fitting).InstrumentIsValid == false)
                        {
                            rightFitting = null;
                            return;
                        }

                    }
                    break;
                case OfficeSystemSide.Right:
                    rightFitting = fitting;

                    if (fitting.Sibling != null)
                    {
                        leftFitting = fitting.Sibling;

                        if (leftFitting.NeedsFetch)
                            leftFitting.Fetch();

                        if (leftFitting.Fitting == null)
                        {
                            leftFitting = null;
                            return;
                        }
                        if (((FittingStateSerializer)leftFitting.Fitting).InstrumentIsValid == false)
                        {
                            leftFitting = null;
                            return;
                        }
                    }
                    break;
            }
        
        }


        /// <summary>
        /// Validity is checked after DeserializedInstrument is read; an invalid instrument throws
        /// AudiologyInstrumentConfigurationNotSupportedException, so FetchFittings filters invalid
        /// siblings first to avoid this for the second ear.
        /// </summary>
        static IAudiologyInstrument CreateAudiologyInstrument(IOfficeSystemFitting fitting)
        {
            FittingStateSerializer fittingSerializer = fitting.Fitting as FittingStateSerializer;

            IAudiologyInstrument ai = fittingSerializer.DeserializedInstrument;

            if (!fittingSerializer.InstrumentIsValid)
                throw new AudiologyInstrumentConfigurationNotSupportedException();

            // The | evaluates both calls, so HearingAidFeatureFix runs even when SwapFitFix returns
            // true. A true result marks the office-system fitting dirty so the change is saved back.
            if (HIAFixes.SwapFitFix(ai) | HIAFixes.HearingAidFeatureFix(ai))
            {
                fitting.SetDirty(true);
            }
            return ai;
        }

        /// <summary>
        /// Constructor for the LoadedFromOfficeSystemFittingCondition class. The side of the passed fitting 
        /// determines the side that is constructed.
        /// </summary>
        public LoadedFromOfficeSystemFittingCondition(IOfficeSystemFitting fitting, AudiogramComposer audiogramComposer)
            : this(fitting, CreateAudiologyInstrument(fitting), audiogramComposer)
        {

        }


        /// <summary>
        /// -1 is outside the named enum values and stays the formula when the fitting holds no
        /// serializer.
        /// </summary>
        Hia.Audiology.FittingFormula _FittingFormula = (Hia.Audiology.FittingFormula)(-1);

        /// <summary>
        /// Constructor for the LoadedFromOfficeSystemFittingCondition class. The side of the passed fitting 
        /// determines the side that is constructed. The origin of the instrument is prefilled with the office system.
        /// </summary>
        public LoadedFromOfficeSystemFittingCondition(IOfficeSystemFitting fitting, IAudiologyInstrument ai, AudiogramComposer audiogramComposer, bool calledFromChild = false)
            : base(ai, fitting.Side.GetAudiologySide(), audiogramComposer)
        {
            // The serializer may be null; then every deserialized field keeps its default and no
            // audiogram scenario is started.
            _Serializer = (FittingStateSerializer)fitting.Fitting;
            _SideSpecificFitting = fitting;

            if (_Serializer != null)
            {
                _FittingFormula = _Serializer.DeserializedFittingFormula;
                _DataLog = _Serializer.DeserializedDataLog;
                _WasSideOriginallyLive = _Serializer.DeserializedWasSideOriginallyLive;
                _CapturedRealTimeData = _Serializer.DeserializedCapturedRealTimeData;
                _FittingComments = _Serializer.DeserializedFittingComments;
                // calledFromChild is passed on to the composer so the subclass can run its own
                // audiogram scenario after this one.
                AudiogramComposer.StartLoadedFromOfficeSystemFittingScenario(this.Side, ai, Serializer.DeserializedAudiogram, Serializer.DeserializedAudiogramMode, calledFromChild);

                //Pediatric Group Handling for opened fittings
                PediatricGroupMediator.PushOfficeSystemPediatricGroupIntoHearingAid(_Serializer.DeserializedInstrument);

            }
        }

        /// <summary>
        /// Gets the context initialize condition used to initialize the flow. This controls whether certain features are enabled
        /// and exposed for use.
        /// </summary>
        /// <param name="side"> Audiology side index. Can be Right or Left. 
        /// The side of the corresponding fitting should be previously set during instantiation of the fitting condition.</param>
        /// <returns>A value from the FittingInstrumentSource enumeration.</returns>
        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            return FittingInstrumentSource.LoadedFromOfficeSystem;
        }


        /// <summary>
        /// Returns the data log fetched from the office system.
        /// </summary>
        /// <param name="side">Side for which data log is retrieved.</param>
        /// <returns>A valid (or null) IDataLog.</returns>
        public override IDataLog GetDataLog(Side side)
        {
            return _DataLog;


        }

        /// <summary>
        /// Returns the FittingFormula retrieved from Office System during LoadedFromOfficeSystem.
        /// </summary>
        public override FittingFormula GetFittingFormula(Side side)
        {
            return this._FittingFormula;
        }


        /// <summary>
        /// Returns whether the fitting is live, initialized from the DeserializedWasSideOriginallyLive property.
        /// </summary>
        public override bool WasSideOriginallyLive(Side side)
        {
            return _WasSideOriginallyLive;
        }


        /// <summary>
        /// Fetches the real time data collection.
        /// </summary>
        public override RealTimeCaptureCollection GetCapturedRealTimedata(Side side)
        {
            return _CapturedRealTimeData;
        }
    }


    /// <summary>
    /// A live session fitting: settings from the stored office-system instrument are copied onto
    /// the connected instrument.
    /// </summary>
    public class LiveFittingWithCompatibleSessionCondition : LoadedFromOfficeSystemFittingCondition
    {

        public LiveFittingWithCompatibleSessionCondition(IOfficeSystemFitting fitting, IAudiologyInstrument ai, AudiogramComposer audiogramComposer)
            : base(fitting, ai, audiogramComposer, true)
        {
            //Same logic as copy fitting.

            bool dataWasUpdated, pairingAddressWasUpdated;

            // Serializer is read here without a null check, so this constructor requires a fitting
            // that holds a serializer.
            IAudiologyInstrument fromInstrument = Serializer.DeserializedInstrument;

            IAudiologyInstrument toInstrument = ai;

            CommonFittingDataFunctions.DoSmartCopyFitting(fromInstrument, toInstrument, Side, out dataWasUpdated,
                out pairingAddressWasUpdated);

            // The flag is only ever set, never cleared, so an earlier session's true value
            // survives a later false.
            if (pairingAddressWasUpdated)
            {
                AppController.Instance.PairingAddressWasSetDuringSessionConnect = true;
            }

            // Replaces the audiogram scenario started by the base constructor, now applied to the
            // connected instrument.
            AudiogramComposer.StartFitWithCurrentViewAudiogramScenario(this.Side, toInstrument,
                (fitting.Fitting as FittingStateSerializer).DeserializedAudiogram,
                (fitting.Fitting as FittingStateSerializer).DeserializedAudiogramMode);
        }



        public override FittingInstrumentSource GetContextInitializeCondition(Side side)
        {
            return FittingInstrumentSource.Live;
        }


        /// <summary>
        /// A live session reports no data log even when one was loaded from the office system.
        /// </summary>
        public override IDataLog GetDataLog(Side side)
        {
            return null;
        }


    }
}
