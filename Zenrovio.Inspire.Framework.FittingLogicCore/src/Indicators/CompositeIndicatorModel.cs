/*
 * Groups several indicator attributes under one label and builds lookups over them: attributes by
 * ID, and, for each label among the attributes, the first ID mapped to every ID with that label.
 * For each instrument side it also wraps the instrument's matching indicators in two combined
 * enable adjustments, one plain and one reporting an indeterminate state. Callers fetch these by
 * side and release them with ClearEnabledAdjustments. The model's ID and telephone support come
 * from the first attribute, so reading them needs a non-empty attribute sequence.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class CompositeIndicatorModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Kept so RefreshDictionaries can rebuild the lookups; a lazy sequence is enumerated again
        /// on each rebuild.
        /// </summary>
        private readonly IEnumerable<IndicatorAttributes> _indicatorAttributesEnumerable;
        /// <summary>
        /// At most one adjustment per side in each map; only the first add for a side creates it.
        /// </summary>
        private readonly IDictionary<Side, MultiEnabledAdjustmentProxy> _enabledAdjustments = new Dictionary<Side, MultiEnabledAdjustmentProxy>();
        private readonly IDictionary<Side, MultiEnabledAdjustmentProxyWithIndeterminateState> _enabledAdjustmentsWithIndeterminateState = new Dictionary<Side, MultiEnabledAdjustmentProxyWithIndeterminateState>();

        public CompositeIndicatorModel(string label, IndicatorGroup indicatorGroup, IEnumerable<IndicatorAttributes> indicatorAttributesEnumerable)
        {
            Label = label;
            _indicatorAttributesEnumerable = indicatorAttributesEnumerable;
            IndicatorGroup = indicatorGroup;
            InitializeDictionaries(_indicatorAttributesEnumerable);
        }

        public string Label { get; }

        /// <summary>
        /// Taken from the first attribute; First throws if the sequence is empty.
        /// </summary>
        public IndicatorID IndicatorID => _indicatorAttributesEnumerable.First().IndicatorID;

        public IndicatorGroup IndicatorGroup { get; private set; }

        public IDictionary<IndicatorID, IndicatorAttributes> IndicatorAttributesById { get; private set; }

        public IDictionary<IndicatorID, IEnumerable<IndicatorID>> AssociatedIndicatorsDictionary { get; private set; }

        public IEnumerable<IGrouping<string, IndicatorAttributes>> IndicatorGroups { get; private set; }

        public IEnumerable<IndicatorAttributes> IndicatorAttributes => IndicatorAttributesById.Values;

        public bool SupportsTelephone => _indicatorAttributesEnumerable.First().SupportsTelephone;

        /// <summary>
        /// Rebuilds all three lookups from the stored sequence, replacing the collection instances
        /// rather than editing them.
        /// </summary>
        public void RefreshDictionaries()
        {
            InitializeDictionaries(_indicatorAttributesEnumerable);
        }

        private void InitializeDictionaries(IEnumerable<IndicatorAttributes> attributes)
        {
            IndicatorAttributesById = new Dictionary<IndicatorID, IndicatorAttributes>();
            var lstAttributes = attributes.AsList();

            foreach (var attribute in lstAttributes)
            {
                // Add throws ArgumentException when two attributes share an IndicatorID.
                IndicatorAttributesById.Add(attribute.IndicatorID, attribute);
            }

            AssociatedIndicatorsDictionary = new Dictionary<IndicatorID, IEnumerable<IndicatorID>>();
            
            // GroupBy is deferred, so IndicatorGroups is re-evaluated each time it is enumerated;
            // groups keep the order in which each label first appears.
            IndicatorGroups = lstAttributes.GroupBy(x => x.Label);

            foreach (var group in IndicatorGroups)
            {
                var firstGroupAttribute = group.First();
                // Keyed by the first ID of each label group. For example, attributes A and B
                // labelled "Tone" and C labelled "Beep" give A mapped to [A, B] and C mapped to
                // [C].
                AssociatedIndicatorsDictionary.Add(firstGroupAttribute.IndicatorID, group.Select(x => x.IndicatorID));
            }
        }

        public void AddEnabledAdjustment(IAudiologyInstrument instrument)
        {
            // ToArray evaluates the lookups once, so both adjustments are built over the same
            // concrete set of indicators.
            var indicators = GetIndicators(instrument).ToArray();
            AddEnabledAdjustment(instrument.Side, indicators);
        }

        private void AddEnabledAdjustment(Side side, IEnumerable<IIndicator> indicators)
        {
            // With no matching indicators, no adjustment is added for the side; the
            // MultiEnabledAdjustmentProxy constructor reads the first indicator and needs at least
            // one.
            if (!indicators.Any())
            {
                return;
            }

            // An existing entry for the side is kept, and new indicators are ignored until
            // ClearEnabledAdjustments empties the maps.
            if (!_enabledAdjustments.ContainsKey(side))
            {
                _enabledAdjustments.Add(side, new MultiEnabledAdjustmentProxy(indicators));
            }

            if (!_enabledAdjustmentsWithIndeterminateState.ContainsKey(side))
            {
                _enabledAdjustmentsWithIndeterminateState.Add(side, new MultiEnabledAdjustmentProxyWithIndeterminateState(indicators));
            }
        }

        public IAdjustment GetEnabledAdjustment(Side side)
        {
            MultiEnabledAdjustmentProxy enabledAdjustment;
            // Null when no adjustment was added for this side.
            return _enabledAdjustments.TryGetValue(side, out enabledAdjustment) ? enabledAdjustment : null;
        }

        public IAdjustment GetEnabledAdjustmentWithIndeterminateState(Side side)
        {
            MultiEnabledAdjustmentProxyWithIndeterminateState enabledAdjustment;
            return _enabledAdjustmentsWithIndeterminateState.TryGetValue(side, out enabledAdjustment) ? enabledAdjustment : null;
        }

        public void ClearEnabledAdjustments()
        {
            // Disposing each plain adjustment unsubscribes it from its indicators' events before
            // both maps are emptied.
            foreach (var adjustment in _enabledAdjustments.Values)
            {
                adjustment.Dispose();
            }
            _enabledAdjustments.Clear();
            _enabledAdjustmentsWithIndeterminateState.Clear();
        }

        private IIndicator GetIndicator(IndicatorID indicatorID, IAudiologyInstrument instrument)
        {
            // Indicators the instrument lacks yield null, which GetIndicators filters out.
            if (instrument.IndicatorMgr.Indicators.ContainsKey(indicatorID))
            {
                // The attribute consulted is the one whose ID equals the model's IndicatorID
                // property, the first attribute's ID.
                var attribute = IndicatorAttributesById.First(i => i.Value.IndicatorID == IndicatorID).Value;
                // For voice indicators, the memory's telephone type must agree with the attribute.
                // A telephone-supporting attribute drops non-telephone memory indicators, and one
                // without telephone support drops telephone ones. Indicators that are not
                // InformativeMemoryIndicatorBase pass through.
                if (attribute.IsNapaVoiceIndicator &&
                    attribute.SupportsTelephone)
                {
                    if(instrument.IndicatorMgr.Indicators[indicatorID] is InformativeMemoryIndicatorBase informativeMemoryIndicatorBase &&
                       informativeMemoryIndicatorBase.MemoryIndicatorType == MemoryIndicatorType.NonTelephone)
                    {
							return null;
					}
                }

                if (attribute.IsNapaVoiceIndicator &&
                    !attribute.SupportsTelephone)
                {
                    if(instrument.IndicatorMgr.Indicators[indicatorID] is InformativeMemoryIndicatorBase informativeMemoryIndicatorBase &&
                       informativeMemoryIndicatorBase.MemoryIndicatorType == MemoryIndicatorType.Telephone)
                    {
							return null;
					}
                }

                return instrument.IndicatorMgr.Indicators[indicatorID];
            }
            return null;
        }

        private IEnumerable<IIndicator> GetIndicators(IAudiologyInstrument instrument)
        {
            // Deferred: each enumeration runs GetIndicator again for every attribute against the
            // instrument.
            return IndicatorAttributes.Select(x => GetIndicator(x.IndicatorID, instrument)).Where(x => x != null);
        }
    }
}
