namespace Zenrovio.Inspire.Main.DataLogging
{
    partial class UserControlSelfDiagnosisRunnersContainer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.doubleBufferedTableLayoutPanelRunners = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
            this.userControlSelfDiagnosisRunnerDirectional = new UserControlSelfDiagnosisRunner();
            this.userControlSelfDiagnosisRunnerOmni = new UserControlSelfDiagnosisRunner();
            this.userControlSelfDiagnosisRunnerCircuit = new UserControlSelfDiagnosisRunner();
            this.userControlSelfDiagnosisRunnerReceiver = new UserControlSelfDiagnosisRunner();
            this.doubleBufferedTableLayoutPanelRunners.SuspendLayout();
            this.SuspendLayout();
            // 
            // doubleBufferedTableLayoutPanelRunners
            // 
            this.doubleBufferedTableLayoutPanelRunners.ColumnCount = 1;
            this.doubleBufferedTableLayoutPanelRunners.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.doubleBufferedTableLayoutPanelRunners.Controls.Add(this.userControlSelfDiagnosisRunnerDirectional, 0, 3);
            this.doubleBufferedTableLayoutPanelRunners.Controls.Add(this.userControlSelfDiagnosisRunnerOmni, 0, 2);
            this.doubleBufferedTableLayoutPanelRunners.Controls.Add(this.userControlSelfDiagnosisRunnerCircuit, 0, 0);
            this.doubleBufferedTableLayoutPanelRunners.Controls.Add(this.userControlSelfDiagnosisRunnerReceiver, 0, 1);
            this.doubleBufferedTableLayoutPanelRunners.Dock = System.Windows.Forms.DockStyle.Fill;
            this.doubleBufferedTableLayoutPanelRunners.Location = new System.Drawing.Point(0, 0);
            this.doubleBufferedTableLayoutPanelRunners.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.doubleBufferedTableLayoutPanelRunners.Name = "doubleBufferedTableLayoutPanelRunners";
            this.doubleBufferedTableLayoutPanelRunners.RowCount = 4;
            this.doubleBufferedTableLayoutPanelRunners.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.doubleBufferedTableLayoutPanelRunners.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.doubleBufferedTableLayoutPanelRunners.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.doubleBufferedTableLayoutPanelRunners.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.doubleBufferedTableLayoutPanelRunners.Size = new System.Drawing.Size(400, 400);
            this.doubleBufferedTableLayoutPanelRunners.TabIndex = 11;
            // 
            // userControlSelfDiagnosisRunnerDirectional
            // 
            this.userControlSelfDiagnosisRunnerDirectional.BackColor = System.Drawing.Color.Transparent;
            this.userControlSelfDiagnosisRunnerDirectional.CurrentSide = Zenrovio.Hia.Audiology.Side.Left;
            this.userControlSelfDiagnosisRunnerDirectional.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlSelfDiagnosisRunnerDirectional.Location = new System.Drawing.Point(0, 300);
            this.userControlSelfDiagnosisRunnerDirectional.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.userControlSelfDiagnosisRunnerDirectional.Name = "userControlSelfDiagnosisRunnerDirectional";
            this.userControlSelfDiagnosisRunnerDirectional.PassFailAvailable = true;
            this.userControlSelfDiagnosisRunnerDirectional.PassFailPercentage = 0D;
            this.userControlSelfDiagnosisRunnerDirectional.Size = new System.Drawing.Size(400, 97);
            this.userControlSelfDiagnosisRunnerDirectional.TabIndex = 6;
            this.userControlSelfDiagnosisRunnerDirectional.Title = "Directional Microphone";
            // 
            // userControlSelfDiagnosisRunnerOmni
            // 
            this.userControlSelfDiagnosisRunnerOmni.BackColor = System.Drawing.Color.Transparent;
            this.userControlSelfDiagnosisRunnerOmni.CurrentSide = Zenrovio.Hia.Audiology.Side.Left;
            this.userControlSelfDiagnosisRunnerOmni.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlSelfDiagnosisRunnerOmni.Location = new System.Drawing.Point(0, 200);
            this.userControlSelfDiagnosisRunnerOmni.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.userControlSelfDiagnosisRunnerOmni.Name = "userControlSelfDiagnosisRunnerOmni";
            this.userControlSelfDiagnosisRunnerOmni.PassFailAvailable = true;
            this.userControlSelfDiagnosisRunnerOmni.PassFailPercentage = 0D;
            this.userControlSelfDiagnosisRunnerOmni.Size = new System.Drawing.Size(400, 97);
            this.userControlSelfDiagnosisRunnerOmni.TabIndex = 3;
            this.userControlSelfDiagnosisRunnerOmni.Title = "Omni Microphone";
            // 
            // userControlSelfDiagnosisRunnerCircuit
            // 
            this.userControlSelfDiagnosisRunnerCircuit.BackColor = System.Drawing.Color.Transparent;
            this.userControlSelfDiagnosisRunnerCircuit.CurrentSide = Zenrovio.Hia.Audiology.Side.Left;
            this.userControlSelfDiagnosisRunnerCircuit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlSelfDiagnosisRunnerCircuit.Location = new System.Drawing.Point(0, 0);
            this.userControlSelfDiagnosisRunnerCircuit.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.userControlSelfDiagnosisRunnerCircuit.Name = "userControlSelfDiagnosisRunnerCircuit";
            this.userControlSelfDiagnosisRunnerCircuit.PassFailAvailable = true;
            this.userControlSelfDiagnosisRunnerCircuit.PassFailPercentage = 0D;
            this.userControlSelfDiagnosisRunnerCircuit.Size = new System.Drawing.Size(400, 97);
            this.userControlSelfDiagnosisRunnerCircuit.TabIndex = 2;
            this.userControlSelfDiagnosisRunnerCircuit.Title = "Circuit";
            // 
            // userControlSelfDiagnosisRunnerReceiver
            // 
            this.userControlSelfDiagnosisRunnerReceiver.BackColor = System.Drawing.Color.Transparent;
            this.userControlSelfDiagnosisRunnerReceiver.CurrentSide = Zenrovio.Hia.Audiology.Side.Left;
            this.userControlSelfDiagnosisRunnerReceiver.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlSelfDiagnosisRunnerReceiver.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
            this.userControlSelfDiagnosisRunnerReceiver.ForeColor = System.Drawing.Color.DimGray;
            this.userControlSelfDiagnosisRunnerReceiver.Location = new System.Drawing.Point(0, 100);
            this.userControlSelfDiagnosisRunnerReceiver.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.userControlSelfDiagnosisRunnerReceiver.Name = "userControlSelfDiagnosisRunnerReceiver";
            this.userControlSelfDiagnosisRunnerReceiver.PassFailAvailable = true;
            this.userControlSelfDiagnosisRunnerReceiver.PassFailPercentage = 0D;
            this.userControlSelfDiagnosisRunnerReceiver.Size = new System.Drawing.Size(400, 97);
            this.userControlSelfDiagnosisRunnerReceiver.TabIndex = 5;
            this.userControlSelfDiagnosisRunnerReceiver.Title = "Receiver";
            // 
            // UserControlSelfDiagnosisRunnersContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.doubleBufferedTableLayoutPanelRunners);
            this.DoubleBuffered = true;
            this.Name = "UserControlSelfDiagnosisRunnersContainer";
            this.Size = new System.Drawing.Size(400, 400);
            this.doubleBufferedTableLayoutPanelRunners.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanelRunners;
        private UserControlSelfDiagnosisRunner userControlSelfDiagnosisRunnerDirectional;
        private UserControlSelfDiagnosisRunner userControlSelfDiagnosisRunnerOmni;
        private UserControlSelfDiagnosisRunner userControlSelfDiagnosisRunnerCircuit;
        private UserControlSelfDiagnosisRunner userControlSelfDiagnosisRunnerReceiver;
    }
}
