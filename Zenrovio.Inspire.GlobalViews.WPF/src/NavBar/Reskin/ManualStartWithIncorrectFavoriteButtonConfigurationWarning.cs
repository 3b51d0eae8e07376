/*
 * Supplies an informational warning whose message has the quoted, localized favorite button label
 * inserted into it. Its wording depends on a flag fixed at construction. It offers one navigation
 * entry to the wireless accessories configuration. Like the automatic start warning, it passes
 * null for the base class's first argument and uses the navigation commands for its entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Input;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public class ManualStartWithIncorrectFavoriteButtonConfigurationWarning : WarningBase
    {
        /// <summary>
        /// Set once in the constructor and only read by Content, to pick between the two message
        /// templates.
        /// </summary>
        private bool _isLightningAdapterSupported;

        public ManualStartWithIncorrectFavoriteButtonConfigurationWarning(INavigationCommands commands, bool isLightningAdapterSupported)
            : base(null, commands)
        {
            _isLightningAdapterSupported = isLightningAdapterSupported;
        }

        public override string Header
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingWarningsHeaderId); }
        }

        public override string Content
        {
            get
            {
                // True selects the WithQuotation template and false the plain one. Both get the
                // same single argument below, so neither template may use a placeholder beyond
                // {0}, or string.Format throws.
                InspireStringEnums.InspireStringKeys messageKey = _isLightningAdapterSupported ? InspireStringEnums.InspireStringKeys.ManualStartWithIncorrectFavoriteButtonConfiguration_Message_WithQuotation : InspireStringEnums.InspireStringKeys.ManualStartWithIncorrectFavoriteButtonConfiguration_Message;

                // The label is wrapped in double quotes before it replaces {0}, so a label
                // Favorite appears as "Favorite". Since the only argument is a string, the
                // invariant culture leaves it unchanged.
                return string.Format(CultureInfo.InvariantCulture,
                                     UITranslator.GetString(messageKey),
                                     "\"" + UITranslator.GetString(InspireStringEnums.InspireStringKeys.FavoriteButtonText) + "\"");
            }
        }

        public override WarningSeverity Severity
        {
            get { return WarningSeverity.InformationOnly; }
        }

        public override IEnumerable<Tuple<ICommand, string, bool>> Navigations
        {
            // This is rebuilt on each enumeration as one tuple: the accessories command, the
            // localized tab label and true.
            get
            {
                yield return new Tuple<ICommand, string, bool>(_Commands.NavigateToWirelessConfigurationAccessories,
                                                               UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoriesTabId),
                                                               true);
            }
        }
    }
}
