using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Represents the style (colors) that are used for the <see cref="RoundButton"/> control.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(RoundButtonStyleConverter))]
    public class RoundButtonStyle
    {
        #region Class Members

        /// <summary>
        /// These initial values are the defaults used by the parameterless constructor, which the
        /// designer and deserialization rely on. They give a dark border and text with light grey
        /// and white gradients.
        /// </summary>
        private Color outerBorderColor = Color.FromArgb(88, 89, 91);

        private Color outerGradientStartColor = Color.White;
        private Color outerGradientEndColor = Color.FromArgb(204, 204, 204);
        private LinearGradientMode outerGradientMode = LinearGradientMode.Vertical;

        private Color innerBorderColor = Color.FromArgb(204, 204, 204);

        /// <summary>
        /// The inner gradient runs from grey to white, the reverse of the outer white-to-grey
        /// gradient, so the two layers shade in opposite directions.
        /// </summary>
        private Color innerGradientStartColor = Color.FromArgb(204, 204, 204);
        private Color innerGradientEndColor = Color.White;
        private LinearGradientMode innerGradientMode = LinearGradientMode.Vertical;

        private Color textColor = Color.FromArgb(88, 89, 91);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundButtonStyle"/> class.
        /// </summary>
        public RoundButtonStyle()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundButtonStyle"/> class.
        /// </summary>
        /// <param name="outerBorderColor">The outer border color.</param>
        /// <param name="outerGradientStartColor">The outer gradient starting color.</param>
        /// <param name="outerGradientEndColor">The outer gradient ending color.</param>
        /// <param name="outerGradientMode">The outer gradient mode.</param>
        /// <param name="innerBorderColor">The inner border color.</param>
        /// <param name="innerGradientStartColor">The inner gradient starting color.</param>
        /// <param name="innerGradientEndColor">The inner gradient ending color.</param>
        /// <param name="innerGradientMode">The inner gradient mode.</param>
        /// <param name="textColor">Color of the text.</param>
        public RoundButtonStyle(Color outerBorderColor, Color outerGradientStartColor, Color outerGradientEndColor, LinearGradientMode outerGradientMode, Color innerBorderColor, Color innerGradientStartColor, Color innerGradientEndColor, LinearGradientMode innerGradientMode, Color textColor)
        {
            // Every value is stored as given, with no checks and no Changed notice, since no
            // listener can be attached before construction finishes.
            this.outerBorderColor = outerBorderColor;

            this.outerGradientStartColor = outerGradientStartColor;
            this.outerGradientEndColor = outerGradientEndColor;
            this.outerGradientMode = outerGradientMode;

            this.innerBorderColor = innerBorderColor;

            this.innerGradientStartColor = innerGradientStartColor;
            this.innerGradientEndColor = innerGradientEndColor;
            this.innerGradientMode = innerGradientMode;

            this.textColor = textColor;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the color for the Outer Border.
        /// </summary>
        /// <value>The color of the outer border.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Color for the Outer Border")]
        public Color OuterBorderColor
        {
            get
            {
                return this.outerBorderColor;
            }

            set
            {
                if (this.outerBorderColor != value)
                {
                     this.outerBorderColor = value;
                    // Raised only when the value actually differs, so assigning the current value
                    // again fires no notice. This is what lets a listener repaint on every Changed
                    // without causing repeated redraws.
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting color for the Outer Gradient.
        /// </summary>
        /// <value>The starting color of the outer gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Starting Color for the Outer Gradient")]
        public Color OuterGradientStartColor
        {
            get
            {
                return this.outerGradientStartColor;
            }

            set
            {
                if (this.outerGradientStartColor != value)
                {
                    this.outerGradientStartColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ending color for the Outer Gradient.
        /// </summary>
        /// <value>The ending color of the outer gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Ending Color for the Outer Gradient")]
        public Color OuterGradientEndColor
        {
            get
            {
                return this.outerGradientEndColor;
            }

            set
            {
                if (this.outerGradientEndColor != value)
                {
                    this.outerGradientEndColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Gradient Mode for the Outer Gradient.
        /// </summary>
        /// <value>The gradient mode for the outer gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Gradient Mode for the Outer Gradient")]
        public LinearGradientMode OuterGradientMode
        {
            get
            {
                return this.outerGradientMode;
            }

            set
            {
                if (this.outerGradientMode != value)
                {
                    this.outerGradientMode = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color for the Inner Border.
        /// </summary>
        /// <value>The color of the inner border.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Color for the Inner Border")]
        public Color InnerBorderColor
        {
            get
            {
                return this.innerBorderColor;
            }

            set
            {
                if (this.innerBorderColor != value)
                {
                    this.innerBorderColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting color for the Inner Gradient.
        /// </summary>
        /// <value>The starting color of the inner gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Starting Color for the Inner Gradient")]
        public Color InnerGradientStartColor
        {
            get
            {
                return this.innerGradientStartColor;
            }

            set
            {
                if (this.innerGradientStartColor != value)
                {
                    this.innerGradientStartColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ending color for the Inner Gradient.
        /// </summary>
        /// <value>The ending color of the inner gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Ending Color for the Inner Gradient")]
        public Color InnerGradientEndColor
        {
            get
            {
                return this.innerGradientEndColor;
            }

            set
            {
                if (this.innerGradientEndColor != value)
                {
                    this.innerGradientEndColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Gradient Mode for the Inner Gradient.
        /// </summary>
        /// <value>The gradient mode for the inner gradient.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Gradient Mode for the Inner Gradient")]
        public LinearGradientMode InnerGradientMode
        {
            get
            {
                return this.innerGradientMode;
            }

            set
            {
                if (this.innerGradientMode != value)
                {
                    this.innerGradientMode = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the color for the Button Text.
        /// </summary>
        /// <value>The color of the text.</value>
        [System.ComponentModel.Category("Round Button")]
        [System.ComponentModel.Description("The Color for the Button Text")]
        public Color TextColor
        {
            get
            {
                return this.textColor;
            }

            set
            {
                if (this.textColor != value)
                {
                    this.textColor = value;
                    OnChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // An exact type match is required rather than an "is" test, so a derived style never
            // equals a base style even when all nine settings match. This keeps equality symmetric
            // in both directions.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            RoundButtonStyle other = (RoundButtonStyle)obj;

            // Each of the nine settings is compared in turn, and the first mismatch returns false.
            // Color.Equals also compares the colour's name and known-colour state, not only ARGB,
            // so Color.White and Color.FromArgb(255, 255, 255) count as different here.
            if (!OuterBorderColor.Equals(other.OuterBorderColor))
            {
                return false;
            }

            if (!OuterGradientStartColor.Equals(other.OuterGradientStartColor))
            {
                return false;
            }

            if (!OuterGradientEndColor.Equals(other.OuterGradientEndColor))
            {
                return false;
            }

            if (!OuterGradientMode.Equals(other.OuterGradientMode))
            {
                return false;
            }

            if (!InnerBorderColor.Equals(other.InnerBorderColor))
            {
                return false;
            }

            if (!InnerGradientStartColor.Equals(other.InnerGradientStartColor))
            {
                return false;
            }

            if (!InnerGradientEndColor.Equals(other.InnerGradientEndColor))
            {
                return false;
            }

            if (!InnerGradientMode.Equals(other.InnerGradientMode))
            {
                return false;
            }

            if (!TextColor.Equals(other.TextColor))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the invariant-culture text of all nine settings, so two instances that
            // compare equal in Equals always produce the same string and therefore the same hash.
            // Because every field is mutable, the hash changes whenever a setting changes; an
            // instance used as a dictionary key or set member must not be modified while stored.
            string hashString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}", this.OuterBorderColor, this.OuterGradientStartColor, this.OuterGradientEndColor, this.OuterGradientMode, this.InnerBorderColor, this.InnerGradientStartColor, this.InnerGradientEndColor, this.InnerGradientMode, this.TextColor);
            return hashString.GetHashCode();
        }

        #endregion

        #region Operators

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        public static bool operator ==(RoundButtonStyle lhs, RoundButtonStyle rhs)
        {
            // object.Equals handles the null cases before calling the overridden Equals: two nulls
            // are equal, and one null against an instance is not equal. Writing lhs.Equals(rhs)
            // here would throw when lhs is null, and writing lhs == rhs would recurse into this
            // operator.
            return object.Equals(lhs, rhs);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="lhs">The LHS.</param>
        /// <param name="rhs">The RHS.</param>
        public static bool operator !=(RoundButtonStyle lhs, RoundButtonStyle rhs)
        {
            // Defined as the negation of == so that the two operators can never disagree,
            // including when either side is null.
            return !(lhs == rhs);
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Changed;

        /// <summary>
        /// Called when [changed].
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnChanged(EventArgs e)
        {
            // The handler delegate is read twice, once for the test and once for the call, so this
            // relies on subscribers being added and removed on the same thread that changes the
            // style.
            if (Changed != null)
            {
                this.Changed(this, e);
            }
        }
        #endregion
    }
}
