/*
 * Wraps one detected-devices model as a selectable accordion section. The section listens to its
 * model's device-added, property-changed and Bluetooth-warning events and selects itself when
 * those events report something the user should see. The owning accordion must call
 * UnhookDDVMEvents before discarding a section. Otherwise the model keeps the old section alive
 * and keeps firing its handlers.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using System;
using System.ComponentModel;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	public class ProgrammerAccordionSectionViewModel : AccordionSectionViewModel
	{
		/// <summary>
		/// A section starts expanded exactly when it starts selected.
		/// </summary>
		public ProgrammerAccordionSectionViewModel(DetectedDevicesViewModelBase detectedDevice, bool isFirst, string automationId, bool isSelected = false)
			: base(true, automationId)
		{
			this.DetectedDevicesViewModel = detectedDevice;
			this.IsFirst = isFirst;
			this.IsSelected = isSelected;
			this.IsExpanded = isSelected;
			DetectedDevicesViewModel.PropertyChanged += DetectedDevicesViewModel_PropertyChanged;
			DetectedDevicesViewModel.BlueToothWarningEvent += DetectedDevicesViewModel_BlueToothWarningEvent;
			DetectedDevicesViewModel.OnDeviceAdded += DetectedDevicesViewModel_OnDeviceAdded;
		}

		/// <summary>
		/// A wired section selects itself when exactly one wired model has devices, whatever the
		/// wireless models hold. A wireless section selects itself only when it is the sole model
		/// of any kind with devices. Example: one wired model with 1 device and one wireless model
		/// with 2 devices → the wired section selects itself and the wireless one does not.
		/// </summary>
		void DetectedDevicesViewModel_OnDeviceAdded(object sender, EventArgs e)
		{
			if (!this.IsProgrammerWireless)
			{
				// We don't want to make the wired section focused initially if there is both wired and wireless programmers
				if (CommViewModel.AllDetectedDevicesViewModels
					.Count(ddvm => ddvm.NumberOfDevices > 0
					&& ddvm is WiredDetectedDevicesViewModel) == 1)
				{
					this.IsSelected = true;
				}
			}
			else if (CommViewModel.AllDetectedDevicesViewModels
				.Count(ddvm => ddvm.NumberOfDevices > 0) == 1)
			{
				this.IsSelected = true;
			}
		}

		/// <summary>
		/// Only these two property names are acted on. The section is selected when the programmer
		/// was disconnected and its status is now Error or ConnectedButNotReady.
		/// </summary>
		void DetectedDevicesViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ProgrammerHasBeenDisconnected"
				|| e.PropertyName == "ProgrammerStatus")
			{
				// If a programmer gets disconnected, we make sure its section is highlighted
				if (DetectedDevicesViewModel.ProgrammerHasBeenDisconnected)
				{
					if (DetectedDevicesViewModel.ProgrammerStatus == InspireProgrammerStatus.Error
						|| DetectedDevicesViewModel.ProgrammerStatus == InspireProgrammerStatus.ConnectedButNotReady)
					{
						this.IsSelected = true;
					}
				}
			}
		}

		void DetectedDevicesViewModel_BlueToothWarningEvent(object sender, EventArgs e)
		{
			this.IsSelected = true;
		}

		public void UnhookDDVMEvents()
		{
			DetectedDevicesViewModel.PropertyChanged -= DetectedDevicesViewModel_PropertyChanged;
			DetectedDevicesViewModel.BlueToothWarningEvent -= DetectedDevicesViewModel_BlueToothWarningEvent;
			DetectedDevicesViewModel.OnDeviceAdded -= DetectedDevicesViewModel_OnDeviceAdded;
		}

		private DetectedDevicesViewModelBase _detectedDevicesViewModel;
		public DetectedDevicesViewModelBase DetectedDevicesViewModel
		{
			get { return _detectedDevicesViewModel; }
			set
			{
				_detectedDevicesViewModel = value;
				RaisePropertyChanged(() => DetectedDevicesViewModel);
			}
		}

		/// <summary>
		/// This reads through DetectedDevicesViewModel, which the constructor assigns before
		/// hooking any handler that uses it.
		/// </summary>
		public CommunicationsViewModel CommViewModel { get { return this.DetectedDevicesViewModel.CommViewModel; } }

		public bool IsProgrammerWireless
		{
			get
			{
				return this.DetectedDevicesViewModel is WirelessDetectedDevicesViewModel;
			}
		}
		public bool IsFirst { get; private set; }

		public string ProgrammerHandle { get; set; }


		/// <summary>
		/// Does nothing for wired sections. For wireless sections it opens the diagnostics dialog
		/// modally and blocks until the dialog is closed.
		/// </summary>
		public void PerformBLEDiagnostics()
		{
			WirelessDetectedDevicesViewModel wddvm = this.DetectedDevicesViewModel as WirelessDetectedDevicesViewModel;
			if (wddvm == null)
			{
				return;
			}
			wddvm.CreateWirelessDiagnosticsDialog().ShowDialog();
		}
	}
}
