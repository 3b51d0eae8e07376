/*
 * Runs one save of the current session through the office-system library inside a database
 * transaction. It may also push edits to the cloud. The factory methods set whether this is a
 * plain save, a save-as copy or a save at session or application exit. Save checks the static
 * IsSaving guard, opens the transaction and builds SaveParameters. It may prompt the user, then
 * performs the cloud save, the database save and the deleted-item save before committing. Any exit
 * before the commit rolls the transaction back in the finally block.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    using System;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Cloud.Remoting;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using System.ServiceModel;
    using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using InspireStringEnums;
    using System.Globalization;

    public class SaveProcess
    {

        private SaveProcess(bool applicationExiting, bool sessionClosing, bool clone, bool isClosingToLaunchNewCloudRequest)
        {
            _ApplicationExiting = applicationExiting;
            _Clone = clone;
            _SessionClosing = sessionClosing;
            _IsClosingToLaunchNewCloudRequest = isClosingToLaunchNewCloudRequest;
            // The log records the arguments as received.
            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Save operation initiated - applicationExiting = {0}, sessionClosing = {1}, clone = {2}", applicationExiting,sessionClosing,clone));

            if (applicationExiting)
            {
                sessionClosing = true;
            }
            if (sessionClosing)
            {
                clone = false;
            }
        }

        /// <summary>
        /// Raises EnabledChanged with null sender and arguments, and only when the value actually
        /// changes.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (EnabledChanged != null)
                        EnabledChanged(null, null);
                }
            }
        }

        public static event EventHandler EnabledChanged;

        /// <summary>
        /// Acts as a re-entrancy guard across all instances, because Save returns at once while
        /// another save is running.
        /// </summary>
        public static bool IsSaving
        {
            get
            {
                return _saving;
            }
            private set
            {
                if (_saving != value)
                {
                    _saving = value;
                    if (IsSavingChanged != null)
                        IsSavingChanged(null, null);
                }
            }
        }

        public static event EventHandler IsSavingChanged;

        public static SaveProcess CreateExplicitSaveProcess()
        {
            return new SaveProcess(false, false, false,false);
        }

        /// <summary>
        /// The clone flag gives save-as behaviour: it is passed to DetermineSaveParameters and
        /// PerformSave, and it disables the no-changes early exit.
        /// </summary>
        public static SaveProcess CreateExplicitSaveAsProcess()
        {
            return new SaveProcess(false, false, true,false);
        }

        /// <summary>
        /// Session-exit saves always mark the session as closing, which makes the prompt depend
        /// only on unsaved changes.
        /// </summary>
        public static SaveProcess CreateSessionExitingSaveProcess(bool applicationExiting,bool isClosingToLaunchNewCloudRequest)
        {
            return new SaveProcess(applicationExiting, true, false, isClosingToLaunchNewCloudRequest);
        }
        
        /// <summary>
        /// Returns without effect when the office system cannot save or a save is already running.
        /// A CancelException from prompts or failures reaches the caller, while an unreachable
        /// cloud endpoint is reported and then swallowed.
        /// </summary>
        internal void Save(ISaveable saveable)
        {
            if (!OfficeSystemRoot.Instance.CanSave)
            {
                return;
            }
            if (IsSaving)
            {
                return;
            }
            IsSaving = true;
            // The transaction starts before the try block, so every early return below reaches the
            // finally block and is rolled back.
            OfficeSystemLibrary.Instance.BeginTransaction();

            var completedSuccessfully = false;
            try
            {

                if (saveable == null)
                {
                    return;
                }

                if( !saveable.HasItemsToSave )
                {
                    // there are no edits to save
                    return;
                }

                // When closing with nothing dirty, no product change and no clone, the save ends
                // quietly instead of prompting.
                if (!saveable.IsDirty && !_Clone && _SessionClosing && !saveable.ProductChanged)
                {
                    // no save is needed.
                    //early out in order to prevent constant prompting for save if we only change the locale
                    return;
                }

                var cloudSaveActionSummary = GetCloudSaveActionSummary();
                // A missing summary counts as no cloud actions.
                var needsCloudSave = cloudSaveActionSummary?.AnyActionsExist ?? false;

                var saveParameters = GetSaveParameters(saveable);
                saveParameters.CloudSaveActionSummary = cloudSaveActionSummary;

                var promptForSaveResult = new PromptForSaveResult {CustomDescription = saveParameters.CustomDescription};

                // A prompt is forced whenever cloud actions exist, even when the save parameters
                // alone would not need one.
                if (saveParameters.IsPromptRequired(saveable.IsDirty) || needsCloudSave)
                {
                    var finished = false;

                    // The prompt repeats until the user chooses not to save to the database or
                    // confirms the current patient. A null result cancels the save and rolls back.
                    while (!finished)
                    {
                        promptForSaveResult = AppController.Instance.PromptForSave(saveParameters);
                        if (promptForSaveResult == null)
                        {
                            return;
                        }
                        saveParameters.CustomDescription = promptForSaveResult.CustomDescription;
                        finished = !promptForSaveResult.SaveToDatabase || OfficeSystemRoot.Instance.PromptForCurrentPatientIfNecessary();
                    }
                }

                // The cloud save runs before the database save and inside the same transaction, so
                // a cloud failure that throws leaves the database unchanged.
                if (promptForSaveResult.SaveToCloud && cloudSaveActionSummary != null)
                {
                    cloudSaveActionSummary.MessageToPatient = promptForSaveResult.CustomMessageToPatient;
                    PerformCloudSave(cloudSaveActionSummary);
                }
                if (promptForSaveResult.SaveToDatabase)
                {
                    saveable.PerformSave(_Clone, promptForSaveResult.CustomDescription);
                }

                ////We should always save deleted items at the end.  That will guarantee the proper behaviour if we delete
                //then readd something. 
                OfficeSystemRoot.Instance.SaveDeletedItems();
                // The success flag is set only after the commit, so a failed commit still triggers
                // the rollback.
                OfficeSystemLibrary.Instance.CommitTransaction();
                completedSuccessfully = true;

                // Prompts for disconnected instruments run only after a committed fitting save. An
                // exception there skips the rollback because the flag is already set.
                if(saveParameters.SaveType==SaveType.Fitting)
                {
                    var fittingController = AppController.Instance.SessionController.FittingController;
                    if( fittingController!=null )
                    {
                        fittingController.RunSavePromptsForDisconnectedInstruments();
                    }
                }
            }
            catch (CancelException)
            {
                BasicLogManager.GetLogger(GetType()).Info("Save operation cancelled.");

                throw;
            }
            catch (EndpointNotFoundException e)
            {
                BasicLogManager.GetLogger(GetType()).Error("EndpointNotFoundException while saving to internet.",e);
                AppController.Instance.AlertToUnableToSaveToInternet();
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(GetType()).Error("Unexpected exception eaten on save: ", e);
                AppController.Instance.AlertToUnableToSave(e);
                // Other failures are logged and shown to the user, then rethrown as
                // CancelException with the original exception as inner.
                throw new CancelException("Canceled due to unexpected exception", e);
            }
            finally
            {
                // The nested finally clears IsSaving even if the rollback itself throws.
                try
                {
                    if (!completedSuccessfully)
                    {
                        OfficeSystemLibrary.Instance.RollbackTransaction();
                    }
                }
                finally
                {
                    IsSaving = false;
                    BasicLogManager.GetLogger(GetType()).Info("Save operation completed");
                }
            }
        }

        /// <summary>
        /// Does nothing without a fitting controller. Otherwise it retries until the cloud call
        /// succeeds, until the request is no longer valid, or until the user declines a retry. Note
        /// the instruments are passed right first.
        /// </summary>
        private void PerformCloudSave(CloudSaveActionSummary cloudSaveActionSummary)
        {

            if (cloudSaveActionSummary.AnyActionsExist)
            {
                var fittingController = AppController.Instance.SessionController.FittingController;

                if (fittingController == null)
                {
                    return;
                }

                var leftFittingInstrument = fittingController.Model.LeftContext.FittingInstrument;
                var rightFittingInstrument = fittingController.Model.RightContext.FittingInstrument;

                var isFinished = false;
                while (!isFinished)
                {
                    var saveResult = CloudFittingFunctions.ProcessCloudSaveActionSummary(cloudSaveActionSummary,
                        rightFittingInstrument, leftFittingInstrument);

                    BasicLogManager.GetLogger(GetType()).Info(FormattableString.Invariant($"Processed save with status {saveResult}"));

                    if (saveResult == CloudServiceCallResult.ActionNoLongerValid)
                    {
                        AppController.Instance.PromptForCloudRequestAlreadyViewedByPatient();
                        return;
                    }
                    isFinished = saveResult == CloudServiceCallResult.Success;
                    if (!isFinished)
                    {
                        // ProcessCloudSaveError returns true to keep trying, so the loop ends only
                        // when it returns false.
                        isFinished = !ProcessCloudSaveError(saveResult);
                    }
                }
            }
            else
            {
                BasicLogManager.GetLogger(GetType()).Info("Cloud save will not be performed because no edits exist");
            }
        }

        /// <summary>
        /// Returns a summary only during a cloud-capable fitting for an asynchronous remote fitting
        /// or a loaded custom memory. Synchronous remote fittings, other cases and any exception
        /// give null, which disables the cloud save.
        /// </summary>
        private CloudSaveActionSummary GetCloudSaveActionSummary()
        {
            var fittingController = AppController.Instance.SessionController.FittingController;

            if (fittingController != null && 
                fittingController.IsInFitting &&
                fittingController?.Model.SupportsFeature(FittingFeatures.CloudFeatures)==true) 
            {
                var leftFittingInstrument = fittingController.Model.LeftContext.FittingInstrument;
                var rightFittingInstrument = fittingController.Model.RightContext.FittingInstrument;
                var leftLoaded = leftFittingInstrument.Instrument != null;

                // Cloud information comes from the left instrument when it is loaded, otherwise
                // from the right one.
                var isCloudFitting = leftLoaded ? 
                    leftFittingInstrument.CloudInformation : 
                    rightFittingInstrument.CloudInformation;

                try
                {
                    if (isCloudFitting.IsSynchronousRemoteFitting)
                    {
                        return null;
                    }
                    if (isCloudFitting.IsAsynchronousRemoteFitting || isCloudFitting.IsCustomMemoryLoaded)
                    {
                        return CloudSaveActionSummaryGenerator.GetCloudSaveActionSummary(leftFittingInstrument, rightFittingInstrument);
                    }
                }
                catch (Exception)
                {
                    return  null;
                }
            }
            return null;
        }

        /// <summary>
        /// Displays UI based on the given save result, asking the appropriate question of the user. 
        /// </summary>
        /// <returns>true if the process should continue, false if it should be cancled</returns>
        private bool ProcessCloudSaveError(CloudServiceCallResult saveResult)
        {
            // An authorization error and an HTTP error each get their own prompt, and the HTTP
            // retry prompt gets no message. Every other result asks for a retry with the
            // translated changes-not-saved text.
            var message = String.Empty;
            switch (saveResult)
            {
                case CloudServiceCallResult.AuthorizationError:
                    return AppController.Instance.PromptForCloudRequestUnauthorized();
                case CloudServiceCallResult.HTTPCommunicationsError:
                    return AppController.Instance.PromptForCloudSaveErrorRetry(null, null);
                default:
                    message = UITranslator.GetString(InspireStringKeys.Error_ChangesNotSaved);
                    break;
            }

            return AppController.Instance.PromptForCloudSaveErrorRetry(null, message);
        }

        private SaveParameters GetSaveParameters(ISaveable saveableController)
        {
            var saveParams = new SaveParameters
                    {
                        SaveType = saveableController.SaveType,
                        Closing = _SessionClosing,
                        DescriptionRequired = new GeneralTabUserPreferencesFacade().EnableSessionDescriptionPrompt,
                        AllowCancellation = !AppController.Instance.IsInForcedShutDown,
                        ProductsChangedSinceLastSave = false,
                        IsClosingToLaunchNewCloudRequest = _IsClosingToLaunchNewCloudRequest
                    };
            // The saveable fills the description, its length, the action type and the
            // product-change flag, which replaces the false set above.
            saveableController.DetermineSaveParameters(_Clone, out saveParams.CustomDescription, out saveParams.DescriptionLength, out saveParams.ActionType, out saveParams.ProductsChangedSinceLastSave);
            // Trimming must follow DetermineSaveParameters, because the limit depends on the
            // DescriptionLength it supplies.
            saveParams.TrimDescription();

            return saveParams;
        }

        private readonly bool _ApplicationExiting;
        private readonly bool _Clone;
        private readonly bool _SessionClosing;
        private readonly bool _IsClosingToLaunchNewCloudRequest;

        private static bool _enabled = true;
        private static bool _saving = false;
    }
}
