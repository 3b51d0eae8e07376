/*
 * Code-behind that hosts the self-diagnosis panel in the dialog and sizes the dialog to match the
 * panel. Assigning ChildPanel subscribes to the panel's ExpandedChanged event and resizes at once.
 * Later expand or collapse changes resize the dialog and panel again. On load it hooks the owning
 * window's Closing event so the panel is disposed when the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Main.CommonControls;
using Zenrovio.Inspire.Main.FittingPanels;

namespace Zenrovio.Inspire.Main.Dialogs.SelfCheck
{
	/// <summary>
	/// Interaction logic for SelfCheckDialogView.xaml
	/// </summary>
	public partial class SelfCheckDialogView : UserControl
	{
		public SelfCheckDialogView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Assigning a non-null panel hooks its ExpandedChanged event and applies the current
		/// expanded size straight away.
		/// </summary>
		public SelfDiagnosisPanel ChildPanel
		{
			get { return (SelfDiagnosisPanel) this.SelfCheckPanelHost.Child; }

			set
			{
				this.SelfCheckPanelHost.Child = value;

				if (value != null)
				{
					((SelfDiagnosisPanel) this.SelfCheckPanelHost.Child).ExpandedChanged +=
						this.SelfCheckDialogView_ExpandedChanged;
					this.CheckExpanded();
				}
			}
		}

		private void SelfCheckDialogView_ExpandedChanged(object sender, EventArgs e)
		{
			this.CheckExpanded();
		}

		/// <summary>
		/// Panel width is the dialog width minus 20, and the height is fixed per state: expanded
		/// gives a 620 dialog and a 547 panel, collapsed gives 300 and 197. For example, a Width of
		/// 500 gives a panel 480 wide.
		/// </summary>
		private void CheckExpanded()
		{
			if (this.SelfCheckPanelHost.Child != null)
			{
				int panelWidth = (int)this.Width - 20;

				if (((SelfDiagnosisPanel)this.SelfCheckPanelHost.Child).Expanded)
				{
					this.Height = 620;
					this.SelfCheckPanelHost.Child.Size = new System.Drawing.Size(panelWidth, 547);
				}
				else
				{
					this.Height = 300;
					this.SelfCheckPanelHost.Child.Size = new System.Drawing.Size(panelWidth, 197);
				}
			}
		}

		public AdvancedSelfCheckButtons DialogButtons
		{
			get { return this.SelfCheckButtons; }
		}

		/// <summary>
		/// Makes the panel fill its parent, then attaches disposal to the hosting window's Closing
		/// event.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.SelfCheckPanelHost.Child != null)
			{
				this.ChildPanel.Height = this.ChildPanel.Parent.Height;
				this.ChildPanel.Width = this.ChildPanel.Parent.Width;
			}
			Window parentWindow = Window.GetWindow(this);
			parentWindow.Closing += SelfCheckDialogView_Closing;
		}

		/// <summary>
		/// Disposes the panel when the window closes; nothing is done if no panel was assigned.
		/// </summary>
		private void SelfCheckDialogView_Closing(object sender, CancelEventArgs e)
		{
			if (this.ChildPanel != null)
			{
				this.ChildPanel.Dispose();
			}
		}
	}
}
