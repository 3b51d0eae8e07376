/*
 * Runs a fitting session and owns the FittingController it creates and disposes. The session
 * starts either from a new binaural condition or from a fitting retrieved from the office system.
 * For a retrieved fitting it splits the record and its sibling into left and right fittings,
 * records whether each instrument is valid, and alerts the view. Cross-synchronization runs only
 * when both sides are valid. As the session's ISaveable, each save query first pushes fitting
 * state into the per-side office system fittings. It then ensures each fitting has a dummy
 * selection, links the siblings and copies serial numbers, and those selections are what get
 * checked, described and saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Fitting.Reports.FittingReport;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using InspireStringEnums;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Translation;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class LiveFittingSessionController : SessionControllerBase, ISaveable
    {
        /// <summary>
        /// Per-side dummy selections. They come from the retrieved fitting's ReferencedSelection,
        /// or are created at save time by CreateSelectionFor.
        /// </summary>
        IOfficeSystemDummySelection _LeftSelection = null;
        IOfficeSystemDummySelection _RightSelection = null;
        /// <summary>
        /// Per-side office system fittings. Either one may be null in a one-sided session.
        /// </summary>
        IOfficeSystemFitting _LeftFitting = null;
        IOfficeSystemFitting _RightFitting = null;

        FittingController _fittingController = null;

        public LiveFittingSessionController(AppController parent, BinauralFittingCondition condition)
            : base(parent)
        {
            // In this constructor the side fields start null. SynchronizeOfficeSystemFittings
            // receives them by ref when saving.
            _fittingController = AppController.Instance.CreateFittingController(this);
            _fittingController.InitializeFitting(condition);
        }

        public LiveFittingSessionController(AppController parent, IOfficeSystemFitting retrievedFitting)
            : base(parent)
        {
            _fittingController = AppController.Instance.CreateFittingController(this);

            // The fitting is initialized from a condition built from the retrieved record, before
            // that record is split into sides.
            _fittingController.InitializeFitting(LoadedFromOfficeSystemFittingCondition.CreateLoadedFromOfficeSystemBinauralFittingCondition(retrievedFitting));

            bool leftInstrumentIsValid;
            bool rightInstrumentIsValid;

            // The last two out parameters write straight into the _LeftFitting and _RightFitting
            // fields.
            SetInitialFitting(retrievedFitting, out  leftInstrumentIsValid, out rightInstrumentIsValid, out _LeftFitting, out _RightFitting);

            // The `as` cast yields null when the referenced selection is not a dummy selection.
            // SynchronizeOfficeSystemSelections then creates one at save time.
            if (_LeftFitting != null)
                _LeftSelection = _LeftFitting.ReferencedSelection as IOfficeSystemDummySelection;

            if (_RightFitting != null)
                _RightSelection = _RightFitting.ReferencedSelection as IOfficeSystemDummySelection;

            OfficeSystemUtil.Fetch(_LeftSelection);
            OfficeSystemUtil.Fetch(_RightSelection);


            // A side with no fitting counts as valid here, because SetInitialFitting starts both
            // flags at true.
            CurrentView.AlertToInvalidSelections(leftInstrumentIsValid, rightInstrumentIsValid);


            // If either side is invalid, for example left false and right true,
            // cross-synchronization is skipped entirely.
            if (leftInstrumentIsValid && rightInstrumentIsValid)
                _fittingController.DoCrosSynchronizationForARetreivedSession();
        }

        public override FittingController FittingController
        {
            get { return _fittingController; }
        }


        private void DisposeFitting()
        {
            // Nulling the field after disposal makes a repeated call do nothing.
            if (_fittingController != null)
            {
                _fittingController.Dispose();
                _fittingController = null;
            }
        }

        public override void Dispose()
        {
            DisposeFitting();
            // Ending this session also disposes the application's product services controller.
            AppController.Instance.DisposeProductServicesController();
            base.Dispose();
        }


        public override bool IsSelectProductsSession
        {
            get { return false; }
        }

        public override bool IsModelInitialized
        {
            // Reports false instead of throwing when the controller or its model is missing, for
            // example after Dispose.
            get { return _fittingController?.Model?.Initialized == true; }
        }

        public override DateTime? SessionDate
        {
            get
            {
                // The left fitting's date wins; the right one is used only when there is no left
                // fitting. The result is null when neither exists.
                var item = _LeftFitting ?? _RightFitting;
                return item?.LastModifiedDate;
            }
        }

        internal override ISaveable GetSaveableObject()
        {
            return this;
        }

        /// <summary>
        /// Assigns the given fitting to its own side and its sibling, if any, to the other side; a
        /// missing sibling leaves that side null. Both flags start true. A flag turns false only
        /// when that side's payload is a FittingStateSerializer that reports an invalid instrument,
        /// so any other payload type counts as valid.
        /// </summary>
        private void SetInitialFitting(IOfficeSystemFitting fitting, out bool leftValid, out bool rightValid, out IOfficeSystemFitting _LeftFitting, out IOfficeSystemFitting _RightFitting)
        {
            leftValid = true;
            rightValid = true;

            if (fitting.Side == OfficeSystemSide.Left)
            {
                _LeftFitting = fitting;
                var fs = _LeftFitting.Fitting as FittingStateSerializer;

                if (fs != null)
                    if (fs.InstrumentIsValid == false)
                        leftValid = false;

                BasicLogManager.GetLogger(GetType()).Info("Setting initial Left fitting - " + _LeftFitting.FullDescription + " TokenID = " + _LeftFitting.Token.TokenID);

                if (fitting.Sibling != null)
                {
                    _RightFitting = fitting.Sibling as IOfficeSystemFitting;

                    // The sibling is fetched when needed before its Fitting payload is read, so
                    // the validity check sees loaded data.
                    if (_RightFitting.NeedsFetch)
                        _RightFitting.Fetch();

                    fs = _RightFitting.Fitting as FittingStateSerializer;

                    if (fs != null)
                        if (fs.InstrumentIsValid == false)
                            rightValid = false;

                    BasicLogManager.GetLogger(GetType()).Info("Setting initial Right fitting - " + _RightFitting.FullDescription + " TokenID = " + _RightFitting.Token.TokenID);
                }
                else
                    _RightFitting = null;
            }
            else
            {
                _RightFitting = fitting;
                var fs = _RightFitting.Fitting as FittingStateSerializer;

                if (fs != null)
                    if (fs.InstrumentIsValid == false)
                        rightValid = false;

                BasicLogManager.GetLogger(GetType()).Info("Setting initial Right fitting - " + _RightFitting.FullDescription + " TokenID = " + _RightFitting.Token.TokenID);

                if (fitting.Sibling != null)
                {
                    _LeftFitting = fitting.Sibling as IOfficeSystemFitting;

                    if (_LeftFitting.NeedsFetch)
                        _LeftFitting.Fetch();

                    fs = _LeftFitting.Fitting as FittingStateSerializer;

                    if (fs != null)
                        if (fs.InstrumentIsValid == false)
                            leftValid = false;

                    BasicLogManager.GetLogger(GetType()).Info("Setting initial Left fitting - " + _LeftFitting.FullDescription + " TokenID = " + _LeftFitting.Token.TokenID);
                }
                else
                    _LeftFitting = null;
            }
        }

        /// <summary>
        /// Existing selections are kept, so repeated calls only fill gaps. Sibling links are set in
        /// both directions only when both sides exist. Serial numbers are copied from the fitting
        /// model's side contexts on every call.
        /// </summary>
        private void SynchronizeOfficeSystemSelections()
        {
            //Create office system selections if needed
            if (_LeftSelection == null)
                _LeftSelection = CreateSelectionFor(_LeftFitting);

            if (_RightSelection == null)
                _RightSelection = CreateSelectionFor(_RightFitting);

            if (_LeftSelection != null && _RightSelection != null)
            {
                _LeftSelection.Sibling = _RightSelection;
                _RightSelection.Sibling = _LeftSelection;
            }

            if (_LeftSelection != null)
                _LeftSelection.SerialNumber = this.FittingController.Model.LeftContext.FittingInstrument.SerialNumber;
            
            if (_RightSelection != null)
                _RightSelection.SerialNumber = this.FittingController.Model.RightContext.FittingInstrument.SerialNumber;
        }

        /// <summary>
        /// Copies description, product name and side from the fitting. It then points the fitting's
        /// ReferencedSelection back at the new selection, so each fitting and its selection refer
        /// to each other.
        /// </summary>
        private IOfficeSystemDummySelection CreateSelectionFor(IOfficeSystemFitting fitting)
        {
            //Return null if there is no fitting
            if (fitting == null)
                return null;

            //Create the new selection
            var sel = OfficeSystemRoot.Instance.CreateDummySelection();
            sel.Fitting = fitting;
            sel.CustomDescription = fitting.CustomDescription;
            sel.ProductName = fitting.ProductName;
            sel.Side = fitting.Side;

            //Point the Fitting to the new selection
            fitting.ReferencedSelection = sel;

            return sel;
        }

        private List<IOfficeSystemItem> GetItemsToSave()
        {
            // Fittings are synchronized first because CreateSelectionFor reads them. The returned
            // list holds zero to two items, left before right.
            this.FittingController.SynchronizeOfficeSystemFittings(ref _LeftFitting, ref _RightFitting);
            
            SynchronizeOfficeSystemSelections();

            List<IOfficeSystemItem> itemsToSave = new List<IOfficeSystemItem>();

            if (_LeftSelection != null)
                itemsToSave.Add(_LeftSelection);

            if (_RightSelection != null)
                itemsToSave.Add(_RightSelection);

            return itemsToSave;
        }

        public bool HasItemsToSave
        {
            get
            {
                //If we don't call this first (which we call later during the save process), then we don't get reliable results.  Weird, but true.
                this.FittingController.SynchronizeOfficeSystemFittings(ref _LeftFitting, ref _RightFitting);
                SynchronizeOfficeSystemSelections();
                // GetItemsToSave repeats both synchronization steps, so this getter runs them
                // twice. The result is true when at least one side has a selection.
                return GetItemsToSave().Count > 0;
            }
        }

        public void PerformSave(bool clone, string customDescription)
        {
            // Nothing is saved while instruments are not completely read; the view is alerted and
            // CancelException aborts the save.
            if (!FittingController.AreInstrumentsCompletelyRead())
            {
                FittingController.CurrentView.AlertToCannotSaveOnIncompleteRead();
                throw new CancelException();
            }

            //If we are cloning, create clone selections
            if (clone)
            {
                OfficeSystemUtil.CloneItems(_LeftSelection, _RightSelection);

                // After cloning, the two selections are linked again as siblings whenever both
                // sides exist.
                if (_LeftSelection != null && _RightSelection != null)
                {
                    _LeftSelection.Sibling = _RightSelection;
                    _RightSelection.Sibling = _LeftSelection;
                }
            }

            OfficeSystemUtil.SerializeFittingReportForFastData(_LeftSelection, _RightSelection);

            // The value passed as the server time comes from this machine's local clock.
            DateTime serverTime = DateTime.Now;

            OfficeSystemUtil.SaveItems(customDescription, serverTime, _LeftSelection, _RightSelection);
        }

        public bool IsDirty
        {
            get
            {
                // Reading this property runs the synchronization steps, so it can create
                // selections. The session counts as dirty as soon as any one selection is dirty.
                foreach (IOfficeSystemItem item in GetItemsToSave())
                {
                    if (item.IsDirty)
                        return true;
                }
                return false;
            }
        }

        public SaveType SaveType
        {
            get { return SaveType.Fitting; }
        }
        
        public bool ProductChanged
        {
            // A live session always reports no product change, so DetermineSaveParameters passes
            // false along.
            get { return false; }
        }

        public void DetermineSaveParameters(bool clone, out string customDescription, out int descriptionLength, out ActionType actionType, out bool productChangeSinceLastSave)
        {
            descriptionLength = 0;
            customDescription = null;
            productChangeSinceLastSave = this.ProductChanged;

            OfficeSystemUtil.GetSaveDescriptionParameters(clone, GetItemsToSave(), ref customDescription, ref descriptionLength);
            // GetItemsToSave is called again here, which reruns the fitting and selection
            // synchronization.
            actionType = OfficeSystemUtil.DetermineSaveActionType(clone, GetItemsToSave());
        }

        internal override bool NavigateToDefaultSelection()
        {
            //Exit the session then navigate
            this.Parent.ExitSession();
            // Selection navigations tell the communications controller that the fitting ended; the
            // product services navigations below do not.
            AppController.Instance.CommunicationsController.UpdateManagerCollectionOnFittingEnded();
            return AppController.Instance.NavigateToDefaultSelection();
        }

        internal override bool NavigateToSelection(SelectionViewType viewType)
        {
            //Exit the session then navigate
            this.Parent.ExitSession();
            AppController.Instance.CommunicationsController.UpdateManagerCollectionOnFittingEnded();
            return AppController.Instance.NavigateToSelection(viewType);
        }

        internal override bool NavigateToProductServices(ProductServicesViewType viewType)
        {
            //Exit the session then navigate
            this.Parent.ExitSession();
            return AppController.Instance.NavigateToProductServices(viewType);
        }

        internal override bool NavigateToProductServices()
        {
            //Exit the session then navigate
            this.Parent.ExitSession();
            return AppController.Instance.NavigateToProductServices();
        }
    }
}
