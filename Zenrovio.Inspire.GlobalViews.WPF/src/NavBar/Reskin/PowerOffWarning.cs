/*
 * Supplies an informational warning with localized power-off header and content, and one
 * navigation entry to the user controls tab. Unlike the other warnings here, it forwards the
 * caller's side and text pairs to the base class instead of null, together with the navigation
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin {
    public class PowerOffWarning : WarningBase {
        public PowerOffWarning(IEnumerable<Tuple<Side, string>> warnings, INavigationCommands commands)
            : base(warnings, commands)
        {
        }

        public override string Header
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavBar_StartFitting_PowerOff_Header); }
        }

        public override string Content
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NavBar_StartFitting_PowerOff_Content); }
        }

        public override WarningSeverity Severity
        {
            get { return WarningSeverity.InformationOnly; }
        }

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            // As an iterator, each enumeration yields one new tuple of the user controls command,
            // the freshly localized tab label and true.
            get
            {
                yield return new Tuple<ICommand, string, bool>(_Commands.NavigateToUserControls,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserControlsTabId),
                    true);
            }
        }
    }
}
