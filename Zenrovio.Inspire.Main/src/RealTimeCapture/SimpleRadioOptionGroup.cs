using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// A group of radio buttons with no label.
    /// </summary>
    public class SimpleRadioOptionGroup : DoubleBufferedTableLayoutPanel
    {
        private IContainer components;
        private List<AntiAliasRadioButton> _RadioButtons = new List<AntiAliasRadioButton>();
        private int _RadioVerticalMargin = 3;

        /// <summary>
        /// Creates the group
        /// </summary>
        public SimpleRadioOptionGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The auto size for the control changed so this triggers a resizing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            // RowCount 0 gives positive infinity, but with no rows the loop assigns nothing.
            float height = 100.0f / RowCount;

            foreach (RowStyle row in RowStyles)
            {
                if (this.AutoSize)
                {
                    row.SizeType = SizeType.AutoSize;
                }
                else
                {
                    row.SizeType = SizeType.Percent;
                    row.Height = height;
                }
            }
            base.OnAutoSizeChanged(e);
        }

        /// <summary>
        /// Sets and gets the number of radio buttons. This MUST be set!
        /// </summary>
        public int RadioButtonCount
        {
            // The count is stored as RowCount, one button per row in a single column.
            get { return RowCount; }
            set
            {
                // The column layout is forced to one auto-sized column so that each button gets
                // its own row.
                if (ColumnCount != 1)
                {
                    ColumnCount = 1;
                    ColumnStyles.Clear();
                    ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                }

                //reset the buttons and rows
                _RadioButtons.Clear();
                // Clearing Controls also removes any non-button child, and the old buttons are
                // detached but not disposed.
                Controls.Clear();
                RowStyles.Clear();
                RowCount = value;

                // For example, 4 buttons give 25 percent each; a count of 0 gives infinity, but
                // then no rows are added.
                float height = 100.0f / RowCount;

                //initialize the map
                for (int i = 0; i < value; ++i)
                {
                    if (this.AutoSize)
                    {
                        RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    }
                    else
                    {
                        RowStyles.Add(new RowStyle(SizeType.Percent, height));
                    }

                    AntiAliasRadioButton button = new AntiAliasRadioButton();
                    button.Anchor = AnchorStyles.Left;
                    button.AutoSize = true;
                    button.TabIndex = i;
                    button.TabStop = true;
                    // This placeholder text stays until a controller assigns a label.
                    button.Text = "button " + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    button.UseVisualStyleBackColor = true;
                    // The margin is read from the property at creation; changing it later updates
                    // existing buttons through the RadioVerticalMargin setter.
                    button.Margin = new Padding(0, RadioVerticalMargin, 0, RadioVerticalMargin);
                    Controls.Add(button);
                    _RadioButtons.Add(button);
                }
            }
        }

        /// <summary>
        /// Gets the radio button associated with an index or null if not available.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public AntiAliasRadioButton GetByIndex(int index)
        {
            // A negative index is not guarded here, so the list indexer throws
            // ArgumentOutOfRangeException.
            if (index >= _RadioButtons.Count)
            {
                return null;
            }

            return _RadioButtons[index];
        }

        /// <summary>
        /// Gets or sets the vertical margin for each radio button
        /// </summary>
        public int RadioVerticalMargin
        {
            get { return _RadioVerticalMargin; }
            set
            {
                _RadioVerticalMargin = value;
                foreach (Control button in this.Controls)
                {
                    // The left and right margins are kept; only the top and bottom margins change.
                    button.Margin = new Padding(button.Margin.Left, _RadioVerticalMargin, button.Margin.Right, _RadioVerticalMargin);
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
