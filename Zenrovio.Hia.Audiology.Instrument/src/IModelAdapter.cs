using System;
using System.Collections.Generic;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Adapter class to access the EasyAS digital model
    /// </summary>
    public interface IModelAdapter : IDisposable
    {
        #region Properties

        /// <summary>
        /// The transformation class that does the work
        /// </summary>
        TransformationBase Transformation { get; }

        #endregion Properties

        #region Events

        /// <summary>
        /// fire prior to the operation of an recommendations
        /// </summary>
        event ModelChangedEventHandler ModelChanging;

        /// <summary>
        /// fire after recommendation has been processed 
        /// </summary>
        event ModelChangedEventHandler ModelChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Get the reference test noise generator level.  The reference test noise generator level is equal to the actual noise generator level minus some
        /// number of dB which (today) is determied in the call to GetAvailableAcousticPlumbingItems.
        /// </summary>
        /// <returns>The noise generator level.</returns>
        double GetAcousticNoiseGeneratorLevel();

        /// <summary>
        /// Get the acoustic self diagnostics stimuli level.
        /// </summary>
        /// <returns>The self diagnostics stimuli level.</returns>
        double GetAcousticSelfDiagStimuliLevel();

        /// <summary>
        /// Set the acoustic self diagnostics stimuli level.
        /// </summary>
        /// <param name="acousticLevelToSet">The noise level to set</param>
        void SetAcousticSelfDiagStimuliLevel(double acousticLevelToSet);

        /// <summary>
        /// Adjust the noise generator level so that the acoustic noise generator level at the 2cc reference microphone is a desired number of dB LOWER
        /// than a starting acoustic level measured by the open ear reference microphone.  
        /// This number of dB lower term is required to compensate for the level-dependence in the open-to-hearing-aid transform (RECD).
        /// </summary>
        /// <param name="acousticStartingLevel">The open ear acoustic level before the adjustment</param>
        /// <param name="adjustment">The adjustment sign and number to make the actual noise generator level match the open eear test results</param>
        /// 
        void AdjustNoiseGeneratorLevelForOpenEar(double acousticStartingLevel, double adjustment);

        /// <summary>
        /// Adjust the SelfDiagnostics level so that the acoustic noise generator level at the 2cc reference microphone is a desired number of dB LOWER
        /// than a starting acoustic level measured by the open ear reference microphone.  
        /// This number of dB lower term is required to compensate for the level-dependence in the open-to-hearing-aid transform (RECD).
        /// </summary>
        /// <param name="acousticStartingLevel">The open ear acoustic level before the adjustment</param>
        /// <param name="adjustment">The adjustment sign and number to make the actual noise generator level match the open eear test results</param>
        void AdjustSelfDiagnosticsLevelForOpenEar(double acousticStartingLevel, double adjustment);

        /// <summary>
        /// Get the available acoustic plumbing items for the given Product Family. This list ranges from no adapters (more leakage) to +++ adapters (less leakage).
        /// </summary>
        /// <param name="refresh">to refresh the available item list</param>
        /// <returns></returns>
        AcousticPlumbingItems GetAvailableAcousticPlumbingItems(bool refresh = false);
        
        /// <summary>
        /// Get the list of acoustic options from the Engineering Instrument Repository.
        /// </summary>
        IList<IAcousticOption> GetAvailableAcousticOptions();
        /// <summary>
        /// Get the list of acoustic options from the Engineering Instrument Repository based on the engineering instrument ID and the receiver .
        /// </summary>
        IList<IAcousticOption> GetAvailableAcousticOptionsForEngineeringInstrumentIDWithReceiver(int engineeringInstrumentID, RICReceiverTypeEnum receiver);
        /// <summary>
        ///  Get the available vents for a different engineering instrument ID
        /// </summary>
        /// <param name="iEngineegingInstrumentId"></param>
        /// <returns></returns>
        List<ModelingVent> GetAvailableVentsForARelatedInstrument(int iEngineegingInstrumentId);
        
        /// <summary>
        /// Invoked to inform the model that the user has selected a specific acoustic plumbing item.
        /// </summary>
        /// <param name="acousticPlumbingItemId">Item number as found in the firmware to identify the item.</param>
        void SetAcousticPlumbingItem(int acousticPlumbingItemId, bool bHandleChanges, bool bLoadParameters);
        
        /// <summary>
        /// Change the LFR0 setting based on an open-closed fitting transition.
        /// </summary>
        /// <param name="bIsOccluded">Whether or not the fitting is closed.</param>
        void AdjustLFROForOpenClosedFitting(bool bIsOccluded);

        /// <summary>
        /// Invoked to inform the accoustic model of changes to fitting type (e.g. open fit)
        /// </summary>
        /// <param name="bIsOccluded">whether closed fit (AKA is occluded) or open fit (AKA not occluded)</param>
        void SetFitTypeParameter(bool bIsOccluded);

        /// <summary>
        /// populate the curve passed in with the maximum acoustic gain of the memory
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="curve"></param>
        void GetMaxAcousticGain(int memoryIndex, Curve curve);

        #region OSM

        /// <summary>
        /// Gets the frequencies of the MSG curves.
        /// </summary>
        int[] MSGFrequencies { get; }

        /// <summary>
        /// Fills the array the caller passes in. The caller sizes it, which is expected to match
        /// MSGFrequencies.
        /// </summary>
        void GetMSGCurves (Curve[] MSGCurves);
        /// <summary>
        /// Same as GetMSGCurves, but the curves are read from the memory region.
        /// </summary>
        void GetMSGCurvesFromMemoryRegion (Curve[] MSGCurves);

        #endregion

        /// <summary>
        /// Gets the FBC data tracking data
        /// </summary>
        string GetFBCDataTrackingData();

        /// <summary>
        /// Gets the digital gain serialized as XML
        /// </summary>
        string GetSerializedDigitalGain();

        /// <summary>
        /// True once feedback cancellation has been run.
        /// </summary>
        bool HasFBCBeenRun();
        /// <summary>
        /// Processes the desired REM response quality data.
        /// </summary>
        void ProcessDesiredREMResponseQualityFile();

        #region RECD Subsystem

        /// <summary>
        /// Gets the measured RECD curve from the model
        /// </summary>
        Curve GetRECDMeasuredCurve();

        /// <summary>
        /// Determines if there is valid data available
        /// </summary>
        /// <returns></returns>
        bool IsRECDMeasuredCurveDataAvailable();

        /// <summary>
        /// Pushes the RECD curve and performs necessary translations, etc.
        /// </summary>
        /// <param name="RECDCurve"></param>
        void PushRECDMeasuredCurveIntoEngineering(Curve RECDCurve);

        /// <summary>
        /// Clear out the availability flag and reset the data.
        /// </summary>
        void ClearRECDAvailableFlag();

        #endregion

        #region Advanced Real Ear

        /// <summary>
        /// Gets a collection of curves where InputLevel is the key of a Dictionary and the curveTracker is used to track them as a ValueTuple Item2
        /// </summary>
        /// <param name="curveTracker"></param>
        /// <returns>IDictionary of curves keyed by <see cref="InputLevel"/></returns>
        IDictionary<InputLevel, Curve> GetAdvancedRealEarResponsesFromAREDataManager(bool useModelInputLevels, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// Gets the Model error from the AREDataManager
        /// </summary>
        /// <param name="curveTracker"></param>
        /// <returns>Curve containing the error</returns>
        Curve GetAdvancedRealEarModelErrorFromAREDataManager(Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// Proxy method to clear the data.
        /// </summary>
        void ClearAdvancedRealEarDataFromAREDataManager();

        /// <summary>
        /// Pushes advanced REM curve into the AREDataManager
        /// </summary>
        /// <param name="ARECurves">Collection of curves</param>
        /// <param name="curveTracker"></param>
        void PushAdvancedRealEarResponsesIntoAREDataManager(IEnumerable<KeyValuePair<InputLevel, Curve>> ARECurves, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// Pushes the advanced REM results model error curve into the AREDataManager
        /// </summary>
        /// <param name="modelError">Error curve</param>
        /// <param name="curveTracker"></param>
        void PushAdvancedRealEarModelErrorIntoAREDataManager(Curve modelError, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// This will push Engineering, based on the settings in the AREDataManager
        /// </summary>
        void PushAREDataManagerIntoFirmware();

        /// <summary>
        /// Resets the ARE data manager. Data pushed before this call is not kept.
        /// </summary>
        void ReInitializeAREDataManager();

        #endregion

        /// <summary>
        /// Get one memory's maxgain from model 
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        Curve GetMaxOutputOCLDisplayCurve(int memoryIndex);

        /// <summary>
        /// Set the BirthDate for a pediatric patient.
        /// </summary>
        /// <param name="birthDate">BirthDate to convert to days and hours and push into engineering - if the aid supports it</param>
        void SetBirthdate(DateTime birthDate);


        /// <summary>
        /// Adapter will fire the model changed event manually when the model is updated by some in dependent code base.
        /// </summary>
        /// <param name="memoryIndexAffected">MemoryIndex affected by the model update.</param>
        void ManuallyFireModelChangedEvent(int memoryIndexAffected);

        /// <summary>
        /// Used to call the method with arguments to perform some model calculations
        /// </summary>
        /// <param name="modelCalculation">Enumeration which describes the type of calculation to perform</param>
        /// <param name="metadata">Collection of <see cref="AudiologyMetadata"/> which will be supplied to the FacadeCall</param>
        /// <returns>A Dictionary where the Key is an int, which represents the MemoryIndex</returns>
        Dictionary<int, CurveCalculation> PerformModelCalculation(ModelCalculation modelCalculation, AudiologyMetadata metadata);

        /// <summary>
        /// Traverses the UIDMapping and performs some corrections based on real world tuning that needs to be applied on top of the modeled values.
        /// Applies 1250Hz correction.
        /// </summary>
        /// <param name="inputLevels"></param>
        /// <param name="outputLevels"></param>
        /// <param name="metadata"></param>
        double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, double[] inputLevels, double[] outputLevels);


        /// <summary>
        /// Traverses the UIDMapping and performs some corrections based on real world tuning that needs to be applied on top of the modeled values.
        /// Applies 1250Hz correction.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <param name="inputLevels"></param>
        /// <param name="outputLevels"></param>
        /// <param name="metadata"></param>
        double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, int memoryIndex, double[] inputLevels, double[] outputLevels);

        /// <summary>
        /// Returns the current engineering instrument Id with respect to the model,  mainly supports verification checks against remote firmware.  This is
        /// safer than a static call from the client, who may not know where the instrument Id is contained.
        /// </summary>
        int GetEngineeringInstrumentId();

        /// <summary>
        /// Returns the engineering instrument Id for the given matrix.  This is
        /// safer than a static call from the client as the model is probably the only consumer of this data.
        /// </summary>
        /// <param name="matrix">The matrix to query with.</param>
        int GetEngineeringInstrumentId(Matrix matrix);

        #endregion
    }
}
