/*
 * Connects fitting-workflow requests to two back ends. One is the communications service provider
 * passed to the constructor, from which per-side or global interfaces are looked up on every call.
 * The other is the application-wide AppController session and fitting model, reached as a
 * singleton. Workflow callers pass plain objects, and this class casts them to office-system
 * fittings, audiogram composers, and monaural or binaural fitting conditions. Per-side condition
 * factories start an audiogram scenario on a composer and may check audiogram conflicts with a
 * resolution chosen by fitting type. CreateBinauralFittingCondition pairs monaural conditions, and
 * CreateControllers binds either a single monaural condition or a binaural one to the fitting
 * controller.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Inspire.Framework.MVC.ModelHelpers;
using Zenrovio.Inspire.Framework.MVC.Extensions;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
	public class WorkflowFittingServiceProvider : IWorkflowFittingServices
	{
		/// <summary>
		/// The only instance state; communication interfaces are looked up from it on each call,
		/// never cached.
		/// </summary>
		private readonly ICommunicationsServiceProvider _CommServices;

		public WorkflowFittingServiceProvider(ICommunicationsServiceProvider commServices)
		{
			_CommServices = commServices;
		}

		public void ForceLiveDisconnectedMode(Side side, bool notifyUser)
		{
			_CommServices.GetSideInterface<ISideConnectionStatusServices>(side).ForcePermanentLiveDisconnectedMode();
		}

		public string GetTranslatedGenericCommunicationsErrorMessage(Side errorSide)
		{
			return _CommServices.GetSideInterface<ISideErrorAndExceptionServices>(errorSide).TranslatedGenericCommunicationsErrorMessage;
		}

		/// <summary>
		/// The side's error service receives both the message and the exception and decides whether
		/// any handling is needed.
		/// </summary>
		public void HandleExceptionIfNeeded(Side errorSide, string erorMsg, Exception exception)
		{
			_CommServices.GetSideInterface<ISideErrorAndExceptionServices>(errorSide).HandleExceptionIfNeeded(erorMsg, exception);
		}

		public void StartNewFitting(Side side, FittingType type, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument)
		{
			_CommServices.GetInterface<IFittingServices>().StartNewFitting(side, type, startFittingAids, rightSessionInstrument, leftSessionInstrument);
		}

		public void AbortFittingWorkflow()
		{
			_CommServices.GetInterface<IFittingServices>().AbortFittingWorkflow();
		}

		public bool IsProgrammerWireless()
		{
			return _CommServices.GetInterface<IProgrammerServices>().IsProgrammerWireless();
		}

		public IAudiologyInstrument GetAudiologyInstrumentInSession(Side side)
		{
			return _CommServices.GetSideInterface<ISideConnectionServices>(side).AudiologyInstrumentInSession;
		}

		public void TerminateFitting(Side side, bool terminateCommunications)
		{
			_CommServices.GetInterface<IFittingServices>().TerminateFitting(side, terminateCommunications);
		}

		public IInstrumentConnectionData GetInstrumentConnectionData(Side side)
		{
			return _CommServices.GetSideInterface<ISideConnectionServices>(side).InstrumentConnectionData;
		}

		public void StopWirelessDiscovery()
		{
			_CommServices.GetInterface<IWirelessProgrammerServices>().StopWirelessDiscovery();
		}

		public void ReadWirelessInstrument(string nodeAddress, Side side, bool mustConnectUnsecured, bool isPublicAddress)
		{
			_CommServices.GetInterface<IConnectionStatusServices>().ReadWirelessInstrument(nodeAddress, side, mustConnectUnsecured, isPublicAddress);
		}

		public void StopInstrumentConnectionStatus(Side side)
		{
			// The stop request is issued first, then the wait, so when this method returns the
			// connection status workflow for that side has finished, not merely been asked to
			// stop.
			_CommServices.GetInterface<IConnectionStatusServices>().StopInstrumentConnectionStatus(side);
			_CommServices.GetInterface<IConnectionStatusServices>().WaitForInstrumentConnectionStatusWorkflowFinished(side);
		}

		public object GetSelectedSessionOfficeFitting(object selectedSession, Side side)
		{
			// selectedSession must be a non-null office-system fitting: the cast throws for other
			// types, and a null would fail on the NeedsFetch read below.
			var osFitting = (Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)selectedSession;
			// A fitting that is already fetched for the requested side is handed back as it is;
			// all others go through FetchFitting, which may switch to the sibling side.
			if (!osFitting.NeedsFetch && side == osFitting.Side.GetAudiologySide())
            {
				return selectedSession;
            }

			// For example, a fitting already fetched for Left but requested for Right goes to
			// FetchFitting, which returns its sibling, or null when there is no sibling.
			return FetchFitting(side, osFitting);
		}
		
		public void GetCrosDeviceTypesOfOfficeSystemFitting(object selectedSession, out CrosBiCrosDeviceType? leftCrosType, out CrosBiCrosDeviceType? rightCrosType)
		{
			// Both outputs start as null and stay null for any side whose fitting cannot be
			// resolved.
			leftCrosType = null;
			rightCrosType = null;

			var actionViewModel = selectedSession as IActionViewModel;

			// Returns early when the session is not an action view model; the office-system object
			// it wraps is what gets resolved per side.
			if (selectedSession == null || actionViewModel == null)
            {
				return;
			}

			// The 'as' cast yields null when FetchFitting found no fitting or sibling for Left,
			// which leaves leftCrosType null.
			var officeSystemLeftFitting = GetSelectedSessionOfficeFitting(actionViewModel.OfficeSystemObject, Side.Left) as Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting;
			if (officeSystemLeftFitting != null)
            {
				// The fitting's payload must be a FittingStateSerializer; the CROS/BiCROS type
				// comes from the instrument it deserialized.
				var fsSerializer = (FittingStateSerializer)officeSystemLeftFitting.Fitting;
				var deserializedInstrument = fsSerializer.DeserializedInstrument;
				leftCrosType = deserializedInstrument.CrosBiCrosDeviceType;
			}

			// Same lookup as for Left, resolved independently, so one side can have a type while
			// the other stays null.
			var officeSystemRightFitting = GetSelectedSessionOfficeFitting(actionViewModel.OfficeSystemObject, Side.Right) as Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting;
			if (officeSystemRightFitting != null)
            {
				var fsSerializer = (FittingStateSerializer)officeSystemRightFitting.Fitting;
				var deserializedInstrument = fsSerializer.DeserializedInstrument;
				rightCrosType = deserializedInstrument.CrosBiCrosDeviceType;
			}
		}

		public object GetAudiogramComposer(bool addingNewInstrument)
		{		
			// When an instrument is being added, the composer already held by the current fitting
			// model's data manager is returned; otherwise each call builds a new one. Callers hand
			// the result back to the Create*Condition methods, which cast it to AudiogramComposer.
			if (addingNewInstrument)
            {
				return AppController.Instance.SessionController.FittingController.Model.FittingDataManager.AudiogramComposer;
			}
			else
			{
				return new FittingAudiogramComposer();
			}
		}

		public bool GetIsUsingEstimatedAudiogramData()
		{
			return AudiogramManager.Instance.IsUsingEstimatedData;
		}

		private static void StartAudiogramScenario(object selectedSession, AudiogramComposer composer, FittingType type, IAudiologyInstrument ai, Side side)
		{
			// FitWithCurrentView and SwapFit start from the saved session's deserialized audiogram
			// and audiogram mode when a session is given. New starts no scenario. Every other
			// type, and those two without a session, start a new live fitting scenario.
			switch (type)
			{
				case FittingType.FitWithCurrentView:
				case FittingType.SwapFit:
					if (selectedSession != null)
					{
						// Here selectedSession must itself be the office-system fitting, not an
						// action view model wrapping one.
						var fsSerializer = (FittingStateSerializer)((Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)selectedSession).Fitting;
						composer.StartFitWithCurrentViewAudiogramScenario(side, ai, fsSerializer.DeserializedAudiogram, fsSerializer.DeserializedAudiogramMode);
					}
					else
					{
						composer.StartNewLiveFittingScenario(side, ai);
					}
					break;
				case FittingType.New:
					break;
				default:
					composer.StartNewLiveFittingScenario(side, ai);
					break;
			}
		}

		public object CreateLiveFittingWithCompatibleSessionCondition(object selectedSession, object objComposer, IAudiologyInstrument ai, FittingType type, Side side, bool addingNewInstrument, bool skipAudiogramConflict, bool isInFittingSession)
		{
			var composer = (AudiogramComposer)objComposer;
			// The scenario is started before the condition is built and before any conflict check,
			// so the condition sees the composer already set up for this side.
			StartAudiogramScenario(selectedSession, composer, type, ai, side);
			var condition = (MonauralFittingCondition)new LiveFittingWithCompatibleSessionCondition((Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)selectedSession, ai, composer);
			// With skipAudiogramConflict false, the resolution comes from GetDefaultResolution;
			// for example, type Compatible passes UseOriginalValues.
			if (!skipAudiogramConflict)
			{
				condition.CheckForAudiogramConflict(side, GetDefaultResolution(type, isInFittingSession));
			}
			return condition;
		}

		public object CreateNewLiveFittingCondition(object selectedSession, object objComposer, IAudiologyInstrument ai, FittingType type, Side side, bool addingNewInstrument, bool skipAudiogramConflict, bool isInFittingSession)
		{
			// Only CancelException is translated, into the workflow's own WorkflowCancelException;
			// every other exception propagates unchanged.
			try
			{
				var composer = (AudiogramComposer)objComposer;
				StartAudiogramScenario(selectedSession, composer, type, ai, side);
				var condition = (MonauralFittingCondition)new NewLiveFittingCondition(ai, side, false, composer);
				if (!skipAudiogramConflict)
				{
					condition.CheckForAudiogramConflict(side, GetDefaultResolution(type, isInFittingSession));
				}
				return condition;
			}
			catch(CancelException)
			{
				throw new WorkflowCancelException();
			}			
		}

		public object CreatePerformanceUpdateFittingCondition(object selectedSession, object objComposer, IAudiologyInstrument ai, FittingType type, Side side, bool addingNewInstrument, bool skipAudiogramConflict, bool isInFittingSession)
		{
			// The fit-time flag is set on the instrument's fitting MDA, which must implement
			// IFittingMdaV1. A null instrument skips the flag but still builds the condition
			// below.
			if (ai != null)
			{
				((IFittingMdaV1)ai.FittingMDA).FitTimeHasBeenSetThisSession = true;
			}
			return CreateNewLiveFittingCondition(selectedSession, objComposer, ai, type, side, addingNewInstrument, skipAudiogramConflict, isInFittingSession);
		}

		public object CreateFitWithCurrentViewFittingCondition(object selectedSession, IAudiologyInstrument ai, FittingType type, Side side, bool addingNewInstrument, bool skipAudiogramConflict, bool isInFittingSession)
		{
			// Unlike the other factories, no composer is used or scenario started; the condition
			// is built from the current fitting model held by AppController.
			var condition = (MonauralFittingCondition)FitWithCurrentViewFittingCondition.CreateNewFitWithCurrentViewFittingCondition(ai, side, AppController.Instance.SessionController.FittingController.Model);
			if (!skipAudiogramConflict)
			{
				condition.CheckForAudiogramConflict(side, GetDefaultResolution(type, isInFittingSession));
			}
			return condition;			
		}

		public object CreateSwapFitFittingCondition(object selectedSession, object objComposer, IAudiologyInstrument ai, FittingType type, Side side, bool addingNewInstrument, bool skipAudiogramConflict, bool isInFittingSession, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument)
		{
			var composer = (AudiogramComposer)objComposer;
			StartAudiogramScenario(selectedSession, composer, type, ai, side);
			// Both session instruments are passed in addition to the side's instrument, so the
			// swap-fit condition has the right and left instruments of the saved session.
			var condition = (MonauralFittingCondition)new SwapFitFittingCondition(ai, side, false, composer, rightSessionInstrument, leftSessionInstrument);
			if (!skipAudiogramConflict)
			{
				condition.CheckForAudiogramConflict(side, GetDefaultResolution(type, isInFittingSession));
			}
			return condition;
		}

		public void CreateControllers(Side fittingSide, FittingType type, bool addingNewInstrument, object objFittingCondition)
		{
			// When an instrument is being added, objFittingCondition must be a single
			// MonauralFittingCondition, and the firmware check runs for that condition's own side
			// rather than fittingSide.
			if (addingNewInstrument)
			{
				FittingController fc = AppController.Instance.SessionController.FittingController;
				var fittingCondition = (MonauralFittingCondition)objFittingCondition;
				fc.BindToConnectedInstrument(fittingCondition);
				AppController.Instance.SessionController.FittingController.DoFeedbackCancellationFirmwareCheckAndFix(fittingCondition.Side);
			}
			else
			{
				// For a new fitting, each non-null side of the binaural condition is bound on its
				// own, then the firmware check runs once for fittingSide.
				if (type == FittingType.New)
				{
					var fittingCondition = (BinauralFittingCondition)objFittingCondition;
					if (fittingCondition.LeftCondition != null)
					{
						AppController.Instance.SessionController.FittingController.BindToConnectedInstrument(fittingCondition.LeftCondition);
					}
					if (fittingCondition.RightCondition != null)
					{
						AppController.Instance.SessionController.FittingController.BindToConnectedInstrument(fittingCondition.RightCondition);
					}
					AppController.Instance.SessionController.FittingController.DoFeedbackCancellationFirmwareCheckAndFix(fittingSide);
				}
				else
				{
					////we have both left and right
					var fittingCondition = (BinauralFittingCondition)objFittingCondition;
					// The other fitting types start a new live fitting from the whole binaural
					// condition; the firmware check is then skipped for Compatible and Sync and
					// run for all others.
					AppController.Instance.BeginNewLiveFitting(fittingCondition);
					switch (type)
					{
						case FittingType.Compatible:
						case FittingType.Sync:
							break;
						default:
							AppController.Instance.SessionController.FittingController.DoFeedbackCancellationFirmwareCheckAndFix(fittingSide);
							break;
					}
				}
			}
		}

		public void ChangeHAT(bool exitHAT)
		{
			AppController.Instance.SessionController.FittingController.Model.OnChangeHAT(exitHAT);
		}

		/// <summary>
		/// Read from the fitting model on every access, so it reflects HAT changes made through
		/// ChangeHAT.
		/// </summary>
		public bool IsInHAT => AppController.Instance.SessionController.FittingController.Model.IsInHAT;

		public object CreateBinauralFittingCondition(object rightCondition, object leftCondition)
		{
			// Arguments are in right-then-left order; each must be a MonauralFittingCondition or
			// null.
			return new BinauralFittingCondition((MonauralFittingCondition)rightCondition, (MonauralFittingCondition)leftCondition);
		}

        public bool IsInstrumentReady(Side side, IAudiologyInstrument ai)
        {
			// Uses the side's initial read-complete state from the communications layer, paired
			// with the given instrument.
			return IsSideReadCompleteEnough(state => state.IsInstrumentReady, side, ai);
		}

		public bool AreInstrumentsReady()
		{
			// Unlike IsInstrumentReady, this reads the fitting model's own instruments; sides
			// without an instrument are ignored, so with none present the result is true.
			return AreAllSidesReadCompleteEnough(state => state.IsInstrumentReady);
        }

		public bool AreInstrumentsReadyHAT(Side sideInSession)
        {
			bool areInstrumentsReady = true;
            // Stops at the first side whose connection data is not fully read and returns false;
            // if the iterator yields no sides, the result is true.
            foreach (var side in sideInSession.GetSingleSideIterator())
            {
                if (!_CommServices.GetSideInterface<ISideConnectionServices>(side).InstrumentConnectionData.IsReadComplete)
                {
					areInstrumentsReady = false;
					break;
				}
			}
			return areInstrumentsReady;
		}

		/// <summary>
		/// ReadCompleteChanged and InitialReadCompleteChanged are separate events with their own
		/// attach and detach pairs. A handler must be detached with the same delegate and side used
		/// to attach it, or it stays subscribed.
		/// </summary>
		public void AttachReadCompleteChangedForSide(EventHandler handler, Side side)
		{
			_CommServices.GetSideInterface<ISideConnectionStatusServices>(side).ReadCompleteChanged += handler;
		}

		public void DetachReadCompleteChangedForSide(EventHandler handler, Side side)
		{
			_CommServices.GetSideInterface<ISideConnectionStatusServices>(side).ReadCompleteChanged -= handler;
		}

        public void AttachReadCompleteStateChangedForSide(EventHandler handler, Side side)
        {
			_CommServices.GetSideInterface<ISideConnectionStatusServices>(side).InitialReadCompleteChanged += handler;
		}

		public void DetachReadCompleteStateChangedForSide(EventHandler handler, Side side)
		{
			_CommServices.GetSideInterface<ISideConnectionStatusServices>(side).InitialReadCompleteChanged -= handler;
		}

        public void SetMuteStateForBothSides(bool value)
        {
            // Assumes the fitting model has a fitting instrument for each binaural side.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
				AppController.Instance.SessionController.FittingController.Model.GetFittingInstrument(side).MuteSideManager.SetMuteState(value);
			}
		}

        public void ExitTestModeDuringRead(Side side)
        {
			AppController.Instance.SessionController.FittingController.Model.GetFittingInstrument(side).BestFitter.ExitTestModeDuringRead();
		}

        /// <summary>
        /// True when the saved session's office-system fitting has a sibling fitting for the other
        /// ear.
        /// </summary>
        public bool HasSibling(IActionViewModel savedSessionViewModel)
        {
            return ((Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)savedSessionViewModel.OfficeSystemObject).Sibling != null;

        }

        public Side GetSiblingSide(IActionViewModel savedSessionViewModel)
        {
			// Reads Sibling without a null check, so callers must first confirm a sibling with
			// HasSibling.
			return ((Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)savedSessionViewModel.OfficeSystemObject).Sibling.Side.GetAudiologySide();
		}

        public bool AreLiveAndSerializedFittingsCompatible(IStartFittingAid detectedAid, IActionViewModel savedSessionViewModel)
        {
            // Compatibility is checked against the sibling fitting, not the selected one;
            // detectedAid must implement ICheckSessionCompatibility.
            return OfficeSystemUtil.AreLiveAndSerializedFittingsCompatible((ICheckSessionCompatibility)detectedAid, ((Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)savedSessionViewModel.OfficeSystemObject).Sibling);
        }

		public object GetSessionInstrument(Side side, IActionViewModel selectedSession)
		{
			// A null session, or a null office-system object within it, makes the method return
			// null.
			var fitting = (selectedSession == null) ? null : (Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting)selectedSession.OfficeSystemObject;
			return fitting?.GetInstrumentForSide(side);
		}

        private bool IsSideReadCompleteEnough(Func<ReadCompleteState, bool> isReadCompleteEnough, Side side, IAudiologyInstrument ai)
        {
            bool result = true;
            var readCompleteState = _CommServices.GetSideInterface<ISideConnectionStatusServices>(side).GetInitialReadComplete;
            // The result is simply the predicate's value for the state built from the side's
            // initial read-complete data and the instrument.
            if (!isReadCompleteEnough(new ReadCompleteState(readCompleteState, ai)))
            {
                result = false;
            }
            return result;
        }

		private static bool AreAllSidesReadCompleteEnough(Func<ReadCompleteState, bool> isReadCompleteEnough)
		{
			bool result = true;
			// Every side with an instrument is checked, with no early exit; any one that fails
			// makes the result false.
			foreach (Side side in SideHelper.BinauralSingleSideIterator)
			{
				var fittingInstrument = AppController.Instance.SessionController.FittingController.Model.GetFittingInstrument(side);
				if (fittingInstrument?.Instrument != null)
				{
					if (!isReadCompleteEnough(fittingInstrument.ReadCompleteState))
					{
						result = false;
					}
				}
			}
			return result;
		}

        public object CreateSessionFromCompatibleSide(Side compatibleSide, IActionViewModel actionViewModel)
        {
            var osSide = compatibleSide.GetOfficeSystemSide();
            Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting osFitting = null;
            // SynchronizeOfficeSystem is relied on to fill osFitting through the ref argument; the
            // fields below read it without a null check.
            AppController.Instance.SessionController.FittingController.Model.SynchronizeOfficeSystem(osSide, ref osFitting);
				
			// The passed view model is overwritten with the synchronized fitting's data, marked
			// unselected and not swap-fit, and returned as the same instance.
			actionViewModel.CreateDate = osFitting.CreateDate;
            actionViewModel.Description = osFitting.Description;
            actionViewModel.IsSelected = false;
            actionViewModel.OfficeSystemObject = osFitting;
            actionViewModel.Side = compatibleSide;
            actionViewModel.ShouldSwapFit = false;

			return actionViewModel;
		}

		private static Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting FetchFitting(Side side, Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting retrievedFitting)
        {
            // The retrieved fitting is re-initialized first; a result that is not an office-system
            // fitting becomes null and ends the lookup.
            var newFitting = AppController.Instance.ReInitializeItem(retrievedFitting) as Zenrovio.Inspire.OfficeSystem.IOfficeSystemFitting;
            if ((newFitting != null) && newFitting.NeedsFetch)
            {
                newFitting.Fetch();
            }


            // For example, asking for Right with a Left fitting fetches Left if needed, then moves
            // to its Right sibling and fetches that too; with no sibling, null is returned.
            if ((newFitting != null) && (side != newFitting.Side.GetAudiologySide()))
            {
                newFitting = newFitting.Sibling;
                if ((newFitting != null) && newFitting.NeedsFetch)
                {
                    newFitting.Fetch();
                }
            }
            return newFitting;
        }

        /// <summary>
        /// returns the likely resolution to the audiogram conflict
        /// </summary>
        private static AudiogramConflictResolution? GetDefaultResolution(FittingType type, bool isInFittingSession)
        {
            // A null result means no preset resolution is passed to the conflict check. Only
            // LiveWithAlgorithmMode1 depends on isInFittingSession.
            switch (type)
            {
                case FittingType.New:
                    //when new starting a new fitting use the new values
                    return null;
                case FittingType.Compatible:
                    //when loading a saved session use the current values
                    return AudiogramConflictResolution.UseOriginalValues;
                case FittingType.LiveWithAlgorithmMode1:
                    if (isInFittingSession)
                    {
                        //use the current values
                        return AudiogramConflictResolution.UseOriginalValues;
                    }
                    //live reprogrammer with target generation -- use the new values
                    return null;
                case FittingType.Sync:
                    //Sync update - use the new values
                    return AudiogramConflictResolution.UseSwappedAudiogram;
                default:
                    //when we don't know - use the new values
                    return null;
            }
        }

		public Side SyncE2EDuringPairing(IAudiologyInstrument rightAudiologyInstrument,
			IAudiologyInstrument leftAudiologyInstrument)
		{
			// The returned side comes from resolving differences, which happens before the E2E
			// adjustments are updated.
			var result = E2ESynchronizer.AutoResolveDifferencesForDRUCPlusNonDRUC(rightAudiologyInstrument,
				leftAudiologyInstrument);

			E2ESynchronizer.UpdateE2EAdjustmentsDuringPairing(rightAudiologyInstrument, leftAudiologyInstrument);
			// The reserve output step-size controller is looked up on the right instrument only,
			// and binaural synchronization is skipped when that service is absent.
			var reserveOutputStepSizeController = rightAudiologyInstrument.ExternalServices.GetService<IReserveOutputStepSizeBinauralController>();
			reserveOutputStepSizeController?.E2EBinauralSynchronize();
			
			return result;

		}

        public string GetUserPreferenceHearingAidLockCode()
        {
            // A new preferences facade is created on each call, and the lock code is read from it.
            var generalAccessUserPreferences = new GeneralTabUserPreferencesFacade();
            return generalAccessUserPreferences.HearingAidLockCode;
        }

        public bool GetSubscriptionEnabled(Side side)
        {
            return GetInstrumentConnectionData(side).FittingMda.SubscriptionEnabled;
        }

        public string GetConnectedHearingAidLockCode(Side side)
        {
            var val = GetInstrumentConnectionData(side).FittingMda.HaLockCode;
            // The lock code is formatted with the invariant culture and left-padded with zeros to
            // four characters; for example, 42 becomes "0042", while longer values are unchanged.
            return val.ToString(CultureInfo.InvariantCulture).PadLeft(4, '0');
        }

        public string GetConnectedSerialNumber(Side side)
        {
            // Returns null when the side has no connection data.
            return GetInstrumentConnectionData(side)?.SerialNumber;
        }

        public bool IsConnectedAidBrandedBySuite(Side side)
        {
            var identityMda = _CommServices.GetSideInterface<ISideConnectionServices>(side).AudiologyInstrumentConnected.IdentityMDA as IAudiologyIdentityMdaV3;
            // An identity MDA that is not V3, or is missing, counts as branded; only a V3 identity
            // can report false.
            return identityMda == null || identityMda.IsBrandedBySuite;
        }

        public FittingFormula GetDefaultFittingFormula()
        {
            // The default formula depends on the office system's pediatric group; the second
            // argument is passed as null.
            return ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null);
        }
    }
}
