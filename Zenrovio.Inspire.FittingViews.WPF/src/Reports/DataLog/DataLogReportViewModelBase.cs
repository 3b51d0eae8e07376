/*
 * Base for per-side data log report view models. The constructor resolves the fitting instrument
 * for the side. Each activation calls the subclass's BuildReport. Helpers read the V1 data log and
 * its memories, test whether a memory logged enough data, name environments, and derive supported
 * environment types and per-type flags. The last two work from _featureEnvironmentMappings, which
 * subclasses fill.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    public abstract class DataLogReportViewModelBase : BinauralFittingViewModel
    {
        /// <summary>
        /// Starts empty. Until subclasses add mappings, the environment-type helpers find nothing
        /// to include.
        /// </summary>
        protected List<DataLoggingEnvironmentalDetectionViewModel.FeatureEnvironmentMapping> _featureEnvironmentMappings = new List<DataLoggingEnvironmentalDetectionViewModel.FeatureEnvironmentMapping>();
        protected readonly Side _side;
        /// <summary>
        /// Not assigned in this base. GetWasEnoughDataMeasuredInMemory treats a null _dataLog as
        /// not enough data.
        /// </summary>
        protected IDataLogV1 _dataLog;
        protected readonly FittingInstrument _fittingInstrument;

        public DataLogReportViewModelBase(IFittingViewModelContext context, Side side)
            : base(context)
        {
            _side = side;
            _fittingInstrument = Instruments.GetValue(_side);
        }

        public string Header
        {
            get
            {
                // A side that does not include Right, such as Left, gets the first text; Right, or
                // any side that includes Right, gets the second.
                if (!_side.IsSideIncluded(Side.Right))
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1643969);
                else
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1643968);
            }
        }

        protected override void SetActive()
        {
            base.SetActive();
            BuildReport();
        }

        protected abstract void BuildReport();

        /// <summary>
        /// Returns false with dataLog set to null when the instrument is null, data logging is
        /// unsupported, or the log is not an IDataLogV1.
        /// </summary>
        protected bool TryGetDataLog(FittingInstrument fittingInstrument, out IDataLogV1 dataLog)
        {
            dataLog = null;

            if (fittingInstrument == null)
                return false;

            if (!fittingInstrument.DataLogSideManager.IsDataLogSupported)
                return false;

            dataLog = fittingInstrument.DataLogSideManager.DataLog as IDataLogV1;
            return (dataLog != null);
        }

        /// <summary>
        /// Maps a zero-based index to the enum member named Memory plus the one-based number: 0
        /// gives Memory1 and 2 gives Memory3, while null gives AllMemories. Enum.Parse throws
        /// ArgumentException when no member has that name.
        /// </summary>
        protected MemoryType GetDataLogMemoryType(int? memoryIndex = null)
        {
            if (!memoryIndex.HasValue)
                return MemoryType.AllMemories;

            return (MemoryType)Enum.Parse(typeof(MemoryType), "Memory" + (memoryIndex + 1));
        }

        /// <summary>
        /// Uses a direct cast, so a log that is not IDataLogV1 throws InvalidCastException.
        /// GetDataLogMemoryV3 uses as and returns null instead.
        /// </summary>
        protected static IDataLogMemoryV1 GetDataLogMemory(FittingInstrument fittingInstrument, MemoryType memoryType)
        {
            if (fittingInstrument.DataLogSideManager.IsDataLogSupported)
                return ((IDataLogV1)fittingInstrument.DataLogSideManager.DataLog).GetDataLogMemory(memoryType);

            return null;
        }

        protected static IDataLogMemoryV3 GetDataLogMemoryV3(FittingInstrument fittingInstrument, MemoryType memoryType)
        {
            if (fittingInstrument.DataLogSideManager.IsDataLogSupported)
            {
                var dataLog = fittingInstrument.DataLogSideManager.DataLog as IDataLogV1;
                if (dataLog != null)
                    return dataLog.GetDataLogMemory(memoryType) as IDataLogMemoryV3;
            }

            return null;
        }

        /// <summary>
        /// A memory counts only when its value times 100 rounds to at least 1. For example, 0.004
        /// becomes 0.4, rounds to 0 and fails, while 0.006 becomes 0.6, rounds to 1 and passes. A
        /// missing log or a missing key also gives false.
        /// </summary>
        protected bool GetWasEnoughDataMeasuredInMemory(MemoryType memoryType)
        {
            var memoryPercentage = _dataLog?.MemoryPercentage;
            return (memoryPercentage != null && memoryPercentage.ContainsKey(memoryType) &&
                    Convert.ToInt32(Math.Round(memoryPercentage[memoryType] * 100)) > 0);
        }

        /// <summary>
        /// Auto-streaming memories use the instrument's translated synonym. Other memories give the
        /// one-based index and the environment name: index 0 with environment Quiet gives "1 -
        /// Quiet".
        /// </summary>
        protected string GetEnvironmentName(IMemory mem)
        {
            if (mem.IsAutoStreamingMemory)
            {
                return _fittingInstrument.Instrument.GetTranslatedSynonym(Synonyms.DataLog_AutoStreaming);
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", mem.MemoryIndex + 1, mem.CurrentEnvironmentName);
        }

        /// <summary>
        /// Builds the union, over every memory, of each mapping's environment type that the mapping
        /// supports for that memory, skipping NotSet. The HashSet keeps each type once across
        /// memories.
        /// </summary>
        protected HashSet<EnvironmentType> GetSupportedEnvironmentTypes(FittingInstrument fittingInstrument)
        {
            var types = new HashSet<EnvironmentType>();

            foreach (int memoryIndex in fittingInstrument.Instrument.Memories.Select(x => x.MemoryIndex))
            {
                foreach (var m in _featureEnvironmentMappings)
                {
                    var envType = m.GetEnvironmentTypeToUse(fittingInstrument);
                    if (envType == EnvironmentType.NotSet)
                        continue;

                    if (m.IsSupported(fittingInstrument, memoryIndex))
                    {
                        types.Add(envType);
                    }
                }
            }

            return types;
        }

        /// <summary>
        /// Records one flag per mapping, telling whether its environment type is in typesToUse.
        /// Dictionary.Add throws if two mappings resolve to the same type. No flags are added when
        /// Instrument is null. The result wraps the chosen memory's log, which is null when data
        /// logging is unsupported.
        /// </summary>
        protected EnvironmentPercentages CreateEnvironmentPercentages(FittingInstrument fittingInstrument, MemoryType memoryType, IEnumerable<EnvironmentType> typesToUse)
        {
            var dict = new Dictionary<EnvironmentType, bool>();
            if (fittingInstrument.Instrument != null)
            {
                foreach (var m in _featureEnvironmentMappings)
                {
                    var envType = m.GetEnvironmentTypeToUse(fittingInstrument);
                    var allow = typesToUse.Contains(envType);
                    dict.Add(envType, allow);
                }
            }

            return new EnvironmentPercentages(GetDataLogMemory(fittingInstrument, memoryType), dict);
        }
    }
}
