namespace Zenrovio.Inspire.Host.Standalone
{
    partial class AutomatedProcessesForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chooseHA = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.simulateDifferentFittings = new System.Windows.Forms.Button();
            this.simulateSameFitting = new System.Windows.Forms.Button();
            this.saveHearingAidWelcome = new System.Windows.Forms.Button();
            this.sameLiveFittingButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // chooseHA
            // 
            this.chooseHA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chooseHA.Location = new System.Drawing.Point(3, 3);
            this.chooseHA.Name = "chooseHA";
            this.chooseHA.Size = new System.Drawing.Size(236, 44);
            this.chooseHA.TabIndex = 0;
            this.chooseHA.Text = "Choose Hearing Aid, No Order";
            this.chooseHA.UseVisualStyleBackColor = true;
            this.chooseHA.Click += new System.EventHandler(this.chooseSelection_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.sameLiveFittingButton, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.simulateDifferentFittings, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.simulateSameFitting, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.saveHearingAidWelcome, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.chooseHA, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 11;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.090909F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(242, 552);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // simulateDifferentFittings
            // 
            this.simulateDifferentFittings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.simulateDifferentFittings.Location = new System.Drawing.Point(3, 453);
            this.simulateDifferentFittings.Name = "simulateDifferentFittings";
            this.simulateDifferentFittings.Size = new System.Drawing.Size(236, 44);
            this.simulateDifferentFittings.TabIndex = 9;
            this.simulateDifferentFittings.Text = "Simulate Different Fittings";
            this.simulateDifferentFittings.UseVisualStyleBackColor = true;
            this.simulateDifferentFittings.Click += new System.EventHandler(this.simulateDifferentFittings_Click);
            // 
            // simulateSameFitting
            // 
            this.simulateSameFitting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.simulateSameFitting.Location = new System.Drawing.Point(3, 403);
            this.simulateSameFitting.Name = "simulateSameFitting";
            this.simulateSameFitting.Size = new System.Drawing.Size(236, 44);
            this.simulateSameFitting.TabIndex = 8;
            this.simulateSameFitting.Text = "Simulate Same Fitting";
            this.simulateSameFitting.UseVisualStyleBackColor = true;
            this.simulateSameFitting.Click += new System.EventHandler(this.simulateSameFitting_Click);
            // 
            // saveHearingAidWelcome
            // 
            this.saveHearingAidWelcome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.saveHearingAidWelcome.Location = new System.Drawing.Point(3, 203);
            this.saveHearingAidWelcome.Name = "saveHearingAidWelcome";
            this.saveHearingAidWelcome.Size = new System.Drawing.Size(236, 44);
            this.saveHearingAidWelcome.TabIndex = 4;
            this.saveHearingAidWelcome.Text = "Save H/A, Welcome";
            this.saveHearingAidWelcome.UseVisualStyleBackColor = true;
            this.saveHearingAidWelcome.Click += new System.EventHandler(this.saveHearingAidWelcome_Click);
            // 
            // sameLiveFittingButton
            // 
            this.sameLiveFittingButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sameLiveFittingButton.Location = new System.Drawing.Point(3, 503);
            this.sameLiveFittingButton.Name = "sameLiveFittingButton";
            this.sameLiveFittingButton.Size = new System.Drawing.Size(236, 46);
            this.sameLiveFittingButton.TabIndex = 10;
            this.sameLiveFittingButton.Text = "Same Live Fitting";
            this.sameLiveFittingButton.UseVisualStyleBackColor = true;
            this.sameLiveFittingButton.Click += new System.EventHandler(this.sameLiveFittingButton_Click);
            // 
            // AutomatedProcessesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(242, 552);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AutomatedProcessesForm";
            this.Text = "AutomatedProcessesForm";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button chooseHA;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button saveHearingAidWelcome;
        private System.Windows.Forms.Button simulateSameFitting;
        private System.Windows.Forms.Button simulateDifferentFittings;
        private System.Windows.Forms.Button sameLiveFittingButton;
    }
}
