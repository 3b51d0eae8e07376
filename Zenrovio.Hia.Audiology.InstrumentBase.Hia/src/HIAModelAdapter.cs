#pragma warning disable 649
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

#endregion

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// This is the base class that platform-specific model adapters will inherit from.  It contains
    /// some implemented methods that will operate the same in all platform ModelAdapters, as well as
    /// abstract methods that must be implemented in the platform ModelAdapters
    /// </summary>
    public abstract class HIAModelAdapter : IModelAdapter, IDisposable
    {
        /// <summary>
        /// Event fired when the assigned Transformation Object signifies a change in the model
        /// by firing its own IModelChangedEvent
        /// </summary>
        public virtual event Audiology.Instrument.ModelChangedEventHandler ModelChanging;
        public virtual event Audiology.Instrument.ModelChangedEventHandler ModelChanged;
        public TransformationBase Transformation { get; private set; }

        #region AcousticNoiseGenerator and Self Diag

        public virtual double GetAcousticNoiseGeneratorLevel()
        {
            return m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.SelfNoiseLevel, GroupIndex.None);
        }

        public virtual double GetAcousticSelfDiagStimuliLevel()
        {
            double selfDiagStimuliLevel = m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.SelfDiagStimuliLevel, GroupIndex.None);
            return selfDiagStimuliLevel;
        }

        public virtual void SetAcousticSelfDiagStimuliLevel(double acousticLevelToSet)
        {
        }

        public virtual void AdjustNoiseGeneratorLevelForOpenEar(double acousticStartingLevel, double adjustment)
        {
            double adjustedAcousticNoiseGeneratorLevel = acousticStartingLevel + adjustment;
            // Writes group index 0 instead of GroupIndex.None.
            m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.SelfNoiseLevel, 0, adjustedAcousticNoiseGeneratorLevel, true);
        }

        public virtual void AdjustSelfDiagnosticsLevelForOpenEar(double acousticStartingLevel, double adjustment)
        {
            double adjustedAcousticSelfDiagStimuliLevel = acousticStartingLevel + adjustment;
            m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.SelfDiagStimuliLevel, 0, adjustedAcousticSelfDiagStimuliLevel, true);
        }

        #endregion

        /// <summary>
        /// Returns a config value string that represents this firmware an audiology config
        /// </summary>
        /// <param name="hiaInstrument">The audiology instrument to used for the firmware.</param>
        /// <returns>String representing a firmware and audiology config</returns>
        private static string GetFWConfigString(HIAInstrument hiaInstrument)
        {
            EngineeringInstrument engineering = (EngineeringInstrument)hiaInstrument;

            string fwConfig = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}",
                                            engineering.FirmwareData.FirmwareConfig.PlatformID,
                                            engineering.FirmwareData.FirmwareConfig.PlatformVersion,
                                            engineering.FirmwareData.FirmwareConfig.FirmwareID,
                                            engineering.FirmwareData.FirmwareConfig.FittingBreakingVersion,
                                            engineering.FirmwareData.FirmwareConfig.FittingCompatibleVersion);

            return fwConfig;
        }

        public void SetFitTypeParameter(bool bIsOccluded)
        {
            EngineeringInstrument engInstrument = m_hiaInstrument.EngineeringInstrument;
            // FitType is written only where the occlusion block defines it: 0 for occluded, 1 for
            // open.
            if (engInstrument.FirmwareData.ParamExists(MemoryTypeID.mOccDetect, ParamIdentifier.FitType, GroupIndex.None))
            {
                double paramIdValue = bIsOccluded ? 0.0 : 1.0;
                m_hiaInstrument.SetParamValue(MemoryTypeID.mOccDetect, ParamIdentifier.FitType, GroupIndex.None, paramIdValue, false);
            }
        }

        public virtual void AdjustLFROForOpenClosedFitting(bool bIsOccluded)
        {
            // With no memories this does nothing; only memory 0 is checked for the LFRO adjustment
            // before all memories are updated.
            if (m_hiaInstrument.Memories.Count <= 0)
            {
                return;
            }

            if (m_hiaInstrument.Memories[0].Adjustments["DirectionalLowFrequencyRollOff"] != null)
            {
                foreach (var memory in m_hiaInstrument.GetAllMemories())
                {
                    ((HIADirectionalLowFrequencyRollOffAdjustment)memory.Adjustments["DirectionalLowFrequencyRollOff"]).SetEnabledInternal(bIsOccluded);
                }
            }
        }

        public virtual void SetAcousticPlumbingItem(int acousticPlumbingItemId, bool bHandleChanges, bool bLoadParameters)
        {
            double[] thresholdPlumbing = new double[4];
            double[] gainLimitPlumbing = new double[4];

            Dictionary<Tuple<MemoryTypeID, ParamIdentifierAcoustic>, double> tupleDictionary = new Dictionary<Tuple<MemoryTypeID, ParamIdentifierAcoustic>, double>();
            Zenrovio.Hia.Engineering.AcousticPlumbingItem newApItem = m_engineeringModels.ModelData.GetAcousticPlumbingItem(acousticPlumbingItemId);

            // Current levels are read before the engineering plumbing item changes and written
            // back afterwards, because setting the new item can reset these acoustic parameters.
            if (bHandleChanges)
            {
                //Open/Closed fittings
                AdjustLFROForOpenClosedFitting(newApItem.IsOccluded);

                //Set REM and self diagnostic params here
                //Toggle params if we have K312. 931 = HP, 932 = BTE (BTE14?)
                SetREMParamsBasedOnAcousticPlumbingItemChangeK312(newApItem);

                List<ParamIdentifierAcoustic> ids = new List<ParamIdentifierAcoustic> { ParamIdentifierAcoustic.SelfNoiseLevel, ParamIdentifierAcoustic.SelfDiagStimuliLevel, ParamIdentifierAcoustic.NotificationStartupToneLevel, ParamIdentifierAcoustic.WarnBeepStimuliLevel };

               //Handle new acoustic settings
                foreach (IInstrumentAdjustment adj in m_hiaInstrument.Adjustments)
                {
                    if (adj is HIABeepTonesLevelAdjustmentBase)
                    {
                        ParamIdentifierAcoustic paramLevelID = ((HIABeepTonesLevelAdjustmentBase)adj).AcousticLevelFirmwareParameter;
                        ParamIdentifierAcoustic paramSpeechLevelID = ((HIABeepTonesLevelAdjustmentBase)adj).AcousticSpeechLevelFirmwareParameter;

                        // GeneralDataID marks an adjustment with no level parameter; it and its
                        // speech level are then skipped.
                        if (paramLevelID != ParamIdentifierAcoustic.GeneralDataID)
                        {
                            //GetParamValue does not include a rounding call, therefore we need to check if our param def exists before we
                            //round. The Health Monitor ParamValues below are just determined to be null in  this case.
                            if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, paramLevelID, GroupIndex.None) != null)
                            {
                                // Several beep-tone adjustments can share one parameter, so a key
                                // already captured is not added again; the first value read is
                                // kept.
                                if (!tupleDictionary.ContainsKey(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, paramLevelID)))
                                {
                                    tupleDictionary.Add(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, paramLevelID), m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, paramLevelID, GroupIndex.None));
                                }
                            }

                            if (paramSpeechLevelID != ParamIdentifierAcoustic.GeneralDataID)
                            {
                                //GetParamValue does not include a rounding call, therefore we need to check if our param def exists before we
                                //round. The Health Monitor ParamValues below are just determined to be null in  this case.
                                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, paramSpeechLevelID, GroupIndex.None) != null)
                                {
                                    if (!tupleDictionary.ContainsKey(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, paramSpeechLevelID)))
                                    {
                                        // Speech levels are rounded to whole numbers, midpoint
                                        // away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
                                        // Plain levels are stored unrounded.
                                        tupleDictionary.Add(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, paramSpeechLevelID), Math.Round(m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, paramSpeechLevelID, GroupIndex.None), 0, MidpointRounding.AwayFromZero));
                                    }
                                }
                            }
                        }
                    }
                }

                // The health-monitor mic block is captured only for families other than Hulk, and
                // only in indicator blocks that exist, have the diagnostics-active parameter and
                // have it set to 1.
                if (m_hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID != (int)ProductFamily.Hulk)//Math.Round does not need to be applied for Hulk 
                {
                    foreach (MemoryTypeID memory in CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks().Where(m => m_hiaInstrument.EngineeringInstrument.FirmwareData.MemoryBlockExists(m)
                        && m_hiaInstrument.EngineeringInstrument.FirmwareData.ParamExists(m, m_hiaInstrument.EngineeringInstrument.GetDigitalParameterIdentifier(ParamIdentifierAcoustic.HearingInstrumentHealthDiagnosticsActive), GroupIndex.None)
                        && m_hiaInstrument.GetParamValue(m, ParamIdentifierAcoustic.HearingInstrumentHealthDiagnosticsActive, GroupIndex.None) == 1))
                    {
                        // Uses Add, not a guarded add, so a duplicate key would throw; each
                        // indicator block gives a distinct key.
                        tupleDictionary.Add(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(memory, ParamIdentifierAcoustic.SelfMonitor_HealthMonitorMicBlock), m_hiaInstrument.GetParamValue(memory, ParamIdentifierAcoustic.SelfMonitor_HealthMonitorMicBlock, GroupIndex.None));
                    }
                }

                // These four levels are added only if a beep-tone adjustment has not already
                // captured them; the first value read is kept.
                foreach (ParamIdentifierAcoustic acParameter in ids)
                {
                    //This function can be called on fitting load sometimes resulting in the param def being null and exceptions
                    //being thrown, so we will check if param def exists before handling.
                    if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, acParameter, GroupIndex.None) != null
                        && !tupleDictionary.ContainsKey(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, acParameter)))
                    {
                        //Value may be null here, but we check the param def before we set the DicVal
                        tupleDictionary.Add(new Tuple<MemoryTypeID, ParamIdentifierAcoustic>(MemoryTypeID.mAcousticOut, acParameter), (acParameter != ParamIdentifierAcoustic.HearingInstrumentHealthDiagnosticDontCheckWithinNMinutesOfLastCheckUs ? m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, acParameter, GroupIndex.None) : Math.Round(m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, acParameter, GroupIndex.None), 0, MidpointRounding.AwayFromZero)));
                    }
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.LimitLevelsInUs, GroupIndex.Ear1) != null)
                {
                    // Only group indexes 1 to 3 are saved and restored; slot 0 of each four-slot
                    // array stays 0 and is never written.
                    for (int index = 1; index < 4; index++)
                    {
                        //Calling GetParamValue below also fails if the param def is null, we know the param def is false in the Norway ELITE product lines
                        thresholdPlumbing[index] = m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.LimitLevelsInUs, index);
                    }
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.ActiveMicCalDeltaUs, GroupIndex.None) != null)
                {
                    for (int index = 1; index < 4; index++)
                    {
                        // Mic calibration deltas are rounded, midpoint away from zero, before
                        // being saved for restore.
                        gainLimitPlumbing[index] = Math.Round(m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.ActiveMicCalDeltaUs, index), 0, MidpointRounding.AwayFromZero);
                    }
                }
            }

            // This check runs after the pre-change capture and LFRO/REM updates but before the
            // engineering item changes, so throwing leaves those earlier updates applied.
            if (m_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VentModel) && AcousticPlumbingItemWithIdIsOpen(acousticPlumbingItemId))
            {
                throw new AudiologyException("Setting the AcousticPlumbingItem in Engineering to Open is not allowed if Vent Modeling is supported");
            }

            // Everything before this line reads the old state; everything after restores it under
            // the new item.
            m_engineeringModels.ModelData.SetAcousticPlumbingItem(acousticPlumbingItemId);

            if (bHandleChanges)
            {
                foreach (KeyValuePair<Tuple<MemoryTypeID, ParamIdentifierAcoustic>, double> pair in tupleDictionary)
                {
                    // The noise-generator level is restored through the overridable adjuster with
                    // a zero offset so subclasses can apply their own handling; other values are
                    // written directly with GroupIndex.None.
                    if (pair.Key.Item2 == ParamIdentifierAcoustic.SelfNoiseLevel)
                    {
                        AdjustNoiseGeneratorLevelForOpenEar(pair.Value, 0);
                    }
                    else
                    {
                        m_hiaInstrument.SetParamValue(pair.Key.Item1, pair.Key.Item2, GroupIndex.None, pair.Value);
                    }
                }

                // The definition is checked again rather than assumed from the capture step, since
                // the item change may have altered which parameters exist.
                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.LimitLevelsInUs, GroupIndex.Ear1) != null)
                {
                    for (int index = 1; index < 4; index++)
                    {
                        m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.LimitLevelsInUs, index, thresholdPlumbing[index]);
                    }
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.ActiveMicCalDeltaUs, GroupIndex.None) != null)
                {
                    for (int index = 1; index < 4; index++)
                    {
                        m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifierAcoustic.ActiveMicCalDeltaUs, index, gainLimitPlumbing[index]);
                    }
                }
            }
        }

        private bool AcousticPlumbingItemWithIdIsOpen(int iAcousticPlumbingItemId)
        {
            AcousticPlumbingItems avail = GetAvailableAcousticPlumbingItems();
            // First throws InvalidOperationException if the id is not among the available items.
            AcousticPlumbingItem item = avail.Where(api1 => api1.Id == iAcousticPlumbingItemId).First();
            return item.IsOpen;
        }

        public virtual AcousticPlumbingItems GetAvailableAcousticPlumbingItems(bool refresh = false)
        {
            // Available items are cached; refresh discards the cache so the engineering model is
            // queried again.
            if (refresh)
            {
                m_AvailableAcousticPlumbingItems = null;
            }

            if (m_AvailableAcousticPlumbingItems != null)
            {
                return m_AvailableAcousticPlumbingItems;
            }

            // Non-hearing-aid products get an empty list, which is cached too.
            if (m_hiaInstrument.Definition.AudiologyInstrumentConfig.ProductType != ProductType.HearingAid)
            {
                m_AvailableAcousticPlumbingItems = new AcousticPlumbingItems();                
                return m_AvailableAcousticPlumbingItems;
            }
            
            Zenrovio.Hia.Engineering.AcousticPlumbingItem[] enggAcousticPlumbingItems = m_engineeringModels.ModelData.GetAvailableAcousticPlumbingItems();
            m_AvailableAcousticPlumbingItems = CopyEngineeringAcousticPlumbingItemsToAudiology(enggAcousticPlumbingItems);

            return m_AvailableAcousticPlumbingItems;
        }

        public AcousticPlumbingItems GetAvailableAcousticPlumbingItemsForARelatedInstrument(int iEngineeringInstrumentId)
        {
            if (m_hiaInstrument.Definition.AudiologyInstrumentConfig.ProductType != ProductType.HearingAid)
            {
                return new AcousticPlumbingItems();
            }

            Zenrovio.Hia.Engineering.AcousticPlumbingItem[] enggAcousticPlumbingItems = m_engineeringModels.ModelData.GetAvailableAcousticPlumbingItemsForARelatedInstrument(iEngineeringInstrumentId);
            AcousticPlumbingItems avail = CopyEngineeringAcousticPlumbingItemsToAudiology(enggAcousticPlumbingItems);

            return avail;
        }

        private static AcousticPlumbingItems CopyEngineeringAcousticPlumbingItemsToAudiology(Zenrovio.Hia.Engineering.AcousticPlumbingItem[] engineeringItems)
        {
            AcousticPlumbingItems audiologyItems = new AcousticPlumbingItems();

            //The collection is guaranteed to zero-based so use this as an optimization
            audiologyItems.Capacity = engineeringItems.Length;

            for (int i = 0; i < engineeringItems.Length; i++)
            {
                AcousticPlumbingItem audiologyItem = new AcousticPlumbingItem(engineeringItems[i].Id);
                audiologyItem.Description = engineeringItems[i].Description;
                audiologyItem.ModelMeasurementSet = engineeringItems[i].ModelMeasurementSet;
                audiologyItem.HasAdrsData = engineeringItems[i].HasAdrsData;
                audiologyItem.AdrsModelMeasurementSet = engineeringItems[i].AdrsModelMeasurementSet;
                audiologyItem.MdaIndex = engineeringItems[i].MdaIndex;
                audiologyItem.EarhookAndFilterValue = engineeringItems[i].EarhookAndFilterValue;
                audiologyItem.Icon = (Zenrovio.Hia.Audiology.AcousticPlumbingIconType)engineeringItems[i].Icon;
                audiologyItem.IsFittingDefault = engineeringItems[i].IsFittingDefault;
                audiologyItem.IsMfgDefault = engineeringItems[i].IsMfgDefault;
                audiologyItem.IsCategoryDefault = engineeringItems[i].IsCategoryDefault;
                audiologyItem.IsOccluded = engineeringItems[i].IsOccluded;
                audiologyItem.DisplayOrder = engineeringItems[i].DisplayOrder;
                audiologyItem.StringKey = engineeringItems[i].StringKey;
                audiologyItem.AcousticPlumbingItemCategory = engineeringItems[i].AcousticPlumbingItemCategory;
                audiologyItem.IsThinTube = engineeringItems[i].IsThinTube;
                audiologyItem.CategoryStringKey = engineeringItems[i].CategoryStringKey;
                // Display names are looked up by translating the string keys.
                audiologyItem.Name = PCTranslator.GetString(string.Format(CultureInfo.InvariantCulture, "{0}", audiologyItem.StringKey));
                audiologyItem.CategoryName = PCTranslator.GetString(string.Format(CultureInfo.InvariantCulture, "{0}", audiologyItem.CategoryStringKey));
                audiologyItem.SupportsIntegratedRealEarMeasurements = engineeringItems[i].SupportsIntegratedRealEarMeasurements;
                audiologyItem.OccludedType = (OccludedType)engineeringItems[i].OcclusionType;
                audiologyItem.ParameterSetXml = engineeringItems[i].ParameterSetXml;
                audiologyItem.IsPediatricFittingDefaultGroup1 = engineeringItems[i].IsPediatricFittingDefaultGroup1;
                audiologyItem.IsPediatricFittingDefaultGroup2 = engineeringItems[i].IsPediatricFittingDefaultGroup2;
                audiologyItem.IsPediatricFittingDefaultGroup3 = engineeringItems[i].IsPediatricFittingDefaultGroup3;
                audiologyItem.AcousticPlumbingConnector = (Zenrovio.Hia.Audiology.AcousticPlumbingConnector)engineeringItems[i].Connector;
                audiologyItem.OccludedType = (OccludedType)engineeringItems[i].OcclusionType;

                audiologyItems.Add(audiologyItem);
            }

            return audiologyItems;
        }

        public virtual int[] MSGFrequencies
        {
            get { return m_msgFrequencies; }
        }

        protected static Curve BuildMSGCurveFromModelElements(ModelElements Data, int[] msgFrequencies)
        {
            Curve result;

            if (Data.Frequencies != null && Data.MultipleInputs != null)
            {
                //Optimization - don't allocate extra memory unless we need to
                if (msgFrequencies == null)
                {
                    result = new Curve(Data.Frequencies);
                    result.TransferValuesIn(Data.Frequencies, Data.MultipleInputs);
                }
                else
                {
                    result = new Curve(msgFrequencies.Length);

                    int index = 0;
                    int countOfSetComponents = 0;

                    foreach (int freq in Data.Frequencies)
                    {
                        if (msgFrequencies.Contains(freq))
                        {
                            // Data.Frequencies and Data.MultipleInputs are read by the same
                            // running index, so they must be parallel.
                            double value = Data.MultipleInputs[index];
                            result.Add(freq, value);
                            countOfSetComponents += 1;
                        }

                        index += 1;
                    }
                }
            }
            else
            {
                // Missing frequencies or inputs give an empty curve rather than null.
                result = new Curve();
            }

            return result;
        }

        public virtual void GetMSGCurves(Curve[] MSGCurves)
        {
            EngineeringInstrument engInsturment = m_hiaInstrument.EngineeringInstrument;
            if (engInsturment == null)
            {
                throw new AudiologyException("HIAModelAdapter requires that the HIAInstrument.EngineeringInstrument be set before passing the HIAInstrument into the HIAModelAdapter constructor.");
            }

            // Exactly six acoustic curves are expected; fewer makes the indexing below throw, and
            // MSGCurves must hold at least six slots.
            List<ModelElements> acCurveData = engInsturment.GetAcousticCurves();

            MSGCurves[0] = BuildMSGCurveFromModelElements(acCurveData[0], MSGFrequencies);
            MSGCurves[1] = BuildMSGCurveFromModelElements(acCurveData[1], MSGFrequencies);
            MSGCurves[2] = BuildMSGCurveFromModelElements(acCurveData[2], MSGFrequencies);
            MSGCurves[3] = BuildMSGCurveFromModelElements(acCurveData[3], MSGFrequencies);
            MSGCurves[4] = BuildMSGCurveFromModelElements(acCurveData[4], MSGFrequencies);
            MSGCurves[5] = BuildMSGCurveFromModelElements(acCurveData[5], MSGFrequencies);
        }

        protected static Curve BuildCurveFromRawData(double[] dataValues, int[] frequencies)
        {
            Curve result;

            // Empty or length-mismatched input gives an empty curve rather than throwing.
            if (dataValues.Length != 0 && frequencies.Length != 0 && dataValues.Length == frequencies.Length)
            {
                result = new Curve(frequencies.Length);
                result.TransferValuesIn(frequencies, dataValues);
            }
            else
            {
                result = new Curve();
            }

            return result;
        }

        public virtual void GetMSGCurvesFromMemoryRegion(Curve[] MSGCurves)
        {
            return;
        }

        protected void LimitByMaxOutputAndConvertToGain(ModelCalculation modelCalculation, AudiologyMetadata metadata, Dictionary<int, CurveCalculation> inputCalculations, Dictionary<int, CurveCalculation> resultCalculations, TransformationBase transformations)
        {
            CurveCalculation maxOutputCalculation;
            // A key of 0 means no maximum-output result was found, so the key 0 itself cannot be a
            // usable maximum-output level.
            int maxInputKey = resultCalculations.Keys.FirstOrDefault(level => Corrections.DetermineInputLevel(level) == InputLevel.MaximumOutput);

            if (maxInputKey != 0)
            {
                maxOutputCalculation = resultCalculations[maxInputKey];
            }
            else
            {
                // Without a stored maximum-output result, a full calculation at maximum output is
                // run with this calculation's parameters to supply the limit.
                ModelCalculation maxOutputModelCalculation = new ModelCalculation(m_hiaInstrument.Model, AudiologyModelCalculationType.Full, ModelConsumerType.None, modelCalculation.MemoryIndex, new[] { m_hiaInstrument.Model.HeadRoomInputLevel });
                maxOutputModelCalculation.CopyParametersFrom(modelCalculation);
                maxOutputCalculation = maxOutputModelCalculation.CalculateSingleResult();
            }

            foreach (int inputLevel in modelCalculation.InputLevels)
            {
                CurveCalculation resultCurveCalc = resultCalculations[inputLevel];

                // The maximum-output curve is not limited by itself.
                if (Corrections.DetermineInputLevel(inputLevel) != InputLevel.MaximumOutput)
                {
                    resultCurveCalc.LimitBy(maxOutputCalculation);

                    // Difference views become gain by subtracting the input curve after limiting,
                    // so the limit applies to output level, not gain.
                    if (modelCalculation.CalculationType == AudiologyModelCalculationType.Difference)
                    {
                        CurveCalculation inputCurveCalc = inputCalculations[inputLevel];
                        resultCurveCalc.Subtract(inputCurveCalc);
                        //FP 486313.  Hearing Level Magnified
                        if (modelCalculation.ViewMode == ViewMode.RealEar && modelCalculation.Coupler == Coupler.RECD)
                        {
                            Curve reugAgainstAudiologyMatrix = transformations.CorrectAudilogyCurveUsingREUG(metadata);
                            AddReugForRealEarView(resultCurveCalc, reugAgainstAudiologyMatrix, transformations);    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the engineering id of the hiaInstrument
        /// </summary>
        /// <returns>Int32 the engineering id for the hiaInstrument</returns>
        public int GetEngineeringInstrumentId()
        {
            EngineeringInstrument engineeringInstrument = m_hiaInstrument.EngineeringInstrument;
            IManufacturableEngineeringIdentityMdaV1 idmda = (IManufacturableEngineeringIdentityMdaV1)engineeringInstrument.EngineeringInstrumentIdentity;
            int id = idmda.EngineeringInstrumentID;
            return id;
        }

        /// <summary>
        /// Gets the engineering id for the hiaInstrument's config with the given matrix
        /// </summary>
        /// <returns>Int32 the engineering id for the hiaInstrument</returns>
        public int GetEngineeringInstrumentId(Matrix matrix)
        {
            AudiologyInstrumentConfig oldAudConfig = m_hiaInstrument.Definition.AudiologyInstrumentConfig;
            Data.AudiologyDataFactory dFactory = new Data.AudiologyDataFactory();
            Data.IAudiologyAdapterData adapter = (Data.IAudiologyAdapterData)dFactory.Create("IAudiologyAdapterData");
            // Maps the current family, style, design group and feature package with the given
            // matrix's output, gain and slope to an engineering id without changing the
            // instrument.
            int id = adapter.AudiologyConfigToEngineeringInstrumentID(oldAudConfig.ProductFamilyID, oldAudConfig.StyleID, matrix.Output, matrix.Gain, matrix.Slope, oldAudConfig.DesignGroupID, oldAudConfig.CircuitFeaturePackageID);
            return id;
        }

        /// <summary>
        /// Sets our birthday, which shouldn't actually be here.
        /// </summary>
        public void SetBirthdate(DateTime birthDate)
        {
            bool turn63dBSPLOn = Corrections.ShouldUsePediatricToneLevels(birthDate);
            // This cast throws if the fitting MDA does not implement IFittingMdaV1.
            IFittingMdaV1 mdaV1 = (IFittingMdaV1)m_hiaInstrument.FittingMDA;

            // Check param existence before changing the value.
            IParameterCollection mAcousticParams = m_hiaInstrument.EngineeringInstrument.FirmwareData.GetParameterCollection(MemoryTypeID.mAcousticOut);

            // Instruments without the acoustic output block or REM tone parameter are left
            // untouched, and the pediatric flag is not updated either.
            if (mAcousticParams == null)
            {
                return;
            }

            if (!m_hiaInstrument.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None))
            {
                return;
            }

            double toneLevel = m_hiaInstrument.GetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel);
            bool toneLevelChanged = false;

            // The tone level moves only when the pediatric state flips, so calling twice with the
            // same birth date does not lower it twice. For example, -20 becomes -40 when switching
            // to pediatric and goes back to -20 when switching off.
            if (turn63dBSPLOn && !mdaV1.IsTestREMToneLevelSetToPediatric)
            {
                // Lower REM tone levels for babies because their ears are much smaller.
                toneLevel -= 20;
                toneLevelChanged = true;
            }
            else if (!turn63dBSPLOn && mdaV1.IsTestREMToneLevelSetToPediatric)
            {
                // Must be 4 at least or we might not be able to turn off 63dB SPL.
                toneLevel += 20;
                toneLevelChanged = true;
            }

            // The flag is stored even when nothing changed, so it always matches the birth date
            // after this point.
            mdaV1.IsTestREMToneLevelSetToPediatric = turn63dBSPLOn;

            if (toneLevelChanged)
            {
                // Note that we place this within transaction to suppress Engineering ModelChanged events
                using (m_hiaInstrument.BeginAdjustmentChangeTransaction())
                {
                    // The new level is clipped to the parameter's range, so repeated switching can
                    // drift if a bound is hit.
                    m_hiaInstrument.EngineeringInstrument.FirmwareData.ParameterValues.SetParamValueClipIfOutOfBounds(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None, toneLevel);

                    if (m_hiaInstrument.Model.AcousticPlumbingItem != null)
                    {
                        // For the two K312 models the fixed REM levels are reapplied, overwriting
                        // the shifted value with the base level minus 20 when pediatric.
                        SetREMParamsBasedOnAcousticPlumbingItemChangeK312(m_hiaInstrument.Model.AcousticPlumbingItem.IsThinTube);
                    }
                }
            }
        }

        public virtual string GetFBCDataTrackingData()
        {
            return string.Empty;
        }

        /// <summary>
        /// True if the feedback canceller diagnostics data is available
        /// </summary>
        /// <returns></returns>
        public virtual bool HasFBCBeenRun()
        {
            EngineeringInstrument engineering = m_hiaInstrument.EngineeringInstrument;
            return (engineering.FirmwareData.MSGData.FBCDiagnosticsData != null);
        }

        public virtual string GetSerializedDigitalGain()
        {
            return string.Empty;
        }

        public virtual bool IsRECDMeasuredCurveDataAvailable()
        {
            EngineeringInstrument engineeringInstrument = m_hiaInstrument.EngineeringInstrument;

            // Throws when the instrument has no engineering instrument; a missing REM data manager
            // just reports false.
            if (engineeringInstrument == null)
            {
                throw new NullReferenceException("Casting the audiology instrument to an engineering instrument failed.");
            }

            IREMDataManager remDataManager = engineeringInstrument.FirmwareData.REMDataManager;
            return remDataManager != null && remDataManager.RECDAvailable;
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Dispose()
        {
            // Subscribers are cleared and the engineering handler detached only if a model was
            // ever attached.
            if (m_engineeringModels != null)
            {
                this.ModelChanged = null;
                m_engineeringModels.ModelChanged -= m_engineeringModels_ModelChanged;
            }
        }

        /// <summary>
        /// This method is primarily to inform the adapter that the engineering instrument has changed.
        /// </summary>
        /// <param name="engInst">Engineering Instrument that data should be gathered from</param>
        internal void UseNewEngineeringInstrument(EngineeringInstrument engInst)
        {
            if (engInst == null)
            {
                throw new ArgumentNullException("engInst", "Engineering instrument can not be null");
            }

            // The handler is detached from the old model first so events from a replaced
            // instrument do not reach this adapter.
            if (m_engineeringModels != null)
            {
                m_engineeringModels.ModelChanged -= m_engineeringModels_ModelChanged;
            }

            m_engineeringModels = engInst.Model;

            m_engineeringModels.ModelChanged += m_engineeringModels_ModelChanged;
        }

        private void SetREMParamsBasedOnAcousticPlumbingItemChangeK312(bool itemIsThinTube)
        {
            EngineeringInstrument engineering = m_hiaInstrument.EngineeringInstrument;

            if (engineering == null)
            {
                throw new AudiologyException("HIAModelAdapter requires that the HIAInstrument.EngineeringInstrument be set before passing the HIAInstrument into the HIAModelAdapter constructor.");
            }

            EngineeringInstrumentConfigManufacturableAcousticModel eicampm = (EngineeringInstrumentConfigManufacturableAcousticModel)engineering.EngineeringInstrumentConfig;
            int id = eicampm.EngineeringInstrumentId;

            // Only K312HP and K312BTE get fixed REM tone settings: level -20 at frequency 256
            // normally, or -10 at 512 for thin tubes, minus 20 more when pediatric. So a pediatric
            // thin tube gives -30.
            if (id == (int)EngineeringInstrumentId.K312HP || id == (int)EngineeringInstrumentId.K312BTE)
            {
                double remToneLevel = -20.0;
                double remToneFrequency = 256.0;

                if (itemIsThinTube)
                {
                    remToneLevel = -10.0;
                    remToneFrequency = 512.0;
                }

                if (((IFittingMdaV1)m_hiaInstrument.FittingMDA).IsTestREMToneLevelSetToPediatric)
                {
                    remToneLevel -= 20;
                }

                // Each parameter is written only if it is defined on this instrument.
                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None) != null)
                {
                    m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None, remToneLevel, false);
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliFrequency, GroupIndex.None) != null)
                {
                    m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliFrequency, GroupIndex.None, remToneFrequency, false);
                }
            }
        }

        private void SetREMParamsBasedOnAcousticPlumbingItemChangeK312(Zenrovio.Hia.Engineering.AcousticPlumbingItem item)
        {
            EngineeringInstrument engineering = m_hiaInstrument.EngineeringInstrument;

            if (engineering == null)
            {
                throw new AudiologyException("HIAModelAdapter requires that the HIAInstrument.EngineeringInstrument be set before passing the HIAInstrument into the HIAModelAdapter constructor.");
            }

            EngineeringInstrumentConfigManufacturableAcousticModel eicampm = (EngineeringInstrumentConfigManufacturableAcousticModel)engineering.EngineeringInstrumentConfig;
            int id = eicampm.EngineeringInstrumentId;

            // Same rule as the bool overload above, taking the thin-tube flag from the item.
            if (id == (int)EngineeringInstrumentId.K312HP || id == (int)EngineeringInstrumentId.K312BTE)
            {
                double remToneLevel = -20.0;
                double remToneFrequency = 256.0;

                if (item.IsThinTube)
                {
                    remToneLevel = -10.0;
                    remToneFrequency = 512.0;
                }

                if (((IFittingMdaV1)m_hiaInstrument.FittingMDA).IsTestREMToneLevelSetToPediatric)
                {
                    remToneLevel -= 20;
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None) != null)
                {
                    m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliLevel, GroupIndex.None, remToneLevel, false);
                }

                if (m_hiaInstrument.GetParamDefinition(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliFrequency, GroupIndex.None) != null)
                {
                    m_hiaInstrument.SetParamValue(MemoryTypeID.mAcousticOut, ParamIdentifier.RemToneStimuliFrequency, GroupIndex.None, remToneFrequency, false);
                }
            }
        }

        /// <summary>
        /// This method is responsible for altering the model based on the ModelsElements that
        /// were recevied in the ModelChanged event.  The MemoryIndexAffected and MemoryTypeAffected
        /// are used to determine which controller the event should be fired for.
        /// </summary>
        /// <param name="sender">Use for eventhandler in controller</param>
        /// <param name="e">Use for eventhandler in controller</param>
        private void m_engineeringModels_ModelChanged(object sender, Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs e)
        {
            // While any sequence is open, ModelChanged is held back and only the memory index is
            // recorded; ModelChanging still fires straight away for each change.
            if (m_countOfRequestsToQueueingModelChangedEvents > 0)
            {
                m_modelChangedHasFiredSinceSequenceStarted = true;

                //HP #113895.  Protect from overrun
                if (e.MemoryIndexAffected > m_currentUpperBoundsOfBooleanArray)
                {
                    //It is not expected that this would occur.  This is an efficiency side-effect in case
                    //some block besides memory 0, 1, 2, or 3 will ever throw ModelChanged events
                    m_currentUpperBoundsOfBooleanArray = e.MemoryIndexAffected;
                    bool[] newBooleanArray = new bool[m_currentUpperBoundsOfBooleanArray + 1];

                    for (int i = 0; i <= m_modelChangedHasFiredForThisMemoryIndexes.GetUpperBound(0); i++)
                    {
                        newBooleanArray[i] = m_modelChangedHasFiredForThisMemoryIndexes[i];
                    }

                    m_modelChangedHasFiredForThisMemoryIndexes = newBooleanArray;
                }

                m_modelChangedHasFiredForThisMemoryIndexes[e.MemoryIndexAffected] = true;
                // The following ModelChanging is the fix for 29211, as this was never fired.
                if (ModelChanging != null)
                {
                    ModelChanging(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(e.MemoryIndexAffected));
                }
                //Model changes will not be queued.  The accumulated change will
                //  result in this event being fired at the appropriate time.
            }
            else
            {
                // Outside a sequence, ModelChanging always fires before ModelChanged for the same
                // memory index.
                if (ModelChanging != null)
                {
                    ModelChanging(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(e.MemoryIndexAffected));
                }

                if (ModelChanged != null)
                {
                    ModelChanged(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(e.MemoryIndexAffected));
                }
            }
        }

        /// <summary>
        /// This method signals the ModelAdapter that a cluster of Engineering-level
        /// changes is about to occur.  The Ownwer class will fire a pseudo-ModelChanged
        /// event at the conclusion of the change sequence.  This prevents the eventhandler
        /// from being repeatedly fired, which in prior versions slowed performance tremendously.
        /// </summary>
        public virtual void ModelChangeSequenceStarting()
        {
            // Each call must be matched by one ModelChangeSequenceFinished; calls may nest, and
            // queued events flush only when the count returns to zero.
            m_countOfRequestsToQueueingModelChangedEvents++;
        }

        /// <summary>
        /// This method signals the ModelAdapter that a cluster of Engineering-level
        /// changes has just finished occurring, and that the owner class should now
        /// decide what it wants to fire a pseudo-ModelChanged event.
        /// </summary>
        public virtual void ModelChangeSequenceFinished()
        {
            // Flushes only memories that actually changed, with neither forcing nor suppression.
            this.ModelChangeSequenceFinished(false, false);
        }


        /// <summary>
        /// This method signals the ModelAdapter that a cluster of Engineering-level
        /// changes has just finished occurring, and that the owner class should now
        /// decide what it wants to fire a pseudo-ModelChanged event.
        /// 
        /// This method probably should not be called, but is available at your own risk.
        /// </summary>
        /// <param name="forceModelChangedEvent">True indicates fire a ModelChangedEvent, even if what appears to be
        ///                                        redundant ModelChangedEventHasFired == false, false.  This is used by the MDA,
        ///                                        and will cause an unnecessary MemoryChanged to fire if redundant is set to false, false
        ///                                        and everything has changed.  That state alone is not definitive because setting param 
        ///                                        has changed when redundant == true, true.</param>
        /// <param name="preventModelChangedEvent">True indicates that ModelChangedEvent is suppressed on this centralized class.  This is
        ///                                         used by the MemoryRange, which prevents ModelChanging/ModelChanged from being fired prior
        ///                                         to override the call to Expert LFRO.  Expert LFRO may revert the model in some cases.
        ///                                         Currently used in Tesla only.</param>
        public virtual void ModelChangeSequenceFinished(bool forceModelChangedEvent, bool preventModelChangedEvent)
        {
            // Both flags together are rejected because forcing would fire for every memory while
            // preventing would fire nothing.
            if (forceModelChangedEvent & preventModelChangedEvent)
            {
                throw new ArgumentException("Cannot do force and prevent a ModelChanged event at the same time");
            }

            // The counter is decremented before the zero check, so only the outermost Finished
            // call of nested Starting/Finished pairs flushes the queued events. An unmatched extra
            // call drives it below zero and throws below, after any flush.
            this.m_countOfRequestsToQueueingModelChangedEvents--;

            //Forcing the ModelChangedEvent lets Hulk hit the DSP a second time.  The second DSP hit must occur after
            //the FeedbackCancellerEnabled element changes.  ModelChanged must fire after Hulk's other
            //DSP hit so that the Warning Messages are properly updated.  If the flag is not
            //set then the hit to the DSP does not occur.

            if (m_countOfRequestsToQueueingModelChangedEvents == 0 && (m_modelChangedHasFiredSinceSequenceStarted || forceModelChangedEvent))
            {
                List<IMemory> allMemories;

                // With directional programs, GetAllMemories is used so the extra memories it
                // returns are flushed and reset too; otherwise only Memories is walked.
                if (m_hiaInstrument.Has(AudiologyFeature.DirectionalProgram))
                {
                    allMemories = m_hiaInstrument.GetAllMemories().ToList();
                }
                else
                {
                    allMemories = m_hiaInstrument.Memories;
                }

                foreach (IMemory memory in allMemories)
                {
                    // Forcing fires for every memory in the list, not just those flagged. Each
                    // call re-enters the handler with the counter now zero, so it takes the
                    // immediate branch and fires both ModelChanging and ModelChanged.
                    if (forceModelChangedEvent || m_modelChangedHasFiredForThisMemoryIndexes[memory.MemoryIndex])
                    {
                        if (!preventModelChangedEvent)
                        {
                            this.m_engineeringModels_ModelChanged(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(memory.MemoryIndex));
                        }
                    }
                }

                // Flags are cleared even when preventModelChangedEvent suppressed the firing, so
                // suppressed changes are dropped, not carried into the next sequence.
                this.m_modelChangedHasFiredSinceSequenceStarted = false;

                foreach (IMemory memory in allMemories)
                {
                    // Only indexes of listed memories are reset. A flag set for an index that no
                    // listed memory has stays true until a later sequence lists it.
                    this.m_modelChangedHasFiredForThisMemoryIndexes[memory.MemoryIndex] = false;
                }
            }

            if (this.m_countOfRequestsToQueueingModelChangedEvents < 0)
            {
                throw new AudiologyException("Code is incorrect in Adjustments.  ModelChangeSequenceFinished was called more times than ModelChangeSequenceStarting.");
            }
        }

        public virtual void ManuallyFireModelChangedEvent(int memoryIndexAffected)
        {
            // Goes through the same handler as engineering events, so inside an open sequence this
            // only marks the memory and defers ModelChanged.
            this.m_engineeringModels_ModelChanged(this, new Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs(memoryIndexAffected));
        }

        /// <summary>
        /// This checks to see if a special file exists in the config directory and if so it processes
        /// it in order to adjust the setting for how we control the REM response quality.
        /// It checks the L and R sides separately.
        /// </summary>
        public virtual void ProcessDesiredREMResponseQualityFile()
        {
            // can only have one file per config, it is setup for both L and R

            EngineeringInstrument engInst = m_hiaInstrument.EngineeringInstrument;
            Side side = m_hiaInstrument.Side;

            // The file is shared by both sides; the side name picks its element.
            string specialFileName = Path.Combine(SDKAppSettings.ConfigPath, "DesiredREMResponseQuality.xml");

            if (File.Exists(specialFileName))
            {
                XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // A null resolver stops the XML loader from fetching external resources.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(specialFileName);
                ForceDesiredREMResponseQuality(engInst, side, xmlDoc);
            }
        }

        private static void ForceDesiredREMResponseQuality(EngineeringInstrument engInst, Side side, XmlNode xmlDoc)
        {
            try
            {
                // for this side read the response which should be a name of our definition
                // which we convert to an integer and then we force it in
                // also check the bool for whether curves are prevented, set it if asked

                string nodePath = string.Format(CultureInfo.InvariantCulture, "DesiredREMResponseQuality/{0}", side);

                // A missing side element makes SelectSingleNode return null; the resulting
                // exception is caught below and the forced settings are cleared.
                XmlAttributeCollection atts = xmlDoc.SelectSingleNode(nodePath).Attributes;
                XmlNode attNode = atts.GetNamedItem("response");

                int? responseQuality = null;

                string attString = attNode != null ? attNode.Value : string.Empty;
                // Matching is by exact, case-sensitive enum name; an unknown or missing name
                // leaves responseQuality null.
                foreach (REMResponseQuality qual in Enum.GetValues(typeof(REMResponseQuality)))
                {
                    if (qual.ToString() == attString)
                    {
                        responseQuality = (int)qual;
                    }
                }

                bool? preventCurves = null;

                attNode = atts.GetNamedItem("preventcurves");
                if (attNode != null)
                {
                    bool toSetPreventCurves;
                    if (Boolean.TryParse(attNode.Value, out toSetPreventCurves))
                    {
                        // The stored value is the inverse of the file's preventcurves attribute,
                        // and an unparsable value leaves it null.
                        preventCurves = !toSetPreventCurves;
                    }
                }

                engInst.FirmwareData.REMDataManager.ForceResponseQualityAndAvailability(responseQuality, preventCurves);
            }
            catch (Exception)
            {
                // Any failure resets both forced values to null instead of leaving half-applied
                // settings.
                engInst.FirmwareData.REMDataManager.ForceResponseQualityAndAvailability(null, null);
            }
        }

        /// <summary>
        /// Fetches the data to use as our MaxOutput(OCL) display curve for RealEarView.  This 
        /// is a virtual method here, and only implemented for Anisoft for now.  It may well be needed for 
        /// TESLA and Komodo in the future, but it's been deemed too risky for non-Nevis platforms.
        /// </summary>
        /// <param name="currentMemoryIndex">memory index to use for displaying vulnerability curves(null for fitting 
        /// level or when vulnerability not supported</param>
        /// <returns></returns>
        public virtual Curve GetMaxOutputOCLDisplayCurve(int currentMemoryIndex)
        {
            return null;
        }

        public abstract void GetMaxAcousticGain(int memoryIndex, Curve curve);
        
        /// <summary>
        /// Gets the available acoustic options.
        /// </summary>
        /// <returns></returns>
        public abstract IList<IAcousticOption> GetAvailableAcousticOptions();


        /// <summary>
        /// Gets the available acoustic options for engineering instrument ID with receiver.
        /// </summary>
        /// <param name="engineeringInstrumentID">The engineering instrument ID.</param>
        /// <param name="receiver">The receiver of the RIC.</param>
        /// <returns>
        /// A collection of acoustic options for the given HIA instrument and receiver type.
        /// </returns>
        public abstract IList<IAcousticOption> GetAvailableAcousticOptionsForEngineeringInstrumentIDWithReceiver(int engineeringInstrumentID, RICReceiverTypeEnum receiver);


        /// <summary>
        /// Given an engineering instrument id, return the list of modeling vents available for that product.
        /// </summary>
        /// <remarks>
        /// This method is done in such a way as to make it easy to extend for a new product.  If the model-to-instrument
        /// relationship ever gets complicated then it is fully within this method's responsibilities to appropriately 
        /// determine the available modeling vents for the instrument specified.
        /// 
        /// Note that this is not acoustic plumbing because vents are bigger than a hearing instrument
        /// </remarks>
        /// <param name="iEngineegingInstrumentId">The engineering instrument id.</param>
        /// <returns>
        /// The list of modeling vents available for the the instrument specified
        /// </returns>
        public abstract List<ModelingVent> GetAvailableVentsForARelatedInstrument(int iEngineegingInstrumentId);

        /// <summary>
        /// Direct access to all of the data. 
        /// </summary>
        /// <returns>Curve or null if there is no data</returns>
        public abstract Curve GetRECDMeasuredCurve();

        /// <summary>
        /// Sets the model to the curve and updates the display.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">throw when data was empty</exception>
        public abstract void PushRECDMeasuredCurveIntoEngineering(Curve RECDCurve);

        /// <summary>
        /// Clears the REC d available flag.
        /// </summary>
        public abstract void ClearRECDAvailableFlag();

        public abstract IDictionary<InputLevel, Curve> GetAdvancedRealEarResponsesFromAREDataManager(bool useModelInputLevels, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// This method returns a Curve containing the Advanced Real Ear Model Error as set in the AREDataManager.
        /// </summary>
        /// <returns>A Curve containing the advanced real ear model error.  Null if data has not been sent to the AREDataManager.</returns>
        public abstract Curve GetAdvancedRealEarModelErrorFromAREDataManager(Dictionary<string, Curve> curveTracker);

        public abstract void ClearAdvancedRealEarDataFromAREDataManager();

        /// <summary>
        /// Handles push of AdvancedREM responses into areDataManager.
        /// </summary>
        public abstract void PushAdvancedRealEarResponsesIntoAREDataManager(IEnumerable<KeyValuePair<InputLevel, Curve>> ARECurves, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// This method sets the currently retained AdvancedREM model error and triggers the matching event to let LM know that data has been pushed into the AREDataManager.
        /// </summary>
        /// <param name="modelError"></param>
        /// <param name="curveTracker"></param>
        public abstract void PushAdvancedRealEarModelErrorIntoAREDataManager(Curve modelError, Dictionary<string, Curve> curveTracker);

        /// <summary>
        /// Sets data in AREDataManager in Engineering.
        /// </summary>
        public abstract void PushAREDataManagerIntoFirmware();

        public abstract void ReInitializeAREDataManager();

        public abstract Dictionary<int, CurveCalculation> PerformModelCalculation(Zenrovio.Hia.Audiology.Instrument.ModelCalculation modelCalculation, AudiologyMetadata metadata);

        public abstract double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, double[] inputLevels, double[] outputLevels);

        public abstract double[] ApplyCorrectionsForRealTimeData(AudiologyMetadata metadata, int memoryIndex, double[] inputLevels, double[] outputLevels);

        public abstract void AddReugForRealEarView(CurveCalculation result, Curve reug, TransformationBase transformationBase);

        /// <summary>
        /// Initializes a new instance of the <see cref="HIAModelAdapter" /> class.
        /// </summary>
        /// <param name="hiaInstument">Parent HIAInstrument</param>
        protected HIAModelAdapter(HIAInstrument hiaInstument, TransformationBase transformation)
        {
            m_hiaInstrument = hiaInstument;
            Transformation = transformation;
            // Upper bound 5 gives six flag slots, indexes 0 to 5; the event handler grows the
            // array when a larger memory index arrives.
            m_currentUpperBoundsOfBooleanArray = 5; //Not normally used.  Thresholds Memory + four maximum memories
            m_modelChangedHasFiredForThisMemoryIndexes = new bool[m_currentUpperBoundsOfBooleanArray + 1];
        }

        /// <summary>
        /// This is the HIAInstrument that owns this ModelAdapter.  It is used to grab the memories and
        /// verious settions little pieces of data.
        /// </summary>
        protected readonly HIAInstrument m_hiaInstrument;

        /// <summary>
        /// This protected field IModel object common to more than one platform
        /// </summary>
        protected IModel m_engineeringModels;

        protected bool m_modelChangedHasFiredSinceSequenceStarted;

        //Not normally used.  Thresholds Memory + four maximum memories
        protected int m_currentUpperBoundsOfBooleanArray;

        protected bool[] m_modelChangedHasFiredForThisMemoryIndexes;

        protected int m_countOfRequestsToQueueingModelChangedEvents;

        protected int[] m_msgFrequencies;

        /// <summary>
        /// Member field to store the available AcousticPlumbingItems
        /// </summary>
        private AcousticPlumbingItems m_AvailableAcousticPlumbingItems;

        /// <summary>
        /// Holds the same 20 dB step that SetBirthdate and the K312 REM setters write as literals.
        /// </summary>
        private const int PediatricREMToneLevelCorrection = 20;


    }
}
