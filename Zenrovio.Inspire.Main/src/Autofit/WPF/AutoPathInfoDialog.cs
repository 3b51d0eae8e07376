/*
 * Hosts AutoPathInfoView in a modal-wrapped dialog that stays out of the taskbar and takes its
 * title from a translated string.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    public class AutoPathInfoDialog : WPFDialog
    {
        public AutoPathInfoDialog(IEnumerable<IEnumerable<string>> stepInfoList)
        {
            IsUsingModalWrapper = true;
            ShowInTaskbar = false;
            AutoPathInfoView autoPathInfo = new AutoPathInfoView();
            // The view model receives the dialog's ForceClose, so the view's close command shuts
            // this dialog.
            autoPathInfo.DataContext = new AutoPathInfoViewModel(stepInfoList, ForceClose);

            Content = autoPathInfo;
            Title = UITranslator.GetString(InspireStringKeys.AutoFit_AutoPathInfo_Title);
        }
    }
}
