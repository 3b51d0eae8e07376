/*
 * Holds optional theme settings for a RadioButtonGroup's label and item text and applies them to a
 * control. Each setting is a nullable theme key, and null means the control keeps its own value. A
 * set key becomes a real string, font or color only when ApplyTo runs, through UITranslator,
 * FontTheme or ColorTheme. Filter takes out of a property dictionary the control properties that
 * set keys drive. ShouldSerializeTheme reports whether anything here, or in the base theme, needs
 * saving.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.Widgets.OptionControls;

using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show the theme as an expandable node, with
    /// one row for each setting below.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RadioButtonGroupTheme : ControlTheme
    {
        /// <summary>
        /// Each field holds a key rather than a resolved value, and null is the unthemed state;
        /// every member below uses HasValue as its only switch.
        /// </summary>
        private InspireStringKeys? _labelText;
        private ThemeFont? _labelFont;
        private ThemeColor? _labelColor;
        private ThemeColor? _labelDisabledColor;
        private InspireStringKeys? _labelToolTip;
        private ThemeFont? _radioButtonTextFont;
        private ThemeColor? _radioButtonTextColor;
        private ThemeColor? _radioButtonTextDisabledColor;
        
        public InspireStringKeys? LabelText
        {
            get { return _labelText; }
            set { _labelText = value; }
        }
        /// <summary>
        /// The Windows Forms designer finds this private method by name and writes LabelText only
        /// when a key is set; each ShouldSerialize method here works the same way for its own
        /// property.
        /// </summary>
        private bool ShouldSerializeLabelText()
        {
            return LabelText.HasValue;
        }
        /// <summary>
        /// Resetting to null makes ApplyTo and Filter skip this property again; each Reset method
        /// below does the same for its own property.
        /// </summary>
        private void ResetLabelText()
        {
            LabelText = null;
        }

        public ThemeFont? LabelFont
        {
            get { return _labelFont; }
            set { _labelFont = value; }
        }
        private bool ShouldSerializeLabelFont()
        {
            return LabelFont.HasValue;
        }
        private void ResetLabelFont()
        {
            LabelFont = null;
        }

        public ThemeColor? LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; }
        }
        private bool ShouldSerializeLabelColor()
        {
            return LabelColor.HasValue;
        }
        private void ResetLabelColor()
        {
            LabelColor = null;
        }

        public ThemeColor? LabelDisabledColor
        {
            get { return _labelDisabledColor; }
            set { _labelDisabledColor = value; }
        }
        private bool ShouldSerializeLabelDisabledColor()
        {
            return LabelDisabledColor.HasValue;
        }
        private void ResetLabelDisabledColor()
        {
            LabelDisabledColor = null;
        }

        public InspireStringKeys? LabelToolTip
        {
            get { return _labelToolTip; }
            set { _labelToolTip = value; }
        }
        private bool ShouldSerializeLabelToolTip()
        {
            return LabelToolTip.HasValue;
        }
        private void ResetLabelToolTip()
        {
            LabelToolTip = null;
        }

        public ThemeFont? RadioButtonTextFont
        {
            get { return _radioButtonTextFont; }
            set { _radioButtonTextFont = value; }
        }
        private bool ShouldSerializeRadioButtonTextFont()
        {
            return RadioButtonTextFont.HasValue;
        }
        private void ResetRadioButtonTextFont()
        {
            RadioButtonTextFont = null;
        }

        public ThemeColor? RadioButtonTextColor
        {
            get { return _radioButtonTextColor; }
            set { _radioButtonTextColor = value; }
        }
        private bool ShouldSerializeRadioButtonTextColor()
        {
            return RadioButtonTextColor.HasValue;
        }
        private void ResetRadioButtonTextColor()
        {
            RadioButtonTextColor = null;
        }

        public ThemeColor? RadioButtonTextDisabledColor
        {
            get { return _radioButtonTextDisabledColor; }
            set { _radioButtonTextDisabledColor = value; }
        }
        private bool ShouldSerializeRadioButtonTextDisabledColor()
        {
            return RadioButtonTextDisabledColor.HasValue;
        }
        private void ResetRadioButtonTextDisabledColor()
        {
            RadioButtonTextDisabledColor = null;
        }

        /// <summary>
        /// Runs the base theme first, then resolves and copies only the set keys onto the control.
        /// A theme with only LabelColor set changes just that property and leaves the other seven
        /// as the control had them. Controls that are not a RadioButtonGroup get only the base
        /// treatment.
        /// </summary>
        public override void ApplyTo(Control control)
        {
            base.ApplyTo(control);

            if (control is RadioButtonGroup)
            {
                // Both string settings are looked up with UITranslator.GetString each time ApplyTo
                // runs; this class caches nothing it has resolved.
                if (LabelText.HasValue) ((RadioButtonGroup)control).LabelText = UITranslator.GetString(LabelText.Value);
                if (LabelFont.HasValue) ((RadioButtonGroup)control).LabelFont = FontTheme.GetFont(LabelFont.Value);
                if (LabelColor.HasValue) ((RadioButtonGroup)control).LabelColor = ColorTheme.GetColor(LabelColor.Value);
                if (LabelDisabledColor.HasValue) ((RadioButtonGroup)control).LabelDisabledColor = ColorTheme.GetColor(LabelDisabledColor.Value);
                if (LabelToolTip.HasValue) ((RadioButtonGroup)control).LabelToolTip = UITranslator.GetString(LabelToolTip.Value);
                if (RadioButtonTextFont.HasValue) ((RadioButtonGroup)control).RadioButtonTextFont = FontTheme.GetFont(RadioButtonTextFont.Value);
                if (RadioButtonTextColor.HasValue) ((RadioButtonGroup)control).RadioButtonTextColor = ColorTheme.GetColor(RadioButtonTextColor.Value);
                if (RadioButtonTextDisabledColor.HasValue) ((RadioButtonGroup)control).RadioButtonTextDisabledColor = ColorTheme.GetColor(RadioButtonTextDisabledColor.Value);
            }
        }

        /// <summary>
        /// Runs the base filter, then removes the dictionary entry for each control property that a
        /// set key drives. The string keys are RadioButtonGroup property names, so renaming one of
        /// those properties means changing its string here too. Unset keys leave their entry in
        /// place, and other control types get only the base filtering.
        /// </summary>
        public override void Filter(Control control, System.Collections.IDictionary properties)
        {
            base.Filter(control, properties);
            
            if (control is RadioButtonGroup)
            {
                if (LabelText.HasValue) properties.Remove("LabelText");
                if (LabelFont.HasValue) properties.Remove("LabelFont");
                if (LabelColor.HasValue) properties.Remove("LabelColor");
                if (LabelDisabledColor.HasValue) properties.Remove("LabelDisabledColor");
                if (LabelToolTip.HasValue) properties.Remove("LabelToolTip");
                if (RadioButtonTextFont.HasValue) properties.Remove("RadioButtonTextFont");
                if (RadioButtonTextColor.HasValue) properties.Remove("RadioButtonTextColor");
                if (RadioButtonTextDisabledColor.HasValue) properties.Remove("RadioButtonTextDisabledColor");
            }
        }

        /// <summary>
        /// Returns true as soon as any of the eight keys is set or the base has something to save;
        /// the || chain stops at the first true.
        /// </summary>
        public override bool ShouldSerializeTheme()
        {
            if (ShouldSerializeLabelText() ||
                ShouldSerializeLabelFont() ||
                ShouldSerializeLabelColor() ||
                ShouldSerializeLabelDisabledColor() ||
                ShouldSerializeLabelToolTip() ||
                ShouldSerializeRadioButtonTextFont() ||
                ShouldSerializeRadioButtonTextColor() ||
                ShouldSerializeRadioButtonTextDisabledColor() ||
                base.ShouldSerializeTheme())
            {
                return true;
            }
            return false;
        }
    }
}
