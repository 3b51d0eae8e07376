using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable
{
    /// <summary>
    /// A model that represents a sub column in the Device Guide's generic memory table.
    /// </summary>
    public class DeviceGuideGenericTableSubColumn
    {
        /// <summary>
        /// Side to display next to the values inside this sub column.
        /// Leave empty for no side to display.
        /// </summary>
        public Side? Side { get; set; }

        /// <summary>
        /// The values to be displayed inside this sub column, and their associated styles.
        /// </summary>
        public IEnumerable<TemplateNameAndValue> Values { get; set; }

        /// <summary>
        /// Gets the Side in a displayable string format
        /// </summary>
        public string SideString
        {
            get
            {
                // The nullable value is copied once so the null check and the switch read the same
                // value.
                var side = Side;

                if (side == null)
                {
                    return string.Empty;
                }

                // Any side other than Left or Right, Both for example, falls through to an empty
                // string.
                switch (side.Value)
                {
                    case Hia.Audiology.Side.Left:
                        return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_devicedetails_memorytable_left);
                    case Hia.Audiology.Side.Right:
                        return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.deviceguide_devicedetails_memorytable_right);
                }

                return string.Empty;
            }
        }
    }
}
