/*
 * Supplies property-grid metadata for a dual-thumb track bar by declaring that the value has
 * sub-properties and returning them in a fixed order rather than the default one. The listed names
 * put the top thumb's settings first, then the bottom thumb's, then the center bar's size,
 * alignment, unfilled look and filled look. PropertyDescriptorCollection.Sort places the named
 * properties first, in the given order, and any property not named after them in the collection's
 * default order.
 */
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class DualThumbTrackBarConverter : TypeConverter
    {
        /// <summary>
        /// Returning true makes a caller such as the property grid ask GetProperties for the
        /// value's child properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // The descriptors come from the value itself, filtered by the caller's attributes.
            // Only their order changes, and nothing is added or removed.
            return TypeDescriptor.GetProperties(value, attributes).Sort(
                new string[] {
                                 "TopThumbValue",
                                 "TopThumbMinimum",
                                 "TopThumbMaximum",
                                 "TopThumbNormalImage",
                                 "TopThumbOverImage",
                                 "TopThumbSelectedImage",
                                 "TopThumbFocusedImage",
                                 "TopThumbDisabledImage",
                                 "TopThumbImageOffset",
                                 "TopThumbIsSelected",
                                 "BottomThumbValue",
                                 "BottomThumbMinimum",
                                 "BottomThumbMaximum",
                                 "BottomThumbNormalImage",
                                 "BottomThumbOverImage",
                                 "BottomThumbSelectedImage",
                                 "BottomThumbFocusedImage",
                                 "BottomThumbDisabledImage",
                                 "BottomThumbImageOffset",
                                 "BottomThumbIsSelected",
                                 "CenterBarWidth",
                                 "CenterBarAlignment",
                                 "UnfilledCenterBarBorderWidth",
                                 "UnfilledCenterBarBorderColor",
                                 "UnfilledCenterBarColor",
                                 "FilledCenterBarBorderWidth",
                                 "FilledCenterBarBorderColor",
                                 "FilledCenterBarFocusedBorderWidth",
                                 "FilledCenterBarFocusedBorderColor",
                                 "FilledCenterBarFocusedBorderStyle",
                                 "FilledCenterBarFillStyle",
                                 "FilledCenterBarFillColor",
                                 "FilledCenterBarGradientStartColor",
                                 "FilledCenterBarGradientEndColor",
                                 "FilledCenterBarGradientMode",
                                 "FilledCenterBarHatchStyle",
                                 "FilledCenterBarHatchForeColor",
                                 "FilledCenterBarHatchBackColor",
                                 "FilledCenterBarIsSelected"
                                 });
        }
    }
}
