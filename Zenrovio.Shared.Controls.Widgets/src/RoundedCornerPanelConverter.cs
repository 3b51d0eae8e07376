/*
 * Gives an object's properties a fixed display order: border and fill settings first, then the
 * header group, then the footer group.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;

    public class RoundedCornerPanelConverter : TypeConverter
    {
        /// <summary>
        /// Returning true tells callers such as a property grid that GetProperties may be called,
        /// which lets the value be expanded into sub-properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// GetProperties applies this order, and listed names come first in exactly this sequence.
        /// </summary>
        private List<string> sortedPropertiesList = new List<string>
        {
            "ShowBorder",
            "BorderColor",
            "BorderWidth",
            "Filled",
            "FillColor",
            "FillGradientEndColor",
            "FillGradientMode",
            "FillText",
            "FillTextFont",
            "FillTextColor",
            "PanelBackgroundImage",
            "RoundedCornerLocations",
            "ArcSize",
            "LeftMargin",
            "TopMargin",
            "RightMargin",
            "BottomMargin",
            "AntiAlias",
            "AntiAliasText",
            "ClipToBorder",

            "ShowHeader",
            "HeaderForeColor",
            "HeaderBackColor",
            "HeaderText",
            "HeaderFont",
            "HeaderIcon",
            "HeaderHorizontalPadding",
            "HeaderVerticalPadding",
            "HeaderIndentation",
            "ShowHeaderBorder",
            "HeaderBorderColor",
            "HeaderBorderWidth",

            "ShowFooter",
            "FooterForeColor",
            "FooterBackColor",
            "FooterText",
            "FooterFont",
            "FooterIcon",
            "FooterHorizontalPadding",
            "FooterVerticalPadding",
            "FooterIndentation",
            "ShowFooterBorder",
            "FooterBorderColor",
            "FooterBorderWidth"
        };

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties are read from the value itself and filtered by the given attributes; the
            // context is not consulted. Sort puts the listed descriptors first in list order, and
            // the rest follow in the collection's default alphabetical order.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
            return pdc.Sort(this.sortedPropertiesList.ToArray());
        }
    }
}
