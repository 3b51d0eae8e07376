/*
 * Backs the directional data logging view with the average input level, the current directionality
 * setting text and the logged omni and directional split for the selected memory. Each value sits
 * in a mapping built from the Side.Both and Side.Right results and switched to the host's current
 * side. A side change only reapplies the side to the three mappings. A memory type change
 * recomputes their values for the newly selected memory index.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

using AudiologyTranslator = Zenrovio.Hia.Audiology.AudiologyTranslator;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging {
    public class DataLoggingDirectionalViewModel : DataLoggingViewModelBase {
        readonly List<MemoryType> _SupportedMemoryTabs = new List<MemoryType> { MemoryType.Memory1, MemoryType.Memory2, MemoryType.Memory3, MemoryType.Memory4 };

        public DataLoggingDirectionalViewModel(DataLoggingHostViewModel hostViewModel)
            : base(hostViewModel) {
            // Aligns the host's memory type with its current memory index before any measurement
            // is read.
            HostViewModel.CurrentMemoryType = HostViewModel.CurrentMemoryTypeFromCurrentIndex;
            
            // The formatter gets a callback so that it can ask, per side, whether enough data was
            // measured in the current memory type.
            CombinedAverageInputLevel = new DataLoggingMeasuredValueMapping(GetSingleSideAverageInputLevel(Side.Both), GetSingleSideAverageInputLevel(Side.Right), new LevelMeasurementFormatter(CurrentSide => GetWasEnoughDataMeasuredInCurrentMemoryType(CurrentSide)));
            CurrentSetting = new DataLoggingMeasuredObjectMapping<string>(GetCurrentSetting(Side.Both), GetCurrentSetting(Side.Right));
            CurrentDirectionalitySettings = new DataLoggingMeasuredObjectMapping<DirectionalitySettings>(GetDirectionalitySettings(Side.Both), GetDirectionalitySettings(Side.Right));

            DirectionalSystemName = GetInstrument(HostViewModel.CurrentSide).Instrument.GetTranslatedSynonym(Synonyms._12_DIRECTIONALITY);
            // Applies the host's current side once all three mappings exist.
            RefreshMappingsWithCurrentSide();
        }
        string GetCurrentSetting(Side side) {
            var fi = GetInstrument(side);

            // The && short-circuits, so the Directionality adjustment is only read when the
            // directional data log is supported. If it is unsupported, or the adjustment is null,
            // the translated not-available text is returned.
            return fi.DataLogSideManager.IsDirectionalDataLogSupported && fi.Instrument.GetMemory(HostViewModel.CurrentMemoryIndex).Adjustments["Directionality"] != null ? fi.Instrument.GetMemory(HostViewModel.CurrentMemoryIndex).Adjustments["Directionality"].PerformanceString : AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys._1636399_NOT_AVAILABLE);
        }
        DirectionalitySettings GetDirectionalitySettings(Side side) {
            var fi = GetInstrument(side);
            var dataLogMemory = this.GetDataLogMemory(fi);

            // With no data log memory for this side, the mapping receives null rather than a
            // settings object.
            if (dataLogMemory == null) {
                return null;
            }

            var directionalitySettings = dataLogMemory.GetDirectionalitySettings(fi.Instrument, HostViewModel.CurrentMemoryIndex);

            return new DirectionalitySettings(side, directionalitySettings.Omni, directionalitySettings.Directional, CurrentSide => GetWasEnoughDataMeasuredInCurrentMemoryType(CurrentSide));
        }
        /// <summary>
        /// Reads each property when enumerated, so both refresh paths always reach the current
        /// mapping instances.
        /// </summary>
        IEnumerable<ISideSwitchingSupport> SideSwitchingCollection
        {
            get
            {
                yield return CombinedAverageInputLevel;
                yield return CurrentSetting;
                yield return CurrentDirectionalitySettings;
            }
        }
        void RefreshMappingsWithCurrentSide() {
            Side currentSide = HostViewModel.CurrentSide;

            foreach (var item in SideSwitchingCollection) {
                item.CurrentSide = currentSide;
            }
        }
        void RefreshMappingsWithCurrentMemory() {
            // Recomputes both values of each mapping for the memory index now selected on the
            // host.
            CombinedAverageInputLevel.RefreshMeasurements(GetSingleSideAverageInputLevel(Side.Both), GetSingleSideAverageInputLevel(Side.Right));
            CurrentSetting.RefreshMeasurements(GetCurrentSetting(Side.Both), GetCurrentSetting(Side.Right));
            CurrentDirectionalitySettings.RefreshMeasurements(GetDirectionalitySettings(Side.Both), GetDirectionalitySettings(Side.Right));
        }
        protected override void OnSideChanged() {
            base.OnSideChanged();
            // The base handling runs first. Then the side is pushed to the mappings without
            // recomputing their values.
            RefreshMappingsWithCurrentSide();
        }
        protected override void OnMemoryTypeChanged() {
            base.OnMemoryTypeChanged();
            RefreshMappingsWithCurrentMemory();
        }
        /// <summary>
        /// Directional logging offers tabs for Memory1 to Memory4 only.
        /// </summary>
        protected override List<MemoryType> SupportedMemoryTabs {
            get { return _SupportedMemoryTabs; }
        }
        public DataLoggingMeasuredValueMapping CombinedAverageInputLevel { get; private set; }
        public DataLoggingMeasuredObjectMapping<string> CurrentSetting { get; private set; }
        public DataLoggingMeasuredObjectMapping<DirectionalitySettings> CurrentDirectionalitySettings { get; private set; }
        /// <summary>
        /// Read once, from the instrument on the host's side at construction; side changes do not
        /// update it.
        /// </summary>
        public string DirectionalSystemName { get; private set; }
    }
}
