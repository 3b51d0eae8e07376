/*
 * Renders one update in the Application Updates dialog as a WinForms row: a single-column table
 * stacks the short description, help link, long description, download size and download time. Each
 * property setter stores its value and also pushes it into the matching label, so the displayed
 * text always follows the last assignment. Clicks and double-clicks on any label, and mouse-downs
 * on the table between labels, are all forwarded to the row-level events so that the containing
 * dialog can react to the whole row. SelectRow and UnselectRow swap every control between two
 * static color schemes. The table's Resize handler keeps the control's height equal to the bottom
 * of the last label.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
    //
    // Summary:
    //     This class represents an application update in the Application Updates dialog box.
    //
    public class ApplicationUpdateControl : UserControl
    {
        //
        // Summary:
        //     This event is fired when the update is clicked in the Application Updates dialog box.
        //
        public event EventHandler ApplicationUpdatesRowClicked;
        //
        // Summary:
        //     This event is fired when the update is double clicked in the Application Updates dialog box.
        //
        public event EventHandler ApplicationUpdatesRowDoubleClicked;
        //
        // Summary:
        //     Initializes a new instance of the ApplicationUpdateControl class.
        //
        // Parameters:
        //   shortDescription:
        //     The short description of the update.
        //
        //   helpUrl:
        //     The http url that contains help information about the update.
        //
        //   longDescription:
        //     A long description of the update.
        //
        //   downloadSize:
        //     The size of the download.
        //
        //   downloadTime:
        //     The estimated download time.
        public ApplicationUpdateControl(string shortDescription, string helpUrl, string longDescription, string downloadSize, string downloadTime)
        {
            // Must run first, because InitializeLabels and every property setter write to labels
            // that this call creates.
            InitializeComponent();
            // Applies the unselected colors and placeholder texts; the setters below then replace
            // each placeholder with the real value.
            InitializeLabels();
            ShortDescription = shortDescription;
            HelpUrl = helpUrl;
            LongDescription = longDescription;
            DownloadSize = downloadSize;
            DownloadTime = downloadTime;
        }

        //
        // Summary:
        //     Gets or sets the short description of the update.
        //
        public string ShortDescription
        {
            get
            {
                return m_shortDescription;
            }
            set
            {
                m_shortDescription = value;
                m_shortDescriptionLabel.Text = value;
            }
        }

        /// <summary>
        /// The backing fields keep the raw values returned by the getters, independent of whatever
        /// text the labels later show.
        /// </summary>
        private string m_shortDescription;

        private string m_helpUrl;

        private string m_longDescription;

        private string m_downloadSize;

        private string m_downloadTime;

        private IContainer components;

        private TableLayoutPanel m_tableLayoutPanel;

        /// <summary>
        /// The label fields are public, so code outside the control can change a label's text or
        /// colors without updating the backing field.
        /// </summary>
        public Label m_shortDescriptionLabel;

        public LinkLabel m_helpLink;

        public Label m_longDescriptionLabel;

        public Label m_downloadTimeLabel;

        public Label m_downloadSizeLabel;

        //
        // Summary:
        //     Gets or sets the http url contains information about the update.
        //
        public string HelpUrl
        {
            get
            {
                return m_helpUrl;
            }
            set
            {
                m_helpUrl = value;
                // The link shows the URL itself, and m_helpLink_LinkClicked later passes this
                // displayed text to Process.Start.
                m_helpLink.Text = value;
                // Hidden when the URL is empty or only whitespace; for example "  " trims to
                // length 0, so the link is not shown.
                m_helpLink.Visible = value.Trim().Length > 0;
            }
        }

        //
        // Summary:
        //     Gets or sets the description of the update.
        //
        public string LongDescription
        {
            get
            {
                return m_longDescription;
            }
            set
            {
                m_longDescription = value;
                m_longDescriptionLabel.Text = value;
            }
        }

        //
        // Summary:
        //     Gets or sets the size of the download.
        //
        public string DownloadSize
        {
            get
            {
                return m_downloadSize;
            }
            set
            {
                m_downloadSize = value;
                m_downloadSizeLabel.Text = value;
            }
        }

        //
        // Summary:
        //     Gets or sets the estimated download time.
        //
        public string DownloadTime
        {
            get
            {
                return m_downloadTime;
            }
            set
            {
                m_downloadTime = value;
                m_downloadTimeLabel.Text = value;
            }
        }

        /// <summary>
        /// Uses the same unselected scheme as UnselectRow, except that the control's own BackColor
        /// is left to the designer value.
        /// </summary>
        private void InitializeLabels()
        {
            m_tableLayoutPanel.BackColor = BACKGROUND_COLOR;
            m_downloadSizeLabel.BackColor = BACKGROUND_COLOR;
            m_downloadSizeLabel.ForeColor = UPDATE_INFO_COLOR;
            m_downloadSizeLabel.Text = "Download Size: ";
            m_downloadTimeLabel.BackColor = BACKGROUND_COLOR;
            m_downloadTimeLabel.ForeColor = UPDATE_INFO_COLOR;
            m_downloadTimeLabel.Text = "Download time: ";
            m_longDescriptionLabel.BackColor = BACKGROUND_COLOR;
            m_longDescriptionLabel.ForeColor = UPDATE_INFO_COLOR;
            m_longDescriptionLabel.Text = "Long Description:";
            m_helpLink.BackColor = BACKGROUND_COLOR;
            m_helpLink.LinkColor = HELP_LINK_COLOR;
            m_helpLink.Text = "Web Link URL:";
            m_shortDescriptionLabel.BackColor = BACKGROUND_COLOR;
            m_shortDescriptionLabel.ForeColor = SHORT_DESCRIPTION_COLOR;
            m_shortDescriptionLabel.Text = " Short Description:";
        }

        //
        // Summary:
        //     Sets the back color of the row to the selected row color.
        //
        public void SelectRow()
        {
            // The control's BackColor matters because its right padding of 20 leaves a strip that
            // the docked table does not cover.
            BackColor = SystemColors.Highlight;
            m_tableLayoutPanel.BackColor = SELECTED_BACKGROUND_COLOR;
            m_shortDescriptionLabel.BackColor = SELECTED_BACKGROUND_COLOR;
            m_shortDescriptionLabel.ForeColor = SHORT_DESCRIPTION_SELECTED_COLOR;
            m_helpLink.BackColor = SELECTED_BACKGROUND_COLOR;
            m_helpLink.LinkColor = HELP_LINK_SELECTED_COLOR;
            m_longDescriptionLabel.BackColor = SELECTED_BACKGROUND_COLOR;
            m_longDescriptionLabel.ForeColor = UPDATE_INFO_SELECTED_COLOR;
            m_downloadSizeLabel.BackColor = SELECTED_BACKGROUND_COLOR;
            m_downloadSizeLabel.ForeColor = UPDATE_INFO_SELECTED_COLOR;
            m_downloadTimeLabel.BackColor = SELECTED_BACKGROUND_COLOR;
            m_downloadTimeLabel.ForeColor = UPDATE_INFO_SELECTED_COLOR;
        }

        //
        // Summary:
        //     Sets the back color of the row to the unselected row color.
        //
        public void UnselectRow()
        {
            BackColor = BACKGROUND_COLOR;
            m_tableLayoutPanel.BackColor = BACKGROUND_COLOR;
            m_shortDescriptionLabel.BackColor = BACKGROUND_COLOR;
            m_shortDescriptionLabel.ForeColor = SHORT_DESCRIPTION_COLOR;
            m_helpLink.BackColor = BACKGROUND_COLOR;
            m_helpLink.LinkColor = HELP_LINK_COLOR;
            m_longDescriptionLabel.BackColor = BACKGROUND_COLOR;
            m_longDescriptionLabel.ForeColor = UPDATE_INFO_COLOR;
            m_downloadSizeLabel.BackColor = BACKGROUND_COLOR;
            m_downloadSizeLabel.ForeColor = UPDATE_INFO_COLOR;
            m_downloadTimeLabel.BackColor = BACKGROUND_COLOR;
            m_downloadTimeLabel.ForeColor = UPDATE_INFO_COLOR;
        }

        private void m_tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            // The download-time label sits in the last row, row 4, and the table is at 0,0, so its
            // Bottom gives the content height; with the designer values this is 57 + 13 = 70.
            Height = m_downloadTimeLabel.Bottom;
        }

        /// <summary>
        /// Mouse-downs on the table itself, such as in gaps between labels, count as clicks on the
        /// row.
        /// </summary>
        private void m_tableLayoutPanel_MouseDown(object sender, MouseEventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_helpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The row click is raised before the launch, so the row reacts even if starting the
            // link fails.
            OnApplicationUpdatesRowClicked();
            try
            {
                // Any exception thrown by Process.Start is caught and discarded, so the handler
                // returns normally.
                Process.Start(m_helpLink.Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each label's Click and DoubleClick handler only forwards to the row-level raisers, so a
        /// click anywhere on the row looks the same to subscribers.
        /// </summary>
        private void m_shortDescriptionLabel_Click(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_shortDescriptionLabel_DoubleClick(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowDoubleClicked();
        }

        private void m_helpLink_Click(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_helpLink_DoubleClick(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowDoubleClicked();
        }

        private void m_longDescriptionLabel_Click(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_longDescriptionLabel_DoubleClick(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowDoubleClicked();
        }

        private void m_downloadSizeLabel_Click(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_downloadSizeLabel_DoubleClick(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowDoubleClicked();
        }

        private void m_downloadTimeLabel_Click(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowClicked();
        }

        private void m_downloadTimeLabel_DoubleClick(object sender, EventArgs e)
        {
            OnApplicationUpdatesRowDoubleClicked();
        }

        //
        // Summary:
        //     This method is called whenever the ApplicationUpdatesRowClicked event is fired.
        //     The sender is the current ApplicationUpdateControl.
        protected virtual void OnApplicationUpdatesRowClicked()
        {
            // A C# event with no subscribers is null, so the check prevents a
            // NullReferenceException; the sender is always this control and the arguments are
            // always empty.
            if (ApplicationUpdatesRowClicked != null)
            {
                ApplicationUpdatesRowClicked(this, EventArgs.Empty);
            }
        }

        //
        // Summary:
        //     This method is called whenever the ApplicationUpdatesRowDoubleClicked event is
        //     fired. The sender is the current ApplicationUpdateControl.
        protected virtual void OnApplicationUpdatesRowDoubleClicked()
        {
            if (ApplicationUpdatesRowDoubleClicked != null)
            {
                ApplicationUpdatesRowDoubleClicked(this, EventArgs.Empty);
            }
        }

        //
        // Summary:
        //     Clean up any resources being used.
        //
        // Parameters:
        //   disposing:
        //     A Boolean value indicating whether the resources should be released or not.
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only when disposing is true; base.Dispose then
            // disposes the child controls added to Controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //
        // Summary:
        //     Required method for Designer support - do not modify the contents of this method
        //     with the code editor.
        private void InitializeComponent()
        {
            m_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            m_downloadSizeLabel = new System.Windows.Forms.Label();
            m_downloadTimeLabel = new System.Windows.Forms.Label();
            m_longDescriptionLabel = new System.Windows.Forms.Label();
            m_helpLink = new System.Windows.Forms.LinkLabel();
            m_shortDescriptionLabel = new System.Windows.Forms.Label();
            m_tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            m_tableLayoutPanel.AutoSize = true;
            m_tableLayoutPanel.ColumnCount = 1;
            m_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
            m_tableLayoutPanel.Controls.Add(m_downloadSizeLabel, 0, 3);
            m_tableLayoutPanel.Controls.Add(m_downloadTimeLabel, 0, 4);
            m_tableLayoutPanel.Controls.Add(m_longDescriptionLabel, 0, 2);
            m_tableLayoutPanel.Controls.Add(m_helpLink, 0, 1);
            m_tableLayoutPanel.Controls.Add(m_shortDescriptionLabel, 0, 0);
            m_tableLayoutPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            m_tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            m_tableLayoutPanel.Name = "m_tableLayoutPanel";
            m_tableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            m_tableLayoutPanel.RowCount = 5;
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            m_tableLayoutPanel.Size = new System.Drawing.Size(529, 119);
            m_tableLayoutPanel.TabIndex = 0;
            m_tableLayoutPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(m_tableLayoutPanel_MouseDown);
            m_tableLayoutPanel.Resize += new System.EventHandler(m_tableLayoutPanel_Resize);
            m_downloadSizeLabel.AutoSize = true;
            m_downloadSizeLabel.Dock = System.Windows.Forms.DockStyle.Top;
            m_downloadSizeLabel.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_downloadSizeLabel.Location = new System.Drawing.Point(3, 44);
            m_downloadSizeLabel.Name = "m_downloadSizeLabel";
            m_downloadSizeLabel.Size = new System.Drawing.Size(519, 13);
            m_downloadSizeLabel.TabIndex = 14;
            m_downloadSizeLabel.DoubleClick += new System.EventHandler(m_downloadSizeLabel_DoubleClick);
            m_downloadSizeLabel.Click += new System.EventHandler(m_downloadSizeLabel_Click);
            m_downloadTimeLabel.AutoSize = true;
            m_downloadTimeLabel.Dock = System.Windows.Forms.DockStyle.Top;
            m_downloadTimeLabel.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_downloadTimeLabel.Location = new System.Drawing.Point(3, 57);
            m_downloadTimeLabel.Name = "m_downloadTimeLabel";
            m_downloadTimeLabel.Size = new System.Drawing.Size(519, 13);
            m_downloadTimeLabel.TabIndex = 13;
            m_downloadTimeLabel.DoubleClick += new System.EventHandler(m_downloadTimeLabel_DoubleClick);
            m_downloadTimeLabel.Click += new System.EventHandler(m_downloadTimeLabel_Click);
            m_longDescriptionLabel.AutoSize = true;
            m_longDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_longDescriptionLabel.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_longDescriptionLabel.Location = new System.Drawing.Point(3, 31);
            m_longDescriptionLabel.Name = "m_longDescriptionLabel";
            m_longDescriptionLabel.Size = new System.Drawing.Size(519, 13);
            m_longDescriptionLabel.TabIndex = 12;
            m_longDescriptionLabel.DoubleClick += new System.EventHandler(m_longDescriptionLabel_DoubleClick);
            m_longDescriptionLabel.Click += new System.EventHandler(m_longDescriptionLabel_Click);
            m_helpLink.AutoSize = true;
            m_helpLink.Dock = System.Windows.Forms.DockStyle.Top;
            m_helpLink.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            m_helpLink.Location = new System.Drawing.Point(3, 18);
            m_helpLink.Name = "m_helpLink";
            m_helpLink.Size = new System.Drawing.Size(519, 13);
            m_helpLink.TabIndex = 4;
            m_helpLink.DoubleClick += new System.EventHandler(m_helpLink_DoubleClick);
            m_helpLink.Click += new System.EventHandler(m_helpLink_Click);
            m_helpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_helpLink_LinkClicked);
            m_shortDescriptionLabel.AutoSize = true;
            m_shortDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            m_shortDescriptionLabel.Font = new System.Drawing.Font("Verdana", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            m_shortDescriptionLabel.Location = new System.Drawing.Point(3, 0);
            m_shortDescriptionLabel.Name = "m_shortDescriptionLabel";
            m_shortDescriptionLabel.Size = new System.Drawing.Size(519, 18);
            m_shortDescriptionLabel.TabIndex = 1;
            m_shortDescriptionLabel.DoubleClick += new System.EventHandler(m_shortDescriptionLabel_DoubleClick);
            m_shortDescriptionLabel.Click += new System.EventHandler(m_shortDescriptionLabel_Click);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Window;
            Controls.Add(m_tableLayoutPanel);
            base.Name = "ApplicationUpdateControl";
            base.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
            base.Size = new System.Drawing.Size(549, 119);
            m_tableLayoutPanel.ResumeLayout(false);
            m_tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Unselected scheme: window background, dark orange short description, blue link and
        /// control-text details.
        /// </summary>
        private static System.Drawing.Color BACKGROUND_COLOR = SystemColors.Window;

        /// <summary>
        /// Selected scheme: highlight background with highlight text for all three text roles, used
        /// only by SelectRow.
        /// </summary>
        private static System.Drawing.Color SELECTED_BACKGROUND_COLOR = SystemColors.Highlight;

        private static System.Drawing.Color SHORT_DESCRIPTION_COLOR = System.Drawing.Color.DarkOrange;

        private static System.Drawing.Color HELP_LINK_COLOR = System.Drawing.Color.Blue;

        private static System.Drawing.Color UPDATE_INFO_COLOR = SystemColors.ControlText;

        private static System.Drawing.Color SHORT_DESCRIPTION_SELECTED_COLOR = SystemColors.HighlightText;

        private static System.Drawing.Color HELP_LINK_SELECTED_COLOR = SystemColors.HighlightText;

        private static System.Drawing.Color UPDATE_INFO_SELECTED_COLOR = SystemColors.HighlightText;
    }
}
