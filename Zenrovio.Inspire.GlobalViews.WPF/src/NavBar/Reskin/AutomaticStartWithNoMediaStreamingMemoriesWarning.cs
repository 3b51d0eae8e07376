/*
 * Supplies a warning with localized header and message text, the lowest severity and one
 * navigation entry to the wireless accessories configuration. It takes only the navigation
 * commands and passes null for the base class's first argument, where PowerOffWarning passes side
 * and text pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public class AutomaticStartWithNoMediaStreamingMemoriesWarning : WarningBase
    {
        public AutomaticStartWithNoMediaStreamingMemoriesWarning(INavigationCommands commands)
            : base(null, commands)
        {
        }

        public override string Header
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWarningsHeaderId); }
        }

        public override string Content
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutomaticStartWithNoMediaStreamingMemoriesWarning_Message); }
        }

        public override WarningSeverity Severity
        {
            get { return WarningSeverity.InformationOnly; }
        }

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            // As an iterator this body runs again on each enumeration, so every pass builds a new
            // tuple and reads the localized tab label afresh. The tuple pairs the accessories
            // command with that label and a true flag.
            get
            {
                yield return new Tuple<ICommand, string, bool>(
                    _Commands.NavigateToWirelessConfigurationAccessories,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesTabId),
                    true);
            }
        }
    }
}
