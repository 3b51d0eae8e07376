using System;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;


namespace Zenrovio.Inspire.Main.Dialogs.AboutDialogs
{
    using ICommand = System.Windows.Input.ICommand;
    public class AboutDSLv5ViewModel
    {
        public AboutDSLv5ViewModel(Action<object> executeClose)
        {
            CloseCommand = new DelegateCommand(executeClose);

        }

        public string Copyright
        {
            get
            {
                // The string is rebuilt on each read, and the version is passed as the template's
                // {0} argument and formatted in the current culture.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.GENERAL_DSL_COPYRIGHT_STRING), new VersionNumberProvider().DSLv5Version);
            }
        }

        public bool IsLicensedToZenrovioShown
        {
            get
            {
                // This is an exact, case-sensitive comparison; every other manufacturer value
                // shows the text.
                if (PFSVersionManager.Instance.Manufacturer == "SyleVo")
                {
                    return false;
                }
                else
                    return true;
            }
        }

        public ICommand CloseCommand { get; private set; }
    }

}
