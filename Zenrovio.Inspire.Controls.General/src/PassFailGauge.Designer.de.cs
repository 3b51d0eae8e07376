using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;

namespace Zenrovio.Inspire.Controls.General
{

    #region DesignerThemeInitialization


    /// <summary>
    /// A <see cref="ControlTheme"/> defining style elements for the control it is attached to during the design process.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class PassFailGaugeTheme : ControlTheme
    {

        /// <summary>
        /// Store whether the PassImage has been set.
        /// </summary>
        private System.Nullable<ThemeImage> _passImage;

        /// <summary>
        /// Store whether the FailImage has been set.
        /// </summary>
        private System.Nullable<ThemeImage> _failImage;

        /// <summary>
        /// Store whether the PassFailText has been set.
        /// </summary>
        private System.Nullable<InspireStringEnums.InspireStringKeys> _passFailText;

        /// <summary>
        /// Store whether the FillText has been set.
        /// </summary>
        private System.Nullable<InspireStringEnums.InspireStringKeys> _fillText;

        /// <summary>
        /// Store whether the FillTextFont has been set.
        /// </summary>
        private System.Nullable<ThemeFont> _fillTextFont;

        /// <summary>
        /// Store whether the FillTextColor has been set.
        /// </summary>
        private System.Nullable<ThemeColor> _fillTextColor;

        /// <summary>
        /// Get or set the pass image.
        /// </summary>
        public System.Nullable<ThemeImage> PassImage
        {
            // A null value means the theme leaves the control's own setting alone. The same rule
            // holds for all six theme properties in this class.
            get
            {
                return this._passImage;
            }
            set
            {
                this._passImage = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the PassImage property at designtime.
        /// </summary>
        private bool ShouldSerializePassImage()
        {
            // The Windows Forms designer finds this method by its name, so it still works while
            // private. The value is written out only once it has been set.
            return this.PassImage.HasValue;
        }

        /// <summary>
        /// Resets the PassImage property to its default value.
        /// </summary>
        private void ResetPassImage()
        {
            // Going back to null stops serialization and makes ApplyTo and Filter skip this image.
            this.PassImage = default(System.Nullable<ThemeImage>);
        }

        /// <summary>
        /// Get or set the fail image.
        /// </summary>
        public System.Nullable<ThemeImage> FailImage
        {
            get
            {
                return this._failImage;
            }
            set
            {
                this._failImage = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the FailImage property at designtime.
        /// </summary>
        private bool ShouldSerializeFailImage()
        {
            return this.FailImage.HasValue;
        }

        /// <summary>
        /// Resets the FailImage property to its default value.
        /// </summary>
        private void ResetFailImage()
        {
            this.FailImage = default(System.Nullable<ThemeImage>);
        }

        /// <summary>
        /// Get or set the pass fail text.
        /// </summary>
        public System.Nullable<InspireStringEnums.InspireStringKeys> PassFailText
        {
            get
            {
                return this._passFailText;
            }
            set
            {
                this._passFailText = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the PassFailText property at designtime.
        /// </summary>
        private bool ShouldSerializePassFailText()
        {
            return this.PassFailText.HasValue;
        }

        /// <summary>
        /// Resets the PassFailText property to its default value.
        /// </summary>
        private void ResetPassFailText()
        {
            this.PassFailText = default(System.Nullable<InspireStringEnums.InspireStringKeys>);
        }

        /// <summary>
        /// Get or set the fill text.
        /// </summary>
        public System.Nullable<InspireStringEnums.InspireStringKeys> FillText
        {
            get
            {
                return this._fillText;
            }
            set
            {
                this._fillText = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the FillText property at designtime.
        /// </summary>
        private bool ShouldSerializeFillText()
        {
            return this.FillText.HasValue;
        }

        /// <summary>
        /// Resets the FillText property to its default value.
        /// </summary>
        private void ResetFillText()
        {
            this.FillText = default(System.Nullable<InspireStringEnums.InspireStringKeys>);
        }

        /// <summary>
        /// Get or set the fill text font.
        /// </summary>
        public System.Nullable<ThemeFont> FillTextFont
        {
            get
            {
                return this._fillTextFont;
            }
            set
            {
                this._fillTextFont = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the FillTextFont property at designtime.
        /// </summary>
        private bool ShouldSerializeFillTextFont()
        {
            return this.FillTextFont.HasValue;
        }

        /// <summary>
        /// Resets the FillTextFont property to its default value.
        /// </summary>
        private void ResetFillTextFont()
        {
            this.FillTextFont = default(System.Nullable<ThemeFont>);
        }

        /// <summary>
        /// Get or set the fill text color.
        /// </summary>
        public System.Nullable<ThemeColor> FillTextColor
        {
            get
            {
                return this._fillTextColor;
            }
            set
            {
                this._fillTextColor = value;
            }
        }

        /// <summary>
        /// Determines whether to serialize the FillTextColor property at designtime.
        /// </summary>
        private bool ShouldSerializeFillTextColor()
        {
            return this.FillTextColor.HasValue;
        }

        /// <summary>
        /// Resets the FillTextColor property to its default value.
        /// </summary>
        private void ResetFillTextColor()
        {
            this.FillTextColor = default(System.Nullable<ThemeColor>);
        }

        /// <summary>
        /// Applies the specified theme to the given control.
        /// </summary>
        public override void ApplyTo(System.Windows.Forms.Control control)
        {
            // The base theme is applied first, so any matching value set here overrides it. A
            // control that is not a PassFailGauge gets only the base theme.
            base.ApplyTo(control);
            PassFailGauge designTarget = (control as PassFailGauge);
            if ((designTarget != null))
            {
                if (this.PassImage.HasValue)
                {
                    // Enum keys become real images, strings, fonts and colours only here, each
                    // time the theme is applied.
                    designTarget.PassImage = ThemeManager.Instance.GetThemeImage(this.PassImage.Value);
                }
                if (this.FailImage.HasValue)
                {
                    designTarget.FailImage = ThemeManager.Instance.GetThemeImage(this.FailImage.Value);
                }
                if (this.PassFailText.HasValue)
                {
                    designTarget.PassFailText = UITranslator.GetString(this.PassFailText.Value);
                }
                if (this.FillText.HasValue)
                {
                    designTarget.FillText = UITranslator.GetString(this.FillText.Value);
                }
                if (this.FillTextFont.HasValue)
                {
                    designTarget.FillTextFont = FontTheme.GetFont(this.FillTextFont.Value);
                }
                if (this.FillTextColor.HasValue)
                {
                    designTarget.FillTextColor = ColorTheme.GetColor(this.FillTextColor.Value);
                }
            }
        }

        /// <summary>
        /// Filters the properties of the given control which are defined by the theme.
        /// </summary>
        public override void Filter(System.Windows.Forms.Control control, System.Collections.IDictionary properties)
        {
            // Every property this theme sets is removed from the dictionary, so the control no
            // longer exposes it apart from the theme. Each name must match the PassFailGauge
            // property name exactly.
            base.Filter(control, properties);
            if (this.PassImage.HasValue)
            {
                properties.Remove("PassImage");
            }
            if (this.FailImage.HasValue)
            {
                properties.Remove("FailImage");
            }
            if (this.PassFailText.HasValue)
            {
                properties.Remove("PassFailText");
            }
            if (this.FillText.HasValue)
            {
                properties.Remove("FillText");
            }
            if (this.FillTextFont.HasValue)
            {
                properties.Remove("FillTextFont");
            }
            if (this.FillTextColor.HasValue)
            {
                properties.Remove("FillTextColor");
            }
        }

        /// <summary>
        /// Determines whether to serialize the Theme property at designtime.
        /// </summary>
        public override bool ShouldSerializeTheme()
        {
            // This is true as soon as any of the six values is set or the base theme has something
            // to store. A new theme property has to be added here, in ApplyTo and in Filter alike.
            if ((ShouldSerializePassImage() ||
                (ShouldSerializeFailImage() ||
                (ShouldSerializePassFailText() ||
                (ShouldSerializeFillText() ||
                (ShouldSerializeFillTextFont() ||
                (ShouldSerializeFillTextColor() ||
                (base.ShouldSerializeTheme() == true))))))))
            {
                return true;
            }
            return false;
        }
    }
    #endregion


}
