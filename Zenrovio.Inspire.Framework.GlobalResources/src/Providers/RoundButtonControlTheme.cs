/*
 * Adds one optional RoundButtonTheme on top of the base control theme. When it is set, ApplyTo
 * passes RoundButton controls to ThemeManager for styling, and Filter removes Font and ForeColor
 * from the property dictionary. ShouldSerializeTheme then reports the theme as something to save.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RoundButtonControlTheme : ControlTheme
    {
        #region IThemableControl Members

        private RoundButtonTheme? _roundButtonTheme;

        public RoundButtonTheme? RoundButtonTheme
        {
            get { return _roundButtonTheme; }
            set { _roundButtonTheme = value; }
        }
        private bool ShouldSerializeRoundButtonTheme()
        {
            return this.RoundButtonTheme.HasValue;
        }
        private void ResetRoundButtonTheme()
        {
            this.RoundButtonTheme = null;
        }

        public override void ApplyTo(Control control)
        {
            base.ApplyTo(control);

            if (control is RoundButton)
            {
                // ThemeManager does all the styling from the single RoundButtonTheme value; this
                // class sets no control property itself.
                if (this.RoundButtonTheme.HasValue) ThemeManager.Instance.ApplyTheme((RoundButton)control, this.RoundButtonTheme.Value);
            }
        }

        /// <summary>
        /// This filter removes its entries before calling the base filter, and it does so for every
        /// control type. The keys it removes are Font and ForeColor, not RoundButtonTheme itself.
        /// </summary>
        public override void Filter(Control control, System.Collections.IDictionary properties)
        {
            if (this.RoundButtonTheme.HasValue)
            {
                properties.Remove("Font");
                properties.Remove("ForeColor");
            }
            
            base.Filter(control, properties);
        }

        #endregion
        
        public override bool ShouldSerializeTheme()
        {
            if (ShouldSerializeRoundButtonTheme() ||
                base.ShouldSerializeTheme())
            {
                return true;
            }
            return false;
        }
   }
}
