/*
 * A WinForms panel that shows one side's hearing instrument as a single table row: picture,
 * selection check box, description text and a clickable firmware-upgrade icon. Setting Side
 * mirrors the column order so the picture sits on the outer edge for that side. The check box's
 * checked and visibility changes both run one handler. That handler enables or disables the text
 * and icon, records the state in static per-side flags shared by every panel, and raises
 * SelectedChanged. InstrumentConnected hides the picture and check box and clears the row when no
 * instrument is present.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main
{
    public class InstrumentConnectionPanel : UserControl
    {
        public InstrumentConnectionPanel()
        {
            InitializeComponent();
            // Double buffering cuts flicker while the table relayouts and images redraw.
            DoubleBuffered = true;
        }

        private PFSToolTip _ToolTip;
        /// <summary>
        /// Created on first use, so the tooltip is built only once the panel itself exists.
        /// </summary>
        private PFSToolTip ToolTip
        {
            get
            {
                if (_ToolTip == null)
                {
                    _ToolTip = PFSToolTip.CreateToolTip(this);
                }
                return _ToolTip;
            }
        }

        /// <summary>
        /// Static, so the values are shared across all panels; the check box handler keeps the left
        /// and right flags in step with each side's Selected. chkbox_Status is not written in this
        /// class.
        /// </summary>
        public static bool right_Chkbox_Status = false;
        public static bool left_Chkbox_Status = false;
        public static bool chkbox_Status = false;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, where looking up translated strings is not wanted.
            if (!DesignMode)
            {
                ToolTip.SetToolTip(_FirmwareUpgradeNotification, UITranslator.GetString(InspireStringEnums.InspireStringKeys.Upgrade));
            }
        }

        private readonly TableLayoutPanel _TableLayoutPanel = new DoubleBufferedTableLayoutPanel();
        private readonly PictureBox _InstrumentPicture = new PictureBox();
        private readonly CheckBox _CheckBox = new AntiAliasCheckBox();
        private readonly AntiAliasLabel _InstrumentDescription = new AntiAliasLabel();
        private readonly PictureBox _FirmwareUpgradeNotification = new PictureBox();
        /// <summary>
        /// Builds the default Left layout: picture in column 0, check box in 1, description in 2
        /// (the only percent column, so it takes the leftover width) and upgrade icon in 3.
        /// VisibleChanged is wired to the same handler because Selected depends on the check box
        /// being visible.
        /// </summary>
        private void InitializeComponent()
        {
            _InstrumentPicture.Size = new Size(55, 55);
            _InstrumentPicture.SizeMode = PictureBoxSizeMode.Normal;
            _InstrumentPicture.Anchor = AnchorStyles.None;

            _CheckBox.Anchor = AnchorStyles.None;
            _CheckBox.AutoSize = true;
            _CheckBox.CheckedChanged += CheckBox_SelectedChanged;
            _CheckBox.VisibleChanged += CheckBox_SelectedChanged;

            _InstrumentDescription.AutoSize = true;
            _InstrumentDescription.TextAlign = ContentAlignment.MiddleCenter;
            _InstrumentDescription.Dock = DockStyle.Fill;
            _InstrumentDescription.Font = FontTheme.GetFont(ThemeFont.Small_Content);

            _FirmwareUpgradeNotification.Anchor = AnchorStyles.None;
            _FirmwareUpgradeNotification.Cursor = Cursors.Hand;
            _FirmwareUpgradeNotification.Image = (Image)ThemeDataManager.Instance.GetThemeImage(ThemeImage.Applicator_Upgrade_Notification);
            _FirmwareUpgradeNotification.SizeMode = PictureBoxSizeMode.AutoSize;
            _FirmwareUpgradeNotification.Click += FirmwareUpgradeNotification_Click;

            _TableLayoutPanel.RowCount = 1;
            _TableLayoutPanel.RowStyles.Clear();
            _TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _TableLayoutPanel.ColumnCount = 4;
            _TableLayoutPanel.ColumnStyles.Clear();
            _TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            _TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            _TableLayoutPanel.Controls.Add(_InstrumentPicture, 0, 0);
            _TableLayoutPanel.Controls.Add(_CheckBox, 1, 0);
            _TableLayoutPanel.Controls.Add(_InstrumentDescription, 2, 0);
            _TableLayoutPanel.Controls.Add(_FirmwareUpgradeNotification, 3, 0);
            _TableLayoutPanel.Dock = DockStyle.Fill;

            Controls.Add(_TableLayoutPanel);
        }

        private Side _Side = Side.Left;
        /// <summary>
        /// The setter validates first, so an invalid value throws before _Side or the layout
        /// changes. For Right the columns become picture 3, check box 2, description 1, icon 0.
        /// Each column style is then reassigned so the description column stays the single 100%
        /// column.
        /// </summary>
        public Side Side
        {
            get
            {
                return _Side;
            }
            set
            {
                switch (value)
                {
                    case Side.Left:
                    case Side.Right:
                        _Side = value;
                        break;
                    default:
                        throw new ArgumentException("Side must be Left or Right");
                }

                using (new LayoutSentry(_TableLayoutPanel, true))
                {
                    int picCol = (value == Side.Left) ? 0 : 3;
                    int checkCol = (value == Side.Left) ? 1 : 2;
                    int descCol = (value == Side.Left) ? 2 : 1;
                    int updateCol = (value == Side.Left) ? 3 : 0;
                    _TableLayoutPanel.SetColumn(_InstrumentPicture, picCol);
                    _TableLayoutPanel.ColumnStyles[picCol] = new ColumnStyle(SizeType.AutoSize);
                    _TableLayoutPanel.SetColumn(_CheckBox, checkCol);
                    _TableLayoutPanel.ColumnStyles[checkCol] = new ColumnStyle(SizeType.AutoSize);
                    _TableLayoutPanel.SetColumn(_InstrumentDescription, descCol);
                    _TableLayoutPanel.ColumnStyles[descCol] = new ColumnStyle(SizeType.Percent, 100);
                    _TableLayoutPanel.SetColumn(_FirmwareUpgradeNotification, updateCol);
                    _TableLayoutPanel.ColumnStyles[updateCol] = new ColumnStyle(SizeType.AutoSize);
                }
            }
        }

        /// <summary>
        /// Write-only. Passing false hides the picture and check box, which makes Selected false
        /// through the visibility handler. It also empties the description and hides the upgrade
        /// icon. Passing true only shows the picture and check box again.
        /// </summary>
        public bool InstrumentConnected
        {
            set
            {
                using (new LayoutSentry(_TableLayoutPanel, true))
                {
                    _InstrumentPicture.Visible = value;
                    _CheckBox.Visible = value;
                    if (!value)
                    {
                        DescriptionText = new string[] { };
                        FirmwareUpgradeAvailable = false;
                    }
                }
            }
        }

        public string[] DescriptionText
        {
            get
            {
                return _InstrumentDescription.Text.Split(Environment.NewLine.ToCharArray());
            }
            set
            {
                // Each array entry becomes one line. An empty array gives empty text, which is how
                // InstrumentConnected clears the row.
                _InstrumentDescription.Text = string.Join(Environment.NewLine, value);
            }
        }

        public bool FirmwareUpgradeAvailable
        {
            get
            {
                return _FirmwareUpgradeNotification.Visible;
            }
            set
            {
                _FirmwareUpgradeNotification.Visible = value;
            }
        }

        public Image InstrumentImage
        {
            get
            {
                return _InstrumentPicture.Image;
            }
            set
            {
                _InstrumentPicture.Image = value;
            }
        }

        /// <summary>
        /// True only while the check box is both visible and checked. The setter changes Checked
        /// even when the box is hidden, so the getter can still return false after Selected = true.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                return _CheckBox.Visible && _CheckBox.Checked;
            }
            set
            {
                _CheckBox.Checked = value;
            }
        }

        public event EventHandler SelectedChanged;
        /// <summary>
        /// Runs on every check or visibility change of the check box. The Side and Selected pair
        /// picks which static flag to set; for example, a Right panel going unselected sets
        /// right_Chkbox_Status to false. Subscribers then get the original event args with this
        /// panel as sender.
        /// </summary>
        private void CheckBox_SelectedChanged(object sender, EventArgs e)
        {
            
            _InstrumentDescription.Enabled = Selected;
            _FirmwareUpgradeNotification.Enabled = Selected;
            
            if(Side == Side.Left && Selected==true)
            {
                left_Chkbox_Status = true;
            }
            else if (Side == Side.Right && Selected == true)
            {
                right_Chkbox_Status = true;
            }
            if (Side == Side.Left && Selected == false)
            {
                left_Chkbox_Status = false;
            }
            else if (Side == Side.Right && Selected == false)
            {
                right_Chkbox_Status = false;
            }
            if (SelectedChanged != null)
            {
                SelectedChanged(this, e);
            }
        }
        
        /// <summary>
        /// Re-raises the icon click as FirmwareUpgradeClicked, with the panel as sender, so callers
        /// need not know the icon control.
        /// </summary>
        private void FirmwareUpgradeNotification_Click(object sender, EventArgs e)
        {
            if (FirmwareUpgradeClicked != null)
            {
                FirmwareUpgradeClicked(this, EventArgs.Empty);
            }
        }
        public event EventHandler FirmwareUpgradeClicked;
    }
}
