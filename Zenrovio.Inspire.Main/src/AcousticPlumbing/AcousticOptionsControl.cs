/*
 * Builds two columns of radio buttons at run time, categories on the left and items on the right,
 * with a vertical separator sized to the taller column. The makeCompact constructor shifts the
 * column positions and the labels left. Initialize reads those positions, so it must run after
 * construction. Every member except ItemHeaderText and Dispose needs Initialize to have run first,
 * because the panels are created there. Callers then fetch buttons by index to set their text and
 * state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
    public partial class AcousticOptionsControl : UserControl
    {
        /// <summary>
        /// Created in Initialize rather than by the designer, so they are null until it runs.
        /// </summary>
        private DoubleBufferedTableLayoutPanel _CategoryLayoutPanel;
        private DoubleBufferedTableLayoutPanel _ItemLayoutPanel;
        /// <summary>
        /// Top-left corners of the two button columns; the compact constructor may replace them
        /// before Initialize uses them.
        /// </summary>
        private readonly Point CategoryPanelLocation = new Point(18, 24);
        private readonly Point ItemPanelLocation = new Point(230, 24);
        /// <summary>
        /// Fixed button sizes, also used as row heights when sizing the separator.
        /// </summary>
        private readonly Size CategoryRadioSize = new Size(200, 33);
        private readonly Size ItemRadioSize = new Size(125, 21);

        public AcousticOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Compact layout moves the category column from x 18 to 8 and the item column from 230 to
        /// 210, keeping y at 24.
        /// </summary>
        public AcousticOptionsControl(bool makeCompact)
            : this()
        {
            if (makeCompact)
            {
                CategoryPanelLocation = new Point(8, CategoryPanelLocation.Y);
                ItemPanelLocation = new Point(210, ItemPanelLocation.Y);

                // Move the labels to the left, too, so they line up with the corresponding radio buttons
                ItemLabel.Left = 208;
                SeparatingPanel.Left = 200;
            }
        }

        /// <summary>
        /// Equals the categoryCount passed to Initialize.
        /// </summary>
        internal int MaxCategoryCount
        {
            get { return _CategoryLayoutPanel.RowCount; }
        }

        internal int MaxItemCount
        {
            get { return _ItemLayoutPanel.RowCount; }
        }

        internal string ItemHeaderText
        {
            get { return ItemLabel.Text; }
            set { ItemLabel.Text = value; }
        }

        /// <summary>
        /// Each panel is one auto-sized column with one auto-sized row per button, so the button at
        /// index i sits in row i. The separator takes the taller column's height; for example, 3
        /// categories and 6 items give max(3 × 33, 6 × 21) = 126.
        /// </summary>
        internal void Initialize(int categoryCount, int maxItemCount)
        {
            // 
            // _CategoryLayoutPanel
            // 
            _CategoryLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _CategoryLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _CategoryLayoutPanel.AutoSize = true;
            _CategoryLayoutPanel.Location = CategoryPanelLocation;
            _CategoryLayoutPanel.Padding = new Padding(0);

            this._CategoryLayoutPanel.ColumnCount = 1;
            this._CategoryLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            this._CategoryLayoutPanel.RowCount = categoryCount;
            for (int i = 0; i < this._CategoryLayoutPanel.RowCount; i++)
            {
                this._CategoryLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }

            // 
            // _ItemLayoutPanel
            // 
            _ItemLayoutPanel = new DoubleBufferedTableLayoutPanel();
            _ItemLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _ItemLayoutPanel.AutoSize = true;
            _ItemLayoutPanel.Location = ItemPanelLocation;
            _ItemLayoutPanel.Padding = new Padding(0);
            // Keeps the item column at least one button wide, even when maxItemCount is zero.
            _ItemLayoutPanel.MinimumSize = new Size(ItemRadioSize.Width, 0);

            this._ItemLayoutPanel.ColumnCount = 1;
            this._ItemLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            this._ItemLayoutPanel.RowCount = maxItemCount;
            for (int i = 0; i < this._ItemLayoutPanel.RowCount; i++)
            {
                this._ItemLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }

            // 
            // Create radio buttons based on the existing categories
            // 

            Font radioFont = FontTheme.GetFont(ThemeFont.WhiteLabel);
            for (int i = 0; i < this._CategoryLayoutPanel.RowCount; i++)
            {
                AntiAliasRadioButton categoryRadioButton = new AntiAliasRadioButton();
                // Names carry the index, for example "CategoryRadioButton0", formatted with the
                // invariant culture so they do not vary with the user's locale.
                categoryRadioButton.Name = "CategoryRadioButton" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                categoryRadioButton.BackColor = Color.Transparent;
                categoryRadioButton.Font = radioFont;
                categoryRadioButton.Margin = new Padding(0);
                categoryRadioButton.Size = CategoryRadioSize;
                categoryRadioButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                categoryRadioButton.TextImageRelation = TextImageRelation.ImageBeforeText;
                this._CategoryLayoutPanel.Controls.Add(categoryRadioButton);
            }
            this.Controls.Add(this._CategoryLayoutPanel);

            //
            // loop through and create all the radio buttons for items
            //
            for (int i = 0; i < this._ItemLayoutPanel.RowCount; i++)
            {
                AntiAliasRadioButton radioButton = new AntiAliasRadioButton();
                radioButton.Name = "ItemRadioButton" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                radioButton.BackColor = Color.Transparent;
                radioButton.Font = radioFont;
                radioButton.Margin = new Padding(0);
                radioButton.Size = ItemRadioSize;
                this._ItemLayoutPanel.Controls.Add(radioButton);
            }
            this.Controls.Add(this._ItemLayoutPanel);

            //
            // set height of the spacing panel
            //
            SeparatingPanel.Height = Math.Max(_CategoryLayoutPanel.RowCount * CategoryRadioSize.Height  , _ItemLayoutPanel.RowCount * ItemRadioSize.Height);
        }

        /// <summary>
        /// Returns the specified Category radio button
        /// </summary>
        /// <param name="index">index of the category radio button to get</param>
        /// <returns><see cref="AntiAliasRadioButton"/></returns>
        /// <exception cref="ArgumentOutOfRangeException">If the requested index is larger than the max number of buttons</exception>
        public AntiAliasRadioButton GetCategoryRadioButton(int index)
        {
            // Controls[index] matches the row because buttons were added in row order and nothing
            // else is added to the panel.
            if (index >= _CategoryLayoutPanel.RowCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            return _CategoryLayoutPanel.Controls[index] as AntiAliasRadioButton;

        }
        /// <summary>
        /// Returns the specified Item radio button
        /// </summary>
        /// <param name="index">index of the item radio button to get</param>
        /// <returns><see cref="AntiAliasRadioButton"/></returns>
        /// <exception cref="ArgumentOutOfRangeException">If the requested index is larger than the max number of buttons</exception>
        public AntiAliasRadioButton GetItemRadioButton(int index)
        {
            if(index >= _ItemLayoutPanel.RowCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            return _ItemLayoutPanel.Controls[index] as AntiAliasRadioButton;
        }

        /// <summary>
        /// Disposing the components container also releases the theme provider and resource chooser
        /// the designer created with it; child controls are disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
