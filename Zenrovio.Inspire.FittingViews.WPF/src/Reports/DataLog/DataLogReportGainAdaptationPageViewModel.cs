/*
 * Builds the gain-adaptation table of a data-log report for one instrument side, with one group
 * per instrument memory. BuildReport loads the data log through the base class. For each memory it
 * then assembles a header row of the environment name and the channel center frequencies, followed
 * by five rows of per-channel gain reduction, one per sound class. A sound class whose environment
 * percentage is not above zero shows zeros, and music or auto-streaming memories carry an
 * explanatory text instead of value rows. Results land in GainAdaptationLevels, which raises
 * change notification through SetProperty.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using System.Text;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.ObjectModel;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;


namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    /// <summary>
    /// MEF exports this view model as non-shared, so each import receives its own instance and its
    /// own table.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class DataLogReportGainAdaptationPageViewModel : DataLogReportViewModelBase, IDataLogReportGainAdaptationViewModel
    {
        /// <summary>
        /// Backing field for GainAdaptationLevels; it keeps its previous value, initially null,
        /// when BuildReport finds no data log.
        /// </summary>
        ObservableCollection<GainAdaptationValuesGroupViewModel> _gainAdaptationLevels;

        /// <summary>
        /// MEF calls this constructor; context and side are handed unchanged to the base class.
        /// </summary>
        [ImportingConstructor]
        public DataLogReportGainAdaptationPageViewModel(IFittingViewModelContext context, Side side) : base(context, side)
        {
        }

        protected override void BuildReport()
        {
            // Without a data log the method returns before replacing the collection, so the bound
            // table keeps whatever it showed before.
            if (!TryGetDataLog(_fittingInstrument, out _dataLog))
            {
                return;
            }

            // A fresh collection is assigned before filling, so a repeated build never appends to
            // an older table.
            GainAdaptationLevels = new ObservableCollection<GainAdaptationValuesGroupViewModel>();
            CreateGainAdaptationLevels();
        }

        public ObservableCollection<GainAdaptationValuesGroupViewModel> GainAdaptationLevels
        {
            get
            {
                return _gainAdaptationLevels;
            }
            set
            {
                SetProperty(ref _gainAdaptationLevels, value);
            }
        }

        void CreateGainAdaptationLevels()
        {
            // Groups follow the instrument's memory order, and every memory gets a group that
            // holds at least the header row.
            foreach (IMemory memory in _fittingInstrument.Instrument.Memories)
            {
                GainAdaptationValuesGroupViewModel gainAdaptationValuesGroupViewModel = new GainAdaptationValuesGroupViewModel();

                MemoryType datalogMemoryType = GetDataLogMemoryType(memory.MemoryIndex);
                // dataLogMemory may be null; CreateAndAddGainAdaptationPerChannel then returns no
                // value rows.
                IDataLogMemoryV1 dataLogMemory = GetDataLogMemory(_fittingInstrument, datalogMemoryType);
                GetWasEnoughDataMeasuredInMemory(datalogMemoryType);

                // The header row goes first so its columns line up with the value rows: column
                // zero is a label, then one column per channel.
                gainAdaptationValuesGroupViewModel.Values.Add(GetHeaderRow(memory));

                List<GridVector> gainAdaptationValuesPerChannel = CreateAndAddGainAdaptationPerChannel(dataLogMemory, memory);
                foreach(GridVector gainAdaptationValues in gainAdaptationValuesPerChannel)
                {
                    gainAdaptationValuesGroupViewModel.Values.Add(gainAdaptationValues);
                }
                // Music wins over auto-streaming when a memory is both, and in either case the
                // group has only the header row plus this text.
                if (memory.MemoryEnvironment.IsMusicMECOEnvironment())
                {
                    gainAdaptationValuesGroupViewModel.AlternativeText = String.Format(System.Globalization.CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Datalog_NormalMemoryNotUsed), UITranslator.GetString(InspireStringEnums.InspireStringKeys.Datalog_Environment_Music));
                }
                else if(memory.IsAutoStreamingMemory)
                {
                    gainAdaptationValuesGroupViewModel.AlternativeText = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.Datalog_NormalMemoryNotUsed),
                        _fittingInstrument.Instrument.GetTranslatedSynonym(Synonyms.AutoStreaming));
                }

                GainAdaptationLevels.Add(gainAdaptationValuesGroupViewModel);

            }
        }
        /// <summary>
        /// Column zero holds the memory's environment name, and each channel's center frequency
        /// follows as a short kHz label, all flagged as headers.
        /// </summary>
        GridVector GetHeaderRow(IMemory mem)
        {
            GridVector headerVector = new GridVector();
            headerVector.Values.Add(new GridVectorItem() { Value = GetEnvironmentName(mem), IsHeader = true });
            foreach (IChannel channel in mem.Channels)
            {
                headerVector.Values.Add(new GridVectorItem() { Value = GetFrequencyString(channel.ModelCenterFrequency), IsHeader = true });
            }

            return headerVector;
        }

        /// <summary>
        /// Converts hertz to a kHz label: 500 becomes 0.5, trimming the leading zero gives .5, so
        /// the result is .5k; 2000 gives 2k and 1500 gives 1.5k. The decimal separator follows the
        /// current culture, and 0 Hz trims to an empty string, giving just k.
        /// </summary>
        string GetFrequencyString(int modelCenterFrequency)
        {
            string frequencyString = ((double)modelCenterFrequency / 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
            frequencyString = frequencyString.TrimStart('0');
            return ((string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}k", frequencyString)));
        }

        /// <summary>
        /// Returns rows in the order quiet, noise, speech in noise, machine, wind, each a header
        /// label followed by one rounded value per entry of the data-log array. It returns an empty
        /// list for music, auto-streaming or a missing data-log memory.
        /// </summary>
        List<GridVector> CreateAndAddGainAdaptationPerChannel(IDataLogMemoryV1 dataLogMemory, IMemory memory)
        {
            List<GridVector> gainAdaptationLevelAtChannels = new List<GridVector>();

            // The mappings and percentages are recomputed for every memory, even one that then
            // takes the early return, and this overwrites the shared _featureEnvironmentMappings
            // field each time.
            _featureEnvironmentMappings = DataLoggingEnvironmentalDetectionViewModel.CreateFeatureEnvironmentMappings(_fittingInstrument);
            HashSet<EnvironmentType> supportedEnvironmentTypes = GetSupportedEnvironmentTypes(_fittingInstrument);
            MemoryType datalogMemoryType = GetDataLogMemoryType(memory.MemoryIndex);
            EnvironmentPercentages environmentPercentages = CreateEnvironmentPercentages(GetInstrument(_side), datalogMemoryType, supportedEnvironmentTypes);
            if (memory.MemoryEnvironment.IsMusicMECOEnvironment() || memory.IsAutoStreamingMemory || (dataLogMemory == null))
            {
                return gainAdaptationLevelAtChannels;
            }

            GridVector quiet = new GridVector();
            quiet.Values.Add(new GridVectorItem() { Value = GetSoundClassName(EnvironmentType.Quiet), IsHeader = true });

            foreach (double value in AdjustGainAdaptationFeatureValues(dataLogMemory.QuietGainReductionPerChannel, EnvironmentType.Quiet, environmentPercentages))
            {
                // Math.Round rounds half to even, so 2.5 shows as 2 and 3.5 as 4.
                quiet.Values.Add(new GridVectorItem() { Value = Math.Round(value).ToString(System.Globalization.CultureInfo.CurrentCulture) });
            }

            GridVector noise = new GridVector();
            noise.Values.Add(new GridVectorItem() { Value = GetSoundClassName(EnvironmentType.SpeechInNoiseEnvironment), IsHeader = true });
            foreach (double value in AdjustGainAdaptationFeatureValues(dataLogMemory.NoiseOnlyGainReductionPerChannel, EnvironmentType.SpeechInNoiseEnvironment, environmentPercentages))
            {
                noise.Values.Add(new GridVectorItem() { Value = Math.Round(value).ToString(System.Globalization.CultureInfo.CurrentCulture) });
            }

            GridVector speechInNoise = new GridVector();
            speechInNoise.Values.Add(new GridVectorItem() { Value = GetSoundClassName(EnvironmentType.BasicSpeechInNoise), IsHeader = true });
            foreach (double value in AdjustGainAdaptationFeatureValues(dataLogMemory.NoiseManagementGainReductionPerChannel, EnvironmentType.BasicSpeechInNoise, environmentPercentages))
            {
                speechInNoise.Values.Add(new GridVectorItem() { Value = Math.Round(value).ToString(System.Globalization.CultureInfo.CurrentCulture) });
            }

            GridVector machine = new GridVector();
            machine.Values.Add(new GridVectorItem() { Value = GetSoundClassName(EnvironmentType.MachineNoise), IsHeader = true });
            foreach (double value in AdjustGainAdaptationFeatureValues(dataLogMemory.MachineNoiseGainReductionPerChannel, EnvironmentType.MachineNoise, environmentPercentages))
            {
                machine.Values.Add(new GridVectorItem() { Value = Math.Round(value).ToString(System.Globalization.CultureInfo.CurrentCulture) });
            }

            GridVector windNoise = new GridVector();
            windNoise.Values.Add(new GridVectorItem() { Value = GetSoundClassName(EnvironmentType.TotalWindNoise), IsHeader = true });
            foreach (double value in AdjustGainAdaptationFeatureValues(dataLogMemory.WindNoiseGainReductionPerChannel, EnvironmentType.TotalWindNoise, environmentPercentages))
            {
                windNoise.Values.Add(new GridVectorItem() { Value = Math.Round(value).ToString(System.Globalization.CultureInfo.CurrentCulture) });
            }

            gainAdaptationLevelAtChannels.Add(quiet);
            gainAdaptationLevelAtChannels.Add(noise);
            gainAdaptationLevelAtChannels.Add(speechInNoise);
            gainAdaptationLevelAtChannels.Add(machine);
            gainAdaptationLevelAtChannels.Add(windNoise);
            return gainAdaptationLevelAtChannels;

        }

        /// <summary>
        /// Zeroes every value when the sound class's percentage is not strictly positive, which
        /// includes a NaN percentage; otherwise the values pass through untouched. The zeros are
        /// written into the array passed in, and that same array is returned. Example: percentage 0
        /// turns {3.2, 5.7} into {0, 0}, while 12 leaves it as it is.
        /// </summary>
        double[] AdjustGainAdaptationFeatureValues(double[] values, EnvironmentType soundClass, EnvironmentPercentages percentages)
        {
            bool AdjustToZero = !(percentages.GetPercentage(soundClass) > 0);


            for (int i = 0; i < values.Length; i++)
            {
                if (AdjustToZero)
                {
                    values[i] = 0;
                }
            }
            return values;
        }

        /// <summary>
        /// Maps the five sound classes used by the value rows to their display labels; any other
        /// environment type throws.
        /// </summary>
        string GetSoundClassName(EnvironmentType environment)
        {
            switch (environment)
            {
                case EnvironmentType.Quiet:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Datalog_QuietEnvironmentAcronym);
                case EnvironmentType.SpeechInNoiseEnvironment:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Datalog_NoiseEnvironmentAcronym);
                case EnvironmentType.BasicSpeechInNoise:
                    return _fittingInstrument.Instrument.GetTranslatedSynonym(Synonyms.SpeechInNoise);
                case EnvironmentType.MachineNoise:
                    return _fittingInstrument.Instrument.GetTranslatedSynonym(Synonyms.Machine);
                case EnvironmentType.TotalWindNoise:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WindAcronym);
                default:
                    throw new Exception("Other environments are not used here");
            }
        }
    }

}
