/*
 * Builds the list of composite indicator models shown for an indicator attributes container. Each
 * indicator group mapping yields one model only if at least one of its attributes is visible on
 * the left or right instrument. The model type is chosen by the group: accessory stream, fall
 * management, or a general composite. Visibility is read from the container's instruments, while
 * labels use the instruments passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class CompositeIndicatorContainerModel
    {
        public CompositeIndicatorContainerModel(IndicatorAttributesContainer attributesContainer, FittingInstrument leftInstrument, FittingInstrument rightInstrument)
        {
            CompositeIndicators = new List<CompositeIndicatorModel>();

            // A null container leaves CompositeIndicators as an empty list.
            if (attributesContainer == null)
            {
                return;
            }

            var instruments = new List<Hia.Audiology.Instrument.IAudiologyInstrument>
            {
                attributesContainer.LeftInstrument,
                attributesContainer.RightInstrument,
            }
            .Where(x => x != null);
            // Missing instruments are filtered out first, so a one-sided fitting checks only one
            // manager.
            var indicatorManagers = instruments.Select(x => x.IndicatorMgr).AsList();

            var compositeIndicators = new List<CompositeIndicatorModel>();
            if (attributesContainer.IndicatorMappings != null)
            {
                foreach (var indicatorGroupMapping in attributesContainer.IndicatorMappings)
                {
                    IEnumerable<IndicatorAttributes> visibleAttributes = null;
                    var anyVisible = false;
                    // For each group, the attribute set from the instrument showing the most
                    // visible attributes wins. On a tie the earlier instrument, left before right,
                    // is kept. For example, if left shows 2 of 3 attributes and right shows 3 of
                    // 3, right's 3 are used.
                    foreach (var mgr in indicatorManagers)
                    {
                        if (indicatorGroupMapping.Value.Any(attribute => mgr.Indicators.ContainsKey(attribute.IndicatorID) && mgr.Indicators[attribute.IndicatorID].IsVisible))
                        {
                            anyVisible = true;
                            // tempList is a deferred Where query. The chosen visibleAttributes is
                            // therefore checked against that manager's visibility again each time
                            // it is enumerated.
                            var tempList = indicatorGroupMapping.Value.Where(attribute => mgr.Indicators.ContainsKey(attribute.IndicatorID) && mgr.Indicators[attribute.IndicatorID].IsVisible);
                            if (visibleAttributes == null || visibleAttributes.Count() < tempList.Count())
                            {
                                visibleAttributes = tempList;
                            }
                        }
                    }
                    if (anyVisible)
                    {
                        // Only the accessory stream group reaches this branch. This matters
                        // because GetEnableIndicator and ToVolumeLabel throw for any other group.
                        if(indicatorGroupMapping.Key.IsEnablePlusVolumeIndicator())
                        {
                            compositeIndicators.Add(new EnablePlusVolumeIndicatorModel(indicatorGroupMapping.Key.GetEnableIndicator(),
                                                                                       indicatorGroupMapping.Key.ToLabel(leftInstrument?.Instrument, rightInstrument?.Instrument),
                                                                                       indicatorGroupMapping.Key,
                                                                                       indicatorGroupMapping.Key.ToVolumeLabel(),
                                                                                       visibleAttributes));
                        }
                        else if (indicatorGroupMapping.Key.IsFallManagmentIndicator())
                        {
                            compositeIndicators.Add(new FallManagementIndicatorModel(indicatorGroupMapping.Key.ToLabel(leftInstrument?.Instrument, rightInstrument?.Instrument),
                                                                                     indicatorGroupMapping.Key,
                                                                                     visibleAttributes));
                        }
                        else 
                        {
                            // Any visible group that is neither accessory stream nor fall
                            // management gets the general model with its label and attributes.
                            compositeIndicators.Add(new CompositeIndicatorModel(indicatorGroupMapping.Key.ToLabel(leftInstrument?.Instrument, rightInstrument?.Instrument), indicatorGroupMapping.Key, visibleAttributes));
                        }
                    }
                }
            }
            CompositeIndicators = compositeIndicators;
        }

        public IEnumerable<CompositeIndicatorModel> CompositeIndicators { get; set; }
    }
}
