/*
 * Shows the running process's thread count, handle count, memory sizes and GDI handle count in a
 * small top-most tool window. The constructor takes the current Process object once. The timer set
 * up in InitializeComponent starts enabled with a 1000 ms interval, and each tick calls
 * PerformDiagnostics, which refreshes that object and writes formatted numbers into the value
 * labels. The Collect button forces garbage collection, and its effect shows on the next tick.
 * Closing the form disposes the timer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Shows live memory and handle statistics of the running process.
	/// </summary>
	public class MemoryDiagnostics : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set once in the constructor and refreshed on every tick. If GetCurrentProcess throws, it
		/// stays null, so each Refresh call throws and the labels keep their "?" text.
		/// </summary>
		private System.Diagnostics.Process m_process;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button CollectButton;
        private System.Windows.Forms.Label ThreadCount;
        private System.Windows.Forms.Label HandleCount;
        private System.Windows.Forms.Label VirtualMemory;
        private System.Windows.Forms.Label PhysicalMemory;
        private System.Windows.Forms.Label TotalMemory;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label PrivateMemory;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label GDIHandles;
        private System.Windows.Forms.Timer timer1;

		public MemoryDiagnostics()
		{
			InitializeComponent();

			this.Location =	new Point(0, 0);
		
			try
			{	
				// Get the process object for the current running app
				m_process = System.Diagnostics.Process.GetCurrentProcess();
				// Reading HandleCount here can raise PlatformNotSupportedException. The empty
				// catch swallows it, so the form still opens with m_process already assigned.
				int something = m_process.HandleCount;

			}
			catch(PlatformNotSupportedException)
			{
			}
		}
 
		/// <summary>
		/// Forces garbage collections.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CollectButton_Click(object sender, System.EventArgs e)
		{
			// Runs three full collections back to back. The labels only change in
			// PerformDiagnostics, so the new figures appear on the next timer tick.
			GC.Collect();
			GC.Collect();
			GC.Collect();
		}

		/// <summary>
		/// This function performs the diagnostics for the memory diagnostics dialog
		/// </summary>
		private void PerformDiagnostics()
		{
			// Any exception in a tick is swallowed. Labels written before the failing read show
			// new values, and the ones after it keep their previous text.
			try
			{
				// Grab the latest information about the current running process
				m_process.Refresh();

				// Use this to write out the formatted string to the textbox and put into the appropriate 
				// label
				HandleCount.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.HandleCount);
				ThreadCount.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.Threads.Count);
				// The format groups digits by culture, so in en-US 123456789 shows as
				// "123,456,789", and 0 shows as "0" because of the trailing 0 placeholder.
				PhysicalMemory.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.WorkingSet64);
				VirtualMemory.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.VirtualMemorySize64);
				PrivateMemory.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.PrivateMemorySize64);
				// Total is the sum of the virtual size and the working set. For example,
				// 200,000,000 + 50,000,000 shows as "250,000,000".
				TotalMemory.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", m_process.VirtualMemorySize64 + m_process.WorkingSet64);

				// Get the GDI handles and dump them too:
				GDICounter gdiCounter = new GDICounter(false);
				GDIHandles.Text = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:###,###,###,##0}", gdiCounter.HandleCount);
				gdiCounter.Dispose();
			}
			catch(Exception)
			{ }
		}

		/// <summary>
		/// This event handler gets raised when the timer ticks
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			this.PerformDiagnostics();
		}

		/// <summary>
		/// This event gets raised when the memory diagnostics form closes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MemoryDiagnostics_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Disposing the timer here stops its ticks, so PerformDiagnostics no longer runs once
			// the form starts closing.
			this.timer1.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// In designer generated code
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.CollectButton = new System.Windows.Forms.Button();
            this.ThreadCount = new System.Windows.Forms.Label();
            this.HandleCount = new System.Windows.Forms.Label();
            this.VirtualMemory = new System.Windows.Forms.Label();
            this.PhysicalMemory = new System.Windows.Forms.Label();
            this.TotalMemory = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.PrivateMemory = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.GDIHandles = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Handle Count:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 24);
            this.label2.TabIndex = 1;
            this.label2.Text = "Virtual Memory:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 24);
            this.label3.TabIndex = 2;
            this.label3.Text = "Physical Memory:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 24);
            this.label4.TabIndex = 3;
            this.label4.Text = "Thread Count:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 116);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 24);
            this.label5.TabIndex = 4;
            this.label5.Text = "Total Memory:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // CollectButton
            // 
            this.CollectButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CollectButton.Location = new System.Drawing.Point(66, 170);
            this.CollectButton.Name = "CollectButton";
            this.CollectButton.Size = new System.Drawing.Size(77, 23);
            this.CollectButton.TabIndex = 5;
            this.CollectButton.Text = "Collect";
            this.CollectButton.UseVisualStyleBackColor = true;
            this.CollectButton.Click += new System.EventHandler(this.CollectButton_Click);
            // 
            // ThreadCount
            // 
            this.ThreadCount.Location = new System.Drawing.Point(105, 9);
            this.ThreadCount.Name = "ThreadCount";
            this.ThreadCount.Size = new System.Drawing.Size(89, 24);
            this.ThreadCount.TabIndex = 6;
            this.ThreadCount.Text = "?";
            this.ThreadCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // HandleCount
            // 
            this.HandleCount.Location = new System.Drawing.Point(105, 31);
            this.HandleCount.Name = "HandleCount";
            this.HandleCount.Size = new System.Drawing.Size(89, 24);
            this.HandleCount.TabIndex = 7;
            this.HandleCount.Text = "?";
            this.HandleCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // VirtualMemory
            // 
            this.VirtualMemory.Location = new System.Drawing.Point(105, 52);
            this.VirtualMemory.Name = "VirtualMemory";
            this.VirtualMemory.Size = new System.Drawing.Size(89, 24);
            this.VirtualMemory.TabIndex = 8;
            this.VirtualMemory.Text = "?";
            this.VirtualMemory.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // PhysicalMemory
            // 
            this.PhysicalMemory.Location = new System.Drawing.Point(105, 73);
            this.PhysicalMemory.Name = "PhysicalMemory";
            this.PhysicalMemory.Size = new System.Drawing.Size(89, 24);
            this.PhysicalMemory.TabIndex = 9;
            this.PhysicalMemory.Text = "?";
            this.PhysicalMemory.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TotalMemory
            // 
            this.TotalMemory.Location = new System.Drawing.Point(105, 116);
            this.TotalMemory.Name = "TotalMemory";
            this.TotalMemory.Size = new System.Drawing.Size(89, 24);
            this.TotalMemory.TabIndex = 10;
            this.TotalMemory.Text = "?";
            this.TotalMemory.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 94);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 24);
            this.label6.TabIndex = 11;
            this.label6.Text = "Private Memory:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // PrivateMemory
            // 
            this.PrivateMemory.Location = new System.Drawing.Point(105, 94);
            this.PrivateMemory.Name = "PrivateMemory";
            this.PrivateMemory.Size = new System.Drawing.Size(89, 24);
            this.PrivateMemory.TabIndex = 12;
            this.PrivateMemory.Text = "?";
            this.PrivateMemory.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 140);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(96, 24);
            this.label7.TabIndex = 13;
            this.label7.Text = "GDI Handles:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // GDIHandles
            // 
            this.GDIHandles.Location = new System.Drawing.Point(105, 140);
            this.GDIHandles.Name = "GDIHandles";
            this.GDIHandles.Size = new System.Drawing.Size(89, 24);
            this.GDIHandles.TabIndex = 14;
            this.GDIHandles.Text = "?";
            this.GDIHandles.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // MemoryDiagnostics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(208, 205);
            this.Controls.Add(this.GDIHandles);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.PrivateMemory);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.TotalMemory);
            this.Controls.Add(this.PhysicalMemory);
            this.Controls.Add(this.VirtualMemory);
            this.Controls.Add(this.HandleCount);
            this.Controls.Add(this.ThreadCount);
            this.Controls.Add(this.CollectButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MemoryDiagnostics";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "  Memory Diagnostics";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MemoryDiagnostics_FormClosing);
            this.ResumeLayout(false);
        }
	}
}
