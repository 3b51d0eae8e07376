/*
 * Holds optional theme settings for a RoundedCornerPanel's border, body fill, fill text,
 * background image, header and footer, and applies them to a control. Every setting is a nullable
 * key that stays null until chosen. Only set keys are resolved and written to the panel: strings
 * through UITranslator, fonts through FontTheme, colors through ColorTheme and images through
 * ThemeManager. Filter drops the matching control properties from a property dictionary.
 * ShouldSerializeTheme tells the designer whether any key, or the base theme, has a value to save.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.Widgets;

using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    /// <summary>
    /// The converter lets a property grid expand the theme into its nineteen settings.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RoundedCornerPanelTheme : ControlTheme
    {
        /// <summary>
        /// The nineteen nullable keys fall into body, header and footer groups. Each key maps one
        /// to one onto the RoundedCornerPanel property with the same name, and Filter uses those
        /// same names as its string keys.
        /// </summary>
        private ThemeColor? _borderColor;
        private ThemeColor? _fillColor;
        private ThemeColor? _fillGradientEndColor;
        private InspireStringKeys? _fillText;
        private ThemeFont? _fillTextFont;
        private ThemeColor? _fillTextColor;
        private ThemeImage? _panelBackgroundImage;
        private InspireStringKeys? _headerText;
        private ThemeFont? _headerFont;
        private ThemeColor? _headerForeColor;
        private ThemeColor? _headerBackColor;
        private ThemeImage? _headerIcon;
        private ThemeColor? _headerBorderColor;
        private InspireStringKeys? _footerText;
        private ThemeFont? _footerFont;
        private ThemeColor? _footerForeColor;
        private ThemeColor? _footerBackColor;
        private ThemeImage? _footerIcon;
        private ThemeColor? _footerBorderColor;

        #region IThemeableProperties Members

        /// <summary>
        /// Each property below is a plain nullable wrapper with no validation, so assigning null
        /// has the same effect as calling its Reset method.
        /// </summary>
        public ThemeColor? BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }
        /// <summary>
        /// The Windows Forms designer finds the private ShouldSerialize and Reset methods by name.
        /// Every ShouldSerialize method here returns true only for a set key, so unset settings are
        /// neither written to designer code nor shown as changed.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return BorderColor.HasValue;
        }
        private void ResetBorderColor()
        {
            BorderColor = null;
        }

        public ThemeColor? FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }
        private bool ShouldSerializeFillColor()
        {
            return FillColor.HasValue;
        }
        private void ResetFillColor()
        {
            FillColor = null;
        }

        /// <summary>
        /// This is the end color of the fill gradient. It is applied independently of FillColor, so
        /// setting one without the other changes only that one panel property.
        /// </summary>
        public ThemeColor? FillGradientEndColor
        {
            get { return _fillGradientEndColor; }
            set { _fillGradientEndColor = value; }
        }
        private bool ShouldSerializeFillGradientEndColor()
        {
            return FillGradientEndColor.HasValue;
        }
        private void ResetFillGradientEndColor()
        {
            FillGradientEndColor = null;
        }

        /// <summary>
        /// This holds a string key, not text; the visible text is fetched through UITranslator each
        /// time ApplyTo runs.
        /// </summary>
        public InspireStringKeys? FillText
        {
            get { return _fillText; }
            set { _fillText = value; }
        }
        private bool ShouldSerializeFillText()
        {
            return FillText.HasValue;
        }
        private void ResetFillText()
        {
            FillText = null;
        }

        /// <summary>
        /// This font applies only to the fill text; the header and footer have their own font keys.
        /// </summary>
        public ThemeFont? FillTextFont
        {
            get { return _fillTextFont; }
            set { _fillTextFont = value; }
        }
        private bool ShouldSerializeFillTextFont()
        {
            return FillTextFont.HasValue;
        }
        private void ResetFillTextFont()
        {
            FillTextFont = null;
        }

        public ThemeColor? FillTextColor
        {
            get { return _fillTextColor; }
            set { _fillTextColor = value; }
        }
        private bool ShouldSerializeFillTextColor()
        {
            return FillTextColor.HasValue;
        }
        private void ResetFillTextColor()
        {
            FillTextColor = null;
        }

        /// <summary>
        /// This image key is resolved through ThemeManager.Instance.GetThemeImage at apply time,
        /// the same path that HeaderIcon and FooterIcon use.
        /// </summary>
        public ThemeImage? PanelBackgroundImage
        {
            get { return _panelBackgroundImage; }
            set { _panelBackgroundImage = value; }
        }
        private bool ShouldSerializePanelBackgroundImage()
        {
            return PanelBackgroundImage.HasValue;
        }
        private void ResetPanelBackgroundImage()
        {
            PanelBackgroundImage = null;
        }

        /// <summary>
        /// The header group mirrors the footer group member for member: text, font, fore color,
        /// back color, icon and border color.
        /// </summary>
        public InspireStringKeys? HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }
        private bool ShouldSerializeHeaderText()
        {
            return HeaderText.HasValue;
        }
        private void ResetHeaderText()
        {
            HeaderText = null;
        }

        public ThemeFont? HeaderFont
        {
            get { return _headerFont; }
            set { _headerFont = value; }
        }
        private bool ShouldSerializeHeaderFont()
        {
            return HeaderFont.HasValue;
        }
        private void ResetHeaderFont()
        {
            HeaderFont = null;
        }

        public ThemeColor? HeaderForeColor
        {
            get { return _headerForeColor; }
            set { _headerForeColor = value; }
        }
        private bool ShouldSerializeHeaderForeColor()
        {
            return HeaderForeColor.HasValue;
        }
        private void ResetHeaderForeColor()
        {
            HeaderForeColor = null;
        }

        public ThemeColor? HeaderBackColor
        {
            get { return _headerBackColor; }
            set { _headerBackColor = value; }
        }
        private bool ShouldSerializeHeaderBackColor()
        {
            return HeaderBackColor.HasValue;
        }
        private void ResetHeaderBackColor()
        {
            HeaderBackColor = null;
        }

        public ThemeImage? HeaderIcon
        {
            get { return _headerIcon; }
            set { _headerIcon = value; }
        }
        private bool ShouldSerializeHeaderIcon()
        {
            return HeaderIcon.HasValue;
        }
        private void ResetHeaderIcon()
        {
            HeaderIcon = null;
        }

        public ThemeColor? HeaderBorderColor
        {
            get { return _headerBorderColor; }
            set { _headerBorderColor = value; }
        }
        private bool ShouldSerializeHeaderBorderColor()
        {
            return HeaderBorderColor.HasValue;
        }
        private void ResetHeaderBorderColor()
        {
            HeaderBorderColor = null;
        }

        /// <summary>
        /// Each footer setting is handled in ApplyTo, Filter and ShouldSerializeTheme exactly like
        /// its header counterpart.
        /// </summary>
        public InspireStringKeys? FooterText
        {
            get { return _footerText; }
            set { _footerText = value; }
        }
        private bool ShouldSerializeFooterText()
        {
            return FooterText.HasValue;
        }
        private void ResetFooterText()
        {
            FooterText = null;
        }

        public ThemeFont? FooterFont
        {
            get { return _footerFont; }
            set { _footerFont = value; }
        }
        private bool ShouldSerializeFooterFont()
        {
            return FooterFont.HasValue;
        }
        private void ResetFooterFont()
        {
            FooterFont = null;
        }

        public ThemeColor? FooterForeColor
        {
            get { return _footerForeColor; }
            set { _footerForeColor = value; }
        }
        private bool ShouldSerializeFooterForeColor()
        {
            return FooterForeColor.HasValue;
        }
        private void ResetFooterForeColor()
        {
            FooterForeColor = null;
        }

        public ThemeColor? FooterBackColor
        {
            get { return _footerBackColor; }
            set { _footerBackColor = value; }
        }
        private bool ShouldSerializeFooterBackColor()
        {
            return FooterBackColor.HasValue;
        }
        private void ResetFooterBackColor()
        {
            FooterBackColor = null;
        }

        public ThemeImage? FooterIcon
        {
            get { return _footerIcon; }
            set { _footerIcon = value; }
        }
        private bool ShouldSerializeFooterIcon()
        {
            return FooterIcon.HasValue;
        }
        private void ResetFooterIcon()
        {
            FooterIcon = null;
        }

        public ThemeColor? FooterBorderColor
        {
            get { return _footerBorderColor; }
            set { _footerBorderColor = value; }
        }
        private bool ShouldSerializeFooterBorderColor()
        {
            return FooterBorderColor.HasValue;
        }
        private void ResetFooterBorderColor()
        {
            FooterBorderColor = null;
        }

        /// <summary>
        /// Calls the base theme first, then, for a RoundedCornerPanel only, resolves and writes
        /// each set key; an unset key leaves the panel's current value alone. A theme with only
        /// HeaderText and HeaderBackColor set changes those two panel properties and nothing else.
        /// Other control types get just the base treatment.
        /// </summary>
        public override void ApplyTo(Control control)
        {
            base.ApplyTo(control);

            // The as-cast gives null for any other control type, and that null check is the single
            // guard for all nineteen assignments below.
            RoundedCornerPanel rccontrol = control as RoundedCornerPanel;

            if (rccontrol != null)
            {
                // The explicit cast from ThemeColor? unwraps the value like .Value and would throw
                // InvalidOperationException on null, but the HasValue check before it rules that
                // out. The same holds for every cast in this method.
                if (BorderColor.HasValue) rccontrol.BorderColor = ColorTheme.GetColor((ThemeColor)BorderColor);
                if (FillColor.HasValue) rccontrol.FillColor = ColorTheme.GetColor((ThemeColor)FillColor);
                if (FillGradientEndColor.HasValue) rccontrol.FillGradientEndColor = ColorTheme.GetColor((ThemeColor)FillGradientEndColor);

                // Fill, header and footer text all pass through UITranslator.GetString, so the
                // applied string is whatever the translator returns for the key at that moment.
                if (FillText.HasValue) rccontrol.FillText = UITranslator.GetString((InspireStringKeys)FillText);
                if (FillTextFont.HasValue) rccontrol.FillTextFont = FontTheme.GetFont((ThemeFont)FillTextFont);
                if (FillTextColor.HasValue) rccontrol.FillTextColor = ColorTheme.GetColor((ThemeColor)FillTextColor);

                // Images come from the ThemeManager instance, while colors and fonts come from the
                // static ColorTheme and FontTheme helpers.
                if (PanelBackgroundImage.HasValue) rccontrol.PanelBackgroundImage = ThemeManager.Instance.GetThemeImage((ThemeImage)PanelBackgroundImage);
                
                if (HeaderText.HasValue) rccontrol.HeaderText = UITranslator.GetString((InspireStringKeys)HeaderText);
                if (HeaderFont.HasValue) rccontrol.HeaderFont = FontTheme.GetFont((ThemeFont)HeaderFont);
                if (HeaderForeColor.HasValue) rccontrol.HeaderForeColor = ColorTheme.GetColor((ThemeColor)HeaderForeColor);
                if (HeaderBackColor.HasValue) rccontrol.HeaderBackColor = ColorTheme.GetColor((ThemeColor)HeaderBackColor);
                if (HeaderIcon.HasValue) rccontrol.HeaderIcon = ThemeManager.Instance.GetThemeImage((ThemeImage)HeaderIcon);
                if (HeaderBorderColor.HasValue) rccontrol.HeaderBorderColor = ColorTheme.GetColor((ThemeColor)HeaderBorderColor);
                
                if (FooterText.HasValue) rccontrol.FooterText = UITranslator.GetString((InspireStringKeys)FooterText);
                if (FooterFont.HasValue) rccontrol.FooterFont = FontTheme.GetFont((ThemeFont)FooterFont);
                if (FooterForeColor.HasValue) rccontrol.FooterForeColor = ColorTheme.GetColor((ThemeColor)FooterForeColor);
                if (FooterBackColor.HasValue) rccontrol.FooterBackColor = ColorTheme.GetColor((ThemeColor)FooterBackColor);
                if (FooterIcon.HasValue) rccontrol.FooterIcon = ThemeManager.Instance.GetThemeImage((ThemeImage)FooterIcon);
                if (FooterBorderColor.HasValue) rccontrol.FooterBorderColor = ColorTheme.GetColor((ThemeColor)FooterBorderColor);
            }
        }

        /// <summary>
        /// Runs the base filter, then removes the dictionary entry named after each set key. Unlike
        /// ApplyTo, these removals are not limited to RoundedCornerPanel controls.
        /// IDictionary.Remove leaves the dictionary unchanged when a key is absent. The string keys
        /// must match the panel's property names, so renaming a panel property means changing its
        /// string here too.
        /// </summary>
        public override void Filter(Control control, System.Collections.IDictionary properties)
        {
            base.Filter(control, properties);

            if (BorderColor.HasValue) properties.Remove("BorderColor");
            if (FillColor.HasValue) properties.Remove("FillColor");
            if (FillGradientEndColor.HasValue) properties.Remove("FillGradientEndColor");

            if (FillText.HasValue) properties.Remove("FillText");
            if (FillTextFont.HasValue) properties.Remove("FillTextFont");
            if (FillTextColor.HasValue) properties.Remove("FillTextColor");

            if (PanelBackgroundImage.HasValue) properties.Remove("PanelBackgroundImage");

            if (HeaderText.HasValue) properties.Remove("HeaderText");
            if (HeaderFont.HasValue) properties.Remove("HeaderFont");
            if (HeaderForeColor.HasValue) properties.Remove("HeaderForeColor");
            if (HeaderBackColor.HasValue) properties.Remove("HeaderBackColor");
            if (HeaderIcon.HasValue) properties.Remove("HeaderIcon");
            if (HeaderBorderColor.HasValue) properties.Remove("HeaderBorderColor");

            if (FooterText.HasValue) properties.Remove("FooterText");
            if (FooterFont.HasValue) properties.Remove("FooterFont");
            if (FooterForeColor.HasValue) properties.Remove("FooterForeColor");
            if (FooterBackColor.HasValue) properties.Remove("FooterBackColor");
            if (FooterIcon.HasValue) properties.Remove("FooterIcon");
            if (FooterBorderColor.HasValue) properties.Remove("FooterBorderColor");
        }

        #endregion

        /// <summary>
        /// Returns true if any of the nineteen keys is set or the base theme has something to save;
        /// the || chain stops at the first true. A new setting added to this class needs its
        /// ShouldSerialize call added here too, or a theme holding only that setting would report
        /// nothing to save.
        /// </summary>
        public override bool ShouldSerializeTheme()
        {
            if (ShouldSerializeBorderColor() ||
                ShouldSerializeFillColor() ||
                ShouldSerializeFillGradientEndColor() ||
                ShouldSerializeFillText() ||
                ShouldSerializeFillTextFont() ||
                ShouldSerializeFillTextColor() ||
                ShouldSerializePanelBackgroundImage() ||
                ShouldSerializeHeaderText() ||
                ShouldSerializeHeaderFont() ||
                ShouldSerializeHeaderForeColor() ||
                ShouldSerializeHeaderBackColor() ||
                ShouldSerializeHeaderIcon() ||
                ShouldSerializeHeaderBorderColor() ||
                ShouldSerializeFooterText() ||
                ShouldSerializeFooterFont() ||
                ShouldSerializeFooterForeColor() ||
                ShouldSerializeFooterBackColor() ||
                ShouldSerializeFooterIcon() ||
                ShouldSerializeFooterBorderColor() ||
                base.ShouldSerializeTheme())
            {
                return true;
            }
            return false;
        }
    }
}
