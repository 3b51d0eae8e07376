/*
 * Supplies the view model for the T2 remote device-guide page. MEF creates a new instance per
 * import and injects a ConfigurationPanelViewModel, which the page can reach through the read-only
 * ConfigurationPanelViewModel property. Instructions gives the page two pairs of translated
 * strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    [Export(typeof(DeviceGuideT2RemotePageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideT2RemotePageViewModel : DeviceGuidePageViewModel
    {

        [ImportingConstructor]
        public DeviceGuideT2RemotePageViewModel(IFittingViewModelContext context, ConfigurationPanelViewModel configurationPanelViewModel)
            : base(context)
        {
            ConfigurationPanelViewModel = configurationPanelViewModel;
        }
        
        public ConfigurationPanelViewModel ConfigurationPanelViewModel { get; private set; }

        /// <summary>
        /// Each read builds a new list and calls the translator again, so nothing is cached.
        /// Because the property is virtual, a subclass can supply different pairs.
        /// </summary>
        public virtual IEnumerable<Tuple<string, string>> Instructions
        {
            get
            {
                return new List<Tuple<string, string>>
                {
                    Tuple.Create(DeviceGuideTranslator.GetString((InspireStringKeys)1643682), DeviceGuideTranslator.GetString((InspireStringKeys)1643683)),
                    Tuple.Create(DeviceGuideTranslator.GetString((InspireStringKeys)1643684), DeviceGuideTranslator.GetString((InspireStringKeys)1643685)),
                };
            }
        }
    }
}
