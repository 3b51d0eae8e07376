/*
 * Keeps one ear side's selected acoustic plumbing item and category in step with the bound
 * audiology instrument's model and, for a live fitting, with the device. BindToInstrument must run
 * before most members, because they read the instrument field without a check. It copies the
 * model's current item and category into the fields and raises only the flushed event. Item and
 * category changes pass an optional cancellable changing event and then a pair of setters that
 * call each other, guarded by the _SettingItem and _SettingCategory flags. Unless the manager is a
 * read-only clone, the item setter writes the change into the model, where the dependent updates
 * run inside one event transaction.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing
{
    public class AcousticPlumbingSideManager
    {
        #region Member Variables

        /// <summary>
        /// Set once by the constructor. It is read through the FittingInstrument property where a
        /// null check is wanted and directly everywhere else.
        /// </summary>
        private readonly FittingInstrument _FittingInstrument;
        /// <summary>
        /// Null until BindToInstrument runs; the properties that read the model or definition
        /// dereference it without checking.
        /// </summary>
        private IAudiologyInstrument _AudiologyInstrument;

        /// <summary>
        /// True only for managers built by CreateReadOnlyClone; for those, item selections stay in
        /// this object's fields and never reach the instrument model.
        /// </summary>
        private readonly bool _ReadOnly;
        /// <summary>
        /// Set while the item setter runs. The category setter it calls then neither asks handlers
        /// to cancel again nor replaces the item with the category's default.
        /// </summary>
        private bool _SettingItem;
        /// <summary>
        /// Set while the category setter runs, so the item setter it calls skips the cancel check
        /// already made for the category's default item.
        /// </summary>
        private bool _SettingCategory;
        private AcousticPlumbingItem _SelectedAcousticPlumbingItem;
        /// <summary>
        /// Holds the matrix passed to ChangeGainReceivers until ChangeReceivers or
        /// ClearPendingChangeMatrix resets it to null.
        /// </summary>
        private Matrix _PendingChangeMatrix;

        AcousticPlumbingCategory _SelectedAcousticPlumbingCategory;

        /// <summary>
        /// Backing fields for the four weak events below; the add and remove accessors pass them by
        /// ref to WeakMulticastDelegate's static helpers, which may replace them.
        /// </summary>
        private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticPlumbingItemChanged;
        private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticPlumbingCategoryChanged;
        private WeakMulticastDelegate<EventHandler<SideEventArgs>> _AcousticPlumbingFlushed;
        private WeakMulticastDelegate<EventHandler<AcousticPlumbingItemChangingEventArgs>> _AcousticPlumbingItemChanging;
        #endregion

        #region Constructors / Class Initialization

        internal AcousticPlumbingSideManager(FittingInstrument fittingInstrument) : this(fittingInstrument, false)
        { }

        /// <summary>
        /// The internal constructor always passes false; only CreateReadOnlyClone reaches this one
        /// with true.
        /// </summary>
        private AcousticPlumbingSideManager(FittingInstrument fittingInstrument, bool readOnly)
        {
            _FittingInstrument = fittingInstrument;
            _ReadOnly = readOnly;
        }

        #endregion

        #region Properties

        public Side Side
        {
            get { return _FittingInstrument.Side; }
        }

        /// <summary>
        /// Throws instead of returning null, so a manager without a fitting instrument fails here
        /// with a named error.
        /// </summary>
        private FittingInstrument FittingInstrument
        {
            get
            {
                if (_FittingInstrument == null)
                {
                    throw new ArgumentNullException("FittingInstrument is null");
                }
                return _FittingInstrument;
            }
        }

        public AcousticPlumbingItem SelectedAcousticPlumbingItem
        {
            get { return _SelectedAcousticPlumbingItem; }
            // For a new Id the order is: ask AcousticPlumbingItemChanging handlers (unless the
            // category setter already did), store the item, sync the category, write to the model,
            // then raise the changed event. An item with the same Id as the current one does
            // nothing and raises no event.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                if (_SelectedAcousticPlumbingItem.Id != value.Id)
                {
                    if (!_SettingCategory && ShouldItemChangeBeCanceled(value))
                    {
                        return;
                    }
                    _SettingItem = true;
                    _SelectedAcousticPlumbingItem = value;
                    // Runs while _SettingItem is set, so the category setter raises its own
                    // changed event but leaves the chosen item in place.
                    SelectedAcousticPlumbingCategory = GetCategoryOfItem(_SelectedAcousticPlumbingItem);

                    if (!_ReadOnly)
                    {
                        // Push to model
                        InstrumentAcousticPlumbingItem = value;
                        // Update the active AP item in case the previous change was not accepted.
                        _SelectedAcousticPlumbingItem = InstrumentAcousticPlumbingItem;
                    }

                    // Raised for read-only managers too, and only after the model has taken or
                    // reverted the change.
                    OnAcousticPlumbingItemChanged();
                    _SettingItem = false;
                }
            }
        }

        public bool SupportsReceiverChange
        {
            get
            {
                return _AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasRECD);
            }
        }

        public bool LiveAndSupportsReceiverChange
        {
            get
            {
                return IsLiveFitting && SupportsReceiverChange;
            }
        }

        public bool IsLiveFitting
        {
            get
            {
                return FittingInstrument.Source == FittingInstrumentSource.Live;
            }
        }

        public bool IsOpenEar
        {
            get
            {
                return _AudiologyInstrument.Model.OpenEar;
            }

        }

        public Matrix CurrentMatrix
        {
            get
            {
                return _AudiologyInstrument.Definition.AudiologyInstrumentConfig.Matrix;
            }
        }

        public Matrix PendingChangeMatrix
        {
            get { return _PendingChangeMatrix; }
        }

        public AcousticPlumbingCategories AcousticPlumbingCategories
        {
            get { return _AudiologyInstrument.Model.AvailableAcousticPlumbingCategories; }
        }

        public AcousticPlumbingCategory SelectedAcousticPlumbingCategory
        {
            get { return _SelectedAcousticPlumbingCategory; }
            // Mirrors the item setter. A new category Id first asks handlers whether switching to
            // that category's default item may go ahead, unless the item setter is the caller. The
            // category changed event fires before the default item is applied, so handlers see the
            // new category while the old item is still selected.
            set
            {
                if (_SelectedAcousticPlumbingCategory.Id != value.Id)
                {
                    if (!_SettingItem && ShouldItemChangeBeCanceled(value.DefaultItem))
                    {
                        return;
                    }
                    _SettingCategory = true;
                    _SelectedAcousticPlumbingCategory = value;
                    OnAcousticPlumbingCategoryChanged();

                    if (_SelectedAcousticPlumbingCategory != null && !_SettingItem)
                    {
                        // Goes through the item setter, which sees _SettingCategory set and skips
                        // a second cancel check; it can still write the item to the model.
                        SelectedAcousticPlumbingItem = _SelectedAcousticPlumbingCategory.DefaultItem;
                    }
                    _SettingCategory = false;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// A plain event, unlike the weak ones below. It is raised after an item is written to the
        /// model and after every ChangeReceivers call.
        /// </summary>
        public event EventHandler SelfDiagnosisDataNeedsRefresh;

        [WeakEvent("_AcousticPlumbingItemChanged")]
        public event EventHandler<SideEventArgs> AcousticPlumbingItemChanged
        {
            add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add(ref _AcousticPlumbingItemChanged, value); }
            remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove(ref _AcousticPlumbingItemChanged, value); }
        }

        [WeakEvent("_AcousticPlumbingCategoryChanged")]
        public event EventHandler<SideEventArgs> AcousticPlumbingCategoryChanged
        {
            add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add(ref _AcousticPlumbingCategoryChanged, value); }
            remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove(ref _AcousticPlumbingCategoryChanged, value); }
        }

        [WeakEvent("_AcousticPlumbingFlushed")]
        public event EventHandler<SideEventArgs> AcousticPlumbingFlushed
        {
            add { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Add(ref _AcousticPlumbingFlushed, value); }
            remove { WeakMulticastDelegate<EventHandler<SideEventArgs>>.Remove(ref _AcousticPlumbingFlushed, value); }
        }

        [WeakEvent("_AcousticPlumbingItemChanging")]
        public event EventHandler<AcousticPlumbingItemChangingEventArgs> AcousticPlumbingItemChanging
        {
            add { WeakMulticastDelegate<EventHandler<AcousticPlumbingItemChangingEventArgs>>.Add(ref _AcousticPlumbingItemChanging, value); }
            remove { WeakMulticastDelegate<EventHandler<AcousticPlumbingItemChangingEventArgs>>.Remove(ref _AcousticPlumbingItemChanging, value); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Copies the model's item and category straight into the fields, bypassing the setters, so
        /// no changing or changed event fires and nothing is written back. A null argument unbinds
        /// the instrument and raises nothing. Example: a model item whose category is 3 selects the
        /// available category with Id 3, or null if none has that Id.
        /// </summary>
        public void BindToInstrument(IAudiologyInstrument ai)
        {
            _AudiologyInstrument = ai;

            if (_AudiologyInstrument != null)
            {
                _SelectedAcousticPlumbingItem = InstrumentAcousticPlumbingItem;

                if (InstrumentAcousticPlumbingItem != null)
                {
                    _SelectedAcousticPlumbingCategory = GetCategoryOfItem(InstrumentAcousticPlumbingItem);
                }
                OnAcousticPlumbingFlushed();
            }
        }

        /// <summary>
        /// The getter reads the model's item directly. The setter ignores null and the same
        /// reference as the current item. Any other item triggers logging, the transactional model
        /// update and dependent recalculation, and then undo clearing.
        /// </summary>
        private AcousticPlumbingItem InstrumentAcousticPlumbingItem
        {
            get { return _AudiologyInstrument.Model.AcousticPlumbingItem; }
            set
            {
                AcousticPlumbingItem loldItem = InstrumentAcousticPlumbingItem;
                if (value != null && value != loldItem)
                {
                    // Post item change logging
                    IBasicLog appLog = BasicLogManager.GetLogger(GetType());
                    appLog.Info(string.Format(CultureInfo.InvariantCulture, "Changing Acoustic Plumbing to {0} {1}", value.CategoryName, value.Name));

                    // This Event Transaction must be started to ensure that all other data is propped off until
                    // after the AP change has been finished.
                    using (_FittingInstrument.CreateEventTransaction())
                    {
                        //Update the model first
                        _AudiologyInstrument.Model.AcousticPlumbingItem = value;

                        //Switch the RE Response when changing the AP from closed to open
                        //If already the Open Tulip is already selected this change shouldn't be done.
                        if (MovingFromClosedToOpen(loldItem, value))
                        {
                            _FittingInstrument.ModelAndTargetParameters.SwitchToRealEarResponse();
                        }

                        // Example: changing from an item with IsOpen true to one with IsOpen false
                        // makes the flags differ, so every target is best-fitted again. Items that
                        // match in IsOpen, IsOccluded and IsEarhook skip this step.
                        if (AcousticPlumbingSideManager.BestFitRequiredForAcousticPlumbingChange(loldItem, value))
                        {
                            _FittingInstrument.BestFitter.BestFitAll();
                        }

                        // Send it to the system if connected
                        
                        if (_FittingInstrument.CanCommunicateWithLiveInstrument)
                        {
                            // Only attempted while the instrument can talk to a live device;
                            // otherwise the change stays in the model.
                            _FittingInstrument.SideCommServices.GetInterface<IFittingInstrumentAcousticPlumbingChangeServices>().ChangeAcousticPlumbing();
                        }

                        if (SelfDiagnosisDataNeedsRefresh != null)
                        {
                            SelfDiagnosisDataNeedsRefresh(this, EventArgs.Empty);
                        }

                        // If we are changing plumbing category (i.e open to closed, closed to closed) then we clear aided speech mapping data
                        if (value.AcousticPlumbingItemCategory != loldItem.AcousticPlumbingItemCategory)
                        {
                            // Runs only when the category Ids of the old and new items differ. A
                            // change within one category keeps the real-ear mode and the measured
                            // data.
                            _FittingInstrument.ModelAndTargetParameters.RealEarMode = RealEarMode.Quick;
                            _FittingInstrument.ModelAndTargetParameters.ClearMeasuredRealEarData();
                        }

                        _FittingInstrument.ForceTargetsChangedEvent();
                    }
                    // Runs after the transaction has been disposed, and only when the item
                    // actually changed.
                    GlobalFittingData.Instance.UndoMgr.ClearStacks();
                }
            }
        }

        #endregion

        #region Public methods

        internal void ClearPendingChangeMatrix()
        {
            _PendingChangeMatrix = null;
        }

        /// <summary>
        /// Only records the matrix; nothing is sent until ChangeReceivers is called.
        /// </summary>
        public void ChangeGainReceivers(Matrix changeMatrix)
        {
            _PendingChangeMatrix = changeMatrix;

        }

        /// <summary>
        /// Clears the pending matrix first, whether or not anything is sent. Sending, clearing
        /// measured real-ear data and clearing undo history all need a live connection, but the
        /// self-diagnosis refresh event fires in both cases.
        /// </summary>
        public void ChangeReceivers()
        {
            _PendingChangeMatrix = null;
            //  Send the change, don't worry about checking here, if commanding a live instrument crashes,
            //  all bets are off anyway.
            if (this.FittingInstrument.CanCommunicateWithLiveInstrument)
            {
                _FittingInstrument.SideCommServices.GetInterface<IFittingInstrumentAcousticPlumbingChangeServices>().ChangeAcousticPlumbing();
                _FittingInstrument.ModelAndTargetParameters.ClearMeasuredRealEarData();
                GlobalFittingData.Instance.UndoMgr.ClearStacks();
             }
            if (SelfDiagnosisDataNeedsRefresh != null)
            {
                SelfDiagnosisDataNeedsRefresh(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The clone shares this manager's fitting instrument and audiology instrument but has
        /// _ReadOnly set. Selections made on the clone update only its own fields and raise only
        /// its own events. Event subscriptions are not copied.
        /// </summary>
        public AcousticPlumbingSideManager CreateReadOnlyClone()
        {
            AcousticPlumbingSideManager apsm = new AcousticPlumbingSideManager(_FittingInstrument, true);
            apsm.BindToInstrument(_AudiologyInstrument);
            return apsm;
        }

        #endregion

        #region Member functions

        /// <summary>
        /// Each raiser checks its backing field first, since the field stays null until a handler
        /// is added.
        /// </summary>
        private void OnAcousticPlumbingItemChanged()
        {
            if (_AcousticPlumbingItemChanged != null)
                _AcousticPlumbingItemChanged.Invoke(this, new SideEventArgs(Side));
        }

        private void OnAcousticPlumbingCategoryChanged()
        {
            if (_AcousticPlumbingCategoryChanged != null)
                _AcousticPlumbingCategoryChanged.Invoke(this, new SideEventArgs(Side));
        }

        private void OnAcousticPlumbingFlushed()
        {
            if (_AcousticPlumbingFlushed != null)
                _AcousticPlumbingFlushed.Invoke(this, new SideEventArgs(Side));
        }

        /// <summary>
        /// Returns true only when both items are non-null and differ in at least one of IsOpen,
        /// IsOccluded or IsEarhook. Example: an item with IsOpen true, IsOccluded false against one
        /// with IsOpen false, IsOccluded true gives true. A null on either side gives false.
        /// </summary>
        public static bool BestFitRequiredForAcousticPlumbingChange(AcousticPlumbingItem item1, AcousticPlumbingItem item2)
        {
            bool sameCategory = item1 != null && item2 != null;
            bool sameOcclusion = sameCategory && item1.IsOpen == item2.IsOpen;
            bool sameOccluded = sameCategory && item1.IsOccluded == item2.IsOccluded;
            bool sameEarhook = sameCategory && item1.IsEarhook == item2.IsEarhook;

            return sameCategory && (!sameOcclusion || !sameOccluded || !sameEarhook);
        }

        /// <summary>
        /// False when either item is null, so an assignment starting from no item never switches to
        /// the real-ear response.
        /// </summary>
        private static bool MovingFromClosedToOpen(AcousticPlumbingItem start, AcousticPlumbingItem end)
        {
            if ((start == null) || (end == null))
            {
                return false;
            }
            return !start.IsOpen && end.IsOpen;
        }

        /// <summary>
        /// Searches the model's available categories by Id in order. Returns null for a null item
        /// or when no category matches.
        /// </summary>
        AcousticPlumbingCategory GetCategoryOfItem(AcousticPlumbingItem acousticPlumbingItem)
        {
            if (acousticPlumbingItem == null)
                return null;

            foreach (AcousticPlumbingCategory c in AcousticPlumbingCategories)
            {
                if (c.Id == acousticPlumbingItem.AcousticPlumbingItemCategory)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// Falls back to the available categories' default when no Id matches. Either way the value
        /// goes through the setter, so handlers can still cancel it.
        /// </summary>
        public void SetSelectedAcousticPlumbingCategoryById(int id)
        {
            foreach (AcousticPlumbingCategory c in _AudiologyInstrument.Model.AvailableAcousticPlumbingCategories)
            {
                if (c.Id == id)
                {
                    SelectedAcousticPlumbingCategory = c;
                    return;
                }
            }
            SelectedAcousticPlumbingCategory = _AudiologyInstrument.Model.AvailableAcousticPlumbingCategories.DefaultCategory;
        }

        /// <summary>
        /// Searches only the selected category's items. An item Id from another category therefore
        /// selects the current category's default item instead.
        /// </summary>
        public void SetSelectedAcousticPlumbingItemById(int id)
        {
            foreach (AcousticPlumbingItem i in SelectedAcousticPlumbingCategory.AcousticPlumbingItems)
            {
                if (i.Id == id)
                {
                    SelectedAcousticPlumbingItem = i;
                    return;
                }
            }
            SelectedAcousticPlumbingItem = SelectedAcousticPlumbingCategory.DefaultItem;
        }

        /// <summary>
        /// With no handlers the change is allowed. Otherwise every handler gets the same args
        /// object, and the result is its Cancel flag as the last handler leaves it.
        /// </summary>
        private bool ShouldItemChangeBeCanceled(AcousticPlumbingItem newAcousticPlumbingItem)
        {
            if (_AcousticPlumbingItemChanging != null)
            {
                AcousticPlumbingItemChangingEventArgs args = new AcousticPlumbingItemChangingEventArgs(Side, newAcousticPlumbingItem);
                _AcousticPlumbingItemChanging.Invoke(this, args);
                return args.Cancel;
            }
            return false;
        }

        #endregion

        #region Public class

        /// <summary>
        /// Passed to AcousticPlumbingItemChanging handlers; setting the inherited Cancel to true
        /// stops the pending item or category change.
        /// </summary>
        public class AcousticPlumbingItemChangingEventArgs : CancelEventArgs
        {
            public AcousticPlumbingItemChangingEventArgs(Side side, AcousticPlumbingItem newAcousticPlumbingItem)
            {
                Side = side;
                NewAcousticPlumbingItem = newAcousticPlumbingItem;
            }

            public Side Side;
            public AcousticPlumbingItem NewAcousticPlumbingItem;
        }

        #endregion
    }
}
