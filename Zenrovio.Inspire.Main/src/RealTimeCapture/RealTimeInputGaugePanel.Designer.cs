using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
	partial class RealTimeInputGaugePanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private CalibrationMeter rightCalibrationMeter;
		private CalibrationMeter leftCalibrationMeter;
		private DoubleBufferedTableLayoutPanel mainTableLayoutPanel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.leftCalibrationMeter = new CalibrationMeter();
			this.rightCalibrationMeter = new CalibrationMeter();
			this.mainTableLayoutPanel = new DoubleBufferedTableLayoutPanel();
			this.mainTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftCalibrationMeter
			// 
			this.leftCalibrationMeter.AcceptableDelta = 1.25;
			this.leftCalibrationMeter.BackColor = Color.Transparent;
			this.leftCalibrationMeter.CurrentValue = 3d;
			this.leftCalibrationMeter.Dock = DockStyle.Fill;
			this.leftCalibrationMeter.ForeColor = Color.FromArgb(88, 89, 91);
			this.leftCalibrationMeter.HighlightColorInRange = Color.Green;
			this.leftCalibrationMeter.HighlightColorNotInRange = ColorTheme.GetColor(ThemeColor.LeftSide);
			this.leftCalibrationMeter.Location = new Point(63, 3);
			this.leftCalibrationMeter.Name = "leftCalibrationMeter";
			this.leftCalibrationMeter.Size = new Size(54, 119);
			this.leftCalibrationMeter.TabIndex = 1;
			this.leftCalibrationMeter.TargetValue = 0d;
			// 
			// rightCalibrationMeter
			// 
			this.rightCalibrationMeter.AcceptableDelta = 1.25;
			this.rightCalibrationMeter.CurrentValue = 0d;
			this.rightCalibrationMeter.Dock = DockStyle.Fill;
			this.rightCalibrationMeter.ForeColor = Color.FromArgb(88, 89, 91);
			this.rightCalibrationMeter.HighlightColorInRange = Color.Green;
			this.rightCalibrationMeter.HighlightColorNotInRange = ColorTheme.GetColor(ThemeColor.RightSide);
			this.rightCalibrationMeter.Location = new Point(3, 3);
			this.rightCalibrationMeter.Name = "rightCalibrationMeter";
			this.rightCalibrationMeter.Size = new Size(54, 119);
			this.rightCalibrationMeter.TabIndex = 0;
			this.rightCalibrationMeter.TargetValue = 0d;
			// 
			// mainTableLayoutPanel
			// 
			this.mainTableLayoutPanel.ColumnCount = 2;
			this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.mainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.mainTableLayoutPanel.Controls.Add(this.rightCalibrationMeter, 0, 0);
			this.mainTableLayoutPanel.Controls.Add(this.leftCalibrationMeter, 1, 0);
			this.mainTableLayoutPanel.Dock = DockStyle.Fill;
			this.mainTableLayoutPanel.Location = new Point(0, 0);
			this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
			this.mainTableLayoutPanel.RowCount = 1;
			this.mainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
			this.mainTableLayoutPanel.Size = new Size(120, 125);
			this.mainTableLayoutPanel.TabIndex = 2;
			// 
			// RealTimeInputGaugePanel
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.mainTableLayoutPanel);
			this.DoubleBuffered = true;
			this.Name = "RealTimeInputGaugePanel";
			this.Size = new Size(120, 125);
			this.mainTableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
