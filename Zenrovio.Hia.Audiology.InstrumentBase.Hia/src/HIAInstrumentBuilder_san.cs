using System;
using System.Collections.Generic;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Base class for all HIA instruments.  This class is used specifically to configure
    /// the CreationParameters, instrument information, instrument framework for generic features,
    /// and instrument framework for sound processing features.
    /// <remarks>This class implements ICachingInstrumentBuilder interface which gives it support
    /// for caching Instruments and for controlling lifetimes of objects using automated circular referenece
    /// detection and pruning.  In heirarchical structures such as exists with HIAInstrument goos can refer
    /// to instances of themselves, or refer to circular references to themselves.  Since Instruments
    /// may be cached and passed around the API for batch processing, it is important to control those
    /// objects with respect to proper de-allocation and objects we wish to maintain in memory show be
    /// exempted from pruning based on recursive decendents.</remarks>
    /// </summary>
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// Method used to add the instrument adjustments related to configuring the personal / tuning assistant indicators.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument to be configured</param>
        private void AddPersonalAssistantIndicatorAdjustments(HIAInstrument hiaInstrument)
        {
            // Ready to assist
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(hiaInstrument), hiaInstrument);
            // Each indicator group is added as enabled, then frequency, then level. The factories
            // return null by default, so a derived class provides only the adjustments it
            // supports.
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(hiaInstrument), hiaInstrument);

            // Communication failure audible alert
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(this.CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(hiaInstrument), hiaInstrument);

            // Ready to assist (TA)
            AddInstrumentAdjustmentToInstrument(this.CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(this.CreateTuningAssistantReadyToAssistIndicatorFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(this.CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment(hiaInstrument), hiaInstrument);
        }

        #region PA/TA sound indicators
        /// <summary>
        /// Factory method for PersonalAssistantReadyToAssistIndicatorEnabledAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantReadyToAssistIndicatorEnabledAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Null means the adjustment is not added. The base class supplies none of these
            // indicator adjustments.
            return null;
        }

        /// <summary>
        /// Factory method for PersonalAssistantReadyToAssistIndicatorFrequencyAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantReadyToAssistIndicatorFrequencyAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for PersonalAssistantReadyToAssistIndicatorLevelAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantReadyToAssistIndicatorLevelAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for TuningAssistantReadyToAssistIndicatorEnabledAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new TuningAssistantReadyToAssistIndicatorEnabledAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for TuningAssistantReadyToAssistIndicatorFrequencyAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new TuningAssistantReadyToAssistIndicatorFrequencyAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for TuningAssistantReadyToAssistIndicatorLevelAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new TuningAssistantReadyToAssistIndicatorLevelAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for PersonalAssistantCommunicationFailureIndicatorEnabledAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantCommunicationFailureIndicatorEnabledAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for PersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }

        /// <summary>
        /// Factory method for PersonalAssistantCommunicationFailureIndicatorLevelAdjustment; must be overridden as necessary in derived classes.
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument</param>
        /// <returns>the new PersonalAssistantCommunicationFailureIndicatorLevelAdjustment; defaults to null</returns>
        protected virtual HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return null;
        }
        #endregion

        #region BeepTone Fittings (reminder, selfdiag, shutdown)
        /// <summary>
        /// Method used to add the instrument adjustments related to configuring the BeepTone(reminder, self-diagnosis, shutdown) adjustments
        /// </summary>
        /// <param name="hiaInstrument">the HIAInstrument to be configured</param>
        private void AddRoxo2ReminderBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(this.CreateReminderBeepToneEnabledAdjustment(), hiaInstrument);

            // Create frequency
            HIAInstrumentAdjustmentBase frequencyAdjustment = this.CreateReminderBeepToneFrequencyAdjustment();
            AddInstrumentAdjustmentToInstrument(frequencyAdjustment, hiaInstrument);

            // Create level
            HIABeepTonesLevelAdjustmentBase levelAdjustment = this.CreateReminderBeepToneLevelAdjustment();

            // bind frequency/level
            AddInstrumentAdjustmentToInstrument(levelAdjustment, hiaInstrument, true);

            // must come after AddInstrumentAdjusment(levelAdjustment, hiaInstrument, paired : true);
            // is called such that the level adjustment and frequency adjustment paired name are properly set
            if ((levelAdjustment != null) && (frequencyAdjustment != null))
            {
                // The frequency name can be given to the level only after the level has been added
                // as paired. This runs only when both adjustments exist.
                levelAdjustment.SetFrequencyAdjustmentPairedName(frequencyAdjustment.Name);
            }

            AddInstrumentAdjustmentToInstrument(this.CreateReminderBeepToneAlert(), hiaInstrument);
        }

        private void AddRoxo2SelfDiagnosisFailBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // The self-diagnosis fail tones are added only when the instrument already has a
            // SelfDiagEnable adjustment.
            if (hiaInstrument.Adjustments["SelfDiagEnable"] != null)
            {
                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagFailBeepToneEnabled(), hiaInstrument);

                // Create frequency
                HIAInstrumentAdjustmentBase frequencyAdjustment = this.CreateSelfDiagFailAndReminderBeepToneFrequency();
                // A combined self-diagnosis and reminder frequency is preferred. The
                // self-diagnosis-only frequency is the fallback.
                if (frequencyAdjustment == null)
                {
                    frequencyAdjustment = this.CreateSelfDiagFailBeepToneFrequencyAdjustment();
                }
                AddInstrumentAdjustmentToInstrument(frequencyAdjustment, hiaInstrument);

                // Create level
                HIABeepTonesLevelAdjustmentBase levelAdjustment = this.CreateSelfDiagFailBeepToneLevel();
                // must come before AddInstrumentAdjusment(levelAdjustment, hiaInstrument, paired : true), so the level has proper paired name
                levelAdjustment.SetFrequencyAdjustmentPairedName(frequencyAdjustment.Name);

                // bind frequency/level
                AddInstrumentAdjustmentToInstrument(levelAdjustment, hiaInstrument, true);

                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagFailBeepToneAlert(), hiaInstrument);

            }
        }

        private void AddRoxo2SelfDiagnosisPassBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // The same SelfDiagEnable check also gates the pass tones, which get no explicit
            // frequency pairing name.
            if (hiaInstrument.Adjustments["SelfDiagEnable"] != null)
            {
                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagPassBeepToneEnabled(), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagPassBeepToneLevel(), hiaInstrument, true);
                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagPassBeepToneFrequency(), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(this.CreateSelfDiagPassBeepToneAlert(), hiaInstrument);
            }


        }

        private void AddRoxo2LowBatteryShutdownBeepToneAdjustment(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(this.CreateShutdownToneFrequency(hiaInstrument), hiaInstrument);
            // The shutdown level is added as paired directly after its frequency, and its enable
            // adjustment is added last.
            AddInstrumentAdjustmentToInstrument(this.CreateShutdownToneLevel(), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(this.CreateShutdownToneEnabled(), hiaInstrument);
        }

        private void AddRoxo2BeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            //important for Vio/Orion2 that Reminder is before SD, do not reorder
            this.AddRoxo2ReminderBeepToneAdjustments(hiaInstrument);
            // The self-diagnosis fail adjustments run before pass and shutdown, and all of them
            // run after the reminder.
            this.AddRoxo2SelfDiagnosisFailBeepToneAdjustments(hiaInstrument);
            this.AddRoxo2SelfDiagnosisPassBeepToneAdjustments(hiaInstrument);
            this.AddRoxo2LowBatteryShutdownBeepToneAdjustment(hiaInstrument);
        }
        #endregion

        private void AddRoxo2SpecificAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {

            // voice language
            AddInstrumentAdjustmentToInstrument(this.CreateVoiceLanguageAdjustment(), hiaInstrument);

            // Reminder DatePicker
            AddInstrumentAdjustmentToInstrument(this.CreateReminderDateIntervalAdjustment(), hiaInstrument);

            // The voice language and reminder interval adjustments are added before any beep tone
            // adjustments.
            AddRoxo2BeepToneAdjustments(hiaInstrument);
        }

        /// <summary>
        /// Using the prescription engine; the fittingMda contents are updated with the appropriate
        /// prescription data.
        ///</summary>
        /// <param name="audInst">Instrument - IAudiologyInstrument</param>
        /// <param name="identity">Identity data - IAudiologyIdentityMda</param>
        /// <param name="config">Instrument configuration - AudiologyInstrumentConfig</param>
        /// <param name="innerInstrument">Firmware definition - EngineeringInstrument</param>
        private static void SetConfigAndMDA(IAudiologyInstrument audInst, IAudiologyIdentityMda identity, AudiologyInstrumentConfig config, EngineeringInstrument innerInstrument)
        {
            if (innerInstrument == null)
            {
                // The FPI overload requires an engineering instrument. Callers that do not have
                // one use the overload that creates a default MDA.
                throw new NullReferenceException($"{nameof(innerInstrument)} parameter can not be null! " + $"There are additional overloads of this function.");
            }

            IFirmwareData fwData = innerInstrument.FirmwareData;
            // The RAM copy of the user MDA area is tried first. The EEPROM copy is used only when
            // the RAM block cannot be found or created, and missing both is an error.
            IMemoryBlockData mda = fwData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MDA_UserArea_RAM_B);


            //read from any eeprom regions to recreate fitting MDA
            if (mda == null)
            {
                mda = fwData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MDA_UserArea_B);
                if (mda == null)
                {
                    throw new AudiologyException("Unable to locate either the RAM or EEPROM version of the MDA_UserArea_B memory region.");
                }
            }
            IByteBuffer mdaBuf = mda;
            var hexData = mdaBuf.Read(0, mdaBuf.Length);

            // The stored MDA counts as existing data as soon as any byte is non-zero. An all-zero
            // region means nothing was written, so a new MDA of the version for this family is
            // created instead of parsed.
            bool isMDALatest = false;
            int index = 0;
            for (index = 0; index < mdaBuf.Length; index++)
            {
                if (hexData[index] != 0)
                {
                    isMDALatest = true;
                    break;
                }
            }

            IFittingMda fittingMda = null;

            //Jaguar is V1 FPID
            bool IsJaguarProduct = false;
            // These three families and family values 980 to 984 are treated like the CIC managed
            // group when choosing the MDA version for a blank area.
            switch (config.ProductFamily)
            {
                case ProductFamily.BonaireOrSalemCb:
                case ProductFamily.BonaireOrSalemHs:
                case ProductFamily.BonaireOrSalemUs:
                    {
                        IsJaguarProduct = true;
                        break;
                    }
            }
            int productFamilyValue = (int)config.ProductFamily;
            if (productFamilyValue >= 980 && productFamilyValue <= 984)
            {
                IsJaguarProduct = true;
            }

            if (config.ProductFamilyGroup == ProductFamilyGroup.CicManaged || IsJaguarProduct)
            {
                // 980 (Bambooo) and Lucid are V1 FPID products. 
                // Ventura and River have proto instruments with V1 FPID, so code is required here to account for that.
                if (config.ProductFamily.IsKoalaOrNewerProductFamily())
                {
                    bool? disableMDAv16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
                    if (disableMDAv16Support ?? false)
                    {
                        fittingMda = isMDALatest ? FittingMdaBase.CreateFromBuffer(mdaBuf) : FittingMdaBase.CreateNewV6();
                    }
                    else
                    {
                        fittingMda = isMDALatest ? FittingMdaBase.CreateFromBuffer(mdaBuf) : FittingMdaBase.CreateNewV6();
                    }
                }
                else
                {
                    // Older CIC managed and V1 FPID products get a V2 MDA built over the existing
                    // buffer. Other families get V1. A non-blank buffer is always parsed as
                    // stored, whatever the family.
                    fittingMda = isMDALatest ? FittingMdaBase.CreateFromBuffer(mdaBuf) : FittingMdaBase.CreateNewV6();
                }
            }
            else
            {
                fittingMda = isMDALatest ? FittingMdaBase.CreateFromBuffer(mdaBuf) : FittingMdaBase.CreateNewV6();
            }

            SetConfigAndMDA(audInst, identity, config, fittingMda);
        }

        /// <summary>
        /// Using the prescription engine; creates a new instrument with default MDA values
        /// </summary>
        /// <param name="audInst">Instrument - IAudiologyInstrument</param>
        /// <param name="identity">Identity data - IAudiologyIdentityMda</param>
        /// <param name="config">Instrument configuration - AudiologyInstrumentConfig</param>
        private static void SetConfigAndMDA(IAudiologyInstrument audInst, IAudiologyIdentityMda identity, AudiologyInstrumentConfig config)
        {
            IFittingMda fittingMda = null;

            //Jaguar, Oberon are V1 FPID
            bool isV1FPIDProduct = ProductFamilyExtensions.IsHydraProductFamily(config.ProductFamily) || ProductFamilyExtensions.IsJaguarProductFamily(config.ProductFamily);

            // The newer-family check comes before the CIC and V1 FPID check, so a newer family in
            // either group still gets V6 or V5 rather than V2.
            if (config.ProductFamily.IsKoalaOrNewerProductFamily())
            {
                // FGPro and OpsCore use V6 to avoid loss of fitting offset during parameter loading
                fittingMda = FittingMdaBase.CreateNewV6();
                bool? disableMDAv16Support = SDKAppSettings.GetAppSettingBool("DisableMDAv16Support");
                if (disableMDAv16Support ?? false)
                {
                    fittingMda = FittingMdaBase.CreateNewV6();
                }
            }
            else if (config.ProductFamilyGroup == ProductFamilyGroup.CicManaged || isV1FPIDProduct)
            {
                fittingMda = FittingMdaBase.CreateNewV6();
            }
            else
            {
                fittingMda = FittingMdaBase.CreateNewV6();
            }

            SetConfigAndMDA(audInst, identity, config, fittingMda);
        }


        /// <summary>
        /// Using the prescription engine; assigns the fittingMda and updates the instance with
        /// prescription data.
        /// </summary>
        /// <param name="audInst">Instrument - IAudiologyInstrument</param>
        /// <param name="identity">Identity data - IAudiologyIdentityMda</param>
        /// <param name="config">Instrument configuration - AudiologyInstrumentConfig</param>
        /// <param name="fittingMda">Fitting MDA - IFittingMda</param>
        private static void SetConfigAndMDA(IAudiologyInstrument audInst, IAudiologyIdentityMda identity, AudiologyInstrumentConfig config, IFittingMda fittingMda)
        {
            if (fittingMda == null)
            {
                // Both MDA-selecting overloads always pass a non-null MDA, so this throw guards
                // only direct callers.
                throw new NullReferenceException($"{nameof(fittingMda)} can not be null! " + $"There are additional overloads of this function.");
            }

            // The cast throws InvalidCastException if the instrument is not an HIAInstrument.
            HIAInstrument hiaInstrument = (HIAInstrument)audInst;

            //Call SetIdentity ++before++ SetFittingMda
            hiaInstrument.OnSetIdentityMDA(identity);

            //Call ValidateFittingMda ++before++ SetFittingMda
            ValidateFittingMda(config, fittingMda);

            hiaInstrument.OnSetFittingMDA(fittingMda);
        }

        /// <summary>
        /// Provides an opportunity to perform MDA content validations and conversions as
        /// necessary; currently this only contains code to prevent exceptions loading the
        /// telephonetone mda parameter from V1 MDAs.  Previously, prescription engine was not
        /// aware of the telephone tone mda parameters due to pre serialization failures, so
        /// in order to provide telephone tone while allowing the prescription engine to
        /// maintain telephone tone during device 'recreation' the mda needed to be updated
        /// with the values from the firmware instance
        /// </summary>
        /// <param name="config">Instrument config</param>
        /// <param name="fittingMda">Fitting MDA</param>
        private static void ValidateFittingMda(AudiologyInstrumentConfig config, IFittingMda fittingMda)
        {
            // 1. Convert absolute telephone tone level to offset based level during the instrument creating process.
            IFittingMdaV1 mdaV1 = fittingMda as IFittingMdaV1;
            if ((null == mdaV1))
            {
                return;
            }

            // The conversion runs only when the firmware is defined, the family is not TopazOne,
            // the MDA is not yet marked as synced, and it is not a V6 MDA. Each condition keeps
            // the level from being recomputed from the older absolute position when it must not
            // be.
            if (config.Firmware != Firmware.Undefined &&
                // this is not for Oberon since it will always be synced up per HP-58328
                !config.ProductFamily.IsTopazOneProductFamily() &&
                !mdaV1.IsTelephoneBeepToneLevelSyncedUp &&
                // this is for SalemNX and 980 products that have fake V1 mda
                !(mdaV1 is IFittingMdaV6))
            {
                // 8.5.2014 - It is possible for instruments to not have onboard detection, which means
                // the TatraTelephoneBeepTonesLevel will not actually exist meaning the config object will
                // be Firmware.Undefined in those cases
                string productType = config.ProductType.ToString();
                var lookup = new HIATaperLookup();
                Taper taper = lookup.GetAdjustmentTaper("TelephoneBeepTonesLevel" + productType);

                // Clamps the stored taper position into the taper's valid index range before the
                // lookup. A position past the end uses the last entry, and a negative position
                // uses entry 0, so an out-of-range value in an old MDA never throws here.
                int index = mdaV1.PreEvanstonTatraTelephoneBeepTonesLevelPosition > taper.Count - 1
                    ? taper.Count - 1
                    : mdaV1.PreEvanstonTatraTelephoneBeepTonesLevelPosition;
                index = index < 0 ? 0 : index;
                double absoluteValue = taper[index];
                // Turns the absolute taper level into steps of 5 from a 60 base, and the cast
                // drops any fraction first. For example, 75.0 gives (75 - 60) / 5 = 3 and 50.0
                // gives -2. Integer division truncates toward zero, so 57 gives -3 / 5 = 0 and 68
                // gives 8 / 5 = 1.
                int offset = ((int)absoluteValue - 60) / 5;

                // This item is used to correct the telephone tone level for backwards compatibility with older MDA's
                mdaV1.TatraTelephoneBeepTonesLevelOffsetFrom60dB = offset;
            }

            // Marks the MDA as synced in every case, whether or not the offset was recomputed
            // above. Later passes over the same MDA then skip the conversion because
            // IsTelephoneBeepToneLevelSyncedUp is set.
            mdaV1.TelephoneBeepToneLevelSyncedUp();

            // 2.1 Convert Memory Envrionment for WIZARD (T&C), V-TH (T&C) & V-SP (T&C) from 9 to 1
            if (config.ProductFamily.IsTopazBased16Instrument() && mdaV1.IsMusicGenreMemoryEnvOutOfSynch)
            {
                if (CommonAdjustmentFunctions.IsMusicGenreMemoryEnvironment(mdaV1.GetMemoryEnvironment(0)))
                {
                    mdaV1.SetMemoryEnvironment(0, MemoryEnvironment.Normal);
                }
                if (CommonAdjustmentFunctions.IsMusicGenreMemoryEnvironment(mdaV1.GetMemoryEnvironment(1)))
                {
                    mdaV1.SetMemoryEnvironment(1, MemoryEnvironment.Normal);
                }

                if (CommonAdjustmentFunctions.IsMusicGenreMemoryEnvironment(mdaV1.GetMemoryEnvironment(2)))
                {
                    mdaV1.SetMemoryEnvironment(2, MemoryEnvironment.Normal);
                }
                if (CommonAdjustmentFunctions.IsMusicGenreMemoryEnvironment(mdaV1.GetMemoryEnvironment(3)))
                {
                    mdaV1.SetMemoryEnvironment(3, MemoryEnvironment.Normal);
                }
            }

            // The sync flag is set after the check whether or not any environment changed, so the
            // replacement runs at most once per MDA.
            mdaV1.MusicGenreMemoryEnvSynchedUp();

            //2.2 Converted Receive Stream - for tesla wireless , done to overcome changes in MAREL's Memory environment memo

            if (config.ProductFamily.IsTeslaBasedWirelessProductFamily())
            {
                // Each of the four memory environments that is not supported as a receive stream
                // offset is mapped to a traditional one. Non-acoustic sources become WirelessOnly
                // and all others become NormalAcoustic.
                IFittingMdaV6 mda6 = mdaV1 as IFittingMdaV6;

                if (mda6.IsReceiveSignalMemoryEnvOutOfSync)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        var memoryEnvironment = ((IFittingMdaV1)mda6).GetMemoryEnvironment(i);
                        if (EnumExtensions.IsNonSupportedReceiveStreamOffsetEnvironment(memoryEnvironment))
                        {
                            MemoryEnvironment traditionalMemoryEnvironment = EnumExtensions.IsReceiveStreamFromNonAcousticEnvironment(memoryEnvironment)
                                ? MemoryEnvironment.WirelessOnly
                                : MemoryEnvironment.NormalAcoustic;
                            ((IFittingMdaV1)mda6).SetMemoryEnvironment(i, traditionalMemoryEnvironment);
                        }
                    }
                }
                // The flag is set unconditionally, so later validations leave the remapped
                // environments alone.
                mda6.ReceiveSignalMemoryEnvSyncedUp();
            }
        }

        #region Public StaticMethods
        /// <summary>
        /// For testing purposes this variable is made public, and can be toggled allowing instrument
        /// builders to monitor this value to determine if they should skip loading of creation parameters
        /// or not.
        /// </summary>
        public static bool SkipLoadingCreationParametersDuringInstrumentCreation
        {
            // When this is true, builders can skip loading creation parameters. The flag is static
            // and shared by every builder.
            get { return m_skipLoadCreationParametersForUnitTests; }
            set { m_skipLoadCreationParametersForUnitTests = value; }
        }

        /// <summary>
        /// This method removes the configured memory locations based on instrument configuration.
        /// Normally this method is called during the construction of HIAInstrument objects,
        /// however, this method is also called immediately after HIAInstrument manufacturing mode
        /// assignment to remove the memory locations not supported (in full instruments) while still allowing
        /// the instrument to report all the memory locations (is FullInstrument property, see base for details).
        /// </summary>
        /// <param name="hiaInstrument">HIAInstrument - the instrument the memories need to be removed from.</param>
        public static void RemoveExtraMemoriesFromManufacturingMode(HIAInstrument hiaInstrument)
        {
            // int.MaxValue means no memory count feature matched, so no memories are removed.
            int numMemToKeep = int.MaxValue;
            if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.OneMemory))
            {
                numMemToKeep = 1;
            }
            else if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.TwoMemory))
            {
                numMemToKeep = 2;
            }
            else if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ThreeMemory))
            {
                numMemToKeep = 3;
            }
            else if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.FourMemory))
            {
                numMemToKeep = 4;

                // A four-memory instrument keeps a fifth memory only when it supports both
                // binaural comfort adjustments and synchronized directionality.
                if (hiaInstrument.Has(AudiologyFeature.SupportsBinauralComfortAdjustments) && hiaInstrument.Has(AudiologyFeature.SupportsSynchronizedDirectionality))
                {
                    numMemToKeep = 5;
                }
            }

            // Removal starts from the end so the indexes still to be visited do not shift. When
            // there are no more memories than numMemToKeep, the loop body never runs.
            for (int i = hiaInstrument.Memories.Count - 1; i >= numMemToKeep; i--)
            {
                hiaInstrument.Memories.RemoveAt(i);
            }

        }

        /// <summary>
        /// Load DFOG parameters for instruments that require it during instrument creation based on target MLTs for that instrument
        /// </summary>
        /// <param name="engineeringInstrument">EngineeringInstrument</param>
        /// <param name="config">AudiologyInstrumentConfig</param>
        public static void LoadDFOGParameters(EngineeringInstrument engineeringInstrument, AudiologyInstrumentConfig config)
        {
            // The DFOG query takes the same configuration keys and firmware config string as the
            // creation and branding queries.
            var dataFactory = new AudiologyDataFactory();

            var paramData = dataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            string fwConfig = CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // get parameters list from database to deserialize
            List<string> paramSets = paramData.GetDFOGCreationParameters(config.ProductFamilyID,
                                                                         config.StyleID,
                                                                         config.Matrix.Output,
                                                                         config.Matrix.Gain,
                                                                         config.Matrix.Slope,
                                                                         config.DesignGroupID,
                                                                         config.CircuitFeaturePackageID,
                                                                         fwConfig);

            // Only the first parameter set containing CalDirFullOnGain is deserialized. Stopping
            // there keeps a later set from overwriting the DFOG values, and if no set matches,
            // nothing is loaded.
            foreach (string ps in paramSets)
            {
                // verify to avoid overwrite DFOG parameters from other to-be-deserialized parameter set
                if (ps.Contains("CalDirFullOnGain"))
                {
                    engineeringInstrument.DeserializeParameters(ps, false, null);
                    break;
                }
            }
        }

        private static bool IsFullOnGainParamSet (string paramSet)
        {
            // Parameter sets that name RAM_DirFullOnGain are loaded only on firmware definitions
            // at or after BUILD_12_01_05_00.
            if (paramSet.Contains("RAM_DirFullOnGain"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Load generic instrument item parameters (pams) into the instrument firmware instance
        /// during instrument creation.  This could be anything that is not branding or user settable
        /// (i.e. ADR_UserAdjustableInfo, ADR_UserAdjustableSettings)
        /// </summary>
        /// <param name="engineeringInstrument">EngineeringInstrument</param>
        /// <param name="config">AudiologyInstrumentConfig</param>
        public static void LoadCreationParameters(EngineeringInstrument engineeringInstrument, AudiologyInstrumentConfig config)
        {
            // Mustang and Caribou require a set of memory blocks to be set to defaults before branding assignment
            if (ShouldLoadPublicBrandingWithCreationParameters(config))
            {
                LoadPublicBrandingParameters(engineeringInstrument, config);
            }

            var dataFactory = new AudiologyDataFactory();

            var paramData = dataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            string fwConfig = CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // get parameters list from database to deserialize
            List<string> paramSets = paramData.GetCreationParameters(config.ProductFamilyID,
                                                                         config.StyleID,
                                                                         config.Matrix.Output,
                                                                         config.Matrix.Gain,
                                                                         config.Matrix.Slope,
                                                                         config.DesignGroupID,
                                                                         config.CircuitFeaturePackageID,
                                                                         fwConfig);

            // A null list from the database means nothing is loaded, and the changed-event
            // suspension is then never entered.
            if (paramSets != null)
            {
                // Change events stay suspended while all sets are written. The finally block
                // resumes them even when an exception escapes.
                engineeringInstrument.SuspendMemoryBlockDataChangedEvent();
                try
                {
                    foreach (string ps in paramSets)
                    {
                        // A set that fails to deserialize is logged at debug level and skipped, so
                        // one bad set does not stop the remaining sets from loading.
                        try
                        {
                            // Full-on gain sets on older firmware definitions are skipped
                            // silently, without logging.
                            if (IsFullOnGainParamSet(ps))
                            {
                                if (engineeringInstrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.BUILD_12_01_05_00) >= 0)
                                {
                                    engineeringInstrument.DeserializeParameters(ps, false, memType => ShouldDeserializeMemoryBlock(memType, engineeringInstrument));
                                }
                            }
                            else
                            {
                                engineeringInstrument.DeserializeParameters(ps, false, memType => ShouldDeserializeMemoryBlock(memType, engineeringInstrument));
                            }
                        }
                        catch (Exception)
                        {
                            // Some were failing even in original Tahiti code since original Tahiti FW defs didn't have
                            // enough memory locations for them to write to
                            m_log.Debug($"Failed to deserialize parameter set: {ps}");
                        }
                    }
                }
                finally
                {
                    engineeringInstrument.ResumeMemoryBlockDataChangedEvent();
                }

            }

        }

        /// <summary>
        /// Loads branding parameters with null in parameter for loadOnlyPublic will load both public/private branding parameters
        /// </summary>
        /// <param name="instrument">HIAInstrument</param>
        /// <param name="loadOnlyPublic">If true only loads the public partition of the branding for loaded instrument.
        /// If false loads both public and private parameters</param>
        public static void LoadBrandingParameters(HIAInstrument instrument, bool loadOnlyPublic = false)
        {
            var engineeringInstrument = instrument.EngineeringInstrument;
            var config = instrument.Definition.AudiologyInstrumentConfig;
            var dataFactory = new AudiologyDataFactory();
            IAudiologyParametersData paramData = dataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            string fwConfig = CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // get parameters list from database to deserialize
            List<string> paramSets = paramData.GetBrandingParameters(config.ProductFamilyID,
                                                                     config.StyleID,
                                                                     config.Matrix.Output,
                                                                     config.Matrix.Gain,
                                                                     config.Matrix.Slope,
                                                                     config.DesignGroupID,
                                                                     config.CircuitFeaturePackageID,
                                                                     fwConfig);

            foreach (string paramSet in paramSets)
            {
                //Default demographic parameters sets each block that is not already instantiated in the FPI. This can be an issue when there are 2 MDAs and 2 CDAs,
                //which is the same as what has been happening in the FGPro with ADI and SSU and Saka-e, Salem-X (Fraxel, Malt)
                //Problem is that the newly created (MDAv6 and CDAv2) will be used over the existing MDAv5 and CDAv1 which will cause issues
                engineeringInstrument.DeserializeParameters(paramSet, false, memType =>
                                                                             {
                                                                                 if (loadOnlyPublic)
                                                                                 {
                                                                                     if (engineeringInstrument.FirmwareData is FirmwareDefinition)
                                                                                     {
                                                                                         return engineeringInstrument.FirmwareData.MemoryBlockExists(
                                                                                             memType);
                                                                                     }
                                                                                     return engineeringInstrument.FirmwareData.FirmwareSpecification.FindMemoryBlock(memType, new List<string>() { FirmwareSpecification.FileNameToUseForKey(engineeringInstrument.FirmwareData.FirmwareConfig.FirmwareConfigFileEntry.ParameterDefinitionFile) }) != null;
                                                                                 }
                                                                                 return true;
                                                                             });
            }
            // The acoustic plumbing item is copied to the model data only when the vent option has
            // one.
            if (instrument.Model.AcousticOptionWithVent?.AcousticPlumbingItem != null)
            {
                engineeringInstrument.Model.ModelData.SetAcousticPlumbingItem((int)instrument.Model.AcousticOptionWithVent?.AcousticPlumbingItem.Id);
            }
            // The DTMF and environment detection updates run only on a full load. DTMF is skipped
            // for Rome-or-newer 2.4 GHz families.
            if (!loadOnlyPublic)
            {
                if (!instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
                {
                    CommonAdjustmentFunctions.UpdateDTMFParameters(instrument);
                }
                CommonAdjustmentFunctions.UpdateEnvironmentDetectionParameters(instrument);
            }
        }
        /// <summary>
        /// Loads the branding parameters into the instrument firmware instance during instrument creation,
        /// deserializing only the memory blocks that should be deserialized for the instrument.
        /// </summary>
        /// <param name="engineeringInstrument">EngineeringInstrument</param>
        /// <param name="config">AudiologyInstrumentConfig</param>
        private static void LoadPublicBrandingParameters(EngineeringInstrument engineeringInstrument, AudiologyInstrumentConfig config)
        {
            var dataFactory = new AudiologyDataFactory();

            var paramData = dataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            string fwConfig = CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);

            // get parameters list from database to deserialize
            List<string> paramSets = paramData.GetBrandingParameters(config.ProductFamilyID,
                                                                     config.StyleID,
                                                                     config.Matrix.Output,
                                                                     config.Matrix.Gain,
                                                                     config.Matrix.Slope,
                                                                     config.DesignGroupID,
                                                                     config.CircuitFeaturePackageID,
                                                                     fwConfig);

            foreach (string ps in paramSets)
            {
                // Each set is written only to the blocks that ShouldDeserializeMemoryBlock accepts
                // for this instrument.
                engineeringInstrument.DeserializeParameters(ps, false, memType => ShouldDeserializeMemoryBlock(memType, engineeringInstrument));
            }
        }
        #endregion
    }
}
