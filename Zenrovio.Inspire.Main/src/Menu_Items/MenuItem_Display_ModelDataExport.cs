/*
 * Supplies a menu command that exports model data to Excel. Action creates a ModelDataExport, runs
 * the export and disposes the exporter through the using block. The state methods enable the item
 * only in a fitting and remove it unless one of two app settings turns it on.
 */
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.TechnicalToolbox;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Main.Menu_Items
{

    public class MenuItem_Display_ModelDataExport : IRemovableCommand
    {
        public void Action()
        {
            using (ModelDataExport modelDataExport = new ModelDataExport())
                {

                modelDataExport.ExportModelDataToExcel();

            }
        }

        public string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENU_DISPLAY_MODELDATA_EXPORT);
        }

        public int EnabledState()
        {

            // Outside a fitting the item stays visible but disabled.
            if (!CurrentViewManager.Instance.IsInFitting)
            {
                return ((int)MenuStateEnum.UncheckedDisabled);
            }
            return ((int)MenuStateEnum.UncheckedEnabled);
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RemovedState()
        {
            // A missing setting counts as false through GetValueOrDefault, so the item stays only
            // when ShowTechnicalToolbox or ShowModelDataExport is set to true.
            if (!SDKAppSettings.GetAppSettingBool("ShowTechnicalToolbox").GetValueOrDefault() && 
                !SDKAppSettings.GetAppSettingBool("ShowModelDataExport").GetValueOrDefault())
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }
    }
}
