/*
 * Keeps the accordion's sections in step with the communications model's detected-devices list.
 * Each rebuild unhooks and clears the old sections, picks one model to select, and adds one
 * section per model. Hermes and Muse programmers are skipped unless AllowSharc is set. Dispose
 * unhooks the sections before base disposal.
 */
using System;
using System.Linq;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	public class ProgrammerAccordionViewModel : AccordionViewModel
	{
		public CommunicationsViewModel CommunicationsViewModel { get; private set; }
		public bool AllowSharc { get; private set; }

		/// <summary>
		/// Sections are built immediately, so the communications model's list must exist at
		/// construction.
		/// </summary>
		public ProgrammerAccordionViewModel(CommunicationsViewModel commViewModel, bool allowSharc)
		{
			this.CommunicationsViewModel = commViewModel;
			AllowSharc = allowSharc;
			UpdateProgrammerSections();
		}

		public override void Dispose()
		{
			UnhookAllSectionsFromDDVM();
			base.Dispose();
		}

		public ObservableCollection<DetectedDevicesViewModelBase> AllDetectedDevicesViewModels
		{
			get
			{
				return CommunicationsViewModel.AllDetectedDevicesViewModels;
			}
		}

		private void UnhookAllSectionsFromDDVM()
		{
			foreach (AccordionSectionViewModel asvm in this.Items)
			{
				(asvm as ProgrammerAccordionSectionViewModel).UnhookDDVMEvents();
			}
		}

		/// <summary>
		/// Every call discards all sections and builds new ones, so per-section state such as
		/// expansion does not survive a rebuild.
		/// </summary>
		public void UpdateProgrammerSections(string handle = null)
		{
			UnhookAllSectionsFromDDVM();
			this.ClearItems();

			DetectedDevicesViewModelBase desiredIsSelected = null;

			// Handles are compared after stripping variable properties and lowercasing. Handles
			// that differ only in those parts or in letter case therefore match.
			if (handle != null)
			{
				desiredIsSelected = AllDetectedDevicesViewModels.FirstOrDefault(ddvm =>
							ProgrammerHandleParser.StripVariableHandleProperties(ddvm.ProgrammerHandle).ToLowerInvariant() ==
							ProgrammerHandleParser.StripVariableHandleProperties(handle).ToLowerInvariant());
			}
			else
			{
				// Sort of a hack to not have the programmer section auto highlight if the Unknown programmer is the only programmer it sees
				var usableProgrammer = AllDetectedDevicesViewModels.FirstOrDefault(ddvm => ddvm.NumberOfDevices > 0 && ddvm is WiredDetectedDevicesViewModel);

				// With no wired model holding devices, the programmer handle from the machine
				// configuration picks the section instead.
				if (usableProgrammer == null)
				{
			usableProgrammer = AllDetectedDevicesViewModels.FirstOrDefault(ddvm => ProgrammerHandleParser.StripVariableHandleProperties(ddvm.ProgrammerHandle).ToLowerInvariant() ==
																						   ProgrammerHandleParser.StripVariableHandleProperties(MachineConfigurationData.Instance.ProgrammerHandle).ToLowerInvariant());
				}
				desiredIsSelected = usableProgrammer;
			}

			bool first = true;
			// "first" marks the first section actually added. Example: the list is [Hermes, wired,
			// wireless] and AllowSharc is false → Hermes is skipped and the wired section gets
			// isFirst.
			foreach (DetectedDevicesViewModelBase dddvm in AllDetectedDevicesViewModels)
			{
				if (!AllowSharc && (dddvm.ProgrammerType == ProgrammerType.Hermes || dddvm.ProgrammerType == ProgrammerType.Muse))
				{
					continue;
				}
				string automationId = "Section_" + dddvm.ProgrammerType + "_" + ProgrammerHandleParser.ParseHandle(dddvm.ProgrammerHandle, false).SerialNumber;
				// When a desired model was found, only its section starts selected. Otherwise the
				// first added section does.
				var asvm = new ProgrammerAccordionSectionViewModel(dddvm, first, automationId, (desiredIsSelected != null) ? desiredIsSelected == dddvm : first);
				first = false;
				this.AddItem(asvm);
			}

			RaisePropertyChanged(() => TotalHeaderHeight);
		}

		public double TotalHeaderHeight
		{
			get 
			{
				// The height is 35 per entry in the detected-devices list. Example: 3 entries →
				// 105; a null list → 0.
				const double HEADER_HEIGHT = 35;

				return HEADER_HEIGHT * (AllDetectedDevicesViewModels?.Count ?? 0);
			}
		}

	}
}
