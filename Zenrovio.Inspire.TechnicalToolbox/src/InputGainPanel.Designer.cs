namespace Zenrovio.Inspire.TechnicalToolbox
{
    partial class InputGainPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutInputGain = new System.Windows.Forms.TableLayoutPanel();
            this.m_rightInputGainGraph = new Zenrovio.Graphing.GraphControl.GraphControl();
            this.m_leftInputGainGraph = new Zenrovio.Graphing.GraphControl.GraphControl();
            this.m_rightInputGainChoicePanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.exportRightLinkLabel = new System.Windows.Forms.LinkLabel();
            this.rightDeselectAllLinkLabel = new System.Windows.Forms.LinkLabel();
            this.rightSelectAllLinkLabel = new System.Windows.Forms.LinkLabel();
            this.rightCustomSlider = new System.Windows.Forms.TrackBar();
            this.m_leftInputGainChoicePanel = new System.Windows.Forms.TableLayoutPanel();
            this.leftCustomSlider = new System.Windows.Forms.TrackBar();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.exportLeftLinkLabel = new System.Windows.Forms.LinkLabel();
            this.leftDeselectAllLinkLabelClicked = new System.Windows.Forms.LinkLabel();
            this.leftSelectAllLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.inputGainRadioButton = new System.Windows.Forms.RadioButton();
            this.inputOutputRadioButton = new System.Windows.Forms.RadioButton();
            this.tableLayoutInputGain.SuspendLayout();
            this.m_rightInputGainChoicePanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightCustomSlider)).BeginInit();
            this.m_leftInputGainChoicePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.leftCustomSlider)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutInputGain
            // 
            this.tableLayoutInputGain.ColumnCount = 2;
            this.tableLayoutInputGain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutInputGain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutInputGain.Controls.Add(this.m_rightInputGainGraph, 0, 1);
            this.tableLayoutInputGain.Controls.Add(this.m_leftInputGainGraph, 1, 1);
            this.tableLayoutInputGain.Controls.Add(this.m_rightInputGainChoicePanel, 0, 2);
            this.tableLayoutInputGain.Controls.Add(this.m_leftInputGainChoicePanel, 1, 2);
            this.tableLayoutInputGain.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutInputGain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutInputGain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutInputGain.Name = "tableLayoutInputGain";
            this.tableLayoutInputGain.RowCount = 3;
            this.tableLayoutInputGain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutInputGain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutInputGain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutInputGain.Size = new System.Drawing.Size(1219, 845);
            this.tableLayoutInputGain.TabIndex = 0;
            // 
            // m_rightInputGainGraph
            // 
            this.m_rightInputGainGraph.BackColor = System.Drawing.Color.Transparent;
            this.m_rightInputGainGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_rightInputGainGraph.Location = new System.Drawing.Point(3, 43);
            this.m_rightInputGainGraph.Name = "m_rightInputGainGraph";
            this.m_rightInputGainGraph.Size = new System.Drawing.Size(603, 639);
            this.m_rightInputGainGraph.TabIndex = 0;
            // 
            // m_leftInputGainGraph
            // 
            this.m_leftInputGainGraph.BackColor = System.Drawing.Color.Transparent;
            this.m_leftInputGainGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_leftInputGainGraph.Location = new System.Drawing.Point(612, 43);
            this.m_leftInputGainGraph.Name = "m_leftInputGainGraph";
            this.m_leftInputGainGraph.Size = new System.Drawing.Size(604, 639);
            this.m_leftInputGainGraph.TabIndex = 1;
            // 
            // m_rightInputGainChoicePanel
            // 
            this.m_rightInputGainChoicePanel.AutoScroll = true;
            this.m_rightInputGainChoicePanel.BackColor = System.Drawing.Color.Transparent;
            this.m_rightInputGainChoicePanel.ColumnCount = 8;
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_rightInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_rightInputGainChoicePanel.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.m_rightInputGainChoicePanel.Controls.Add(this.rightCustomSlider, 4, 0);
            this.m_rightInputGainChoicePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_rightInputGainChoicePanel.Location = new System.Drawing.Point(3, 688);
            this.m_rightInputGainChoicePanel.Name = "m_rightInputGainChoicePanel";
            this.m_rightInputGainChoicePanel.RowCount = 5;
            this.m_rightInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_rightInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_rightInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_rightInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_rightInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_rightInputGainChoicePanel.Size = new System.Drawing.Size(603, 154);
            this.m_rightInputGainChoicePanel.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.m_rightInputGainChoicePanel.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.exportRightLinkLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rightDeselectAllLinkLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rightSelectAllLinkLabel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(179, 30);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // exportRightLinkLabel
            // 
            this.exportRightLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.exportRightLinkLabel.AutoSize = true;
            this.exportRightLinkLabel.Location = new System.Drawing.Point(129, 8);
            this.exportRightLinkLabel.Name = "exportRightLinkLabel";
            this.exportRightLinkLabel.Size = new System.Drawing.Size(37, 13);
            this.exportRightLinkLabel.TabIndex = 4;
            this.exportRightLinkLabel.TabStop = true;
            this.exportRightLinkLabel.Text = "Export";
            this.exportRightLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.exportRightLinkLabel_LinkClicked);
            // 
            // rightDeselectAllLinkLabel
            // 
            this.rightDeselectAllLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightDeselectAllLinkLabel.AutoSize = true;
            this.rightDeselectAllLinkLabel.Location = new System.Drawing.Point(60, 8);
            this.rightDeselectAllLinkLabel.Name = "rightDeselectAllLinkLabel";
            this.rightDeselectAllLinkLabel.Size = new System.Drawing.Size(63, 13);
            this.rightDeselectAllLinkLabel.TabIndex = 2;
            this.rightDeselectAllLinkLabel.TabStop = true;
            this.rightDeselectAllLinkLabel.Text = "Deselect All";
            this.rightDeselectAllLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.rightDeselectAllLinkLabel_LinkClicked);
            // 
            // rightSelectAllLinkLabel
            // 
            this.rightSelectAllLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.rightSelectAllLinkLabel.AutoSize = true;
            this.rightSelectAllLinkLabel.Location = new System.Drawing.Point(3, 8);
            this.rightSelectAllLinkLabel.Name = "rightSelectAllLinkLabel";
            this.rightSelectAllLinkLabel.Size = new System.Drawing.Size(51, 13);
            this.rightSelectAllLinkLabel.TabIndex = 1;
            this.rightSelectAllLinkLabel.TabStop = true;
            this.rightSelectAllLinkLabel.Text = "Select All";
            this.rightSelectAllLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.rightSelectAllLinkLabel_LinkClicked);
            // 
            // rightCustomSlider
            // 
            this.m_rightInputGainChoicePanel.SetColumnSpan(this.rightCustomSlider, 4);
            this.rightCustomSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightCustomSlider.Location = new System.Drawing.Point(268, 3);
            this.rightCustomSlider.Maximum = 8000;
            this.rightCustomSlider.Minimum = 100;
            this.rightCustomSlider.Name = "rightCustomSlider";
            this.rightCustomSlider.Size = new System.Drawing.Size(332, 24);
            this.rightCustomSlider.TabIndex = 4;
            this.rightCustomSlider.TickFrequency = 100;
            this.rightCustomSlider.Value = 100;
            this.rightCustomSlider.Scroll += new System.EventHandler(this.rightCustomSlider_Scroll);
            // 
            // m_leftInputGainChoicePanel
            // 
            this.m_leftInputGainChoicePanel.AutoScroll = true;
            this.m_leftInputGainChoicePanel.BackColor = System.Drawing.Color.Transparent;
            this.m_leftInputGainChoicePanel.ColumnCount = 8;
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_leftInputGainChoicePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.m_leftInputGainChoicePanel.Controls.Add(this.leftCustomSlider, 4, 0);
            this.m_leftInputGainChoicePanel.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.m_leftInputGainChoicePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_leftInputGainChoicePanel.Location = new System.Drawing.Point(612, 688);
            this.m_leftInputGainChoicePanel.Name = "m_leftInputGainChoicePanel";
            this.m_leftInputGainChoicePanel.RowCount = 5;
            this.m_leftInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_leftInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_leftInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_leftInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_leftInputGainChoicePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.m_leftInputGainChoicePanel.Size = new System.Drawing.Size(604, 154);
            this.m_leftInputGainChoicePanel.TabIndex = 3;
            // 
            // leftCustomSlider
            // 
            this.m_leftInputGainChoicePanel.SetColumnSpan(this.leftCustomSlider, 4);
            this.leftCustomSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftCustomSlider.Location = new System.Drawing.Point(265, 3);
            this.leftCustomSlider.Maximum = 8000;
            this.leftCustomSlider.Minimum = 100;
            this.leftCustomSlider.Name = "leftCustomSlider";
            this.leftCustomSlider.Size = new System.Drawing.Size(336, 24);
            this.leftCustomSlider.TabIndex = 5;
            this.leftCustomSlider.TickFrequency = 100;
            this.leftCustomSlider.Value = 100;
            this.leftCustomSlider.Scroll += new System.EventHandler(this.leftCustomSlider_Scroll);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.m_leftInputGainChoicePanel.SetColumnSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.exportLeftLinkLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.leftDeselectAllLinkLabelClicked, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.leftSelectAllLinkLabel, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(176, 30);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // exportLeftLinkLabel
            // 
            this.exportLeftLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.exportLeftLinkLabel.AutoSize = true;
            this.exportLeftLinkLabel.Location = new System.Drawing.Point(129, 8);
            this.exportLeftLinkLabel.Name = "exportLeftLinkLabel";
            this.exportLeftLinkLabel.Size = new System.Drawing.Size(37, 13);
            this.exportLeftLinkLabel.TabIndex = 3;
            this.exportLeftLinkLabel.TabStop = true;
            this.exportLeftLinkLabel.Text = "Export";
            this.exportLeftLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.exportLeftLinkLabel_LinkClicked);
            // 
            // leftDeselectAllLinkLabelClicked
            // 
            this.leftDeselectAllLinkLabelClicked.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftDeselectAllLinkLabelClicked.AutoSize = true;
            this.leftDeselectAllLinkLabelClicked.Location = new System.Drawing.Point(60, 8);
            this.leftDeselectAllLinkLabelClicked.Name = "leftDeselectAllLinkLabelClicked";
            this.leftDeselectAllLinkLabelClicked.Size = new System.Drawing.Size(63, 13);
            this.leftDeselectAllLinkLabelClicked.TabIndex = 2;
            this.leftDeselectAllLinkLabelClicked.TabStop = true;
            this.leftDeselectAllLinkLabelClicked.Text = "Deselect All";
            this.leftDeselectAllLinkLabelClicked.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.leftDeselectAllLinkLabelClicked_LinkClicked);
            // 
            // leftSelectAllLinkLabel
            // 
            this.leftSelectAllLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.leftSelectAllLinkLabel.AutoSize = true;
            this.leftSelectAllLinkLabel.Location = new System.Drawing.Point(3, 8);
            this.leftSelectAllLinkLabel.Name = "leftSelectAllLinkLabel";
            this.leftSelectAllLinkLabel.Size = new System.Drawing.Size(51, 13);
            this.leftSelectAllLinkLabel.TabIndex = 1;
            this.leftSelectAllLinkLabel.TabStop = true;
            this.leftSelectAllLinkLabel.Text = "Select All";
            this.leftSelectAllLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.leftSelectAllLinkLabel_LinkClicked);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutInputGain.SetColumnSpan(this.tableLayoutPanel3, 2);
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.inputOutputRadioButton, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.inputGainRadioButton, 0, 0);
            this.tableLayoutPanel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tableLayoutPanel3.Location = new System.Drawing.Point(466, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(286, 34);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // inputGainRadioButton
            // 
            this.inputGainRadioButton.AutoSize = true;
            this.inputGainRadioButton.AutoCheck = false;
            this.inputGainRadioButton.Checked = true;
            this.inputGainRadioButton.Location = new System.Drawing.Point(3, 3);
            this.inputGainRadioButton.Name = "inputGainRadioButton";
            this.inputGainRadioButton.Size = new System.Drawing.Size(120, 28);
            this.inputGainRadioButton.TabIndex = 0;
            this.inputGainRadioButton.TabStop = true;
            this.inputGainRadioButton.Text = "Show Gain";
            this.inputGainRadioButton.UseVisualStyleBackColor = true;
            this.inputGainRadioButton.Click += new System.EventHandler(this.inputGainRadioButton_Click);
            // 
            // inputOutputRadioButton
            // 
            this.inputOutputRadioButton.AutoSize = true;
            this.inputOutputRadioButton.AutoCheck = false;
            this.inputOutputRadioButton.Location = new System.Drawing.Point(146, 3);
            this.inputOutputRadioButton.Name = "inputOutputRadioButton";
            this.inputOutputRadioButton.Size = new System.Drawing.Size(137, 28);
            this.inputOutputRadioButton.TabIndex = 1;
            this.inputOutputRadioButton.Text = "Show Output";
            this.inputOutputRadioButton.UseVisualStyleBackColor = true;
            this.inputOutputRadioButton.Click += new System.EventHandler(this.inputOutputRadioButton_Click);
            // 
            // InputGainPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutInputGain);
            this.Name = "InputGainPanel";
            this.Size = new System.Drawing.Size(1219, 845);
            this.tableLayoutInputGain.ResumeLayout(false);
            this.tableLayoutInputGain.PerformLayout();
            this.m_rightInputGainChoicePanel.ResumeLayout(false);
            this.m_rightInputGainChoicePanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightCustomSlider)).EndInit();
            this.m_leftInputGainChoicePanel.ResumeLayout(false);
            this.m_leftInputGainChoicePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.leftCustomSlider)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutInputGain;
        private Zenrovio.Graphing.GraphControl.GraphControl m_rightInputGainGraph;
        private Zenrovio.Graphing.GraphControl.GraphControl m_leftInputGainGraph;
        private System.Windows.Forms.TableLayoutPanel m_leftInputGainChoicePanel;
        private System.Windows.Forms.TableLayoutPanel m_rightInputGainChoicePanel;
        private SideInfo m_leftSideInfo;
        private SideInfo m_rightSideInfo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.LinkLabel rightSelectAllLinkLabel;
        private System.Windows.Forms.LinkLabel rightDeselectAllLinkLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.LinkLabel leftDeselectAllLinkLabelClicked;
        private System.Windows.Forms.LinkLabel leftSelectAllLinkLabel;
        private System.Windows.Forms.TrackBar rightCustomSlider;
        private System.Windows.Forms.TrackBar leftCustomSlider;
        private System.Windows.Forms.LinkLabel exportRightLinkLabel;
        private System.Windows.Forms.LinkLabel exportLeftLinkLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.RadioButton inputOutputRadioButton;
        private System.Windows.Forms.RadioButton inputGainRadioButton;
    }
}
