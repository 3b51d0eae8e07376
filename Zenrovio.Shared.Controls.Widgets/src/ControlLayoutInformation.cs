namespace Zenrovio.Shared.Controls.Widgets
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// ControlLayoutInformation is an advanced layout information provider class that allows a control to define its preferred layout information; this information is used by advanced 
    /// layout helpers (ie. containment-dependent layout that requires more sophisticated positioning). If the class being used to enumerate the controls has any concept of dependent
    /// layout information, this class will be used to retrieve information. 
    /// </summary>
    public class ControlLayoutInformation
    {
        /// <summary>
        /// This method returns the preferred control size for a control. Please remember that the specific custom control must implement this effect if this is to work properly; the default
        /// for Windows Forms is to return the value of the Control.Size property.
        /// </summary>
        /// <param name="control">The control to retrieve information.</param>
        public static Size GetPreferredSize(Control control)
        {
            // A control that implements IControlLayoutInformation overrides all built-in
            // measuring.
            IControlLayoutInformation controlLayoutInformation = control as IControlLayoutInformation;
            if (controlLayoutInformation != null)
            {
                return controlLayoutInformation.PreferredSize;
            }

            if (!control.HasChildren)
            {
                Type _type = control.GetType();
                // Exact type match, so subclasses of Button, TextBox or Label fall back to their
                // current Size.
                if (typeof(Button) == _type)
                {
                    return Utility.GetButtonPreferredSize(control);
                }
                if (typeof(TextBox) == _type)
                {
                    return Utility.GetTextBoxPreferredSize(control);
                }
                if ((typeof(Label) == _type) || (typeof(LinkLabel) == _type))
                {
                    return Utility.GetLabelPreferredSize(control);
                }
            }
            return control.Size;
        }

        /// <summary>
        /// This method returns the preferred minimum control size for a control. Please remember that the specific custom control must implement this effect if this is to work properly; the
        /// default is to return Size.Empty (i.e. no preferred minimum size).
        /// </summary>
        /// <param name="control">The control to retrieve information.</param>
        public static Size GetMinimumSize(Control control)
        {
            IControlLayoutInformation controlLayoutInformation = control as IControlLayoutInformation;
            if (controlLayoutInformation != null)
            {
                return controlLayoutInformation.MinimumSize;
            }

            if (!control.HasChildren)
            {
                Type _type = control.GetType();
                if (typeof(Button) == _type)
                {
                    // Kept equal to the lower bound in GetButtonPreferredSize.
                    return new Size(75, 23);
                }
            }
            return Size.Empty;
        }

        /// <summary>
        /// This method returns the preferred maximum control size for a control. Please remember that the specific custom control must implement this effect if this is to work properly; the
        /// default is to return a very large size (i.e. no preferred maximum size).
        /// </summary>
        /// <param name="control">The control to retrieve information.</param>
        public static Size GetMaximumSize(Control control)
        {
            IControlLayoutInformation controlLayoutInformation = control as IControlLayoutInformation;
            if (controlLayoutInformation != null)
            {
                return controlLayoutInformation.MaximumSize;
            }
            // Means no maximum. Callers that assign this value directly as a size get int.MaxValue
            // in both dimensions.
            return new Size(int.MaxValue, int.MaxValue);
        }

        /// <summary>
        /// A collection of helper methods for the ControlLayoutInformation class.
        /// </summary>
        public class Utility
        {
            private static StringFormat genericTextFormat;

            static Utility()
            {
                genericTextFormat = new StringFormat();
                // Trailing spaces count toward the measured width, so text ending in spaces is not
                // clipped.
                genericTextFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }

            /// <summary>
            /// Returns a reasonable preferred minimum size for a button control.
            /// </summary>
            /// <param name="control">The control to retrieve information.</param>
            public static Size GetButtonPreferredSize(Control control)
            {
                // Never smaller than 75 by 23.
                return Max(GetSingleLinePreferredSize(control, SystemInformation.Border3DSize.Width + 6, SystemInformation.Border3DSize.Height + 2), new Size(75, 23));
            }

            /// <summary>
            /// Returns a reasonable preferred minimum/maximum size for a TextBox.
            /// </summary>
            /// <param name="control">The control to retrieve information.</param>
            public static Size GetTextBoxPreferredSize(Control control)
            {
                return GetSingleLinePreferredSize(control, SystemInformation.Border3DSize.Width + 6, SystemInformation.Border3DSize.Height + 2);
            }

            /// <summary>
            /// Returns a reasonable preferred minimum/maximum size for a Label.
            /// </summary>
            /// <param name="control">The control to retrieve information.</param>
            public static Size GetLabelPreferredSize(Control control)
            {
                return GetSingleLinePreferredSize(control, 0, 0);
            }

            static Size GetSingleLinePreferredSize(Control control, int widthMargin, int heightMargin)
            {
                Size preferredSize;
                // Creating Graphics needs the control's window handle, so this creates the handle
                // if necessary. The Graphics is disposed straight after measuring.
                using (Graphics g = control.CreateGraphics())
                {
                    // A width of int.MaxValue prevents wrapping, so the result is a single-line
                    // measurement rounded up to whole pixels.
                    preferredSize = Size.Ceiling(g.MeasureString(control.Text, control.Font, Int32.MaxValue, genericTextFormat));
                }
                // The margin is applied to both sides; for example, a width margin of 8 adds 16.
                preferredSize.Width += widthMargin * 2;
                preferredSize.Height += heightMargin * 2;
                return preferredSize;
            }

            /// <summary>
            /// Returns a Size structure that represents the maximum of two Size structures
            /// </summary>
            public static Size Max(Size a, Size b)
            {
                return new Size(Math.Max(a.Width, b.Width), Math.Max(a.Height, b.Height));
            }

            /// <summary>
            /// Returns a Size structure that represents the minimum of two Size structures
            /// </summary>
            public static Size Min(Size a, Size b)
            {
                return new Size(Math.Min(a.Width, b.Width), Math.Min(a.Height, b.Height));
            }
        }
    }
}
