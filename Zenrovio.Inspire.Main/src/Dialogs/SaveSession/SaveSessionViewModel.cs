/*
 * Backs a save-session prompt. It reads a SaveParameters object and the left and right fitting
 * instruments of the current view, and exposes which buttons, texts and cloud options to show. The
 * constructor picks the default cloud choice, the patient message and the save-type word used in
 * the title, then subscribes to pending-write changes on live instruments so that Message
 * refreshes. Each button command records a DialogResult and then calls the close action supplied
 * by the caller. Save and Yes are enabled only while SaveToDatabase or SaveToCloud is true, and
 * both setters re-query that.
 */
using InspireStringEnums;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ZenrovioCloudData = Zenrovio.Hia.Cloud.Data;
using System.Collections.Generic;
using Zenrovio.Hia.Cloud.Data;


namespace Zenrovio.Inspire.Main.Dialogs.SaveSession
{
    using ICommand = System.Windows.Input.ICommand;
	public class SaveSessionViewModel : Controls.General.WPF.ViewModelBase
	{
		public SaveSessionViewModel(Action close, Framework.MVC.SaveParameters saveParams)
            : base()
		{
            Close = close;
            _saveParams = saveParams;

            // The stored description is pre-filled only when the products are unchanged since the
            // last save. Otherwise CustomDescription stays null and a new description is expected.
            if (!saveParams.ProductsChangedSinceLastSave)
            {
                CustomDescription = saveParams.CustomDescription;
            }
    
			// The commands are created before SaveToDatabase and SaveToCloud are set, because
			// those setters raise CanExecuteChanged on them.
			SaveCommand = new DelegateCommand(ExecuteSave, CanExecuteSave);
			CancelCommand = new DelegateCommand(ExecuteCancel);
            YesCommand = new DelegateCommand(ExecuteYes, CanExecuteSave);
            NoCommand = new DelegateCommand(ExecuteNo);
            CloudSaveInformationButtonCommand = new DelegateCommand(ExecuteCloudSaveInformationButton);
			// DialogResult stays None unless one of the Save, Yes, No or Cancel commands runs.
			DialogResult = DialogResult.None;
			// This is computed once. It also depends on the current view's instruments, not only
			// on saveParams, so the title does not follow later changes.
			_saveType = GetSaveTypeText(saveParams);
			_cloudSaveActionSummary = saveParams.CloudSaveActionSummary;
            SaveToDatabase = true;

            // This default matches CanSaveCloudData. It is on for a live cloud-capable fitting,
            // and for an asynchronous remote fitting whose request can be saved and needs a cloud
            // save; otherwise it is off.
            if (IsLiveCloudCapableFitting)
			{
				SaveToCloud = true;
			}
            else if (IsAsynchronousCloudFitting && CanPatientRequestBeSaved)
            {
                SaveToCloud = true;
            }
			else
			{
				SaveToCloud = false;
			}
			
            // The first remote-cloud instrument, left before right, supplies the stored message.
            // The result is null when there is no such instrument or it has no cloud information.
            string remoteProgrammingMessageToPatient = GetARemoteCloudInstrument()?.CloudInformation?.CustomCloudSaveMessageToPatient;

			// Without a stored message, the translated default text is used. The view compares
			// against this same text to select it on focus as a placeholder.
			CustomMessageToPatient = !string.IsNullOrEmpty(remoteProgrammingMessageToPatient) ? remoteProgrammingMessageToPatient : UITranslator.GetString(InspireStringKeys.SaveSessionCustomDescriptionText);
			SubscribeToEvents();
		}

		public bool ShowAnyCloudSaveText
		{
			get
			{
				return ShowCloudInstrumentEditText || ShowCloudMemoryEditText;
			}
		}

		public bool ShowCloudInstrumentEditText
		{
			get
			{			
				// A missing action summary counts as no actions.
				return _saveParams.CloudSaveActionSummary?.AnyInstrumentActionsExist ?? false;
			}
		}

		public bool ShowCloudMemoryEditText
		{
			get
			{
				return _saveParams.CloudSaveActionSummary?.AnyPreviewableMemoryActionsExist ?? false;
			}
		}

		public string CloudInstrumentThrivePreviewDescription
		{
			get
			{
				return UITranslator.GetString(InspireStringKeys.InstrumentAssignmentsPreview);
			}
		}

		public string CloudMemoryThrivePreviewDescription
		{
			get
			{
				return UITranslator.GetString(InspireStringKeys.MemoryAssignmentsPreview);
			}
		}

		public string CloudPreviewSummaryLabel
		{
			get
			{
				string thriveEditText = UITranslator.GetString(InspireStringKeys.ThriveEditText);
				string previewSummaryLabel = UITranslator.GetString(InspireStringKeys.ThrivePreviewSummaryLabelFormat);

				// The translated edit text is substituted into the translated format with the
				// invariant culture. The same pattern is used by the two tooltip properties below.
				return String.Format(System.Globalization.CultureInfo.InvariantCulture, previewSummaryLabel, thriveEditText);
			}
		}

		public string CloudInstrumentThriveTooltipDescription
		{
			get
			{
				string thriveEditText = UITranslator.GetString(InspireStringKeys.ThriveEditText);
				string previewText2 = UITranslator.GetString(InspireStringKeys.ThrivePreviewSummarySentencePart2);

				return String.Format(System.Globalization.CultureInfo.InvariantCulture, previewText2, thriveEditText);
			}
		}

		public string CloudMemoryThriveTooltipDescription
		{
			get
			{
				string thriveEditText = UITranslator.GetString(InspireStringKeys.ThriveEditText);
				string previewText1 = UITranslator.GetString(InspireStringKeys.ThrivePreviewSummarySentencePart1);

				return String.Format(System.Globalization.CultureInfo.InvariantCulture, previewText1, thriveEditText);
			}
		}

		/// <summary>
		/// This is static, so one override applies to every instance. While it is non-null, Message
		/// returns it unchanged.
		/// </summary>
		public static string ExitingSessionPromptOverride { get; set; }

        public string GetTitle()
        {
            // A Discard action uses the discard title. Otherwise the normal title is used, and
            // both are filled with the save-type word computed at construction.
            string titleText = (_saveParams.ActionType == ActionType.Discard) ?
                UITranslator.GetString(InspireStringKeys.SaveSessionDiscardTitle) : UITranslator.GetString(InspireStringKeys.SaveSessionTitle);

            return String.Format(System.Globalization.CultureInfo.CurrentCulture, titleText, _saveType);
        }

        private string GetSaveTypeText(SaveParameters saveParams)
        {
            string saveTypeText = string.Empty;
            switch (saveParams.SaveType)
            {
                case SaveType.Fitting:
                    saveTypeText = UITranslator.GetString(InspireStringKeys.SaveSessionTypeFitting);
                    break;
                case SaveType.Counseling:
                    saveTypeText = UITranslator.GetString(InspireStringKeys.SaveSessionTypeCounseling);
                    break;
                default:
                    saveTypeText = UITranslator.GetString(InspireStringKeys.SaveSessionTypeSomething);
                    break;
            }

            // For any cloud fitting, the cloud response text replaces the word chosen by SaveType.
            bool isAnyCloudFitting = IsAsynchronousCloudFitting || IsLiveCloudCapableFitting;
            if (isAnyCloudFitting)
            {
                saveTypeText = UITranslator.GetString(InspireStringKeys.CloudResponse);
            }
			return saveTypeText;
        }

        public string Message
        {
            get
            {
                if (ExitingSessionPromptOverride != null)
                {
                    return ExitingSessionPromptOverride;
                }

                // If its an asynchronous cloud fit then we only have one message for all cases
                if (IsAsynchronousCloudFitting)
                {
                    return GetSaveMessageForCloudSession(_saveParams);
                }
                else
                {
                    // It's either a non-cloud session (classic CHC/VXP based session) or a live instrument cloud touch session
                    string message = GetSaveMessageForNonCloudSession(_saveParams);
                    string connectedMsg = GetInstrumentsConnectedMessage();

                    // With a connected message "A" and a save message "B", the result is A, a
                    // blank line, then B. With no connected message, only B is returned.
                    string messageFormat = string.IsNullOrEmpty(connectedMsg) ? "{2}" : "{0}{1}{1}{2}";

                    return String.Format(System.Globalization.CultureInfo.CurrentCulture, messageFormat, connectedMsg, Environment.NewLine, message);
                }
            }
        }

        public bool ShowDescription
        {
            get
            {
                // The description is shown only when one is required and the action is not Close,
                // or there is no description yet, or the products changed. For example, a Close
                // with an existing description and unchanged products hides it.
                return _saveParams.DescriptionRequired
                    && (_saveParams.ActionType != ActionType.Close || _saveParams.CustomDescription == null || _saveParams.ProductsChangedSinceLastSave);
            }
        }

        public int MaxCustomDescriptionLength
        {
            get { return _saveParams.MaxCustomDescriptionLength; }
        }

        public bool ShowSave
        {
            get
            {
                // Closing decides which buttons appear: when closing, Yes and No replace Save;
                // otherwise only Save is shown.
                return !_saveParams.Closing;
            }
        }

        public bool ShowYes
        {
            get
            {
                return _saveParams.Closing;
            }
        }

        public bool ShowNo
        {
            get
            {
                return _saveParams.Closing;
            }
        }

        public bool ShowCancel
        {
            get { return _saveParams.AllowCancellation; }
        }

		public string CustomDescription { get; set; }

		public string CustomMessageToPatient {get; set;}

		#region Commands
        /// <summary>
        /// Gets the command to execute when they press save
        /// </summary>
        public ICommand SaveCommand { get; private set; }

        /// <summary>
        /// Gets the command to execute when they press cancel
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        public ICommand YesCommand { get; private set; }

        public ICommand NoCommand { get; private set; }

        public DelegateCommand CloudSaveInformationButtonCommand
        {
            get
            {
                return _cloudSaveInformationButtonCommand;
            }

            set
            {
                SetProperty(ref _cloudSaveInformationButtonCommand, value, () => CloudSaveInformationButtonCommand);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is supplied by the caller and invoked only after DialogResult is set, so the caller
        /// can read the choice when it runs.
        /// </summary>
        private Action Close { get; set; }

        public DialogResult DialogResult { get; private set; }

        public bool CloudSaveInformationButtonIsOpen
        {
            get
            {
                return _cloudSaveInformationButtonIsOpen;
            }
            set
            {
                SetProperty(ref _cloudSaveInformationButtonIsOpen, value, () => CloudSaveInformationButtonIsOpen);
            }
        }
        #endregion

        private IEnumerable<FittingInstrument> FittingInstruments
        {
            get
            {
                // The list always has two entries, and either may be null when there is no bound
                // fitting state. Callers therefore test each entry for null.
                List<FittingInstrument> fittingInstrumentsList = new List<FittingInstrument>()
                {
                    CurrentViewManager.Instance.BoundFittingState?.LeftFittingInstrument,
                    CurrentViewManager.Instance.BoundFittingState?.RightFittingInstrument
                };

                return fittingInstrumentsList;
            }
        }

        public bool SaveToDatabase
        {
            get
            {
                return _saveToDatabase;
            }

            set
            {
                // These setters raise no PropertyChanged. They only make Save and Yes re-evaluate
                // CanExecuteSave.
                _saveToDatabase = value;
                (SaveCommand as DelegateCommand)?.FireCanExecuteChanged();
                (YesCommand as DelegateCommand)?.FireCanExecuteChanged();
            }
        }

        public bool SaveToCloud
        {
            get
            {
                return _saveToCloud;
            }

            set
            {
                _saveToCloud = value;
                (SaveCommand as DelegateCommand)?.FireCanExecuteChanged();
                (YesCommand as DelegateCommand)?.FireCanExecuteChanged();
            }
        }

        public bool IsLiveCloudCapableFitting
        {
            get
            {
                // A fitting is live cloud-capable when a live-source instrument has cloud
                // hearing-aid data.
                return FittingInstruments.Any(x => x != null && x.Source == Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrumentSource.Live 
                                                   && x.CloudInformation.CloudHearingAidData != null);
            }
        }

        public bool IsAsynchronousCloudFitting
        {
            get
            {
                // Comparing with true treats a missing instrument or missing cloud information as
                // false.
                return FittingInstruments.Any(x => x?.CloudInformation?.IsAsynchronousRemoteFitting == true);
            }
        }

        public bool IsCloudSectionVisible
		{
			get
			{
                // There is no "when live" + remote fitting right now
				return IsAsynchronousCloudFitting;
			}
		}

        public string CloudRequestFromPatient
        {
            get
            {
                return CurrentPatientRequest?.RequestTitle ?? String.Empty;
            }
        }

        // Live cloud will have this as true after we have written data.
		public bool IsLiveCloudSessionAndCloudEditsExist
		{
			get
			{ 
				return IsLiveCloudCapableFitting && _saveParams.NeedsCloudSave;
			}
		}

        public bool CanSaveCloudData
        {
            get
            {
                // A live cloud-capable fitting can always save to the cloud. An asynchronous
                // fitting can do so only when its request allows it, and any other fitting cannot.
                if (IsLiveCloudCapableFitting)
                {
                    return true;
                }

                if (!IsAsynchronousCloudFitting)
                {
                    return false;
                }

                return CanPatientRequestBeSaved;
            }
        }
        
        // Remote Programming Cloud Fitting (A)
        public bool HasPatientRequestBeenServiced
        {
            get
            {
                ZenrovioCloudData.ICloudRemoteProgrammingRequest remoteRequest = CurrentPatientRequest;
                if (remoteRequest == null)
                {
                    // No request counts as serviced, so the serviced message variants are used.
                    return true;
                }

                return remoteRequest.Status.IsServiced();
            }
        }
        
        // Remote Programming Cloud Fitting (A)
        public bool CanPatientRequestBeSaved
        {
            get
            {
                ZenrovioCloudData.ICloudRemoteProgrammingRequest remoteRequest = CurrentPatientRequest;
                // A missing request yields false. Saving needs both a status that allows it and
                // NeedsCloudSave.
                bool requestStateYieldsSaveWithDescription = remoteRequest?.Status.CanBeSaved() ?? false;
                return requestStateYieldsSaveWithDescription && _saveParams.NeedsCloudSave;
            }
        }

		public string CloudSaveMessage
		{
			get
			{
                // The save-available message takes priority. The mark-in-progress text applies
                // only to a New request that cannot be saved.
                if (CanPatientRequestBeSaved)
				{
					return UITranslator.GetString(InspireStringKeys.SaveSessionCloudMessageEditAvailable);
				}
                else if (CurrentPatientRequest?.Status == ZenrovioCloudData.RemoteProgrammingRequestStatus.New)
				{
                    return UITranslator.GetString(InspireStringKeys.SaveSessionCloudMessageMarkInProgress);
				}
                else
                {
                    return UITranslator.GetString(InspireStringKeys.SaveSessionCloudMessageNoEditsAvailable);
                }
			}
		}

		public ZenrovioCloudData.ICloudRemoteProgrammingRequest CurrentPatientRequest
        {
            // The summary is captured once in the constructor, so later changes to saveParams are
            // not seen.
            get { return _cloudSaveActionSummary?.RemoteProgrammingRequest; }
        }
    
		private FittingInstrument GetARemoteCloudInstrument()
		{
			// The list order makes the left instrument win when both sides are remote-cloud
			// instruments.
			return FittingInstruments.Where(instrument => instrument?.Source == FittingInstrumentSource.RemoteCloud).FirstOrDefault();
		}

        private string GetSaveMessageForCloudSession(SaveParameters saveParameters)
        {
            // The message is one of four, chosen by whether the dialog is closing and whether the
            // request has been serviced.
            if (_saveParams.Closing)
            {
                if (HasPatientRequestBeenServiced)
                {
                    return UITranslator.GetString(InspireStringKeys.ThrivePatientRequestCloudSaveOrCloseServiced);
                }

                return UITranslator.GetString(InspireStringKeys.ThrivePatientRequestCloudSaveOrClose);
            }
            else
            {
                if (HasPatientRequestBeenServiced)
                {
                    return UITranslator.GetString(InspireStringKeys.ThrivePatientRequestCloudSaveServiced);
                }

                return UITranslator.GetString(InspireStringKeys.ThrivePatientRequestCloudSave);
            }
        }

        private string GetSaveMessageForNonCloudSession(SaveParameters saveParameters)
        {
            // When closing, launching the next cloud request wins over the action type. Among
            // action types, SaveAs and Close have their own texts, and any other action gets the
            // discard text.
            if (_saveParams.Closing)
            {
                if (_saveParams.IsClosingToLaunchNewCloudRequest)
                {
                    return UITranslator.GetString(InspireStringKeys.PatientRequest_SaveContinueToNextCloudRequest);
                }
                else if (_saveParams.ActionType == ActionType.SaveAs)
                {
                    return UITranslator.GetString(InspireStringKeys.OfficeSystem_ClosingMessage_SaveAs);
                }
                else if (_saveParams.ActionType == ActionType.Close)
                {
                    return UITranslator.GetString(InspireStringKeys.OfficeSystem_ClosingMessage_Save);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.OfficeSystem_ClosingMessage_Discard);
                }
            }
            else
            {
                if (_saveParams.ActionType == ActionType.Discard)
                {
                    return UITranslator.GetString(InspireStringKeys.SaveSessionDiscardQuestion);
                }
                
                return UITranslator.GetString(InspireStringKeys.SaveSessionMessage);
            }
        }

        private string GetInstrumentsConnectedMessage()
        {
            FittingController fittingController = CurrentViewManager.Instance.BoundFittingController;

            if (fittingController == null)
            {
                return null;
            }

            // No connection message is given without a live fitting or for a live cloud-capable
            // fitting. Message then shows only the save text.
            if (!fittingController.Model.IsThereALiveFitting || IsLiveCloudCapableFitting)
            {
                return null;
            }

            // This is checked on every Message read, so the text follows writes that finish while
            // the dialog is open.
            if (fittingController.GetInstrumentsWithPendingChangesToWrite().Any())
            {
                return UITranslator.GetString(InspireStringKeys.SaveSessionPendingWrites);
            }
            else
            {
                return UITranslator.GetString(InspireStringKeys.SaveSessionNoPendingWrites);
            }
        }

        private void SubscribeToEvents()
        {
            // Only live instruments are considered. Of those, only the ones with pending changes
            // at construction are subscribed to.
            var instruments = FittingInstruments.Where(fi => fi?.Source == FittingInstrumentSource.Live);
            if (instruments.Count() > 0)
            {
                foreach (FittingInstrument instrument in instruments)
                {
                    ISideConnectionStatusServices status = instrument.SideCommServices.GetInterface<ISideConnectionStatusServices>();
                    if (status.HasPendingChangesToWrite)
                    {
                        status.HasPendingChangesToWriteChanged += new EventHandler(status_HasPendingChangesToWriteChanged);
                    }
                }
            }
        }

        private void status_HasPendingChangesToWriteChanged(object sender, EventArgs e)
        {
            // Re-reading Message lets the view switch between the pending and no-pending texts.
            RaisePropertyChanged(() => Message);
        }

        #region Event Handlers

        private void ExecuteSave(object paramter)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        private bool CanExecuteSave(object parameter)
        {
            // At least one save target must be chosen for Save or Yes to be enabled.
            return SaveToCloud || SaveToDatabase;
        }
        private void ExecuteYes(object paramter)
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void ExecuteNo(object paramter)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        private void ExecuteCancel(object paramter)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        private void ExecuteCloudSaveInformationButton(object obj)
        {
            // This only opens the information popup; nothing in this class sets it back to false.
            CloudSaveInformationButtonIsOpen = true;
        }
        #region Properties

        private Framework.MVC.SaveParameters _saveParams;

        private string _saveType;
        private bool _saveToDatabase;
        private bool _saveToCloud;
        private DelegateCommand _cloudSaveInformationButtonCommand;
        private bool _cloudSaveInformationButtonIsOpen;
        /// <summary>
        /// This is set once in the constructor and read by CurrentPatientRequest.
        /// </summary>
        private CloudSaveActionSummary _cloudSaveActionSummary;
        #endregion
    }
}
