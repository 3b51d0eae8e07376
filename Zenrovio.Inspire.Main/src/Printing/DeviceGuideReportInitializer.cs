/*
 * Prints the device guide report by turning the print dialog's options into flags and a language
 * choice for DeviceGuideReportDirector. Which flag sits at which index depends on the size of the
 * options list. With more than two options, seven positional checkboxes are read. Otherwise only
 * index 0 is read, as the patient statement. The target audience and locale start from the
 * translator's current context and are replaced when a language list option is present.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.Directors.Wpf;

namespace Zenrovio.Inspire.Main.Printing
{
    public class DeviceGuideReportInitializer : ReportInitializer
    {
        public DeviceGuideReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        protected override bool PrintReport(IPrintEngine printEngine)
        {
            bool benefitDescription;
            bool showConnectedHandsInfo;
            bool showAdaptiveDeviceInfo;
            bool showMemoDeviceInfo;
            bool showStreamerInfo;
            bool showConfortTips = false;
            bool showPatientStatement;


            // More than two options selects the full layout at indices 0 to 6. Indices past the
            // end read as false: with four options, the first four flags come from checkboxes and
            // the last three are false.
            if (_options.Count > 2)
            {
                benefitDescription = GetOptionValueAt(0);
                showConnectedHandsInfo = GetOptionValueAt(1);
                showAdaptiveDeviceInfo = GetOptionValueAt(2);
                showMemoDeviceInfo = GetOptionValueAt(3);
                showStreamerInfo = GetOptionValueAt(4);
                showConfortTips = GetOptionValueAt(5);
                showPatientStatement = GetOptionValueAt(6);
            }
            else
            {
                benefitDescription = false;
                showConnectedHandsInfo = false;
                showAdaptiveDeviceInfo = false;
                showMemoDeviceInfo = false;
                showStreamerInfo = false;
                // In the short layout, index 0 is the patient statement and every other flag stays
                // false, including showConfortTips from its initializer.
                showPatientStatement = GetOptionValueAt(0);
            }

            //Default settings to print DG Core
            string targetAudience = UITranslator.Context.targetAudience;
            string locale = UITranslator.Context.locale;

            //Select custom settings for the DG Core printout
            var option = _options.FirstOrDefault(x => x is ListReportOption<LanguageListItem>);
           
            // The first option of the language list type, at any position in the list, overrides
            // the context defaults with the selected item's audience and locale. Without one, the
            // report uses the current UI context.
            if (option != null)
            {
                var listOption = option as ListReportOption<LanguageListItem>;
                LanguageListItem choice = listOption.SelectedChoice.Key;

                targetAudience = choice.TargetAudience;
                locale = choice.Locale;
            }
           
            // The director's argument order differs from the read order: the patient statement
            // comes directly after the controller, ahead of the benefit description.
            var dir = new DeviceGuideReportDirector(_controller, showPatientStatement,
                                                                 benefitDescription, 
                                                                 showConnectedHandsInfo, 
                                                                 showAdaptiveDeviceInfo, 
                                                                 showMemoDeviceInfo, 
                                                                 showStreamerInfo, 
                                                                 showConfortTips, 
                                                                 targetAudience, 
                                                                 locale);
            return dir.PrintReport(printEngine);
        }
    }
}
