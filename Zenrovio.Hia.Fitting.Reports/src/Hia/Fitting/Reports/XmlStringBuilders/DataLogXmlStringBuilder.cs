/*
 * Builds the data-log report as an XML string for a pair of hearing instruments from their
 * instrument objects, data logs, recommendation managers and tinnitus controllers. Index 0 is
 * reported as the right side and any other index as the left. CreateDataLogReportXmlString stores
 * the input arrays, per-instrument adjustment names and data-logging flags in fields, and the
 * builders that read those fields only work after it has set them, so one instance builds one
 * report at a time. It then assembles the header, one instrument element per side that has a log,
 * and optional recommendations and remote-programming counts, and hands the root element to
 * SerializationUtils. Per instrument, logged environment shares become averaged feature values
 * that are corrected to add up to 100, and common usage data is filled from the log. IDataLogV2
 * logs also get per-memory feature rows, T2 counts and sweep data.
 */
#pragma warning disable 0618
#pragma warning disable 0219
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Datalog;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.Utils;

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Keeps per-report state in instance fields that every call to CreateDataLogReportXmlString
    /// overwrites, and the _calcAvg field is replaced once per instrument while the report is
    /// built. The nested FirmwareInputLevelMapping struct and DataLogHelper class support the
    /// seven-band input level table and its percentage correction.
    /// </summary>
    public sealed class DataLogXmlStringBuilder
    {
        /// <summary>
        /// Maps firmware values to dB buckets for data log report
        /// </summary>
        private readonly FirmwareInputLevelMapping[] _FirmwareInputLevelMappings = new[]
            {
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Below40 }, "<40"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between40and45, FirmwareInputLevel.Between45and50}, "40-50"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between50and55, FirmwareInputLevel.Between55and60}, "50-60"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between60and65, FirmwareInputLevel.Between65and70}, "60-70"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between70and75, FirmwareInputLevel.Between75and80}, "70-80"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between80and85, FirmwareInputLevel.Between85and90 }, "80-90"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Above90 }, ">90"),
            };

        /// <summary>
        /// One flag per data log memory of the instrument currently being built, true when that
        /// memory's environment shares add up to more than zero. FillAdaptiveFeatureData and
        /// FillInactiveFeatureData average only flagged memories, so a memory with no logged
        /// environment time does not pull the feature average down. It is reassigned for each
        /// instrument just before those fills run, and its length is the non-streaming memory count
        /// of that instrument.
        /// </summary>
        private bool[] _calcAvg;
        /// <summary>
        /// Per-instrument key of the quiet-environment adjustment, chosen from memory 0 by
        /// GetExpansionAdjustmentName. Entries stay null for sides without an instrument or without
        /// data logging support. GetReductionByEnvironment looks up the Quiet setting of every
        /// memory under this key.
        /// </summary>
        private string[] expansionAdjName;
        /// <summary>
        /// Per-instrument key of the noise management adjustment, chosen from memory 0 by
        /// GetNoiseManagementAdjustmentName and left null for sides without data logging.
        /// GetReductionByEnvironment reads the NoiseManagement setting of every memory under this
        /// key.
        /// </summary>
        private string[] noiseMgmtAdjName;
        /// <summary>
        /// Filled in the first loop of CreateDataLogReportXmlString and stays false for null
        /// instruments. FillInactiveFeaturesData returns null for a side whose flag is false.
        /// </summary>
        private bool[] dataLoggingOffered; // Model supports data logging and enabled.
        /// <summary>
        /// Instruments indexed by side: index 0 is written as Side.Right and any other index as
        /// Side.Left in every section. dataLogs, the tinnitus arrays, the recommendation managers
        /// and the period strings are all read with the same index.
        /// </summary>
        private IAudiologyInstrument[] instruments = null;
        /// <summary>
        /// Data logs parallel to instruments. A null entry leaves that side out of the instrument
        /// section and keeps its period string null. Entries that also implement IDataLogV2 add
        /// memory rows, T2 counts, sweep data and remote-programming counts.
        /// </summary>
        private IDataLogV1[] dataLogs = null;
        /// <summary>
        /// Dereferenced only in FillMemoryData, and only for memories whose log memory implements
        /// IDataLogMemoryV3 with a tinnitus level above -1. That is where the memory controller's
        /// StimulusEnabled flag decides whether a change is reported.
        /// </summary>
        private ITinnitusFeature[] _tinnitusFeatures = null;
        /// <summary>
        /// Supplies the step counts up and down from the use output, which FillMemoryData turns
        /// into the logged stimulus change of each memory.
        /// </summary>
        private ITinnitusLevelController[] _tinnitusLevelControllers = null;

        /// <summary>
        /// Number of adaptive feature rows of the instrument just built. Together with
        /// _inactiveFeaturesCount it sizes featureCommonData, where inactive rows come first and
        /// adaptive rows follow.
        /// </summary>
        private int _adaptiveFeaturesCount;
        /// <summary>
        /// Number of inactive feature rows of the instrument just built, and also the offset at
        /// which adaptive rows start in featureCommonData.
        /// </summary>
        private int _inactiveFeaturesCount;

        /// <summary>
        /// Generates Xml string for data log report
        /// </summary>
        /// <param name="instruments">instruments</param>
        /// <param name="instrumentsDataLog">instrument data log</param>
        /// <param name="recommendationsLog">recommendations log</param>
        /// <param name="tinnitusFeatures">tinnitus features</param>
        /// <param name="tinnitusLevelControllers">tinnitus level controllers</param>
        /// <param name="clientFirstName">client's first name</param>
        /// <param name="clientLastName">client's last name</param>
        /// <param name="clientBirthDate">client's birth date</param>
        /// <param name="osVersion">inspire application version</param>
        /// <param name="includeRecommendations">display recommendations</param>
        /// <param name="includeT2remoteProgramming">display T2 remote programing</param>
        /// <param name="isTopazOrOpal">instruments are Topaz or Opal</param>
        /// <param name="supportsT2InitiatedSelfCheck">supports T2 initiated self checks</param>
        /// <returns>Datalog report as an XML string</returns>
        public string CreateDataLogReportXmlString(
            IAudiologyInstrument[] instruments,
            IDataLogV1[] instrumentsDataLog,
            IRecommendationsManager[] recommendationsLog,
            ITinnitusFeature[] tinnitusFeatures,
            ITinnitusLevelController[] tinnitusLevelControllers,
            string clientFirstName,
            string clientLastName,
            DateTime clientBirthDate,
            string osVersion,
            bool includeRecommendations,
            bool includeT2remoteProgramming,
            bool supportsT2InitiatedSelfCheck,
            bool isTopazOrOpal)
        {
            // Becomes true as soon as any instrument supports AudiologyFeature.DataLogging. If it
            // stays false the method throws before any element is filled.
            var dataLogOffered = false;
            // The arrays are kept in fields because the private builders read them by side index
            // instead of taking them as arguments.
            this.instruments = instruments;
            dataLogs = instrumentsDataLog;
            _tinnitusFeatures = tinnitusFeatures;
            _tinnitusLevelControllers = tinnitusLevelControllers;
            // Per-instrument arrays are sized from instruments, but the period loop and the
            // remote-programming check read dataLogs and instruments at 0 and 1 directly. The
            // arrays are therefore expected to hold two entries, right then left.
            var count = this.instruments.Length;

            // Adjustment names are resolved once here from memory 0 of each supporting instrument
            // and then reused for all of its memories.
            expansionAdjName = new string[count];
            noiseMgmtAdjName = new string[count];
            dataLoggingOffered = new bool[count];

            for (var i = 0; i < count; i++)
            {
                // Set to false first, so a null instrument or one without data logging support is
                // marked as not offering it.
                dataLoggingOffered[i] = false;

                // Null entries, meaning a missing side, are skipped and leave both adjustment
                // names null for that index.
                if (this.instruments[i] != null)
                {
                    if (this.instruments[i].Definition.SupportsAudiologyFeature(AudiologyFeature.DataLogging))
                    {
                        dataLogOffered = true;
                        dataLoggingOffered[i] = true;

                        // Both lookups read memory 0's adjustments, so the first memory decides
                        // which key is used for every memory of the instrument.
                        noiseMgmtAdjName[i] = GetNoiseManagementAdjustmentName(this.instruments[i]);
                        expansionAdjName[i] = GetExpansionAdjustmentName(this.instruments[i]);
                    }
                }
            }

            // The root element is created up front. If no instrument offers data logging it is
            // never filled, because the else branch throws.
            DataLogReportElement reportElement = new DataLogReportElement();

            if (dataLogOffered)
            {
                //fill Data Log Period table column
                var dataLogDates = new string[2];

                // Runs over exactly two sides. A side with no log keeps a null period string, and
                // the later builders copy that null into their dates elements.
                for (var hia = 0; hia < 2; hia++)
                {
                    if (dataLogs[hia] != null)
                    {
                        //Assumptions here:
                        //The data log started time when it was programmed (today doesn't matter)
                        //The data log ended at least one day ago.
                        var startDate = dataLogs[hia].StartDate.ToLocalTime().ToShortDateString();
                        // A log whose EndDate equals DateTime.MinValue has no recorded end, so the
                        // translated not-available text replaces the end date. Both dates are
                        // converted to local time and written with the current culture's short
                        // date pattern.
                        var endDate = dataLogs[hia].EndDate == DateTime.MinValue
                            ? AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable)
                            : dataLogs[hia].EndDate.ToLocalTime().ToShortDateString();//no data logging ended date => report should print N/A

                        // The period reads as the start date, a spaced hyphen, then the end date
                        // or the not-available text. The same string is reused by the instrument,
                        // recommendation and remote-programming sections for that side.
                        dataLogDates[hia] = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", startDate, endDate);
                    }
                }

                //create Data Log Report XML binding root element DataLogReport
                reportElement.headerData = CreateDataLogReportHeaderData(clientFirstName, clientLastName, clientBirthDate, osVersion);
                // Built after the header and before recommendations. It relies on the adjustment
                // names and the dataLoggingOffered flags set in the first loop of this method.
                reportElement.haInstruments = CreateDataLogReportHAInstruments(dataLogDates, isTopazOrOpal);

                //add recommendations
                if (includeRecommendations)
                {
                    // Recommendations are keyed by the same side index as the instruments and
                    // reuse the period strings.
                    reportElement.recommendations = CreateDataLogReportRecommendations(recommendationsLog,
                                                                                       dataLogDates);
                }

                if (includeT2remoteProgramming)
                {
                    // The section is added when at least one side has an IDataLogV2 log and its
                    // DTMFRemoteProgrammingEnable adjustment is On. CreateRemoteProgramming then
                    // lists every side with a V2 log and marks each as enabled or not.
                    if (dataLogs[0] as IDataLogV2 is IDataLogV2 && IsRemoteProgrammingAvailable(this.instruments[0]) ||
                        dataLogs[1] as IDataLogV2 is IDataLogV2 && IsRemoteProgrammingAvailable(this.instruments[1]))
                    {
                        reportElement.remoteProgrammingSet = CreateRemoteProgramming(dataLogDates);
                    }
                }
            }
            else
            {
                // Thrown when no instrument in the array supports data logging, including when all
                // entries are null. The caller gets no XML in that case.
                throw new ArgumentException("Data Log report for this type of instrument is not supported!");
            }

            //serialize DataLogReport
            return SerializationUtils.SerializeDataLogReport(reportElement);
        }

        /// <summary>
        /// Fills the header with the application version, today's date and the client's name and
        /// birth date, and leaves a field empty when that value is not known.
        /// </summary>
        private DataLogHeaderDataElement CreateDataLogReportHeaderData(string clientFirstName, string clientLastName,
                                                                       DateTime clientBirthDate, string osVersion)
        {
            DataLogHeaderDataElement headerDataElement = new DataLogHeaderDataElement();

            headerDataElement.InspireOSversion = osVersion;
            // DateTime.Today is used, so the print date is the local date at build time, written
            // in the current culture's short date pattern.
            headerDataElement.printDate = DateTime.Today.ToShortDateString();

            //fill patient name and DoB if availabale
            headerDataElement.patientData = new DataLogPatientDataElement();
            // The name is shown only when both parts differ from the empty string. For example,
            // the parts "first" and "last" give "first last", while an empty last name leaves the
            // whole name empty.
            headerDataElement.patientData.patientName = (clientFirstName != string.Empty && clientLastName != string.Empty) ? string.Format(CultureInfo.CurrentCulture, "{0} {1}", clientFirstName, clientLastName) : string.Empty;
            // A birth date equal to DateTime.MinValue is treated as missing and gives an empty
            // string. Any other date is written in the current culture's short date pattern.
            headerDataElement.patientData.patientBirthDate = (clientBirthDate != DateTime.MinValue) ? clientBirthDate.ToShortDateString() : string.Empty;

            return headerDataElement;
        }

        /// <summary>
        /// Gets model name and serial number of the instrument
        /// </summary>
        /// <param name="instrument">instrument object</param>
        /// <returns>model name at index 0, serial number at index 1</returns>
        private string[] GetInstrumentConfiguration(IAudiologyInstrument instrument)
        {
            // Both entries stay null when the instrument is null, so callers then copy nulls into
            // the model and serial number fields.
            string[] configuration = new string[2];

            if (instrument != null)
            {
                // The model text joins two names with a space. The first is the master product
                // line name, resolved from the product line include id, the firmware config and
                // the style. The second is the style name for the product line and circuit feature
                // package.
                configuration[0] = string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                    Naming.GetMasterProductLineName_FromProductLineIncludeID(
                        instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
                        instrument.FirmwareConfig,
                        instrument.Definition.AudiologyInstrumentConfig.Style),
                    Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(
                        instrument.Definition.AudiologyInstrumentConfig.StyleID,
                        instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID,
                        instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID));
                // The serial number requires IdentityMDA to implement IAudiologyIdentityMdaV1. An
                // object of any other type makes the cast throw InvalidCastException.
                configuration[1] = ((IAudiologyIdentityMdaV1)instrument.IdentityMDA).SerialNumber;
            }

            return configuration;
        }

        /// <summary>
        /// Builds one HAInstrumentElement for each side that has both an instrument and a log. The
        /// returned array has one slot per instrument, and the slots of missing sides stay null.
        /// </summary>
        private HAInstrumentsSet CreateDataLogReportHAInstruments(string[] dataLogDates, bool isTopazOrOpal)
        {
            // Memory counts leave out auto-streaming memories. The same count sizes the V1 and V2
            // log memory arrays and the time-in-memory rows, so those tables never list streaming
            // memories.
            int[] memoryCounts = new int[instruments.Length];

            for (var haIndex = 0; haIndex < instruments.Length; haIndex++)
            {
                if (instruments[haIndex] != null)
                {
                    memoryCounts[haIndex] = instruments[haIndex].Memories.Where(m => !m.IsAutoStreamingMemory).Count();
                }
            }

            HAInstrumentsSet instrumentsSet = new HAInstrumentsSet();
            instrumentsSet.haInstrument = new HAInstrumentElement[instruments.Length];
            //create DataLog structure for standard memory for each of the instruments
            for (var hiaIndex = 0; hiaIndex < instruments.Length; hiaIndex++)
            {
                if (instruments[hiaIndex] != null)
                {
                    if (dataLogs[hiaIndex] != null)
                    {
                        // Log memories are fetched by casting the index to MemoryType, so index 0
                        // reads the MemoryType with value 0, and so on up to count minus one. The
                        // non-streaming memories are assumed to hold the lowest MemoryType values.
                        IDataLogMemoryV1[] memSet = new IDataLogMemoryV1[memoryCounts[hiaIndex]];

                        for (var memIndex = 0; memIndex < memoryCounts[hiaIndex]; memIndex++)
                        {
                            memSet[memIndex] = dataLogs[hiaIndex].GetDataLogMemory((MemoryType)memIndex);
                        }

                        //memory[ALL], used later for Volume Control adjustment
                        IDataLogMemoryV1 all = dataLogs[hiaIndex].GetDataLogMemory(MemoryType.AllMemories);

                        //get instrument configuration
                        string[] instrumentConfiguration = GetInstrumentConfiguration(instruments[hiaIndex]);

                        //Create HAInstrument node
                        HAInstrumentElement instrumentElement = new HAInstrumentElement();
                        instrumentElement.haInstrumentModel = instrumentConfiguration[0];
                        instrumentElement.haInstrumentSerialNumber = instrumentConfiguration[1];

                        // The firmware version is written only when it is not the default Version
                        // value, so the attribute is left out when the instrument reports none.
                        Version firmwareVersion = instruments[hiaIndex].GetFirmwareVersion();

                        if (!firmwareVersion.IsDefaultValue())
                        {
                            instrumentElement.haInstrumentFirmwareVersion = firmwareVersion.FormattedForDisplayWOLabel(4);
                        }

                        // The side comes from the index alone: 0 is right, anything else is left.
                        instrumentElement.haInstrumentID = hiaIndex == 0 ? Side.Right.ToString() : Side.Left.ToString();

                        // Data log dates
                        instrumentElement.dataLogDates = new HAInstrumentElementDataLogDates();
                        // Uses the period string built in CreateDataLogReportXmlString for the
                        // same index.
                        instrumentElement.dataLogDates.dates = dataLogDates[hiaIndex];

                        //FeaturesSet
                        instrumentElement.featuresData = new FeaturesSet();

                        // Load the calcAvg values in collection
                        _calcAvg = InitCalcAvg(memSet);

                        // inactiveFeaturesSet
                        instrumentElement.featuresData.inactiveFeaturesData = FillInactiveFeaturesData(memSet, hiaIndex);
                        // adaptiveFeaturesSet
                        instrumentElement.featuresData.adaptiveFeaturesData = FillAdaptiveFeaturesData(memSet, instruments[hiaIndex].Memories, hiaIndex);

                        //get sum of features data in order to reset one of the values if sum!=100
                        byte totFeaturesValue = 0;
                        // Tracks the largest adaptive feature value, as maxFeaturesValue does for
                        // inactive features. Both start at 0, so a feature is picked only when its
                        // value is above zero.
                        byte latestFeaturesValue = 0;
                        byte maxFeaturesValue = 0;

                        // Remembers the element itself so that its value can be rewritten after
                        // both loops have run.
                        InactiveFeatureElement maxInactiveFeature = null;

                        // Totals and maxima from both feature lists feed the correction below,
                        // which makes the displayed feature values add up to exactly 100.
                        foreach (InactiveFeatureElement arrIfd in instrumentElement.featuresData.inactiveFeaturesData.inactiveFeatureData)
                        {
                            // The strict comparison keeps the first of several equal maxima and
                            // never selects a zero value.
                            if (maxFeaturesValue < arrIfd.featureValue)
                            {
                                maxFeaturesValue = arrIfd.featureValue;
                                maxInactiveFeature = arrIfd;
                            }

                            totFeaturesValue += arrIfd.featureValue;
                        }

                        AdaptiveFeatureElement maxAdaptiveFeature = null;

                        // Adaptive features use the same rules: first maximum wins, zero is never
                        // picked, and every value is added to the shared total.
                        foreach (AdaptiveFeatureElement arrAfd in instrumentElement.featuresData.adaptiveFeaturesData.adaptiveFeatureData)
                        {
                            if (latestFeaturesValue < arrAfd.featureValue)
                            {
                                latestFeaturesValue = arrAfd.featureValue;
                                maxAdaptiveFeature = arrAfd;
                            }

                            totFeaturesValue += arrAfd.featureValue;
                        }

                        //reset the maximum of the latest features value so totFeaturesValue=100
                        if (totFeaturesValue != 100)
                        {
                            // When every feature value is zero, no maximum was recorded, nothing
                            // is changed and the total stays below 100.
                            if ((maxAdaptiveFeature != null || maxInactiveFeature != null))
                            {
                                if (maxInactiveFeature != null && maxAdaptiveFeature != null)
                                {
                                    // The larger of the two maxima absorbs the difference, and on
                                    // a tie the adaptive feature is adjusted. Example: inactive 40
                                    // and adaptive 35 and 20 total 95. Since 40 beats 35, the
                                    // inactive feature becomes 40 + 100 - 95 = 45 and the total is
                                    // 100.
                                    if (maxInactiveFeature.featureValue > maxAdaptiveFeature.featureValue)
                                    {
                                        // Convert.ToByte throws OverflowException if the corrected
                                        // value is below 0 or above 255. That happens when the
                                        // total exceeds 100 by more than the chosen maximum.
                                        var featureValue = Convert.ToByte(maxInactiveFeature.featureValue + 100 - totFeaturesValue);

                                        maxInactiveFeature.featureValue = featureValue;
                                    }
                                    else
                                    {
                                        var featureValue = Convert.ToByte(maxAdaptiveFeature.featureValue + 100 - totFeaturesValue);

                                        maxAdaptiveFeature.featureValue = featureValue;
                                    }
                                }
                                else if (maxAdaptiveFeature == null)
                                {
                                    // Only inactive features have a value here, so the inactive
                                    // maximum takes the whole difference.
                                    var featureValue = Convert.ToByte(maxInactiveFeature.featureValue + 100 - totFeaturesValue);

                                    maxInactiveFeature.featureValue = featureValue;
                                }
                                else if (maxInactiveFeature == null)
                                {
                                    // Only adaptive features have a value here, so the adaptive
                                    // maximum takes the whole difference.
                                    var featureValue = Convert.ToByte(maxAdaptiveFeature.featureValue + 100 - totFeaturesValue);

                                    maxAdaptiveFeature.featureValue = featureValue;
                                }
                            }
                        }

                        // Create HAInstrumentCommonData
                        instrumentElement.haInstrumentCommonData = new HAInstrumentCommonDataSet();

                        //check if data is sufficient
                        var isSufficientDataLogged = dataLogs[hiaIndex].SufficientDataLogged();

                        // This is the set that ends up on the element. It replaces the empty set
                        // assigned just above once filling is complete.
                        HAInstrumentCommonDataSet commonData = new HAInstrumentCommonDataSet();

                        //battery life data for some instruments, watch this change in the future
                        if ((int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            870 // Syledor 13
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            871 // Syledor13-ZIM
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            872 // Syledor24-ZUM
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            980 // Syledor312
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            981 // Syledor13-ZCT
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            982 // Syledor24-ZCT
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            983 // Syledor36-ZCT
                            || (int)instruments[hiaIndex].Definition.AudiologyInstrumentConfig.ProductFamily ==
                            984  // SyleDor20-ZCT
                           )
                        {
                            // For the product families listed above, the report shows average
                            // daily streaming hours instead of battery life. With sufficient data
                            // the log is cast to TatraDataLogV4, so a log of another type throws
                            // InvalidCastException here.
                            commonData.averageStreamingData = new AverageStreamingElement();
                            commonData.averageStreamingData.perStreamingDayValue =
                                isSufficientDataLogged
                                    ? ((TatraDataLogV4)dataLogs[hiaIndex]).AverageDailyStreamingUsageInHoursPerDayFormattedString
                                    : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        }
                        else
                        {
                            // Other families report battery life twice, once over the whole log
                            // and once over the recent batteries. Both fields get the
                            // not-available text when the log holds too little data.
                            commonData.batteryLifeData = new BatteryLifeElement();
                            commonData.batteryLifeData.fullDataLogValue =
                                isSufficientDataLogged
                                    ? dataLogs[hiaIndex].TimePerBatteryCompleteFormattedString
                                    : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);

                            commonData.batteryLifeData.last4batteriesValue =
                                isSufficientDataLogged
                                    ? dataLogs[hiaIndex].TimePerBatteryRecentFormattedString
                                    : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        }

                        //average usage data
                        commonData.averageUsageData = new AverageUsageElement();
                        // Both branches report the same average daily usage when the log holds
                        // enough data. They differ only in the text used otherwise: the plain
                        // not-available string for isTopazOrOpal, and the
                        // DataLogReportDataNotYetAvailablePleaseLeaveInstruments string for other
                        // instruments.
                        if (isTopazOrOpal)
                        {
                            commonData.averageUsageData.perDayValue =
                                isSufficientDataLogged
                                    ? dataLogs[hiaIndex].AverageDailyUsageInHoursPerDayFormattedString
                                    : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        }
                        else
                        {
                            commonData.averageUsageData.perDayValue =
                                isSufficientDataLogged
                                    ? dataLogs[hiaIndex].AverageDailyUsageInHoursPerDayFormattedString
                                    : AudiologyTranslator.GetString(
                                           AudiologyStringKeys.
                                               DataLogReportDataNotYetAvailablePleaseLeaveInstruments);
                        }

                        //average input
                        commonData.averageInputData = FillAverageInputSet(memSet, isTopazOrOpal, all,
                                                                          isSufficientDataLogged, hiaIndex);

                        //time in memories set
                        commonData.timeInMemoriesData = FillTimeInMemoryData(memoryCounts[hiaIndex],
                                                                             isSufficientDataLogged, hiaIndex);
                        //volume control settings - optional
                        IAdjustment volumeControlAdjustment = null;
                        // For isTopazOrOpal the gain adjustment is used whenever any volume
                        // control is enabled. Other instruments let GetVolumeAdjustment choose
                        // between the DTMF and gain adjustments, or return null.
                        if (isTopazOrOpal)
                        {
                            if (instruments[hiaIndex].VolumeControlManager.IsAnyVolumeControlEnabled)
                            {
                                volumeControlAdjustment = instruments[hiaIndex].VolumeControlManager.GainAdjustment;
                            }
                        }
                        else
                        {
                            volumeControlAdjustment = GetVolumeAdjustment(instruments[hiaIndex]);
                        }

                        // Without a volume control adjustment no volumeControlSettingsData element
                        // is written. The same null later makes every memory's volume change read
                        // as not available.
                        if (volumeControlAdjustment != null)
                        {
                            commonData.volumeControlSettingsData = FillVolumeControlSettingsData(memSet,
                                                                                                 volumeControlAdjustment);
                        }

                        // Both feature sets must be non-null here. The inactive set is built
                        // whenever data logging is offered, and the adaptive set whenever memory 0
                        // has at least one of the adjustments FillAdaptiveFeaturesData tests.
                        _inactiveFeaturesCount = instrumentElement.featuresData.inactiveFeaturesData.inactiveFeatureData.Length;
                        _adaptiveFeaturesCount = instrumentElement.featuresData.adaptiveFeaturesData.adaptiveFeatureData.Length;
                        commonData.featuresCommonData = new FeaturesCommonDataSet();
                        // Inactive rows fill the first _inactiveFeaturesCount slots and adaptive
                        // rows follow. For example, one inactive and four adaptive features give
                        // five slots, with the adaptive ones at positions 1 to 4.
                        commonData.featuresCommonData.featureCommonData = new FeatureCommonDataElement[_adaptiveFeaturesCount + _inactiveFeaturesCount];

                        //featuresCommonData
                        for (var i = 0; i < _inactiveFeaturesCount; i++)
                        {
                            commonData.featuresCommonData.featureCommonData[i] = new FeatureCommonDataElement();
                            // featureName here is the numeric environment type written with the
                            // invariant culture, not the localized name held on the feature
                            // elements.
                            commonData.featuresCommonData.featureCommonData[i].featureName = instrumentElement.featuresData.inactiveFeaturesData.inactiveFeatureData[i].featureType.ToString(CultureInfo.InvariantCulture);
                            // Copies the value after the sum-to-100 correction above, so this list
                            // adds up the same way.
                            commonData.featuresCommonData.featureCommonData[i].featureValue = instrumentElement.featuresData.inactiveFeaturesData.inactiveFeatureData[i].featureValue;
                        }

                        for (var i = 0; i < _adaptiveFeaturesCount; i++)
                        {
                            // Adaptive rows are shifted by the inactive count, so the two loops
                            // never write the same slot.
                            commonData.featuresCommonData.featureCommonData[_inactiveFeaturesCount + i] = new FeatureCommonDataElement();
                            commonData.featuresCommonData.featureCommonData[_inactiveFeaturesCount + i].featureName = instrumentElement.featuresData.adaptiveFeaturesData.adaptiveFeatureData[i].featureType.ToString(CultureInfo.InvariantCulture);
                            commonData.featuresCommonData.featureCommonData[_inactiveFeaturesCount + i].featureValue = instrumentElement.featuresData.adaptiveFeaturesData.adaptiveFeatureData[i].featureValue;
                        }

                        //directionality Usage - optional
                        if (instruments[hiaIndex].Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                        {
                            // Directional usage is added only for circuits with the Directional
                            // feature. Otherwise the element is absent.
                            commonData.directionalUsageData = FillDirectionalUsageData(memSet, instruments[hiaIndex].Memories, hiaIndex, isSufficientDataLogged, isTopazOrOpal);
                        }

                        //self diagnostics - optional
                        if (instruments[hiaIndex].Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                        {
                            // Directional support is passed on as well, because it adds the
                            // directional microphone row to the self-diagnostic table.
                            commonData.selfDiagData = FillSelfDiagnosticsData(instruments[hiaIndex].SelfDiagnostics,
                                                                              instruments[hiaIndex].Definition.SupportsCircuitFeature(
                                                                              CircuitFeatures.Directional),
                                                                              isSufficientDataLogged);
                        }

                        // Memory rows, T2 counts and sweep data need the IDataLogV2 interface. A
                        // log that only implements the V1 interface leaves those elements unset.
                        if (dataLogs[hiaIndex] as IDataLogV2 is IDataLogV2)
                        {
                            //T2 data and memory structure is available only for Tatras (DataLogV2 class)
                            IDataLogV2 dataLogV2 = dataLogs[hiaIndex] as IDataLogV2;
                            // The AllMemories log memory is used as a probe: the per-memory rows
                            // are built only when it implements IDataLogMemoryV2.
                            IDataLogMemoryV2 memV2 = dataLogs[hiaIndex].GetDataLogMemory(MemoryType.AllMemories) as IDataLogMemoryV2;

                            if (memV2 as IDataLogMemoryV2 is IDataLogMemoryV2)
                            {
                                IDataLogMemoryV2[] memSetV2 = new IDataLogMemoryV2[memoryCounts[hiaIndex]];

                                for (var memIndex = 0; memIndex < memoryCounts[hiaIndex]; memIndex++)
                                {
                                    // Fetched with the same index-to-MemoryType cast as the V1
                                    // array, and then read by each memory's MemoryIndex in
                                    // FillMemoryData.
                                    memSetV2[memIndex] = dataLogs[hiaIndex].GetDataLogMemory((MemoryType)memIndex) as IDataLogMemoryV2;
                                }

                                // The chosen volume control adjustment is passed on, so each
                                // memory's feature rows can report volume changes relative to the
                                // programmed position.
                                instrumentElement.memoriesData = FillMemoryData(memSetV2, instruments[hiaIndex],
                                                                                  volumeControlAdjustment, hiaIndex);
                            }

                            //t2 data
                            if (IsT2Available(instruments[hiaIndex]))
                            {
                                //t2Data
                                commonData.t2Data = new T2Element();

                                // Each T2 value is the log's average daily count of one DTMF
                                // command, formatted by CountMeasurementFormatter. With
                                // insufficient data it is the not-available text instead. The six
                                // fields below follow the same pattern.
                                commonData.t2Data.memoryDown = isSufficientDataLogged
                                                                   ? CountMeasurementFormatter.FormatMeasurement(
                                                                         dataLogV2.AvgDailyDTMFMemoryDownCount)
                                                                   : AudiologyTranslator.GetString(
                                                                       AudiologyStringKeys.NotAvailable);

                                commonData.t2Data.memoryUp = isSufficientDataLogged
                                                                 ? CountMeasurementFormatter.FormatMeasurement(
                                                                       dataLogV2.AvgDailyDTMFMemoryUpCount)
                                                                 : AudiologyTranslator.GetString(
                                                                     AudiologyStringKeys.NotAvailable);

                                commonData.t2Data.mute = isSufficientDataLogged
                                                             ? CountMeasurementFormatter.FormatMeasurement(
                                                                   dataLogV2.AvgDailyDTMFMuteUnmuteCount)
                                                             : AudiologyTranslator.GetString(
                                                                 AudiologyStringKeys.NotAvailable);

                                commonData.t2Data.volumeDown = isSufficientDataLogged
                                                                   ? CountMeasurementFormatter.FormatMeasurement(
                                                                         dataLogV2.AvgDailyDTMFVolumeDownCount)
                                                                   : AudiologyTranslator.GetString(
                                                                       AudiologyStringKeys.NotAvailable);

                                commonData.t2Data.volumeUp = isSufficientDataLogged
                                                                 ? CountMeasurementFormatter.FormatMeasurement(
                                                                       dataLogV2.AvgDailyDTMFVolumeUpCount)
                                                                 : AudiologyTranslator.GetString(
                                                                     AudiologyStringKeys.NotAvailable);

                                commonData.t2Data.wake = isSufficientDataLogged
                                                             ? CountMeasurementFormatter.FormatMeasurement(
                                                                   dataLogV2.AvgDailyDTMFWakeCount)
                                                             : AudiologyTranslator.GetString(
                                                                 AudiologyStringKeys.NotAvailable);
                            }

                            //sweep technology
                            commonData.sweepTechnologyData = GetCapSweepData(instruments[hiaIndex], dataLogV2);
                        }

                        // The filled set replaces the empty one assigned earlier.
                        instrumentElement.haInstrumentCommonData = commonData;

                        instrumentsSet.haInstrument[hiaIndex] = new HAInstrumentElement();
                        // The instance created on the previous line is replaced at once, so the
                        // slot ends up holding the filled element.
                        instrumentsSet.haInstrument[hiaIndex] = instrumentElement;
                    }
                }
            }

            // Slots for sides without an instrument or without a log stay null in the returned
            // array.
            return instrumentsSet;
        }

        /// <summary>
        /// Some features are not supported in 'Application' memories
        /// MinVC-Ex, OKVC, PermVC and CapSwitchVC
        /// </summary>
        /// <param name="instrument">instrument object</param>
        /// <returns>volume control adjustment</returns>
        private IAdjustment GetVolumeAdjustment(IAudiologyInstrument instrument)
        {
            // GetGainAdjustment(true) decides whether any gain adjustment exists. With none, the
            // method returns null without looking at DTMF.
            var supportsGainAdjustment = instrument.VolumeControlManager.GetGainAdjustment(true);

            if (supportsGainAdjustment != null)
            {
                // DTMF counts as enabled only when both DTMF adjustments exist and the enable
                // adjustment's position equals DTMFEnable.On. The cast requires that adjustment to
                // implement IPositionAdjustment.
                bool isDTMFEnabled =
                    instrument.Adjustments.ContainsKey("DTMFVolumeControl") &&
                    instrument.Adjustments.ContainsKey("DTMFVolumeControlEnabled") &&
                    ((IPositionAdjustment)instrument.Adjustments["DTMFVolumeControlEnabled"]).Position == (int)DTMFEnable.On;

                // When the gain adjustment is CapSwitchVolumeControl, only the DTMF volume control
                // can be reported. If DTMF is off, control falls through and the method returns
                // null.
                if (supportsGainAdjustment.Name == "CapSwitchVolumeControl")
                {
                    if (isDTMFEnabled)
                    {
                        var dTMFVolumeControlAdjustment = instrument.Adjustments["DTMFVolumeControl"];

                        if (dTMFVolumeControlAdjustment != null)
                        {
                            return dTMFVolumeControlAdjustment;
                        }
                    }
                }
                else
                {
                    // For other gain adjustments, the volume control enable adjustment decides.
                    // Position DTMFVolumeControl with DTMF enabled yields the DTMF adjustment,
                    // position On yields the gain adjustment, and anything else yields null.
                    var volumeControlAdjustment = instrument.VolumeControlEnabledAdjustment;

                    if (volumeControlAdjustment != null)
                    {
                        // If the position is DTMFVolumeControl but DTMF is not enabled, the On
                        // test below fails and the method returns null.
                        if (isDTMFEnabled && ((IPositionAdjustment)volumeControlAdjustment).Position == (int)VolumeControlEnable.DTMFVolumeControl)
                        {
                            var dTMFVolumeControlAdjustment = instrument.Adjustments["DTMFVolumeControl"];

                            if (dTMFVolumeControlAdjustment != null)
                            {
                                return dTMFVolumeControlAdjustment;
                            }
                        }
                        else if ((int)VolumeControlEnable.On ==
                                 ((IPositionAdjustment)volumeControlAdjustment).Position)
                        {
                            return supportsGainAdjustment;
                        }
                    }
                }
            }

            // Reached when no gain adjustment exists or when no branch above returned an
            // adjustment.
            return null;
        }

        /// <summary>
        /// Create Data Log Recommendations element
        /// </summary>
        /// <param name="recommendations">Recommendations</param>
        /// <param name="dataLogDates">Data log dates</param>
        /// <returns>Recommendations element</returns>
        private HAIRecommendationsSet CreateDataLogReportRecommendations(IRecommendationsManager[] recommendations, string[] dataLogDates)
        {
            // Recommendation memory counts use BaseMemories, while the instrument section counts
            // non-streaming Memories, so the two sections may list different numbers of memories.
            int[] memoryCounts = new int[instruments.Length];

            for (var haIndex = 0; haIndex < instruments.Length; haIndex++)
            {
                if (instruments[haIndex] != null)
                {
                    memoryCounts[haIndex] = instruments[haIndex].BaseMemories.Count();
                }
            }

            HAIRecommendationsSet haIRecommendationsSet = new HAIRecommendationsSet();
            // One slot per instrument. Sides without a recommendations manager keep a null slot.
            haIRecommendationsSet.haiRecommendations = new HAIRecommendationsElement[instruments.Length];

            for (int hiaIndex = 0; hiaIndex < instruments.Length; hiaIndex++)
            {
                // Only the manager array decides whether a side is included. The instrument at the
                // same index supplies model, serial number and firmware version.
                if (recommendations[hiaIndex] != null)
                {
                    //get HAI model and SN
                    string[] instrumentConfiguration = GetInstrumentConfiguration(instruments[hiaIndex]);

                    HAIRecommendationsElement haIRecommendationsElement = new HAIRecommendationsElement();
                    haIRecommendationsElement.haInstrumentID = hiaIndex == 0 ? Side.Right.ToString() : Side.Left.ToString();
                    haIRecommendationsElement.haInstrumentModel = instrumentConfiguration[0];
                    haIRecommendationsElement.haInstrumentSerialNumber = instrumentConfiguration[1];

                    Version firmwareVersion = instruments[hiaIndex].GetFirmwareVersion();

                    if (!firmwareVersion.IsDefaultValue())
                    {
                        haIRecommendationsElement.haInstrumentFirmwareVersion = firmwareVersion.FormattedForDisplayWOLabel(4);
                    }

                    haIRecommendationsElement.dataLogDates = new HAIRecommendationsElementDataLogDates();
                    haIRecommendationsElement.dataLogDates.dates = dataLogDates[hiaIndex];

                    // This array is the one kept. The array assigned to memoriesRecommendations on
                    // the next line is replaced by it after the loop.
                    MemoryRecommendationsElement[] memoryRecommendationElements = new MemoryRecommendationsElement[memoryCounts[hiaIndex]];
                    haIRecommendationsElement.memoriesRecommendations = new MemoryRecommendationsElement[memoryCounts[hiaIndex]];
                    // Holds the raw ArrayList returned for each memory. Items are cast to
                    // IRecommendation when they are read.
                    ArrayList[] recomendationSetsPerMemory = new ArrayList[memoryCounts[hiaIndex]];

                    // Each memory asks for recommendations in its own memory category combined
                    // with ApplicationDefault. For indexes above 3,
                    // ConvertToRecommendationCategory gives None.
                    for (var i = 0; i < memoryCounts[hiaIndex]; i++)
                    {
                        //get recommendations for current memory
                        recomendationSetsPerMemory[i] =
                            recommendations[hiaIndex].GetRecommendations(
                                RecommendationCategory.ApplicationDefault | ConvertToRecommendationCategory(i));

                        //create a node only if any recommendations were found
                        if (recomendationSetsPerMemory[i].Count > 0)
                        {
                            // A memory with no recommendations leaves a null slot rather than an
                            // empty element.
                            memoryRecommendationElements[i] = new MemoryRecommendationsElement();
                            // memoryID is one-based: index 0 is shown as memory 1.
                            memoryRecommendationElements[i].memoryID = (byte)(i + 1);
                            memoryRecommendationElements[i].memoryRecommendationItem = new string[recomendationSetsPerMemory[i].Count];

                            for (var j = 0; j < recomendationSetsPerMemory[i].Count; j++)
                            {
                                // Only each recommendation's DisplayText is kept, in the order the
                                // manager returned them.
                                memoryRecommendationElements[i].memoryRecommendationItem[j] = ((IRecommendation)recomendationSetsPerMemory[i][j]).DisplayText;
                            }
                        }
                    }

                    haIRecommendationsElement.memoriesRecommendations = memoryRecommendationElements;

                    haIRecommendationsSet.haiRecommendations[hiaIndex] = new HAIRecommendationsElement();
                    haIRecommendationsSet.haiRecommendations[hiaIndex] = haIRecommendationsElement;
                }
            }

            return haIRecommendationsSet;
        }

        /// <summary>
        /// Maps memory indexes 0 to 3 onto RecommendationCategory.Memory1 to Memory4. Any other
        /// index, including negative ones, gives RecommendationCategory.None.
        /// </summary>
        private RecommendationCategory ConvertToRecommendationCategory(int i)
        {
            RecommendationCategory recommendationCategory = RecommendationCategory.None;

            switch (i)
            {
                case 0:
                    recommendationCategory = RecommendationCategory.Memory1;

                    break;

                case 1:
                    recommendationCategory = RecommendationCategory.Memory2;

                    break;

                case 2:
                    recommendationCategory = RecommendationCategory.Memory3;

                    break;

                case 3:
                    recommendationCategory = RecommendationCategory.Memory4;

                    break;
            }

            return recommendationCategory;
        }

        /// <summary>
        /// Determine noise management adjustment name. Adjustment name is changed when nice hear is on
        /// and depends on instruments CFP.
        /// </summary>
        /// <param name="instrument">Instrument for which to find noise management adjustment name</param>
        /// <returns>Noise management adjustment name</returns>
        private static string GetNoiseManagementAdjustmentName(IAudiologyInstrument instrument)
        {
            // Checks memory 0 only: OtherSpeechGainReduction first, then SingleMicNoiseReduction.
            // NoiseManagement is returned as the fallback without checking that it exists, so
            // callers still test the returned key for null.
            if (instrument.Memories[0].Adjustments["OtherSpeechGainReduction"] != null)
            {
                return "OtherSpeechGainReduction";
            }
            if (instrument.Memories[0].Adjustments["SingleMicNoiseReduction"] != null)
            {
                return "SingleMicNoiseReduction";
            }

            return "NoiseManagement";
        }

        /// <summary>
        /// Determine expansion adjustment name. Adjustment name is changed when nice hear is on
        /// and depends on instruments CFP.
        /// </summary>
        /// <param name="instrument">Instrument for which to find expansion name</param>
        /// <returns>Expansion adjustment name</returns>
        private static string GetExpansionAdjustmentName(IAudiologyInstrument instrument)
        {
            // QuietGainReduction takes precedence over Expansion. Like the noise management
            // lookup, it reads memory 0 only and returns the fallback key without checking that it
            // exists.
            if (instrument.Memories[0].Adjustments["QuietGainReduction"] != null)
            {
                return "QuietGainReduction";
            }

            return "Expansion";
        }

        /// <summary>
        /// Determine noise only adjustment name.
        /// </summary>
        /// <param name="instrument">Instrument for which to find noise only adjustment name</param>
        /// <returns>Noise only adjustment name</returns>
        private static string GetNoiseOnlyAdjustmentName(IAudiologyInstrument instrument)
        {
            // Used only by IsEnvironmentPartOfTotal, to decide whether NoiseOnly counts toward a
            // memory's 100% total. SingleMicNoiseReduction in memory 0 takes precedence.
            if (instrument.Memories[0].Adjustments["SingleMicNoiseReduction"] != null)
            {
                return "SingleMicNoiseReduction";
            }

            return "NoiseOnlyGainReduction";
        }

        /// <summary>
        /// Gets the translated feature name for the environment type
        /// </summary>
        /// <param name="envType">environment type</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>translated feature name</returns>
        private string LocalizeFeatureName(EnvironmentType envType, int instrumentID)
        {
            // Unhandled environment types give an empty name. Four types use translated synonyms
            // from the instrument at instrumentID, so the wording can differ per instrument. The
            // other four use fixed translated strings.
            string featureName = string.Empty;

            switch (envType)
            {
                case EnvironmentType.SoundDirectionLearning:
                    featureName = instruments[instrumentID].GetTranslatedSynonym(Synonyms.SoundDirectionLearning);

                    break;

                case EnvironmentType.MicrophoneLocation:
                    featureName = instruments[instrumentID].GetTranslatedSynonym(Synonyms.MicrophoneLocation);

                    break;

                case EnvironmentType.Quiet:
                    featureName = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_Quiet);

                    break;

                case EnvironmentType.TotalWindNoise:
                    featureName = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_WindNoise);

                    break;

                case EnvironmentType.MachineNoise:
                    featureName = instruments[instrumentID].GetTranslatedSynonym(Synonyms.MechanicalSounds);

                    break;

                case EnvironmentType.NoiseManagement:
                    featureName = instruments[instrumentID].GetTranslatedSynonym(Synonyms.NoiseSystemNameBase);

                    break;

                case EnvironmentType.NoiseOnly:
                    featureName = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_NoiseOnly);

                    break;

                case EnvironmentType.MusicAdaptation:
                    featureName = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_MusicAdaptation);

                    break;
            }

            return featureName;
        }

        /// <summary>
        /// Gets the shortened reduction setting of the memory for the environment type
        /// </summary>
        /// <param name="memory">memory object</param>
        /// <param name="envType">environment type</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>reduction setting, at most three lower case characters</returns>
        private string GetReductionByEnvironment(IMemory memory, EnvironmentType envType, int instrumentID)
        {
            // Types without a case here, such as SoundDirectionLearning, MicrophoneLocation and
            // MusicAdaptation, give an empty string. The Quiet and NoiseManagement keys come from
            // the names resolved for this instrument in CreateDataLogReportXmlString.
            string reduction = string.Empty;

            switch (envType)
            {
                case EnvironmentType.Quiet:
                    // If the memory lacks the adjustment, the lookup gives null and reading
                    // PerformanceString throws NullReferenceException. Callers choose the
                    // environment types from memory 0's adjustments.
                    reduction = ((IAdjustment)memory.Adjustments[expansionAdjName[instrumentID]]).PerformanceString;

                    break;

                case EnvironmentType.TotalWindNoise:
                    reduction = ((IAdjustment)memory.Adjustments["WindNoiseGainReduction"]).PerformanceString;

                    break;

                case EnvironmentType.MachineNoise:
                    reduction = ((IAdjustment)memory.Adjustments["MachineNoiseGainReduction"]).PerformanceString;

                    break;

                case EnvironmentType.NoiseManagement:
                    reduction = ((IAdjustment)memory.Adjustments[noiseMgmtAdjName[instrumentID]]).PerformanceString;

                    break;

                case EnvironmentType.NoiseOnly:
                    reduction = ((IAdjustment)memory.Adjustments["NoiseOnlyGainReduction"]).PerformanceString;

                    break;
            }

            // The setting is lower-cased with the current culture and cut to three characters. For
            // example, a performance string "Moderate" becomes "mod" and "Off" becomes "off".
            reduction = reduction.ToLower(CultureInfo.CurrentCulture);

            if (reduction.Length > 3)
            {
                reduction = reduction.Substring(0, 3);
            }

            return reduction;
        }

        /// <summary>
        /// Gets channel data based on env type for Topaz and Opal instruments
        /// </summary>
        /// <param name="memory">datalog memory</param>
        /// <param name="envType">Environment type</param>
        /// <param name="max">upper limit of the values, if any</param>
        /// <param name="doNotUseZeros">keep the logged values instead of zeros</param>
        /// <returns>Channels set</returns>
        private ChannelsSet GetTopazOneMemoryChannelsData(IDataLogMemoryV1 memory, EnvironmentType envType, double? max, bool doNotUseZeros)
        {
            // Unlike GetMemoryChannelsData, NoiseOnly reads its own per-channel array here instead
            // of the noise management one. Types without a case leave channelData null.
            ChannelsSet channelsSet = new ChannelsSet();

            switch (envType)
            {
                case EnvironmentType.Quiet:
                    channelsSet.channelData = LimitChannelData(memory.QuietGainReductionPerChannel, max);

                    break;

                case EnvironmentType.MachineNoise:
                    channelsSet.channelData = LimitChannelData(memory.MachineNoiseGainReductionPerChannel, max);

                    break;

                case EnvironmentType.NoiseManagement:
                    channelsSet.channelData = LimitChannelData(memory.NoiseManagementGainReductionPerChannel, max);

                    break;

                case EnvironmentType.NoiseOnly:
                    channelsSet.channelData = LimitChannelData(memory.NoiseOnlyGainReductionPerChannel, max);

                    break;

                case EnvironmentType.TotalWindNoise:
                    channelsSet.channelData = LimitChannelData(memory.WindNoiseGainReductionPerChannel, max);

                    break;
            }

            // When the memory spent no time in this environment, every channel is overwritten with
            // 0, so values logged for a never-active environment are not shown. A null channelData
            // skips this step.
            if (!doNotUseZeros && channelsSet.channelData != null)
            {
                for (var chanNo = 0; chanNo < channelsSet.channelData.Length; chanNo++)
                {
                    channelsSet.channelData[chanNo] = 0;
                }
            }

            return channelsSet;
        }

        /// <summary>
        /// Gets channel data based on env type
        /// </summary>
        /// <param name="memory">datalog memory</param>
        /// <param name="envType">Environment type</param>
        /// <param name="max">upper limit of the values, if any</param>
        /// <param name="doNotUseZeros">keep the logged values instead of zeros</param>
        /// <returns>Channels set</returns>
        private ChannelsSet GetMemoryChannelsData(IDataLogMemoryV1 memory, EnvironmentType envType, double? max, bool doNotUseZeros)
        {
            ChannelsSet channelsSet = new ChannelsSet();

            switch (envType)
            {
                case EnvironmentType.Quiet:
                    channelsSet.channelData = LimitChannelData(memory.QuietGainReductionPerChannel, max);

                    break;

                case EnvironmentType.MachineNoise:
                    channelsSet.channelData = LimitChannelData(memory.MachineNoiseGainReductionPerChannel, max);

                    break;

                case EnvironmentType.NoiseOnly:
                // In this variant NoiseOnly shares the noise management per-channel array.
                case EnvironmentType.NoiseManagement:
                    channelsSet.channelData = LimitChannelData(memory.NoiseManagementGainReductionPerChannel, max);

                    break;

                case EnvironmentType.TotalWindNoise:
                    channelsSet.channelData = LimitChannelData(memory.WindNoiseGainReductionPerChannel, max);

                    break;
            }

            // Same zeroing rule as the other variant: an environment with no active time reports 0
            // on every channel.
            if (!doNotUseZeros && channelsSet.channelData != null)
            {
                for (var chanNo = 0; chanNo < channelsSet.channelData.Length; chanNo++)
                {
                    channelsSet.channelData[chanNo] = 0;
                }
            }

            return channelsSet;
        }

        /// <summary>
        /// Replaces values below the limit by the limit
        /// </summary>
        /// <param name="data">channel data</param>
        /// <param name="limit">limit, if any</param>
        /// <returns>limited channel data</returns>
        private double[] LimitChannelData(double[] data, double? limit)
        {
            // A value below the limit is raised to it, so the limit acts as a floor. Example:
            // limit -12 with data [-20, -5] gives [-12, -5]. Without a limit, the input array
            // itself is returned rather than a new one.
            if (limit.HasValue)
            {
                double limitValue = limit.Value;
                // A new array is filled, so this method never writes into the array it was given.
                double[] limitedData = new double[data.Length];

                for (var chanNo = 0; chanNo < data.Length; chanNo++)
                {
                    limitedData[chanNo] = limit > data[chanNo] ? limitValue : data[chanNo];
                }

                return limitedData;
            }

            return data;
        }

        /// <summary>
        /// Creates the adaptive feature data for one memory
        /// </summary>
        /// <param name="dataLogMemory">data log memory</param>
        /// <param name="memory">memory object</param>
        /// <param name="envType">environment type</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>AdaptiveFeatureMemoryElement</returns>
        private AdaptiveFeatureMemoryElement GetAdaptiveFeatureMemoryData(IDataLogMemoryV1 dataLogMemory, IMemory memory,
                                                                          EnvironmentType envType, int instrumentID)
        {
            // memoryID is one-based, so MemoryIndex 0 is written as memory 1.
            AdaptiveFeatureMemoryElement adaptiveFeatureMemoryElement = new AdaptiveFeatureMemoryElement();
            adaptiveFeatureMemoryElement.memoryID = (byte)(memory.MemoryIndex + 1);
            adaptiveFeatureMemoryElement.setting = GetReductionByEnvironment(memory, envType, instrumentID);

            // The same maximum is both reported on the element and used as the channel floor. When
            // it is null, max is not marked as specified and channel values pass through
            // unchanged.
            double? max = GetMaxAdaptiveFeature(instrumentID, envType);

            if (max.HasValue)
            {
                adaptiveFeatureMemoryElement.maxSpecified = true;
                adaptiveFeatureMemoryElement.max = max.Value;
            }

            // The share of time in this environment becomes a whole percentage. Convert.ToByte
            // rounds halves to even, so 0.125 gives 12 and 0.375 gives 38.
            adaptiveFeatureMemoryElement.activeValue = Convert.ToByte(100 * dataLogMemory.EnvironmentPercentage[envType]);

            // Logged channel values are kept only if that percentage is above zero. Otherwise the
            // channel helpers replace them with zeros.
            bool doNotUseZeros = adaptiveFeatureMemoryElement.activeValue > 0;
            var productFamilyGroup = instruments[instrumentID].Definition.AudiologyInstrumentConfig.ProductFamilyGroup;

            // Instruments outside ProductFamilyGroup.Topaz and ProductFamilyGroup.Opal use
            // GetMemoryChannelsData. Those two groups use the variant that keeps NoiseOnly
            // separate.
            adaptiveFeatureMemoryElement.channelsData =
                (productFamilyGroup != ProductFamilyGroup.Topaz && productFamilyGroup != ProductFamilyGroup.Opal)
                    ? GetMemoryChannelsData(dataLogMemory, envType, max, doNotUseZeros)
                    : GetTopazOneMemoryChannelsData(dataLogMemory, envType, max, doNotUseZeros);

            return adaptiveFeatureMemoryElement;
        }

        /// <summary>
        /// Gets the maximum gain adaptation for the environment type
        /// </summary>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <param name="envType">environment type</param>
        /// <returns>maximum gain adaptation or null</returns>
        private double? GetMaxAdaptiveFeature(int instrumentID, EnvironmentType envType)
        {
            // A side without a log returns null, as do environment types other than the five
            // listed, such as MusicAdaptation.
            IDataLogV1 dataLog = dataLogs[instrumentID];

            if (dataLog != null)
            {
                switch (envType)
                {
                    case EnvironmentType.MachineNoise:
                        return (double)dataLog.MaxEnvironmentGainAdaptationData.MachineNoise;

                    case EnvironmentType.NoiseManagement:
                        return (double)dataLog.MaxEnvironmentGainAdaptationData.NoiseManagement;

                    case EnvironmentType.NoiseOnly:
                        return (double)dataLog.MaxEnvironmentGainAdaptationData.NoiseOnly;

                    case EnvironmentType.Quiet:
                        return (double)dataLog.MaxEnvironmentGainAdaptationData.Quiet;

                    case EnvironmentType.TotalWindNoise:
                        // Wind noise uses WindNoisePdiSupported when the circuit supports the
                        // Directional feature, and the plain WindNoise maximum otherwise.
                        return (double)(instruments[instrumentID].Definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                            ? dataLog.MaxEnvironmentGainAdaptationData.WindNoisePdiSupported
                            : dataLog.MaxEnvironmentGainAdaptationData.WindNoise);
                }
            }

            return null;
        }

        /// <summary>
        /// Check does this instrument supports environmental features
        /// </summary>
        /// <param name="instrument">instrument to check</param>
        /// <returns>boolean</returns>
        private bool DoesInstrumentSupportEnvironmentalFeatures(IAudiologyInstrument instrument)
        {
            // A null instrument gives false. Otherwise the answer depends only on memory 0's
            // adjustments.
            if (instrument == null)
            {
                return false;
            }

            // Note: hack workaround to handle differences in productline related adjustments
            var result = (instrument.Memories[0].Adjustments["OwnSpeechGainReduction"] != null);

            return result;
        }

        /// <summary>
        /// Check which environmental adjustments are available
        /// </summary>
        /// <param name="instrument">ientified for which we check adjustments availability</param>
        [System.Diagnostics.Conditional("Debug")]
        private void CheckThatAllEnvironmentalAdjustmentsArePresentIfAnyArePresent(IAudiologyInstrument instrument)
        {
            bool hasOwn = (instrument.Memories[0].Adjustments["OwnSpeechGainReduction"] != null);
            bool hasOther = (instrument.Memories[0].Adjustments["OtherSpeechGainReduction"] != null);
            bool hasQuiet = (instrument.Memories[0].Adjustments["QuietGainReduction"] != null);
            bool hasWindNoise = (instrument.Memories[0].Adjustments["WindNoiseGainReduction"] != null);
            bool hasMachineNoise = (instrument.Memories[0].Adjustments["MachineNoiseGainReduction"] != null);
        }

        /// <summary>
        /// Returns memory percentage ranges
        /// </summary>
        /// <param name="dataLogMemories">dataLogMemories</param>
        /// <param name="envType">environment type</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>AdaptiveFeatureElement</returns>
        private AdaptiveFeatureElement FillAdaptiveFeatureData(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV1[] dataLogMemories,
                                                                      Memories memories, EnvironmentType envType, int instrumentID)
        {
            // Averages this environment's active percentage over the memories flagged in _calcAvg,
            // and also builds one memory row per non-streaming memory.
            double sum = 0;
            // The row array has one slot per instrument memory, so auto-streaming memories keep
            // null slots. Log memories and _calcAvg are read with the same index i.
            int memoriesLength = memories.Count;
            int memoryAverageLength = 0;

            AdaptiveFeatureElement adaptiveFeatureElement = new AdaptiveFeatureElement();
            adaptiveFeatureElement.featureName = LocalizeFeatureName(envType, instrumentID);
            adaptiveFeatureElement.featureValue = 0;
            adaptiveFeatureElement.featureType = (int)envType; //Enum is in XSD so an int type is used.
            adaptiveFeatureElement.adaptiveFeatureMemoriesData = new AdaptiveFeatureMemoriesSet();
            adaptiveFeatureElement.adaptiveFeatureMemoriesData.adaptiveFeatureMemoryData = new AdaptiveFeatureMemoryElement[memoriesLength];

            for (var i = 0; i < memoriesLength; i++)
            {
                if (!memories[i].IsAutoStreamingMemory)
                {
                    adaptiveFeatureElement.adaptiveFeatureMemoriesData.adaptiveFeatureMemoryData[i] = GetAdaptiveFeatureMemoryData(
                        dataLogMemories[i],
                        memories[i],
                        envType,
                        instrumentID);

                    // Only memories with some logged environment time count. Example: active
                    // values 30, 0 and 45 with the middle memory unflagged give (30 + 45) / 2 =
                    // 37.5, which rounds away from zero to 38.
                    if (_calcAvg[i])
                    {
                        memoryAverageLength++;
                        sum = sum + Convert.ToDouble(adaptiveFeatureElement.adaptiveFeatureMemoriesData.adaptiveFeatureMemoryData[i].activeValue);
                    }
                }
            }

            // avoid divide by zero error
            adaptiveFeatureElement.featureValue =
                (memoryAverageLength > 0)
                    ? Convert.ToByte(Math.Round(sum / memoryAverageLength, 0,
                                                MidpointRounding.AwayFromZero))
                    : Convert.ToByte(0);

            return adaptiveFeatureElement;
        }

        /// <summary>
        /// Init CalcAvg collection for adaptive and inactive features
        /// </summary>
        /// <param name="dataLogMemories">Data log memories</param>
        /// <returns>collection of boolean values</returns>
        private bool[] InitCalcAvg(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV1[] dataLogMemories)
        {
            // One flag per log memory, in the same order as the memories passed in.
            bool[] calcAvg = new bool[dataLogMemories.Length];

            for (var i = 0; i < dataLogMemories.Length; i++)
            {
                // same sum logic as in the end of Create HAInstrumentData
                double sum = 0;
                // The non-generic enumerator yields boxed values, and the cast unboxes each double
                // share before it is added.
                IEnumerator e = dataLogMemories[i].EnvironmentPercentage.Values.GetEnumerator();
                while (e.MoveNext())
                {
                    sum += (double)e.Current;
                }

                // Any positive total marks the memory. A memory whose shares are all zero is left
                // out of the feature averages.
                calcAvg[i] = sum > 0;
            }

            return calcAvg;
        }

        /// <summary>
        /// Returns memory percentage ranges
        /// </summary>
        /// <param name="dataLogMemories">dataLogMemories</param>
        /// <param name="envType">environment type</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>InactiveFeatureElement</returns>
        private InactiveFeatureElement FillInactiveFeatureData(IDataLogMemoryV1[] dataLogMemories,
                                                                      EnvironmentType envType, int instrumentID)
        {
            // Unlike the adaptive average, every log memory gets a row here, with no
            // auto-streaming check.
            double sum = 0;
            int memoriesLength = dataLogMemories.Length;
            int memoryAverageLength = 0;

            InactiveFeatureElement inactiveFeatureElement = new InactiveFeatureElement();

            inactiveFeatureElement.featureName = LocalizeFeatureName(envType, instrumentID);
            inactiveFeatureElement.featureType = (int)envType; //Enum is in XSD so an int type is used.
            inactiveFeatureElement.featureValue = 0;
            inactiveFeatureElement.inactiveFeatureMemoriesData = new InactiveFeatureMemoriesSet();
            inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData = new InactiveFeatureMemoryElement[memoriesLength];

            for (var i = 0; i < memoriesLength; i++)
            {
                inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i] = new InactiveFeatureMemoryElement();
                // memoryID is the one-based position in the log memory array.
                inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i].memoryID = (byte)(i + 1);
                // Convert.ToByte rounds halves to even, as in the adaptive rows, so 0.125 gives
                // 12.
                inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i].activeValue =
                    Convert.ToByte(100 * (dataLogMemories[i].EnvironmentPercentage[envType]));

                // Same _calcAvg rule as FillAdaptiveFeatureData: unflagged memories still appear
                // as rows but are left out of the average.
                if (_calcAvg[i])
                {
                    memoryAverageLength++;
                    sum = sum + Convert.ToDouble(inactiveFeatureElement.inactiveFeatureMemoriesData.inactiveFeatureMemoryData[i].activeValue);
                }
            }

            // avoid divide by zero error
            inactiveFeatureElement.featureValue =
                (memoryAverageLength > 0)
                    ? Convert.ToByte(Math.Round(sum / memoryAverageLength, 0,
                                                MidpointRounding.AwayFromZero))
                    : Convert.ToByte(0);

            return inactiveFeatureElement;
        }

        /// <summary>
        /// Create adaptive feature element set
        /// </summary>
        /// <param name="dataLogMemories">datalog memories</param>
        /// <param name="instrumentID">instrument index - 0 = R, 1 = L</param>
        /// <returns>adaptive features set object</returns>
        private AdaptiveFeaturesSet FillAdaptiveFeaturesData(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV1[] dataLogMemories,
                                                                    Memories memories, int instrumentID)
        {
            // Stays null when memory 0 has none of the adjustments tested below.
            AdaptiveFeaturesSet adaptiveFeaturesSet = null;
            var adaptiveFeatures = new System.Collections.Generic.List<AdaptiveFeatureElement>();

            // Every test reads memory 0, so features are chosen once per instrument. The order of
            // the checks (quiet, wind, machine, noise management, noise only, music) sets the
            // order of rows in the report and in featureCommonData. It also decides which of
            // several equal maxima the sum-to-100 correction picks.
            if (instruments[instrumentID].Memories[0].Adjustments["QuietGainReduction"] != null ||
                instruments[instrumentID].Memories[0].Adjustments["Expansion"] != null)
            {
                AdaptiveFeatureElement expansion = FillAdaptiveFeatureData(dataLogMemories, memories,
                                                                                  EnvironmentType.Quiet, instrumentID);

                adaptiveFeatures.Add(expansion);
            }

            if (instruments[instrumentID].Memories[0].Adjustments["WindNoiseGainReduction"] != null)
            {
                AdaptiveFeatureElement windNoiseGainReduction = FillAdaptiveFeatureData(dataLogMemories, memories,
                                                                                               EnvironmentType.TotalWindNoise,
                                                                                               instrumentID);

                adaptiveFeatures.Add(windNoiseGainReduction);
            }

            if (instruments[instrumentID].Memories[0].Adjustments["MachineNoiseGainReduction"] != null)
            {
                AdaptiveFeatureElement machineNoiseGainReduction =
                    FillAdaptiveFeatureData(dataLogMemories, memories, EnvironmentType.MachineNoise, instrumentID);

                adaptiveFeatures.Add(machineNoiseGainReduction);
            }

            // NoiseManagement is keyed by whichever name GetNoiseManagementAdjustmentName returns,
            // which may be OtherSpeechGainReduction or SingleMicNoiseReduction.
            if (instruments[instrumentID].Memories[0].Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])] != null)
            {
                AdaptiveFeatureElement noiseMgmtGainReduction =
                    FillAdaptiveFeatureData(dataLogMemories, memories, EnvironmentType.NoiseManagement, instrumentID);

                adaptiveFeatures.Add(noiseMgmtGainReduction);
            }

            if (instruments[instrumentID].Memories[0].Adjustments["NoiseOnlyGainReduction"] != null)
            {
                AdaptiveFeatureElement noiseOnlyGainReduction =
                    FillAdaptiveFeatureData(dataLogMemories, memories, EnvironmentType.NoiseOnly, instrumentID);

                adaptiveFeatures.Add(noiseOnlyGainReduction);
            }

            if (instruments[instrumentID].Memories[0].Adjustments["MusicAdaptation"] != null)
            {
                AdaptiveFeatureElement musicGainReduction =
                    FillAdaptiveFeatureData(dataLogMemories, memories, EnvironmentType.MusicAdaptation, instrumentID);

                adaptiveFeatures.Add(musicGainReduction);
            }

            // An empty list gives a null set rather than an empty one.
            if (adaptiveFeatures.Count > 0)
            {
                adaptiveFeaturesSet = new AdaptiveFeaturesSet();
                adaptiveFeaturesSet.adaptiveFeatureData = adaptiveFeatures.ToArray();
            }

            return adaptiveFeaturesSet;
        }

        /// <summary>
        /// Create inactive features set
        /// </summary>
        /// <param name="dataLogMemories">datalog memories</param>
        /// <param name="instrumentID">instrum,ent index - 0 = R, 1 = L</param>
        /// <returns>inactive features set object</returns>
        private InactiveFeaturesSet FillInactiveFeaturesData(IDataLogMemoryV1[] dataLogMemories, int instrumentID)
        {
            // Null when this side does not offer data logging.
            InactiveFeaturesSet inactiveFeaturesSet = null;

            if (dataLoggingOffered[instrumentID])
            {
                // MicrophoneLocation is used only when the instrument supports directionality but
                // not AutoAcclimatization. Every other case reports SoundDirectionLearning.
                EnvironmentType environmentType = EnvironmentType.SoundDirectionLearning; // default value is Tatras

                IAudiologyInstrument instrument = instruments[instrumentID];

                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization) ||
                    instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                {
                    environmentType = EnvironmentType.SoundDirectionLearning;
                }
                else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality) ||
                         instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality))
                {
                    environmentType = EnvironmentType.MicrophoneLocation;
                }

                inactiveFeaturesSet = new InactiveFeaturesSet();
                // Exactly one inactive feature row is produced per instrument.
                inactiveFeaturesSet.inactiveFeatureData = new InactiveFeatureElement[1];

                inactiveFeaturesSet.inactiveFeatureData[0] = FillInactiveFeatureData(dataLogMemories, environmentType, instrumentID);
            }

            return inactiveFeaturesSet;
        }

        /// <summary>
        /// Turns per-memory fractions into whole percentages that add up to 100, then returns them
        /// as fractions again. AllMemories is left out and the remaining entries keep dictionary
        /// order.
        /// </summary>
        private double[] GetRoundedMemoryPercentages(Dictionary<MemoryType, double> memPercentages)
        {
            // AllMemories is left out of both the rounded percentages and the search for the
            // largest entry.
            var filtered = memPercentages.Where(m => m.Key != MemoryType.AllMemories);
            // Each share is rounded away from zero. Example: shares 0.333, 0.333 and 0.334 round
            // to 33, 33 and 33, a total of 99.
            var percentages = filtered.Select(p => Math.Round(100 * p.Value, MidpointRounding.AwayFromZero)).ToArray();
            var totalRoundedPart = percentages.Sum();
            // Ties are broken by dictionary enumeration order, because First returns the earliest
            // entry holding the maximum. The dictionary must hold at least one entry besides
            // MemoryType.AllMemories, or Max throws.
            var largestVal = filtered.Max(p => p.Value);
            // In the example, the entry holding 0.334 is largest and receives 100 - 99 = 1, giving
            // 33, 33 and 34, returned as 0.33, 0.33 and 0.34. That entry's MemoryType value is
            // used as its array position, so entries must appear in MemoryType order starting at
            // value 0.
            var largestPart = filtered.First(p => p.Value == largestVal).Key;

            // correct rounding to make sute the total percentage adds to 100% which might not be the case after
            // rounding otherwise. Normally a 1% error will occur which will yield a 99% total.
            percentages[(int)largestPart] += (100 - totalRoundedPart);

            // convert back to 0.00 - 1.00
            return percentages.Select(p => p / 100).ToArray();
        }

        /// <summary>
        /// Fill memory set
        /// </summary>
        /// <param name="dataLogMemories">Datalog memories</param>
        /// <param name="instrument">Audiology instrument</param>
        /// <param name="vcAdjustment">relevant VC adjustment</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>memory set object</returns>
        private MemorySet FillMemoryData(IDataLogMemoryV2[] dataLogMemories, IAudiologyInstrument instrument, IAdjustment vcAdjustment, int instrumentID)
        {
            // Builds one MemoryElement per non-streaming memory. Each holds feature rows, the time
            // share, the average volume change and the tinnitus stimulus change.
            MemorySet memorySet = new MemorySet();
            var memoryElements = new List<MemoryElement>();
            // Memory shares are rounded once for all memories so the shown percentages add up to
            // 100. The array is indexed by MemoryIndex.
            var memPercentages = GetRoundedMemoryPercentages(dataLogs[instrumentID].MemoryPercentage);
            byte timeSpendInMemory;
            // With insufficient data, every time share becomes the not-available text and every
            // memory is treated as having no time spent.
            bool processed = dataLogs[instrumentID].SufficientDataLogged();
            bool noTimeSpentInMemory = false;

            foreach (var memory in instrument.Memories)
            {
                if (!memory.IsAutoStreamingMemory)
                {
                    // Converts the corrected fraction back to a percentage, for example 0.34 to
                    // 34.
                    timeSpendInMemory = Convert.ToByte(100 * Convert.ToDouble(memPercentages[memory.MemoryIndex], CultureInfo.InvariantCulture));

                    // A memory counts as unused when its share is 0% or the log lacks sufficient
                    // data. Its feature rows then show not-available text and NaN channels.
                    noTimeSpentInMemory = timeSpendInMemory == 0 || !processed;

                    MemoryElement memoryElement = new MemoryElement();

                    memoryElement.memoryID = (byte)(memory.MemoryIndex + 1);
                    // The name is the memory's current environment name taken from the instrument,
                    // not from the log.
                    memoryElement.memoryName = memory.CurrentEnvironmentName;
                    memoryElement.timeSpendInMemory = processed ? string.Format(CultureInfo.CurrentCulture, "{0}%", timeSpendInMemory) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);

                    // The iOS remote volume control flag suppresses per-feature volume changes
                    // inside GetFeatureElement.
                    memoryElement.featuresData = GetFeaturesData(dataLogMemories[memory.MemoryIndex], memory, vcAdjustment, instrumentID, noTimeSpentInMemory,
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.iOSRemoteVolumeControl));

                    // The average volume change is shown only with a volume control adjustment,
                    // without iOS remote volume control, and with time spent in the memory.
                    if (vcAdjustment != null &&
                        !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.iOSRemoteVolumeControl) &&
                        !noTimeSpentInMemory)
                    {
                        // What is the Average Program change
                        // Calculate the average of the Volume Changes
                        int featureCount = memoryElement.featuresData.Length;

                        int sum = 0;
                        int avgvalue = 0;
                        foreach (FeatureElement feature in memoryElement.featuresData)
                        {
                            // Rows whose volumeControlChange is not an integer, such as the
                            // not-available text, add nothing to the sum but still count in the
                            // divisor. Example: changes 2, -1 and not-available give a sum of 1
                            // over 3 rows, and integer division yields 0.
                            if (int.TryParse(feature.volumeControlChange, NumberStyles.Any,
                                             CultureInfo.InvariantCulture, out avgvalue))
                            {
                                sum += avgvalue;
                            }
                        }

                        // The translated format string decides how the integer is displayed.
                        // featureCount is the number of feature rows built above.
                        memoryElement.averageVolumeChange = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.DataLogReportPositiveNumberFormat), sum / featureCount);
                    }
                    else
                    {
                        memoryElement.averageVolumeChange = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                    }

                    // Tinnitus data log information
                    if ((dataLogMemories[memory.MemoryIndex] is IDataLogMemoryV3)
                        && (dataLogMemories[memory.MemoryIndex] as IDataLogMemoryV3).AverageTinnitusStimulusLevel > -1)
                    {
                        // Note: stimulus data logged
                        ITinnitusMemoryController tinnitusController =
                            _tinnitusFeatures[instrumentID].GetMemoryController(memory.MemoryIndex);

                        ITinnitusLevelController tlc =
                            _tinnitusLevelControllers[instrumentID];

                        int numberOfStepsUp = tlc.NumberOfStepsUpFromUseOutput;
                        int numberOfStepsDown = tlc.NumberOfStepsDownFromUseOutput;
                        int numberOfSteps = numberOfStepsUp + numberOfStepsDown;

                        // Steps minus steps up leaves the steps-down count, so this equals
                        // NumberOfStepsDownFromUseOutput.
                        int maxSoundLevelDown = numberOfSteps - numberOfStepsUp;

                        double averageSoundLevel = (dataLogMemories[memory.MemoryIndex] as IDataLogMemoryV3).AverageTinnitusStimulusLevel;

                        // A change is reported only while the memory's tinnitus stimulus is
                        // enabled.
                        if (tinnitusController.StimulusEnabled)
                        {
                            // The change is maxSoundLevelDown minus the logged average level.
                            // Example: 4 steps up and 6 down give 6, and an average level of 4.0
                            // gives a change of 2. Convert.ToInt32 rounds halves to even, so 4.5
                            // becomes 4.
                            int change = maxSoundLevelDown - Convert.ToInt32(averageSoundLevel);
                            memoryElement.averageTinnitusStimulusChange = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.DataLogReportPositiveNumberFormat), change);
                        }
                        else
                        {
                            memoryElement.averageTinnitusStimulusChange = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        }
                    }
                    else
                    {
                        // Note: no stimulus data logged
                        memoryElement.averageTinnitusStimulusChange = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                    }

                    // add memory element
                    memoryElements.Add(memoryElement);
                }
            }

            // Only non-streaming memories appear, in the instrument's memory order.
            memorySet.memoryData = memoryElements.ToArray();

            return memorySet;
        }

        /// <summary>
        /// Returns a featureElement to be added into memoryData
        /// </summary>
        /// <param name="dataLogMemory">data log memory</param>
        /// <param name="memory">memory object</param>
        /// <param name="vcAdjustment">relevant VC adjustment</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <param name="envType">environment type</param>
        /// <param name="isNoTimeSpendInMemory">is there any time that it was spend in memory</param>
        /// <param name="usesIOSRemoteVolumeControl">uses iOS remote volume control</param>
        /// <returns>FeatureElement element</returns>
        private FeatureElement GetFeatureElement(IDataLogMemoryV2 dataLogMemory, IMemory memory, IAdjustment vcAdjustment, int instrumentID,
                                                        EnvironmentType envType, bool isNoTimeSpendInMemory, bool usesIOSRemoteVolumeControl)
        {
            //create feature element
            FeatureElement featureElement = new FeatureElement();
            // The name comes from LocalizeFeatureName, so types without a name there give an empty
            // featureName.
            featureElement.featureName = LocalizeFeatureName(envType, instrumentID);
            featureElement.featureType = (int)envType; //Enum is in XSD so an int type is used.

            // The environment share becomes a whole percentage rounded away from zero, so 0.125
            // gives 13 here, while the Convert.ToByte used in the summary rows gives 12.
            int envPercValue = Convert.ToInt32(Math.Round(100 * ((IDataLogMemoryV1)dataLogMemory).EnvironmentPercentage[envType], MidpointRounding.AwayFromZero), CultureInfo.InvariantCulture);
            // With no time in the memory, both value columns show the not-available text whatever
            // the environment share is.
            if (isNoTimeSpendInMemory)
            {
                featureElement.activeValue = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                featureElement.speechPurified = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
            }
            else
            {
                featureElement.activeValue = string.Format(CultureInfo.CurrentCulture, "{0}%", envPercValue.ToString(CultureInfo.InvariantCulture));
                // An environment at 0% gets "0%" purified without consulting the adjustments.
                // Otherwise GetCurrentPurifiedSetting decides.
                featureElement.speechPurified = (envPercValue == 0) ? "0%" : GetCurrentPurifiedSetting(dataLogMemory, memory, envType);
            }
            // The setting is filled in every case, including memories with no time spent.
            featureElement.setting = GetSettings(memory, envType, instrumentID);

            // A volume change needs a volume control adjustment, no iOS remote volume control, a
            // nonzero environment share and time in the memory. Otherwise the field holds the
            // not-available text, which FillMemoryData skips when summing.
            if (vcAdjustment != null &&
                !usesIOSRemoteVolumeControl && envPercValue != 0 && !isNoTimeSpendInMemory)
            {
                featureElement.volumeControlChange = GetProgrammedAverageDiff(dataLogMemory, vcAdjustment, envType).
                                                              ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                featureElement.volumeControlChange = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
            }

            // Channel arrays are sized by the memory's channel count.
            var channelNumber = memory.Channels.Count;
            // NaN fills every channel when there is no time in the memory. MicrophoneLocation and
            // MusicAdaptation always get NaN channels too.
            if (isNoTimeSpendInMemory || envType == EnvironmentType.MicrophoneLocation || envType == EnvironmentType.MusicAdaptation)
            {
                double[] gainReduction = new double[channelNumber];
                for (var chanNo = 0; chanNo < channelNumber; chanNo++)
                {
                    gainReduction[chanNo] = double.NaN;
                }
                featureElement.channelsData = gainReduction;
            }
            else if (envPercValue == 0)//no time spend in this env type, all NegInf are reported
            {
                // The environment share rounds to 0 here, so every channel reports 0.
                double[] gainReduction = new double[channelNumber];
                for (var chanNo = 0; chanNo < channelNumber; chanNo++)
                {
                    gainReduction[chanNo] = 0;
                }
                featureElement.channelsData = gainReduction;
            }
            else
            {
                // Otherwise the log's own per-channel gain reduction for the type is returned as
                // it is.
                featureElement.channelsData = GetTopazTwoMemoryChannelsData(dataLogMemory, envType,
                                                                               channelNumber);
            }

            return featureElement;
        }

        /// <summary>
        /// Calculates average in volume control diff, Needed for Topaz and Tatra (0 = -inf dB)
        /// </summary>
        /// <param name="dataLogMemory">Data log memory</param>
        /// <param name="vcAdjustment">volume control adjustment</param>
        /// <param name="envType">environment type</param>
        /// <returns>program avg diff int value</returns>
        public int GetProgrammedAverageDiff(IDataLogMemoryV2 dataLogMemory, IAdjustment vcAdjustment, EnvironmentType envType)
        {
            //avg vc index for specified environment
            int averagePosition = (int)dataLogMemory.AverageVCPositionPerSoundClass[envType];

            //-1 doesn't exist -> -Inf in datalog report
            averagePosition = averagePosition >= 0 ? averagePosition : 0;

            // start is the taper value at the currently programmed position, and end is the taper
            // value at the average logged position. Example: if the taper gives 0 at the
            // programmed position and -4 at the average position, the result is -4.
            var start = Convert.ToInt32(vcAdjustment.Taper[((IPositionAdjustment)vcAdjustment).Position]);
            // averagePosition is used directly as a taper index, so a position past the end of the
            // taper array throws.
            var end = Convert.ToInt32(vcAdjustment.Taper[averagePosition]);

            //return program avg diff
            return end - start;
        }

        /// <summary>
        /// Gets channel data based on env type for cro reports only
        /// </summary>
        /// <param name="dataLogMemory">datalog memory</param>
        /// <param name="envType">Environment type</param>
        /// <param name="channelNumber">Channel number</param>
        /// <returns>Required channel data</returns>
        private double[] GetTopazTwoMemoryChannelsData(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV2 dataLogMemory, Zenrovio.Hia.Audiology.Instrument.EnvironmentType envType, int channelNumber)
        {
            // Unlike the V1 channel helpers, this applies no floor and no zeroing.
            // GetFeatureElement handles the unused and zero-share cases before calling here.
            switch (envType)
            {
                case EnvironmentType.Quiet:
                    return dataLogMemory.QuietGainReductionPerChannel;

                case EnvironmentType.MachineNoise:
                    return dataLogMemory.MachineNoiseGainReductionPerChannel;

                case EnvironmentType.NoiseManagement:
                    return dataLogMemory.NoiseManagementGainReductionPerChannel;

                case EnvironmentType.NoiseOnly:
                    return dataLogMemory.NoiseOnlyGainReductionPerChannel;

                case EnvironmentType.TotalWindNoise:
                    return dataLogMemory.WindNoiseGainReductionPerChannel;

                // MusicAdaptation and unknown types get NaN on every channel, the same value
                // GetFeatureElement uses for unused memories.
                case EnvironmentType.MusicAdaptation:
                default:
                    double[] data = new double[channelNumber];
                    for (var chanNo = 0; chanNo < channelNumber; chanNo++)
                    {
                        data[chanNo] = double.NaN;
                    }
                    return data; //should not happen because MusicAdaptation is not supported in versions 11.xxx or 12.xxx
            }
        }

        /// <summary>
        /// Creates Array that makes up all the memory featureData attributes for one memory
        /// </summary>
        /// <param name="dataLogMemory">Data log memory</param>
        /// <param name="memory">Memory</param>
        /// <param name="vcAdjustment">relevant VC adjustment</param>
        /// <param name="instrumentID">Instrument index - 0 = R, 1 = L</param>
        /// <param name="isNoTimeSpendInMemory">is there at least one sample present</param>
        /// <param name="usesIOSRemoteVolumeControl">Uses iOS remote volume control</param>
        /// <returns>featureData element</returns>
        private FeatureElement[] GetFeaturesData(IDataLogMemoryV2 dataLogMemory, IMemory memory, IAdjustment vcAdjustment,
                                                        int instrumentID, bool isNoTimeSpendInMemory, bool usesIOSRemoteVolumeControl)
        {
            // CorrectPercentageRounding runs before any row is built and adjusts the dictionary it
            // receives in place, so later rows read the corrected shares. Rows are added in the
            // order quiet, wind, machine, noise management, noise only and music, then one
            // direction row. Each row needs its adjustment on this memory.
            var features = new List<FeatureElement>();

            //validate all environment parts make a 100% perfectly.
            CorrectPercentageRounding(dataLogMemory.EnvironmentPercentage, memory, instrumentID);

            // Expansion must not be in Start Up Memory
            if (memory.Adjustments[GetExpansionAdjustmentName(instruments[instrumentID])] != null)
            {
                // The quiet row uses the expansion key resolved from memory 0 but tests it on this
                // memory, so memories without that adjustment get no quiet row.
                FeatureElement expansion = GetFeatureElement(dataLogMemory, memory, vcAdjustment, instrumentID,
                                                                    EnvironmentType.Quiet, isNoTimeSpendInMemory,
                                                                    usesIOSRemoteVolumeControl);
                features.Add(expansion);
            }

            if (memory.Adjustments["WindNoiseGainReduction"] != null)
            {
                FeatureElement windNoiseGainReduction = GetFeatureElement(dataLogMemory, memory, vcAdjustment,
                                                                                 instrumentID,
                                                                                 EnvironmentType.TotalWindNoise,
                                                                                 isNoTimeSpendInMemory,
                                                                                 usesIOSRemoteVolumeControl);
                features.Add(windNoiseGainReduction);
            }

            if (memory.Adjustments["MachineNoiseGainReduction"] != null)
            {
                FeatureElement machineNoiseGainReduction = GetFeatureElement(dataLogMemory, memory, vcAdjustment,
                                                                                    instrumentID,
                                                                                    EnvironmentType.MachineNoise,
                                                                                    isNoTimeSpendInMemory,
                                                                                    usesIOSRemoteVolumeControl);

                features.Add(machineNoiseGainReduction);
            }

            if (memory.Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])] != null)
            {
                FeatureElement noiseMgmtGainReduction =
                    GetFeatureElement(dataLogMemory, memory, vcAdjustment, instrumentID,
                                      EnvironmentType.NoiseManagement, isNoTimeSpendInMemory,
                                      usesIOSRemoteVolumeControl);

                features.Add(noiseMgmtGainReduction);
            }

            // NoiseOnly is added under the same test as NoiseManagement, so the two rows appear
            // together.
            if (memory.Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])] != null)
            {
                FeatureElement noiseOnlyGainReduction =
                    GetFeatureElement(dataLogMemory, memory, vcAdjustment, instrumentID,
                                      EnvironmentType.NoiseOnly, isNoTimeSpendInMemory, usesIOSRemoteVolumeControl);

                features.Add(noiseOnlyGainReduction);
            }

            if (memory.Adjustments["MusicAdaptation"] != null)
            {
                FeatureElement musicGainReduction = GetFeatureElement(dataLogMemory, memory, vcAdjustment,
                                                                             instrumentID,
                                                                             EnvironmentType.MusicAdaptation,
                                                                             isNoTimeSpendInMemory,
                                                                             usesIOSRemoteVolumeControl);

                features.Add(musicGainReduction);
            }

            IAudiologyInstrument instrument = instruments[instrumentID];

            // At most one direction row is appended last: SoundDirectionLearning when
            // AutoAcclimatization is supported, otherwise MicrophoneLocation when directionality
            // is supported.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization) ||
                instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                features.Add(GetFeatureElement(dataLogMemory, memory, vcAdjustment, instrumentID,
                                               EnvironmentType.SoundDirectionLearning, isNoTimeSpendInMemory,
                                               usesIOSRemoteVolumeControl));
            }
            else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality) ||
                     instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality))
            {
                features.Add(GetFeatureElement(dataLogMemory, memory, vcAdjustment, instrumentID,
                                               EnvironmentType.MicrophoneLocation, isNoTimeSpendInMemory,
                                               usesIOSRemoteVolumeControl));
            }

            return features.ToArray();
        }

        /// <summary>
        /// Checks if enviornment type should be part of 100% for each memory
        /// </summary>
        /// <param name="type">Environment type</param>
        /// <param name="memory">Memory for which to check the attributes</param>
        /// <param name="instrumentID">ID of instrument 0 = R, 1 = L</param>
        /// <returns></returns>
        private bool IsEnvironmentPartOfTotal(EnvironmentType type, IMemory memory, int instrumentID)
        {
            // Decides which environment shares count toward the 100% total that
            // CorrectPercentageRounding enforces for a memory.
            switch (type)
            {
                case EnvironmentType.Quiet:
                    // Nice OWN is off, getting other values from Expansion and Nice OTHER is off, , getting other values from WindNoiseGainReduction
                    return (memory.Adjustments[GetExpansionAdjustmentName(instruments[instrumentID])] != null);

                case EnvironmentType.TotalWindNoise:
                    // Note: if feature exists and firmware is older than Firmware2, return true, else false.
                    if (memory.Adjustments["WindNoiseGainReduction"] != null)
                    {
                        return !instruments[instrumentID].Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Firmware_2);
                    }
                    // Without the adjustment, wind noise never counts toward the total.
                    return false;

                case EnvironmentType.MachineNoise:
                    return (memory.Adjustments["MachineNoiseGainReduction"] != null);

                case EnvironmentType.NoiseManagement:
                    return (memory.Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])] != null);

                case EnvironmentType.NoiseOnly:
                    // NoiseOnly uses its own key lookup, SingleMicNoiseReduction or
                    // NoiseOnlyGainReduction, not the noise management key.
                    return (memory.Adjustments[GetNoiseOnlyAdjustmentName(instruments[instrumentID])] != null);

                case EnvironmentType.SoundDirectionLearning:
                    return (instruments[instrumentID].Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization) ||
                            instruments[instrumentID].Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization));

                case EnvironmentType.MicrophoneLocation:
                    return (instruments[instrumentID].Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality) ||
                            instruments[instrumentID].Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality));

                case EnvironmentType.MusicAdaptation:
                    // Music counts whenever the instrument supports MusicFeature, without checking
                    // the memory's adjustments.
                    return instruments[instrumentID].Definition.SupportsAudiologyFeature(AudiologyFeature.MusicFeature);

                default:
                    // Any other environment type is left out of the total.
                    return false;
            }
        }

        /// <summary>
        /// Apply a rounding correction to the environment percentages
        /// </summary>
        /// <param name="parts">disctionary of environemnt/percentage pairs</param>
        /// <param name="memory">memory for which to check the attributes</param>
        /// <param name="instrumentID">ID of instrument 0 = R, 1 = L</param>
        private void CorrectPercentageRounding(Dictionary<EnvironmentType, double> parts, IMemory memory, int instrumentID)
        {
            // Stays null until a counted part with a positive rounded share is found. If none is
            // found, the dictionary is left unchanged.
            EnvironmentType? largest = null;

            // finds the environment part with the greatest percentage and apply difference from 100% to 
            // total as well, in order to ensure the percentages always adds up to 100%
            double max = 0;
            double processedPercentageSum = 0;

            foreach (var element in parts)
            {
                // Parts that are not in the total are skipped entirely, both from the sum and from
                // the search for the largest.
                if (IsEnvironmentPartOfTotal(element.Key, memory, instrumentID))
                {
                    // Each share is rounded to a whole percent away from zero. Parts that round to
                    // 0, such as a share of 0.004, are ignored and cannot take the correction.
                    double positivePercent = Convert.ToDouble(Math.Round(100 * element.Value, MidpointRounding.AwayFromZero), CultureInfo.InvariantCulture);

                    // find largest % value that is part of the total to adjust
                    if (positivePercent > 0)
                    {
                        // The largest part is chosen on the unrounded share, and the first of
                        // equal shares in enumeration order wins.
                        if (element.Value > max)
                        {
                            max = element.Value;
                            largest = element.Key;
                        }

                        // The sum collects the rounded shares as fractions, so it moves in steps
                        // of 0.01 apart from floating error.
                        processedPercentageSum += positivePercent / 100;
                    }
                }
            }

            if (largest != null)
            {
                // The change is made after the loop because changing a Dictionary value while
                // enumerating it makes the enumerator throw. Example: quiet 0.334, noise 0.333 and
                // machine 0.333 round to 33 each, summing to 0.99. Quiet becomes 0.344 and later
                // rounds to 34, giving 100.
                parts[largest.Value] += 1 - processedPercentageSum;
            }
        }

        /// <summary>
        /// Create remote programming element, applies to Tatra versions later than 12.8
        /// </summary>
        /// <param name="dataLogDates">Data log calendar on screen</param>
        /// <returns>Remote programming array</returns>
        private RemoteProgrammingElement[] CreateRemoteProgramming(string[] dataLogDates)
        {
            // Capacity 2 matches the two sides. Sides without an IDataLogV2 log are left out
            // entirely, so the result can hold zero, one or two elements.
            var remoteProgrammingElements = new List<RemoteProgrammingElement>(2);

            // i follows the foreach position, so dataLogs and dataLogDates are read at the same
            // index as the instrument.
            int i = 0;

            foreach (var instrument in instruments)
            {
                var dataLogV2 = dataLogs[i] as IDataLogV2;

                if (dataLogV2 != null)
                {
                    RemoteProgrammingElement element = new RemoteProgrammingElement();
                    // Index 0 is right and others are left, as in the other sections.
                    element.haInstrumentID = (i == 0) ? Side.Right.ToString() : Side.Left.ToString();

                    string[] instrumentConfiguration = GetInstrumentConfiguration(instrument);
                    element.haInstrumentModel = instrumentConfiguration[0];
                    element.haInstrumentSerialNumber = instrumentConfiguration[1];

                    Version firmwareVersion = instrument.GetFirmwareVersion();

                    if (!firmwareVersion.IsDefaultValue())
                    {
                        element.haInstrumentFirmwareVersion = firmwareVersion.FormattedForDisplayWOLabel(4);
                    }

                    element.dates = dataLogDates[i];

                    // Counts are filled only when remote programming is On for this instrument.
                    // Otherwise only identity, dates and a false enableRemoteProgramming are set.
                    if (IsRemoteProgrammingAvailable(instrument))
                    {
                        element.enableRemoteProgramming = true;
                        // programming is the total of the start, save, end and discard-changes
                        // counts. Each group below gives its total first and then its parts.
                        element.programming = (dataLogV2.T2StartProgrammingCount + dataLogV2.T2SaveProgrammingCount + dataLogV2.T2EndProgrammingCount + dataLogV2.T2DiscardChangesCount);
                        element.saveProgramming = (dataLogV2.T2SaveProgrammingCount);
                        element.startProgramming = (dataLogV2.T2StartProgrammingCount);
                        element.endData = (dataLogV2.T2EndProgrammingCount);
                        element.discardChanges = (dataLogV2.T2DiscardChangesCount);

                        element.output = (dataLogV2.T2IncreaseOutputCount + dataLogV2.T2DecreaseOutputCount);
                        element.increaseOutput = (dataLogV2.T2IncreaseOutputCount);
                        element.decreaseOutput = (dataLogV2.T2DecreaseOutputCount);

                        element.gain = (dataLogV2.T2GainIncreaseCount + dataLogV2.T2GainDecreaseCount);
                        element.gainIncrease = (dataLogV2.T2GainIncreaseCount);
                        element.gainDecrease = (dataLogV2.T2GainDecreaseCount);

                        element.lowFrequency = (dataLogV2.T2LowFreqIncreaseCount + dataLogV2.T2LowFreqDecreaseCount);
                        element.lowFrequencyIncrease = (dataLogV2.T2LowFreqIncreaseCount);
                        element.lowFrequencyDecrease = (dataLogV2.T2LowFreqDecreaseCount);

                        element.high = (dataLogV2.T2HighFreqIncreaseCount + dataLogV2.T2HighFreqDecreaseCount);
                        element.highFrequencyIncrease = (dataLogV2.T2HighFreqIncreaseCount);
                        element.highFrequencyDecrease = (dataLogV2.T2HighFreqDecreaseCount);

                        element.occlusion = (dataLogV2.T2OcclusionControlIncreaseCount + dataLogV2.T2OcclusionControlDecreaseCount);
                        element.occlusionIncrease = (dataLogV2.T2OcclusionControlIncreaseCount);
                        element.occlusionDecrease = (dataLogV2.T2OcclusionControlDecreaseCount);

                        // The self-check count comes from the log only when the instrument
                        // supports self diagnostics. Both feature and selfCheck are set to -1
                        // otherwise.
                        if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                        {
                            element.feature = dataLogV2.T2InitiatedSelfCheckDiagnostics;
                            element.selfCheck = dataLogV2.T2InitiatedSelfCheckDiagnostics;
                        }
                        else
                        {
                            element.feature = -1;
                            element.selfCheck = -1;
                        }
                    }
                    else
                    {
                        element.enableRemoteProgramming = false;
                    }

                    remoteProgrammingElements.Add(element);
                }
                // Incremented for every instrument, including skipped ones, so the indexes stay
                // aligned with dataLogs.
                i++;
            }

            return remoteProgrammingElements.ToArray();
        }

        /// <summary>
        /// Returns null when there is no instrument, no CapSwitchMode adjustment or an unknown mode
        /// position. The caller stores that null in sweepTechnologyData.
        /// </summary>
        private SweepTechnologyElement GetCapSweepData(IAudiologyInstrument instrument, IDataLogV2 dataLogV2)
        {
            var element = new SweepTechnologyElement();

            if (instrument != null)
            {
                var capSwitch = instrument.Adjustments["CapSwitchMode"];

                if (capSwitch == null)
                {
                    return null;
                }

                // Counts are shown only with sufficient data. The cast reaches
                // SufficientDataLogged through the V1 interface.
                var sufficientDataLogged = ((IDataLogV1)dataLogV2).SufficientDataLogged();

                switch (((IPositionAdjustment)capSwitch).Position)
                {
                    // CapAll
                    case (int)CapSwitchMode.Dual:
                        // Mode Dual is shown with the CapAll label and reports sweep down, sweep
                        // up and tap counts.
                        element.setting = AudiologyTranslator.GetString(AudiologyStringKeys.CapSwitchMode_CapAll);
                        element.sweepDown = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailySweepDownCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.sweepUp = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailySweepUpCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.tap = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailyTapCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        break;

                    // Sweep
                    case (int)CapSwitchMode.VCSweep:
                        // Mode VCSweep is shown with the SweepOnly label. Both sweep fields are
                        // not available and only the tap count is reported.
                        element.setting = AudiologyTranslator.GetString(AudiologyStringKeys.CapSwitchMode_SweepOnly);
                        element.sweepDown = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.sweepUp = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.tap = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailyTapCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        break;

                    // Tap
                    case (int)CapSwitchMode.VCTap:
                        // Mode VCTap is shown with the TapOnly label. Both sweep counts are
                        // reported and tap is not available.
                        element.setting = AudiologyTranslator.GetString(AudiologyStringKeys.CapSwitchMode_TapOnly);

                        element.sweepDown = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailySweepDownCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.sweepUp = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailySweepUpCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.tap = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        break;

                    // Nothing
                    case (int)CapSwitchMode.None:

                        // Mode None reports the tap count only, with both sweep fields not
                        // available.
                        element.setting = AudiologyTranslator.GetString(AudiologyStringKeys.CapSwitchMode_NoAction);
                        element.sweepDown = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.sweepUp = AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        element.tap = sufficientDataLogged ? CountMeasurementFormatter.FormatMeasurement(dataLogV2.AvgDailyTapCount) : AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
                        break;

                    default:
                        // Any other position yields no element at all.
                        return null;
                }

                return element;
            }

            return null;
        }

        /// <summary>
        /// Gets Nice setting for given environment type for the given memory
        /// </summary>
        /// <param name="memory">Memory</param>
        /// <param name="envType">Environment type</param>
        /// <param name="instrumentID">gainAdj instrument index 0 = R, 1 = L</param>
        /// <returns>nice setting value for environment type or no value</returns>
        private string GetSettings(IMemory memory, EnvironmentType envType, int instrumentID)
        {
            // Stays null for types without a case, such as SoundDirectionLearning and
            // MicrophoneLocation, which then report the not-available text.
            IMemoryAdjustment adjustment = null;
            switch (envType)
            {
                case EnvironmentType.MachineNoise:
                    adjustment = memory.Adjustments["MachineNoiseGainReduction"];

                    break;

                case EnvironmentType.NoiseManagement:
                    // Gen1 does not support _anything_, but previously was getting the NM value.  Evidently this was correct, even though they said it should be NA.
                    // Gen2 says use _any_ of the SingleMic or NoiseManagement, and might need the NA value.
                    adjustment = (memory.Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])] != null)
                        ? memory.Adjustments[GetNoiseManagementAdjustmentName(instruments[instrumentID])]
                        : memory.Adjustments["SingleMicNoiseReduction"];
                    break;

                case EnvironmentType.NoiseOnly:
                    adjustment = memory.Adjustments["SingleMicNoiseReduction"];

                    break;

                case EnvironmentType.Quiet:
                    // QuietGainReduction is preferred, and Expansion is used when it is absent. If
                    // neither exists the setting is not available.
                    adjustment = (memory.Adjustments["QuietGainReduction"] != null)
                        ? memory.Adjustments["QuietGainReduction"]
                        : memory.Adjustments["Expansion"];

                    break;

                case EnvironmentType.TotalWindNoise:
                    adjustment = memory.Adjustments["WindNoiseGainReduction"];

                    break;

                case EnvironmentType.MusicAdaptation:
                    adjustment = memory.Adjustments["MusicAdaptation"];

                    break;
            }

            // The full PerformanceString is returned here, not the shortened lower-case form
            // GetReductionByEnvironment produces.
            if (adjustment != null)
            {
                return adjustment.PerformanceString;
            }

            return AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);
        }

        /// <summary>
        /// Gets Nice purified for given environment type for the given memory
        /// </summary>
        /// <param name="dataLogMemory">Data log memory</param>
        /// <param name="memory">Target Memory</param>
        /// <param name="envType">Environment type</param>
        /// <returns>nice setting value for environment type or NA</returns>
        private string GetCurrentPurifiedSetting(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV2 dataLogMemory, Zenrovio.Hia.Audiology.Instrument.IMemory memory, Zenrovio.Hia.Audiology.Instrument.EnvironmentType envType)
        {
            // Purify counts as on when the memory has SingleMicNoiseReduction at a position other
            // than 0.
            bool isPurifySettingOn = memory.Adjustments["SingleMicNoiseReduction"] != null &&
                                      ((IPositionAdjustment)memory.Adjustments["SingleMicNoiseReduction"]).Position != 0;

            switch (envType)
            {
                // Quiet reports 0% whether purify is on or off.
                case EnvironmentType.Quiet:
                    if (!isPurifySettingOn)
                    {
                        return "0%";
                    }

                    return "0%";

                case EnvironmentType.MicrophoneLocation:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.NotAvailable);

                // NoiseOnly, NoiseManagement and TotalWindNoise all report 100% when purify is on
                // and 0% when it is off.
                case EnvironmentType.NoiseOnly:
                    if (!isPurifySettingOn)
                    {
                        return "0%";
                    }

                    return "100%";

                case EnvironmentType.NoiseManagement:
                    return isPurifySettingOn ? "100%" : "0%";

                case EnvironmentType.TotalWindNoise:
                    return isPurifySettingOn ? "100%" : "0%";

                case EnvironmentType.MachineNoise:
                    // Machine noise reports the logged machine active percentage when purify is
                    // on.
                    return isPurifySettingOn ? GetMachineSetting(dataLogMemory) : "0%";

                default:
                    // Other types, such as SoundDirectionLearning and MusicAdaptation, give an
                    // empty string.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets machine setting value of TatraDataLogV2
        /// </summary>
        /// <param name="dataLogMemoryV2">instance of TatraDataLogV2</param>
        /// <returns></returns>
        private string GetMachineSetting(Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV2 dataLogMemoryV2)
        {
            // The fraction is scaled and truncated toward zero, not rounded, so 0.456 gives 45.6
            // and is shown as "45%".
            return string.Format(CultureInfo.CurrentCulture, "{0}%", Math.Truncate(dataLogMemoryV2.FSMNRMachineActivePercentage * 100));
        }

        /// <summary>
        /// Is T2 available in one of the instruments
        /// </summary>
        /// <param name="instrument">iinstrument object</param>
        /// <returns>is T2 available</returns>
        private bool IsT2Available(IAudiologyInstrument instrument)
        {
            // False for a null instrument or one without the DTMFVolumeControlEnabled adjustment.
            // Otherwise true only at the DTMFEnable.On position.
            if (instrument != null)
            {
                IInstrumentAdjustment dtmfVC = instrument.Adjustments["DTMFVolumeControlEnabled"];

                if (dtmfVC != null)
                {
                    return ((IPositionAdjustment)dtmfVC).Position == (int)DTMFEnable.On;
                }
            }

            return false;
        }

        /// <summary>
        /// Is Cap Switch available in one of the instruments
        /// </summary>
        /// <param name="instrument">istrument</param>
        /// <returns>is Cap Switch available</returns>
        private bool IsCapSwitchAvailable(IAudiologyInstrument instrument)
        {
            // Reads the Enabled flag of CapSwitchSleepModeEnabled rather than its position.
            // Returns false when the instrument or the adjustment is missing.
            if (instrument != null)
            {
                var capSwitch = instrument.Adjustments["CapSwitchSleepModeEnabled"];

                if (capSwitch != null)
                {
                    return capSwitch.Enabled;
                }
            }

            return false;
        }

        /// <summary>
        /// Is Remote Programming available in one of the instruments
        /// </summary>
        /// <param name="instrument">iinstrument object</param>
        /// <returns>is T2 available</returns>
        private bool IsRemoteProgrammingAvailable(IAudiologyInstrument instrument)
        {
            // Same pattern as IsT2Available, but with the DTMFRemoteProgrammingEnable adjustment
            // and its On position.
            if (instrument != null)
            {
                IInstrumentAdjustment dtmfVC = instrument.Adjustments["DTMFRemoteProgrammingEnable"];

                if (dtmfVC != null)
                {
                    return ((IPositionAdjustment)dtmfVC).Position == (int)DTMFRemoteProgrammingEnable.On;
                }
            }

            return false;
        }

        /// <summary>
        /// Self Diag data
        /// </summary>
        /// <param name="selfDiagnostics">Self diag data</param>
        /// <param name="directionalitySupported">Is directionality supported</param>
        /// <param name="isSufficientDataLogged">Is sufficient data logged</param>
        /// <returns>Self diag set element</returns>
        private SelfDiagSet FillSelfDiagnosticsData(ISelfDiagnostics selfDiagnostics, bool directionalitySupported, bool isSufficientDataLogged)
        {
            // Null when the instrument has no self-diagnostics object, so the element is left out
            // of the report.
            SelfDiagSet selfDiagSet = null;

            if (selfDiagnostics != null)
            {
                selfDiagSet = new SelfDiagSet();
                // The directional row exists only when directionality is supported. Its value is
                // taken from the directional microphone result.
                selfDiagSet.selfDiagDataElement = new SelfDiagElement[directionalitySupported ? 4 : 3];

                // Rows are circuit, receiver and omni microphone in that order, followed by the
                // directional row when it is supported.
                selfDiagSet.selfDiagDataElement[0] = new SelfDiagElement();
                selfDiagSet.selfDiagDataElement[0].description = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_SelfDiag_Circuit);

                selfDiagSet.selfDiagDataElement[1] = new SelfDiagElement();
                selfDiagSet.selfDiagDataElement[1].description = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_SelfDiag_Receiver);

                selfDiagSet.selfDiagDataElement[2] = new SelfDiagElement();
                selfDiagSet.selfDiagDataElement[2].description = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_SelfDiag_OmniMic);

                if (directionalitySupported)
                {
                    selfDiagSet.selfDiagDataElement[3] = new SelfDiagElement();
                    selfDiagSet.selfDiagDataElement[3].description = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_SelfDiag_Directional);
                }

                // The attempt count is reported whatever the completion state is.
                selfDiagSet.diagnosticsAttempted = selfDiagnostics.NumberOfUserRuns;

                // Measured percentages are used when diagnostics completed and passed, or
                // completed partially. Any other state writes -1 into every row.
                if (selfDiagnostics.DiagnosticsCompletedState == DiagnosticsCompletedState.CompletedPassed
                    || selfDiagnostics.DiagnosticsCompletedState == DiagnosticsCompletedState.Partial)
                {
                    selfDiagSet.selfDiagDataElement[0].value = selfDiagnostics.CircuitPercentGood;
                    selfDiagSet.selfDiagDataElement[1].value = selfDiagnostics.ReceiverPercentGood;
                    selfDiagSet.selfDiagDataElement[2].value = selfDiagnostics.OmniMicPercentGood;

                    if (directionalitySupported)
                    {
                        selfDiagSet.selfDiagDataElement[3].value = selfDiagnostics.DirMicPercentGood;
                    }
                }
                else
                {
                    // ok if list is null or not. data will not be displayed anyway.
                    foreach (SelfDiagElement item in selfDiagSet.selfDiagDataElement)
                    {
                        item.value = -1;
                    }
                }
            }

            return selfDiagSet;
        }

        /// <summary>
        /// Directional usage data
        /// </summary>
        /// <param name="memSet">Data log memory set</param>
        /// <param name="instrumentMemories">Instrument memories</param>
        /// <param name="instrumentID">gainAdj instrument index - 0 = R, 1 = L</param>
        /// <param name="isSufficientDataLogged">is sufficient data logged</param>
        /// <param name="isTopazOrOpal">is instrument Topaz or Opal</param>
        /// <returns>Directional usage set element</returns>
        private DirectionalUsageSet FillDirectionalUsageData(IDataLogMemoryV1[] memSet, Memories instrumentMemories,
                                                                    int instrumentID, bool isSufficientDataLogged, bool isTopazOrOpal)
        {
            // One slot per instrument memory. Auto-streaming memories keep a null slot.
            int memoryCount = instrumentMemories.Count;

            DirectionalUsageMemoryElement[] directionalMemSet = new DirectionalUsageMemoryElement[memoryCount];
            // Memory shares are read by position from the dictionary values, so position memIndex
            // must hold that memory's share.
            ArrayList memPercentaves = new ArrayList(dataLogs[instrumentID].MemoryPercentage.Values);

            for (var memIndex = 0; memIndex < memoryCount; memIndex++)
            {
                if (!instrumentMemories[memIndex].IsAutoStreamingMemory)
                {
                    // A memory is processed when its share, converted to a byte percentage with
                    // Convert.ToByte, is not zero and enough data was logged. A share of 0.004
                    // gives 0.4 and then 0, so that memory counts as unused.
                    bool processed = (Convert.ToByte(100 * Convert.ToDouble(memPercentaves[memIndex], CultureInfo.InvariantCulture)) != 0) && isSufficientDataLogged;

                    directionalMemSet[memIndex] = new DirectionalUsageMemoryElement();
                    directionalMemSet[memIndex].memoryID = (byte)(memIndex + 1);

                    if (processed)
                    {
                        // Directional and omni values come from the log memory through
                        // GetDirectionalitySettings and are stored as bytes.
                        DataLogDirectionalitySettings settings = Zenrovio.Hia.Audiology.Instrument.IDataLogMemoryV1Extensions.GetDirectionalitySettings(memSet[memIndex], instruments[instrumentID], memIndex);
                        directionalMemSet[memIndex].directionalValue = (byte)settings.Directional;
                        directionalMemSet[memIndex].omniValue = (byte)settings.Omni;
                    }
                    else
                    {
                        // Unused memories get 255 in both values when isTopazOrOpal is set, and 0
                        // otherwise.
                        directionalMemSet[memIndex].directionalValue = isTopazOrOpal ? (byte)255 : (byte)0;
                        directionalMemSet[memIndex].omniValue = isTopazOrOpal ? (byte)255 : (byte)0;
                    }

                    // The setting text is added only when the memory has a Directionality
                    // adjustment.
                    if (instrumentMemories[memIndex].Adjustments["Directionality"] != null)
                    {
                        directionalMemSet[memIndex].settings = instrumentMemories[memIndex].Adjustments["Directionality"].PerformanceString;
                    }
                }
            }

            DirectionalUsageSet result = new DirectionalUsageSet();
            result.directionalUsageMemoryData = directionalMemSet;

            return result;
        }

        /// <summary>
        /// Volume control settings data
        /// </summary>
        /// <param name="memSet">Data log memory set</param>
        /// <param name="adjustment">Gain adjustment</param>
        /// <returns>Volume control settings element</returns>
        private VolumeControlSettingsSet FillVolumeControlSettingsData(IDataLogMemoryV1[] memSet, IAdjustment adjustment)
        {
            // The array gets one slot for the programmed position and one for each memory whose
            // logged position is 0 or more.
            int memoryCount = memSet.Length;
            int memoryCountPlusAll = 0;

            for (var memIndex = 0; memIndex < memoryCount; memIndex++)
            {
                if (memSet[memIndex].VolumeControlPosition >= 0)
                {
                    memoryCountPlusAll++;
                }
            }

            // A negative programmed position adds no slot.
            if (((IPositionAdjustment)adjustment).Position >= 0)
            {
                memoryCountPlusAll++;
            }

            VolumeControlSettingsSet volumeControlSettingsSet = new VolumeControlSettingsSet();
            volumeControlSettingsSet.volumeControlSettingsElement = new VolumeControlSettingsElement[memoryCountPlusAll];

            // Slot 0 holds the programmed position with memoryID 0.
            if (((IPositionAdjustment)adjustment).Position >= 0)
            {
                volumeControlSettingsSet.volumeControlSettingsElement[0] = new VolumeControlSettingsElement();
                volumeControlSettingsSet.volumeControlSettingsElement[0].memoryID = 0;
                volumeControlSettingsSet.volumeControlSettingsElement[0].value = (uint)((IPositionAdjustment)adjustment).Position;
            }

            // Slot i reads memSet[i - 1] and gets memoryID i. Example: logged positions 4 and 6
            // with programmed position 5 give three slots, (0, 5), (1, 4) and (2, 6).
            for (var memIndex = 1; memIndex < memoryCountPlusAll; memIndex++)
            {
                if (memSet[memIndex - 1].VolumeControlPosition >= 0)
                {
                    volumeControlSettingsSet.volumeControlSettingsElement[memIndex] = new VolumeControlSettingsElement();
                    volumeControlSettingsSet.volumeControlSettingsElement[memIndex].memoryID = (byte)(memIndex);
                    // The cast to uint is reached only for positions of 0 or more.
                    volumeControlSettingsSet.volumeControlSettingsElement[memIndex].value =
                        (uint)memSet[memIndex - 1].VolumeControlPosition;
                }
            }

            return volumeControlSettingsSet;
        }

        /// <summary>
        /// Time in memory data
        /// </summary>
        /// <param name="memCount">Memory count</param>
        /// <param name="isSufficientDataLogged">is sufficient data logged</param>
        /// <param name="instrumentID">gainAdj instrument 0 = R , 1 = L</param>
        /// <returns>Time in memory set element</returns>
        private TimeInMemorySet FillTimeInMemoryData(int memCount, bool isSufficientDataLogged, int instrumentID)
        {
            // One row per counted memory with one-based ids. Values are whole percentages, or 0
            // when the data is insufficient.
            TimeInMemorySet timeInMemorySet = new TimeInMemorySet();
            timeInMemorySet.timeInMemory = new TimeInMemoryElement[memCount];

            // Shares are read by position from the dictionary values, so the first memCount values
            // must be the memories in index order.
            var memPercentaves = new ArrayList(dataLogs[instrumentID].MemoryPercentage.Values);

            for (var memIndex = 0; memIndex < memCount; memIndex++)
            {
                timeInMemorySet.timeInMemory[memIndex] = new TimeInMemoryElement();
                timeInMemorySet.timeInMemory[memIndex].memoryID = (byte)(memIndex + 1);
                // Convert.ToByte rounds halves to even, so 0.125 gives 12. These values are not
                // corrected to add up to 100, unlike the shares in FillMemoryData.
                timeInMemorySet.timeInMemory[memIndex].value = isSufficientDataLogged
                                                                   ? Convert.ToByte(100 * Convert.ToDouble(memPercentaves[memIndex], CultureInfo.InvariantCulture))
                                                                   : Convert.ToByte(0, CultureInfo.InvariantCulture);
            }

            return timeInMemorySet;
        }

        /// <summary>
        /// isTopazOrOpal selects the seven-band table. Other instruments get the three-band table,
        /// and only one of the two properties is set.
        /// </summary>
        private AverageInputSet FillAverageInputSet(IDataLogMemoryV1[] memSet, bool isTopazOrOpal,
                                                           IDataLogMemoryV1 all, bool isSufficientDataLogged, int instrumentID)
        {
            var averageInputSet = new AverageInputSet();

            if (isTopazOrOpal)
            {
                averageInputSet.topazOneMemoryAverageInputData = FillTopazMemoryAverageInputData(memSet, all,
                                                                                                 isSufficientDataLogged, instrumentID);
            }
            else
            {
                averageInputSet.memoryAverageInputData = FillAverageMemoryInputLevelData(memSet, all, isSufficientDataLogged);
            }

            return averageInputSet;
        }

        /// <summary>
        /// Average input level data for Topaz and Opal instruments
        /// </summary>
        /// <param name="memSet">Data log memory set</param>
        /// <param name="all">Data log memory for all memories</param>
        /// <param name="isSufficientDataLogged">is sufficient data logged</param>
        /// <param name="instrumentID">instrument index 0 = R, 1 = L</param>
        /// <returns>Average input elements, one per memory plus all</returns>
        private TopazOneMemoryAverageInputElement[] FillTopazMemoryAverageInputData(IDataLogMemoryV1[] memSet, IDataLogMemoryV1 all,
                                                                                    bool isSufficientDataLogged, int instrumentID)
        {
            // The array holds one row per memory plus a final All row at index memoryCount.
            int memoryCount = memSet.Length;
            TopazOneMemoryAverageInputElement[] averageInputElements = new TopazOneMemoryAverageInputElement[memoryCount + 1];
            TopazOneMemoryAverageInputElement averageInputElement;
            // Shares are read by position, as in FillTimeInMemoryData.
            var memPercentaves = new ArrayList(dataLogs[instrumentID].MemoryPercentage.Values);

            for (var memIndex = 0; memIndex < memoryCount; memIndex++)
            {
                // Auto-streaming memories leave a null slot.
                if (!instruments[instrumentID].Memories[memIndex].IsAutoStreamingMemory)
                {
                    // A memory has input data when its byte-rounded share is nonzero, or when its
                    // environment type is Streaming, even with a zero share.
                    bool hasValue = Convert.ToByte(100 * Convert.ToDouble(memPercentaves[memIndex], CultureInfo.InvariantCulture)) != 0;
                    hasValue |= instruments[instrumentID].Memories[memIndex].MemoryEnvironmentType == MemoryEnvironmentType.Streaming;

                    // Without data, or without sufficient logging, every band is -1.
                    int[] percentages = CalculateInputLevelPercentages(memSet[memIndex], hasValue && isSufficientDataLogged);

                    averageInputElement = new TopazOneMemoryAverageInputElement();
                    averageInputElement.memoryID = Convert.ToString(memIndex + 1, CultureInfo.InvariantCulture);
                    averageInputElement.inputLevel = new TopazOneInpuLevel();
                    // The seven values map in order onto the buckets of
                    // _FirmwareInputLevelMappings, from below 40 up to above 90.
                    averageInputElement.inputLevel.lvl40 = percentages[0];
                    averageInputElement.inputLevel.lvl4049 = percentages[1];
                    averageInputElement.inputLevel.lvl5059 = percentages[2];
                    averageInputElement.inputLevel.lvl6069 = percentages[3];
                    averageInputElement.inputLevel.lvl7079 = percentages[4];
                    averageInputElement.inputLevel.lvl8089 = percentages[5];
                    averageInputElement.inputLevel.lvl90 = percentages[6];

                    averageInputElements[memIndex] = averageInputElement;
                }
            }

            // The All row depends only on the sufficiency flag, with no share test.
            int[] allPercentages = CalculateInputLevelPercentages(all, isSufficientDataLogged);

            averageInputElement = new TopazOneMemoryAverageInputElement();
            // Its id is the translated All text instead of a number.
            averageInputElement.memoryID = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_All);
            averageInputElement.inputLevel = new TopazOneInpuLevel();
            averageInputElement.inputLevel.lvl40 = allPercentages[0];
            averageInputElement.inputLevel.lvl4049 = allPercentages[1];
            averageInputElement.inputLevel.lvl5059 = allPercentages[2];
            averageInputElement.inputLevel.lvl6069 = allPercentages[3];
            averageInputElement.inputLevel.lvl7079 = allPercentages[4];
            averageInputElement.inputLevel.lvl8089 = allPercentages[5];
            averageInputElement.inputLevel.lvl90 = allPercentages[6];

            averageInputElements[memoryCount] = averageInputElement;

            return averageInputElements;
        }

        /// <summary>
        /// Average input level data
        /// </summary>
        /// <param name="memSet">Data log memory set</param>
        /// <param name="all">Data log memory for all memories</param>
        /// <param name="isSufficientDataLogged">is sufficient data logged</param>
        /// <returns>Average input elements, one per memory plus all</returns>
        private MemoryAverageInputElement[] FillAverageMemoryInputLevelData(IDataLogMemoryV1[] memSet, IDataLogMemoryV1 all,
                                                                            bool isSufficientDataLogged)
        {
            // Every log memory gets a row here, without the auto-streaming check used in the
            // seven-band table.
            int memoryCount = memSet.Length;
            MemoryAverageInputElement[] averageInputElements = new MemoryAverageInputElement[memoryCount + 1];
            MemoryAverageInputElement averageInputElement;

            for (var memIndex = 0; memIndex < memoryCount; memIndex++)
            {
                // The three bands are read by position from InputLevelPercentage.Values. The
                // dictionary must therefore list the soft, average and loud levels in that order,
                // matching the keys used for the All row below.
                var inputLevels = new ArrayList(memSet[memIndex].InputLevelPercentage.Values);

                averageInputElement = new MemoryAverageInputElement();
                averageInputElement.memoryID = Convert.ToString(memIndex + 1, CultureInfo.InvariantCulture);
                averageInputElement.inputLevel = new InpuLevel();
                // Convert.ToInt32 rounds halves to even. Insufficient data gives 0 here rather
                // than the -1 used in the seven-band table.
                averageInputElement.inputLevel.lvl50 = isSufficientDataLogged ? Convert.ToInt32(100 * Convert.ToDouble(inputLevels[0], CultureInfo.InvariantCulture)) : 0;
                averageInputElement.inputLevel.lvl5080 = isSufficientDataLogged ? Convert.ToInt32(100 * Convert.ToDouble(inputLevels[1], CultureInfo.InvariantCulture)) : 0;
                averageInputElement.inputLevel.lvl80 = isSufficientDataLogged ? Convert.ToInt32(100 * Convert.ToDouble(inputLevels[2], CultureInfo.InvariantCulture)) : 0;

                averageInputElements[memIndex] = averageInputElement;
            }

            averageInputElement = new MemoryAverageInputElement();
            averageInputElement.memoryID = AudiologyTranslator.GetString(AudiologyStringKeys.DataLog_All);
            averageInputElement.inputLevel = new InpuLevel();
            // The All row reads the same bands by DisplayInputLevel key instead of by position.
            averageInputElement.inputLevel.lvl50 = isSufficientDataLogged ? Convert.ToInt32(100 * all.InputLevelPercentage[DisplayInputLevel.Soft]) : 0;
            averageInputElement.inputLevel.lvl5080 = isSufficientDataLogged ? Convert.ToInt32(100 * all.InputLevelPercentage[DisplayInputLevel.Average]) : 0;
            averageInputElement.inputLevel.lvl80 = isSufficientDataLogged ? Convert.ToInt32(100 * all.InputLevelPercentage[DisplayInputLevel.Loud]) : 0;

            averageInputElements[memoryCount] = averageInputElement;

            return averageInputElements;
        }

        /// <summary>
        /// Generates the percentages for firmware input levels for each memory (inc. all)
        /// </summary>
        /// <param name="dataLogMemory">Data log mement.  Don't generate if null</param>
        /// <param name="isAverageInputHasValue">flag that sufficient data has been logged and DLM has a value</param>
        /// <returns>Percentages for additive DisplayInputLevels.  Index discards DisplayInputLevel.Lv90 </returns>
        private int[] CalculateInputLevelPercentages(IDataLogMemoryV1 dataLogMemory, bool isAverageInputHasValue)
        {
            // A null memory returns an empty array, and GetPercentValue returns null for any index
            // of such an array.
            if (dataLogMemory == null) return new int[0]; // guard condition

            // One bucket per entry of _FirmwareInputLevelMappings, in table order.
            var percentages = new int[_FirmwareInputLevelMappings.Length];
            var sum = 0;

            // process each input level and combine values
            for (var i = 0; i < _FirmwareInputLevelMappings.Length; i++)
            {
                percentages[i] = 0;

                if (isAverageInputHasValue)    //SufficientDataLogged()
                {
                    // Each firmware level is rounded to a whole percent on its own before being
                    // added to its bucket. Example: Between40and45 at 0.124 gives 12 and
                    // Between45and50 at 0.127 gives 13, so the 40-50 bucket holds 25.
                    foreach (var fimwareLevelBucket in _FirmwareInputLevelMappings[i].CombinedLevels)
                    {
                        percentages[i]
                            += Convert.ToInt32(
                            Math.Round(dataLogMemory.FirmwareInputLevelPercentage[fimwareLevelBucket] * 100, MidpointRounding.AwayFromZero));
                    }
                }
                else
                {
                    // Without data each of the seven buckets is -1, so the sum becomes -7 and no
                    // correction is made.
                    percentages[i] = -1;
                }

                sum += percentages[i];
            }

            // make sure they add to 100
            if ((sum != 100 && sum != 0) && isAverageInputHasValue)
            {
                // Every bucket is 0 or more here and the sum is not 0, so
                // DataLogHelper.CorrectPercentageRounding always finds a positive largest value.
                DataLogHelper.CorrectPercentageRounding(percentages);
            }

            return percentages;
        }

        /// <summary>
        /// Facilitate serializing an array of them into the report
        /// </summary>
        private struct FirmwareInputLevelMapping
        {
            /// <summary>
            /// Firmware levels that are added together into one report bucket.
            /// </summary>
            public FirmwareInputLevel[] CombinedLevels;
            /// <summary>
            /// Bucket text as written in the mapping table.
            /// </summary>
            public string Label;
            public FirmwareInputLevelMapping(FirmwareInputLevel[] combinedLevels, String label)
            {
                CombinedLevels = combinedLevels;
                Label = label;
            }
        }

        #region Private Helper Methods

        /// <summary>
        /// Static helpers for converting memory indexes and for correcting integer percentages to a
        /// total of 100.
        /// </summary>
        internal class DataLogHelper
        {
            /// <summary>
            /// Given a memony index (definitely stable between 0 and 3 inclusive) return the memory type
            /// </summary>
            /// <param name="memoryIndex">index from 0 to 3 for memories 1 to 4</param>
            /// <returns>larger enum with application, all, etc</returns>
            internal static MemoryType GetMemoryType(int memoryIndex)
            {
                // Indexes 0 to 3 map to Memory1 to Memory4. Any other index falls back to Memory1.
                switch (memoryIndex)
                {
                    case 0:
                        return MemoryType.Memory1;

                    case 1:
                        return MemoryType.Memory2;

                    case 2:
                        return MemoryType.Memory3;

                    case 3:
                        return MemoryType.Memory4;
                }

                return MemoryType.Memory1;
            }

            /// <summary>
            /// Given a memony memory typereturn the memory index (for new enum between 0 and 3 inclusive)
            /// </summary>
            /// <param name="memoryType">memory enumertion</param>
            /// <returns>index from 0 to 3 for memories 1 to 4, default 0</returns>
            internal static int GetMemoryIndex(MemoryType memoryType)
            {
                // Inverse of GetMemoryType. MemoryType values other than Memory1 to Memory4 give
                // 0.
                switch (memoryType)
                {
                    case MemoryType.Memory1:
                        return 0;

                    case MemoryType.Memory2:
                        return 1;

                    case MemoryType.Memory3:
                        return 2;

                    case MemoryType.Memory4:
                        return 3;
                }

                return 0;
            }

            /// <summary>
            /// Adds the gap between 100 and the array's sum to its largest positive entry, changing
            /// the array in place.
            /// </summary>
            internal static void CorrectPercentageRounding(int[] percentages)
            {
                // Starting at 0 means only positive values can become the largest. Entries of -1
                // never do, but they are still summed.
                var largestValue = 0;
                var indexOflargest = -1;
                var sum = 0;

                //find largest in list - careful with math to make sure 
                //negative NA values are not included
                for (var i = 0; i < percentages.Length; i++)
                {
                    // The strict comparison keeps the first of equal largest values.
                    if (percentages[i] > largestValue)
                    {
                        largestValue = percentages[i];
                        indexOflargest = i;
                    }

                    // Example: [30, 25, 44] sums to 99, so 44 becomes 45. With no positive entry,
                    // indexOflargest stays -1 and the final write throws IndexOutOfRangeException,
                    // so callers must pass arrays with at least one positive entry.
                    sum += percentages[i];
                }

                // add rounding difference to largest value
                percentages[indexOflargest] += (100 - sum);
            }

            /// <summary>
            /// Test if there is a value at a given index
            /// </summary>
            /// <param name="percentages">source array</param>
            /// <param name="index">location in array to count for; failure means missing index value</param>
            /// <returns>value at index or null if none</returns>
            internal static int? GetPercentValue(int[] percentages, int index)
            {
                // An index at or beyond the array length gives null, for example any index of the
                // empty array returned for a null log memory.
                return index < percentages.Length ? percentages[index] : (int?)null;
            }
        }

        #endregion
    }
}
