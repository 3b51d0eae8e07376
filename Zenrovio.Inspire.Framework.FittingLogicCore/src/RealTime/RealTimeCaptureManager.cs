/*
 * Keeps the ordered list of real-time capture curves for a fitting, starts and stops the drivers
 * that produce new curves, and reports each change to an undo manager. A capture starts through
 * SetCaptureOverTimeActive or SpeechMappingCapture, which build a RealTimeCaptureDriver subscribed
 * to RealTimeCaptureDriver_CaptureCompleted. When the driver finishes, the new composite is
 * appended to the collection, wired to label and visibility handlers, and announced through
 * CaptureCompositeAdded. Deletions, visibility changes and label changes are wrapped in
 * UndoTransationBegin and UndoTransactionEnd events, and the collection is serialized with
 * BinaryFormatter for undo and restored through the CompositeDataCollection setter. Initialize
 * supplies the managers handed to each driver, and CaptureSide must hold a side other than
 * Side.None before any capture is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Runtime.Serialization;
using InspireStringEnums;
using Zenrovio.Hia.Fitting.Undo;
using System.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Instrument;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime {
    /// <summary>
    /// Implements IUndoItem so the global undo manager can snapshot and restore the capture
    /// collection as a byte array, and INotifyPropertyChanged for the capture-active flag and for
    /// replacement of the whole collection.
    /// </summary>
    public class RealTimeCaptureManager : IUndoItem, IDisposable, INotifyPropertyChanged {

        /// <summary>
        /// Newest captures are appended at the end, so GetLastSixCompositeDataCollection walks it
        /// in reverse to visit them newest first.
        /// </summary>
        private RealTimeCaptureCollection _RealTimeCaptureCollection;
        
        private RealTimeManager _RealTimeManager;

        /// <summary>
        /// The one driver currently capturing, either over time or speech mapping, or null when
        /// none runs; only one is held at a time.
        /// </summary>
        private RealTimeCaptureDriver _CaptureOverTimeDriver;

        private FittingDataManager _FittingDataManager;
        
        /// <summary>
        /// Read when each driver is constructed, so a change affects only drivers created
        /// afterwards.
        /// </summary>
        private RealTimeDataType _DataCaptureMode = RealTimeDataType.InputAndGain; //Default

        /// <summary>
        /// Lets InitializeUndo register this instance with the global undo manager only once;
        /// Dispose clears it after unregistering.
        /// </summary>
        private bool _UndoHasBeenInitialized;

        /// <summary>
        /// While this is Side.None, CanCaptureAdditional returns false, so no capture can start
        /// until CaptureSide is assigned.
        /// </summary>
        private Side m_captureSide = Side.None;

        /// <summary>
        /// Limit on the summed Y data point count per side used by
        /// AreThereMoreThanSevenVisibleCaptures.
        /// </summary>
        private const int MaxAllowedCurves = 7;

        private WeakMulticastDelegate<EventHandler> _CaptureOverTimeActiveChanged;
        private WeakMulticastDelegate<CaptureCompositeTransactionEventHandler> _CaptureCompositeAdded;
        private WeakMulticastDelegate<CaptureCompositeTransactionEventHandler> _CaptureCompositeDeleted;
        private WeakMulticastDelegate<EventHandler> _CaptureCompositeBulkReplacementUpcoming;
        private WeakMulticastDelegate<EventHandler> _CaptureCompositeBulkReplacementCompleted;
        private WeakMulticastDelegate<CaptureSideChangedEventHandler> _CaptureSideChanged;
        private WeakMulticastDelegate<EventHandler> _DataCaptureModeChanged;

        public delegate void CaptureCompositeTransactionEventHandler(object sender, CaptureCompositeTransactionEventArgs e);
        public delegate void CaptureSideChangedEventHandler();
            
        private bool _isCaptureOverTimeActive;

        /// <summary>
        /// Set when a speech mapping capture starts and cleared when it completes or is cancelled;
        /// CancelSpeechMappingCapture acts only while it is true.
        /// </summary>
        private bool _IsSpeechMappingCaptureActive;


        /// <summary>
        /// Upper bound on stored composites. A running over-time capture counts as one more: with
        /// 19 stored and one running, CanCaptureAdditional(1) computes 19 + 1 + 1 = 21 &gt; 20 and
        /// returns false.
        /// </summary>
        public const int MaxCaptures = 20;

        /// <summary>
        /// Handed to each new driver; the property setter stores any value without checking it.
        /// </summary>
        private int m_currentMemoryIndex;

        /// <summary>
        /// Returned by UniqueObjectInstanceID; each constructed instance gets a new value.
        /// </summary>
        [NonSerialized()]
        private Guid m_uniqueObjectInstanceID;

        /// <summary>
        /// Starts with an empty collection and a fresh instance ID; the managers arrive later
        /// through Initialize.
        /// </summary>
        public RealTimeCaptureManager() {
            _RealTimeCaptureCollection = new RealTimeCaptureCollection();

            m_uniqueObjectInstanceID = Guid.NewGuid();
        }
        
        /// <summary>
        /// Stores the managers used by GetNewCaptureDriver and the RealTimeManager property without
        /// validating them.
        /// </summary>
        public void Initialize(RealTimeManager realTimeManager, FittingDataManager fittingDataManager) {
            _FittingDataManager = fittingDataManager;
            _RealTimeManager = realTimeManager;

        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        #region Events

        /// <summary>
        /// Each event in this region keeps its handlers in the matching private
        /// WeakMulticastDelegate field through the static Add and Remove, and every raise checks
        /// that field for null first.
        /// </summary>
        [WeakEvent("_CaptureOverTimeActiveChanged")]
        public event EventHandler CaptureOverTimeActiveChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._CaptureOverTimeActiveChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._CaptureOverTimeActiveChanged, value); }
        }

        [WeakEvent("_CaptureCompositeAdded")]
        public event CaptureCompositeTransactionEventHandler CaptureCompositeAdded {
            add { WeakMulticastDelegate<CaptureCompositeTransactionEventHandler>.Add(ref this._CaptureCompositeAdded, value); }
            remove { WeakMulticastDelegate<CaptureCompositeTransactionEventHandler>.Remove(ref this._CaptureCompositeAdded, value); }
        }
        [WeakEvent("_CaptureCompositeDeleted")]
        public event CaptureCompositeTransactionEventHandler CaptureCompositeDeleted {
            add { WeakMulticastDelegate<CaptureCompositeTransactionEventHandler>.Add(ref this._CaptureCompositeDeleted, value); }
            remove { WeakMulticastDelegate<CaptureCompositeTransactionEventHandler>.Remove(ref this._CaptureCompositeDeleted, value); }
        }

        [WeakEvent("_CaptureCompositeBulkReplacementUpcoming")]
        public event EventHandler CaptureCompositeBulkReplacementUpcoming {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._CaptureCompositeBulkReplacementUpcoming, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._CaptureCompositeBulkReplacementUpcoming, value); }
        }

        [WeakEvent("_CaptureCompositeBulkReplacementCompleted")]
        public event EventHandler CaptureCompositeBulkReplacementCompleted {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._CaptureCompositeBulkReplacementCompleted, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._CaptureCompositeBulkReplacementCompleted, value); }
        }

        [WeakEvent("_CaptureSideChanged")]
        public event CaptureSideChangedEventHandler CaptureSideChanged {
            add { WeakMulticastDelegate<CaptureSideChangedEventHandler>.Add(ref this._CaptureSideChanged, value); }
            remove { WeakMulticastDelegate<CaptureSideChangedEventHandler>.Remove(ref this._CaptureSideChanged, value); }
        }

        [WeakEvent("_DataCaptureModeChanged")]
        public event EventHandler DataCaptureModeChanged {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._DataCaptureModeChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._DataCaptureModeChanged, value); }
        }
        

        /// <summary>
        /// Called only from the CaptureSide setter, after the side has actually changed.
        /// </summary>
        private void FireCaptureSideChangedEvent() {
            if (this._CaptureSideChanged != null) { this._CaptureSideChanged.Invoke(); }
        }

        #endregion Events

        
        #region Capture Control
        
        /// <summary>
        /// Does nothing when the flag already matches. Turning on starts a driver only when
        /// CanCaptureAdditional allows it; otherwise it returns without changing the flag or
        /// raising events. Turning off ends and drops any current driver. On a real change the flag
        /// is updated and CaptureOverTimeActiveChanged fires.
        /// </summary>
        public void SetCaptureOverTimeActive(bool active, RealTimeCaptureConditions captureConditions) {

            if (IsCaptureOverTimeActive != active) {
                if (active) {
                    // The flag is still false here, so the capture about to start is counted once,
                    // and the same check inside GetNewCaptureDriver passes, so the driver returned
                    // is not null.
                    if (CanCaptureAdditional(1)) {
                        _CaptureOverTimeDriver = GetNewCaptureDriver(captureConditions);
                        _CaptureOverTimeDriver.StartCaptureOverTime();
                    } else { return; }
                } else { 
                    if (_CaptureOverTimeDriver != null) {
                        _CaptureOverTimeDriver.EndCaptureOverTime();
                        _CaptureOverTimeDriver = null;
                    }
                }

                // Set only after the driver work, so an exception from StartCaptureOverTime leaves
                // the flag unchanged.
                this.IsCaptureOverTimeActive = active;
                if (_CaptureOverTimeActiveChanged != null) { _CaptureOverTimeActiveChanged.Invoke(this, EventArgs.Empty); }
            }
        }

        /// <summary>
        /// Null conditions are acceptable because the off branch never reads them.
        /// </summary>
        public void StopCaptureOverTime() {
            this.SetCaptureOverTimeActive(false, null);
        }

        public bool IsCaptureOverTimeActive {
            get { return _isCaptureOverTimeActive; }
            // Private so only SetCaptureOverTimeActive changes it, and it does so only on a real
            // change.
            private set {
                _isCaptureOverTimeActive = value;
                this.OnPropertyChanged("IsCaptureOverTimeActive");
            }
        }

        /// <summary>
        /// Ends any over-time capture first, then starts a speech mapping driver built with
        /// conditions (false, false, true) when there is room.
        /// </summary>
        public void SpeechMappingCapture() {

            if (IsCaptureOverTimeActive) { this.StopCaptureOverTime();}
            // After StopCaptureOverTime the field is only non-null if a speech mapping driver is
            // already running, so that capture is left alone.
            if (_CaptureOverTimeDriver != null) { return; } // Can only handle one at a time.  Could support multiple at once.
            if (CanCaptureAdditional(1)) {
                _IsSpeechMappingCaptureActive = true;
                _CaptureOverTimeDriver = this.GetNewCaptureDriver(new RealTimeCaptureConditions(false, false, true));
                _CaptureOverTimeDriver.StartSpeechMappingCapture();
            }
        }

        /// <summary>
        /// Ignored unless a speech mapping capture is marked active; otherwise cancels any driver
        /// and clears both the driver and the flag.
        /// </summary>
        public void CancelSpeechMappingCapture() {
            if (_IsSpeechMappingCaptureActive) {
                if (_CaptureOverTimeDriver != null) {
                    _CaptureOverTimeDriver.CancelSpeechMappingCapture();
                    _CaptureOverTimeDriver = null;
                }
                _IsSpeechMappingCaptureActive = false;
            }
        }

        /// <summary>
        /// Runs for each composite entering the collection, both from a finished capture and from
        /// bulk replacement. It announces the add, ends the over-time state when this composite
        /// came from the current driver, and subscribes the label and visibility handlers that
        /// SafeDeleteCaptureCurve later removes.
        /// </summary>
        private void HandlePlumbingForAddedCapture(RealTimeCaptureCompositeData realTimeCaptureCompositeData) {
            if (_CaptureCompositeAdded != null) {  _CaptureCompositeAdded.Invoke(this, new CaptureCompositeTransactionEventArgs(realTimeCaptureCompositeData)); }

            if (_CaptureOverTimeDriver != null && _CaptureOverTimeDriver.captureID == realTimeCaptureCompositeData.ID) {
                // Cleared before StopCaptureOverTime so that call skips EndCaptureOverTime on a
                // driver that has already finished; it still resets the flag and raises
                // CaptureOverTimeActiveChanged when an over-time capture was active.
                _CaptureOverTimeDriver = null;
                this.StopCaptureOverTime();
            }

            realTimeCaptureCompositeData.CaptureLabelChanged += new RealTimeCaptureCompositeData.CaptureLabelChangedEventHandler(RealTimeCaptureCompositeData_CaptureLabelChanged); ;
            realTimeCaptureCompositeData.CaptureVisibilityChanged += new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler(RealTimeCaptureCompositeData_CaptureVisibilityChanged);
        }

        /// <summary>
        /// Runs when a driver reports its finished capture. In one undo transaction it removes
        /// older speech curves on overlapping sides, unsubscribes from the driver, appends the new
        /// composite and wires it up; the finally block keeps begin and end paired even if a step
        /// throws.
        /// </summary>
        private void RealTimeCaptureDriver_CaptureCompleted(object sender, CaptureCompositeTransactionEventArgs e) {

            // Registers with the undo manager on the first completed capture so that change is
            // tracked.
            this.InitializeUndo();

            string undoDescription = e.RealTimeCaptureCompositeData.CaptureType == CaptureType.CaptureOverTime ?
                UITranslator.GetString(InspireStringKeys.undo_COT) :
                UITranslator.GetString(InspireStringKeys.undo_SMC);


            // The undo description is chosen by capture type and the transaction is tagged with
            // the new capture's side.
            this.FireUndoTransactionBeginEvent(undoDescription, e.RealTimeCaptureCompositeData.CaptureSide);

            try {
                // If a new speech curve is added, delete any speech curves that it overlaps

                if (e.RealTimeCaptureCompositeData.CaptureType == CaptureType.SpeechMappingCapture) {
                    this._IsSpeechMappingCaptureActive = false;
                    SideHelper sideHelper = new SideHelper(e.RealTimeCaptureCompositeData.CaptureSide);
                    // Walks backwards so RemoveAt inside SafeDeleteCaptureCurve does not shift
                    // entries still to be visited.
                    for (int i = this._RealTimeCaptureCollection.Count - 1; i >= 0; i--) {
                        if (_RealTimeCaptureCollection[i].CaptureType == CaptureType.SpeechMappingCapture &&  sideHelper.DoesSideIntersect(this._RealTimeCaptureCollection[i].CaptureSide)) {

                            // I don't know under this could ever happen.  
                            // 1.  You can't do Speech Mapping while in Both.
                            // 2.  If I'm setting my side to Both I've already deleted all the curves.
                            // Still might as well be defensive and handle it.
                            if (_RealTimeCaptureCollection[i].CaptureSide == Side.Both && sideHelper.IsSingleSide) {
                                // Example: a new Left speech curve against an existing Both curve
                                // strips only Left from it, while against an existing Left curve
                                // it deletes that curve entirely.
                                this.SafeRemoveSingleSideCaptureCurve(i, sideHelper.Side);
                            } else {
                                this.SafeDeleteCaptureCurve(i);
                            }
                        }

                    }
                }


                // Need plumbing
                ((RealTimeCaptureDriver)sender).CaptureCompleted -= 
                    new RealTimeCaptureDriver.CaptureCompletedEventHandler(this.RealTimeCaptureDriver_CaptureCompleted);
                // Appended last, so it becomes the newest entry.
                _RealTimeCaptureCollection.Add(e.RealTimeCaptureCompositeData);
                // Must follow the Add, because it may stop the over-time state and listeners of
                // CaptureCompositeAdded may read the collection.
                this.HandlePlumbingForAddedCapture(e.RealTimeCaptureCompositeData);



            } finally { 
                FireUndoTransactionEndEvent();
            }
        }

        /// <summary>
        /// A begin followed at once by an end marks the label change as one undo step for that
        /// capture's side.
        /// </summary>
        void RealTimeCaptureCompositeData_CaptureLabelChanged(object sender, CaptureLabelChangedEventArgs e) {
            FireUndoTransactionBeginEvent(UITranslator.GetString(InspireStringKeys.undo_captureLabelChanged), ((RealTimeCaptureCompositeData)sender).CaptureSide);
            FireUndoTransactionEndEvent();
        }

        /// <summary>
        /// Same pattern as the label handler, with an undo label chosen by the new visibility.
        /// </summary>
        void RealTimeCaptureCompositeData_CaptureVisibilityChanged(object sender, CaptureVisibilityChangedEventArgs e) {
            string undoLabel;
            if (e.Visible) { 
                undoLabel = UITranslator.GetString(InspireStringKeys.undo_captureVisibilityChangedToVisible);
            } else {
                undoLabel = UITranslator.GetString(InspireStringKeys.undo_captureVisibilityChangedToInvisible);
            }

            FireUndoTransactionBeginEvent(undoLabel, ((RealTimeCaptureCompositeData)sender).CaptureSide);
            FireUndoTransactionEndEvent();
        }

        /// <summary>
        /// Setting the current value is ignored; a real change raises DataCaptureModeChanged, while
        /// running drivers keep the mode they were built with.
        /// </summary>
        public RealTimeDataType DataCaptureMode {
            get { return _DataCaptureMode; }
            set {
                if (_DataCaptureMode == value) { return; }
                _DataCaptureMode = value;
                if (_DataCaptureModeChanged != null) { _DataCaptureModeChanged.Invoke(this, EventArgs.Empty); }
            }
        }


        /// <summary>
        /// Can we currently capture anotehr
        /// </summary>
        public bool CanCaptureAdditional(int numberOfAdditionalCaptures) {
            // A running over-time capture is not yet in the collection, so it reserves one extra
            // slot.
            if (IsCaptureOverTimeActive) { numberOfAdditionalCaptures++; }

            if (_RealTimeCaptureCollection.Count + numberOfAdditionalCaptures > RealTimeCaptureManager.MaxCaptures) { return false; } // Ran out of spots.
            // No side selected means nothing can be captured, regardless of free slots.
            if (m_captureSide == Side.None) { return false; }
            
            return true;
        }
        
        /// <summary>
        /// Returns null when CanCaptureAdditional(1) fails. The driver is subscribed to
        /// CaptureCompleted here, and RealTimeCaptureDriver_CaptureCompleted unsubscribes it when
        /// the capture finishes.
        /// </summary>
        public RealTimeCaptureDriver GetNewCaptureDriver(RealTimeCaptureConditions captureConditions) {
            if (this.CanCaptureAdditional(1)) {
                RealTimeCaptureDriver driver = new RealTimeCaptureDriver(this._RealTimeManager, this._FittingDataManager, this.m_captureSide, this.m_currentMemoryIndex, DataCaptureMode, captureConditions);
                driver.CaptureCompleted += new RealTimeCaptureDriver.CaptureCompletedEventHandler(this.RealTimeCaptureDriver_CaptureCompleted);
                return driver;
            } else {
                return null;
            }
        }

        

        /// <summary>
        /// The bulk upcoming and completed events fire even for an empty collection; only a
        /// non-empty collection opens an undo transaction.
        /// </summary>
        public void DeleteAllCaptureCurves() {
            if (_CaptureCompositeBulkReplacementUpcoming != null) { _CaptureCompositeBulkReplacementUpcoming.Invoke(this, EventArgs.Empty); }

            if (_RealTimeCaptureCollection.Count > 0) {

                this.FireUndoTransactionBeginEvent(UITranslator.GetString(InspireStringKeys.undo_smcRemoveAllCurves), this.m_captureSide);
                
                try {
                    this.HandleDeleteAllCaptureCurves();
                } finally {
                    this.FireUndoTransactionEndEvent();
                }            
            }

            if (this._CaptureCompositeBulkReplacementCompleted != null) { this._CaptureCompositeBulkReplacementCompleted.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Same bracketing as DeleteAllCaptureCurves, but only composites whose type matches are
        /// deleted; the transaction is opened whenever the collection is non-empty, even if nothing
        /// matches.
        /// </summary>
        public void DeleteCaptureCurves(CaptureType captureType) {
            if (_CaptureCompositeBulkReplacementUpcoming != null) { _CaptureCompositeBulkReplacementUpcoming.Invoke(this, EventArgs.Empty); }

            if (_RealTimeCaptureCollection.Count > 0) {

                this.FireUndoTransactionBeginEvent(UITranslator.GetString(InspireStringKeys.undo_smcRemoveAllSpeechCurves), this.m_captureSide);

                try {
                    // Backward iteration keeps indexes valid while entries are removed.
                    for(int i = _RealTimeCaptureCollection.Count - 1; i >= 0; i--) {
                        if (_RealTimeCaptureCollection[i].CaptureType == captureType) {
                            this.SafeDeleteCaptureCurve(i);
                        }
                    }

                } finally {
                    this.FireUndoTransactionEndEvent();
                }
            }

            if (this._CaptureCompositeBulkReplacementCompleted != null) { this._CaptureCompositeBulkReplacementCompleted.Invoke(this, EventArgs.Empty); }
        }

   
        /// <summary>
        /// Removes from the last entry to the first, raising CaptureCompositeDeleted for each; it
        /// opens no undo transaction, so callers supply one when needed.
        /// </summary>
        private void HandleDeleteAllCaptureCurves() {
            for (int i = _RealTimeCaptureCollection.Count - 1; i >= 0; i--) {
                this.SafeDeleteCaptureCurve(i);
            }
        }

        /// <summary>
        /// Does nothing when the composite is not in the collection.
        /// </summary>
        public void DeleteCaptureCurve(RealTimeCaptureCompositeData dataToDelete) {

            int deleteIndex = this._RealTimeCaptureCollection.IndexOf(dataToDelete);
            if (deleteIndex >= 0) {
                this.UndoableDeleteCaptureCurve(deleteIndex);
            }

        }

        /// <summary>
        /// Linear search by ID; only the first match is deleted.
        /// </summary>
        public void DeleteCaptureCurve(Guid captureID) {

            for (int i = 0; i < this._RealTimeCaptureCollection.Count; i++) {
                if (this._RealTimeCaptureCollection[i].ID == captureID) {
                    this.UndoableDeleteCaptureCurve(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the curve's side for the undo transaction before the curve is removed.
        /// </summary>
        private void UndoableDeleteCaptureCurve(int deleteIndex) {

            this.FireUndoTransactionBeginEvent(UITranslator.GetString(InspireStringKeys.undo_captureCurveRemoved), _RealTimeCaptureCollection[deleteIndex].CaptureSide);

            try {
                this.SafeDeleteCaptureCurve(deleteIndex);
            } finally {
                FireUndoTransactionEndEvent();
            }
        }

        /// <summary>
        /// Unsubscribes first so the removed composite stops producing undo steps, removes it, and
        /// only then raises CaptureCompositeDeleted with it.
        /// </summary>
        private void SafeDeleteCaptureCurve(int deleteIndex) {
            RealTimeCaptureCompositeData toBeRemoved = _RealTimeCaptureCollection[deleteIndex];
            toBeRemoved.CaptureLabelChanged -= new RealTimeCaptureCompositeData.CaptureLabelChangedEventHandler(this.RealTimeCaptureCompositeData_CaptureLabelChanged); ;
            toBeRemoved.CaptureVisibilityChanged -= new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler(this.RealTimeCaptureCompositeData_CaptureVisibilityChanged);
            _RealTimeCaptureCollection.RemoveAt(deleteIndex);
                                           
            if (this._CaptureCompositeDeleted != null) {  this._CaptureCompositeDeleted.Invoke(this, new CaptureCompositeTransactionEventArgs(toBeRemoved)); }
        }

        /// <summary>
        /// The curve never leaves the collection here, so its label and visibility handlers stay
        /// subscribed.
        /// </summary>
        private void SafeRemoveSingleSideCaptureCurve(int curveIndex, Side sideToDelete) {
            // Iterated over instead of calling SafeDeleteCaptureCurve because need to remove from original position, instead of removing then adding at the end.
            RealTimeCaptureCompositeData toBeRemoved = _RealTimeCaptureCollection[curveIndex];
            
            if (this._CaptureCompositeDeleted != null) { this._CaptureCompositeDeleted.Invoke(this, new CaptureCompositeTransactionEventArgs(toBeRemoved)); }
            
            toBeRemoved.RemoveSide(sideToDelete);

            if (this._CaptureCompositeAdded != null) { this._CaptureCompositeAdded.Invoke(this, new CaptureCompositeTransactionEventArgs(toBeRemoved)); }
        }

        /// <summary>
        /// Makes every curve visible inside one undo transaction. Each curve's visibility handler
        /// is detached while CurveVisible is set, so no per-curve transaction is opened inside the
        /// outer one.
        /// </summary>
        public void ViewAllCaptureCurves() {
            this.FireUndoTransactionBeginEvent(UITranslator.GetString(InspireStringKeys.undo_viewCaptureCurves), this.m_captureSide);
            try {
                foreach (RealTimeCaptureCompositeData stuff in _RealTimeCaptureCollection) {
                    stuff.CaptureVisibilityChanged -= new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler(this.RealTimeCaptureCompositeData_CaptureVisibilityChanged);
                    stuff.CurveVisible = true;
                    stuff.CaptureVisibilityChanged += new RealTimeCaptureCompositeData.CaptureVisibilityChangedEventHandler(this.RealTimeCaptureCompositeData_CaptureVisibilityChanged);
                }
            } finally {
                this.FireUndoTransactionEndEvent();
            }

        }

        #endregion Capture Control
        

        #region Save Recall

        /// <summary>
        /// Both helpers treat Side.Both as including the single side being asked about.
        /// </summary>
        private bool IncludesRightSide(Side side) { return side == Side.Right || side == Side.Both; }

        private bool IncludesLeftSide(Side side) { return side == Side.Left || side == Side.Both; }

        /// <summary>
        /// Writes only the capture collection; the side, data mode, memory index and driver are not
        /// included.
        /// </summary>
        public void SerializeCapturedData(Stream stream, IFormatter formatter) {
            formatter.Serialize(stream, _RealTimeCaptureCollection);

      }

        /// <summary>
        /// Stops any over-time capture first, then hands the deserialized collection to the
        /// CompositeDataCollection setter, which unwires the old entries and wires the new ones.
        /// </summary>
        public void DeserializeCapturedData(Stream stream, IFormatter formatter) {

            if (IsCaptureOverTimeActive) {                
                SetCaptureOverTimeActive(false, null);
            }

            this.CompositeDataCollection = (RealTimeCaptureCollection)formatter.Deserialize(stream);

        }

        #endregion


        #region Undo/Redo State

        /// <summary>
        /// Adds this instance to the global undo manager's tracked items at most once per
        /// registration.
        /// </summary>
        private void InitializeUndo() {

            if (!this._UndoHasBeenInitialized) {
                GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Add(this);

                this._UndoHasBeenInitialized = true;
            }
        }


        public RealTimeCaptureCollection CompositeDataCollection {
            get { return this._RealTimeCaptureCollection; }
            // Deletes each current entry, raising CaptureCompositeDeleted, swaps in the new list,
            // then wires each new entry and raises CaptureCompositeAdded, all between the bulk
            // upcoming and completed events. The value's Count is read, so it must not be null;
            // the setter opens no undo transaction itself.
            set {
                if (_CaptureCompositeBulkReplacementUpcoming != null) { _CaptureCompositeBulkReplacementUpcoming.Invoke(this, EventArgs.Empty); }

                this.HandleDeleteAllCaptureCurves();

                this._RealTimeCaptureCollection = value;
                for (int i = 0; i < _RealTimeCaptureCollection.Count; i++) {
                    this.HandlePlumbingForAddedCapture(_RealTimeCaptureCollection[i]);
                }

                // Registration happens here too, so a restored collection is tracked even if no
                // capture has completed yet.
                this.InitializeUndo();

                if (_CaptureCompositeBulkReplacementCompleted != null) { _CaptureCompositeBulkReplacementCompleted.Invoke(this, EventArgs.Empty); }

                

                this.OnPropertyChanged("CompositeDataCollection"); 
                this.OnPropertyChanged("LastSixCompositeDataCollection");
            }
        }

        /// <summary>
        /// Walks newest first, keeping visible composites that have data for the given side, and
        /// stops once the running Y point total passes 7. Example: newest-first counts 3, 2 and 4
        /// give totals 3, 5 and 9, so the first two are returned and the third ends the walk. Any
        /// side other than Right reads the left data, and results come back newest first.
        /// </summary>
        public RealTimeCaptureCollection GetLastSixCompositeDataCollection(Side side) {
            RealTimeCaptureCollection collectionData = new RealTimeCaptureCollection();
            int totalYData = 0;
            foreach (RealTimeCaptureCompositeData data in Enumerable.Reverse<RealTimeCaptureCompositeData>(_RealTimeCaptureCollection)) {
                if (data.CurveVisible) {

                    RealTimeCaptureData itemToAdd = side == Side.Right ? data.RightData : data.LeftData;

                    if (itemToAdd != null) {
                        totalYData += itemToAdd.YDataPointCount;
                        if (totalYData > 7) {
                            break;
                        }
                        collectionData.Add(data);
                    }
                }
            }

            return collectionData;
        }

        #endregion Undo/Redo State

        #region Undo/Redo Recording

        public Side CaptureSide {
            get { return m_captureSide; }
            set {
                // Assigning default(Side) throws ArgumentOutOfRangeException.
                if (value == default(Side)) { throw new ArgumentOutOfRangeException(); }
                // Only a real change fires CaptureSideChanged; existing curves are not touched
                // here.
                if (m_captureSide != value) {
                    m_captureSide = value;
                    FireCaptureSideChangedEvent();
                }
            }
        }

        public int CurrentMemoryIndex {
            get { return m_currentMemoryIndex; }
            set { m_currentMemoryIndex = value; }
        }

        /// <summary>
        /// Throws until Initialize has supplied a manager.
        /// </summary>
        public RealTimeManager RealTimeManager {
            get {
                if (_RealTimeManager == null) { throw new NullReferenceException(); }
                return _RealTimeManager;
            }
        }

        /// <summary>
        /// Takes a side, because you may have selected left and right, or want to know if the left and right are both present.
        /// </summary>
        public bool DoRealTimeCapturesExist(Side side) {

            if (CompositeDataCollection == null || CompositeDataCollection.Count == 0) { return false; }

            SideHelper sideHelper = new SideHelper(side);

            foreach(Side singleSide in sideHelper.SingleSideIterator) { 

                foreach (RealTimeCaptureCompositeData capture in CompositeDataCollection) {
                    if (capture.GetRealTimeCaptureData(singleSide) != null) { return true; }

                }
            }
            return false;

        }

        /// <summary>
        /// Sums Y data point counts of visible composites separately per side and reports true when
        /// either sum exceeds MaxAllowedCurves. Example: visible left counts 4 and 4 give 8 &gt; 7,
        /// so the result is true even when the right side sums to 0.
        /// </summary>
        public bool AreThereMoreThanSevenVisibleCaptures
        {
            get
            {
                if (this.CompositeDataCollection == null)
                {
                    return false;
                }
                else
                {
                    RealTimeCaptureCollection visibleCaptures = this.CompositeDataCollection.FindAll(delegate(RealTimeCaptureCompositeData data)
                        {
                            return data.CurveVisible;
                        });
                    int leftSideYDataPointsTotalCount = 0;
                    int rightSideYDataPointsTotalCount = 0;

                    foreach (RealTimeCaptureCompositeData composite in visibleCaptures)
                    {
                        leftSideYDataPointsTotalCount += composite.LeftData != null ? composite.LeftData.YDataPointCount : 0;
                        rightSideYDataPointsTotalCount += composite.RightData != null ? composite.RightData.YDataPointCount : 0;
                    }
                    return leftSideYDataPointsTotalCount > MaxAllowedCurves ||
                        rightSideYDataPointsTotalCount > MaxAllowedCurves;
                }
            }
        }

        /// <summary>
        /// True when some visible composite holds data for any single side of the requested side;
        /// the loop keeps running after a hit, but the OR keeps the result true.
        /// </summary>
        public bool AreAnyCapturedCurvesVisible(Side side) {
            if (this.CompositeDataCollection == null || CompositeDataCollection.Count == 0) { return false; }

            SideHelper sideHelper = new SideHelper(side);

            bool atLeastOneSingleSideCurveVisible = false;
            foreach (Side singleSide in sideHelper.SingleSideIterator) {
                atLeastOneSingleSideCurveVisible |= (CompositeDataCollection.FindAll(delegate(RealTimeCaptureCompositeData data) {
                    return data.GetRealTimeCaptureData(singleSide) != null && data.CurveVisible;
                })).Count > 0;
            }
  
            return atLeastOneSingleSideCurveVisible;
            
        }
        #endregion


        #region IUndoItem Members

        /// <summary>
        /// Undo snapshot: serializes the collection with BinaryFormatter into memory and returns
        /// the stream's internal buffer rather than a copy.
        /// </summary>
        public byte[] SerializeForUndo() {

            MemoryStream mem = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();

            this.SerializeCapturedData(mem, formatter);

            return mem.GetBuffer();
        }

        public Guid UniqueObjectInstanceID {
            get { return m_uniqueObjectInstanceID; }
        }

        /// <summary>
        /// Copies the blob into a new stream and rewinds it so reading starts at the first byte,
        /// then restores through DeserializeCapturedData, which also stops any over-time capture.
        /// </summary>
        public void DeserializeIntoForUndo(byte[] blobState) {

            MemoryStream mem = new MemoryStream();
            IFormatter formatter = new BinaryFormatter();

            mem.Write(blobState, 0, blobState.Length);
            mem.Seek(0, SeekOrigin.Begin);

            this.DeserializeCapturedData(mem, formatter);

    }

        public void DeserializeIntoForUndo(byte[] serializedData, bool skipSelfDiagnosis) {
            //RealTimeCaptureManager doesn't have self diagnosis and isn't using this signature anyway

            this.DeserializeIntoForUndo(serializedData);
         }

        [WeakEvent("_UndoTransactionEnd")]
        public event UndoTransationEventHandler UndoTransactionEnd {
            add { WeakMulticastDelegate<UndoTransationEventHandler>.Add(ref this._UndoTransactionEnd, value); }
            remove { WeakMulticastDelegate<UndoTransationEventHandler>.Remove(ref this._UndoTransactionEnd, value); }
        }

        /// <summary>
        /// The end event always carries an empty description and default(Side); only the begin
        /// event carries the description and side.
        /// </summary>
        private void FireUndoTransactionEndEvent() {
            if (this._UndoTransactionEnd != null) {
                this._UndoTransactionEnd.Invoke(this, new UndoTransactionEventArgs(string.Empty, default(Side)));
            }
        }




        [WeakEvent("_UndoTransationBegin")]
        public event UndoTransationEventHandler UndoTransationBegin {
            add { WeakMulticastDelegate<UndoTransationEventHandler>.Add(ref this._UndoTransationBegin, value); }
            remove { WeakMulticastDelegate<UndoTransationEventHandler>.Remove(ref this._UndoTransationBegin, value); }
        }

        /// <summary>
        /// Callers pair this with FireUndoTransactionEndEvent, usually through try/finally, so a
        /// begun transaction is always ended.
        /// </summary>
        private void FireUndoTransactionBeginEvent(string description, Side side) {
            if (this._UndoTransationBegin != null) {
                this._UndoTransationBegin.Invoke(this, new UndoTransactionEventArgs(description, side));
            }
        }

        [WeakEvent("_UndoTransactionRollBack")]
        public event EventHandler UndoTransactionRollBack {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._UndoTransactionRollBack, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._UndoTransactionRollBack, value); }
        }

        [WeakEvent("_UndoTransactionAbort")]
        public event EventHandler UndoTransactionAbort {
            add { WeakMulticastDelegate<EventHandler>.Add(ref this._UndoTransactionAbort, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref this._UndoTransactionAbort, value); }
        }

        private WeakMulticastDelegate<UndoTransationEventHandler> _UndoTransactionEnd;

        private WeakMulticastDelegate<UndoTransationEventHandler> _UndoTransationBegin;

        private WeakMulticastDelegate<EventHandler> _UndoTransactionRollBack;

        private WeakMulticastDelegate<EventHandler> _UndoTransactionAbort;

        #endregion IUndoItem Members

        /// <summary>
        /// Deletes all curves, inside an undo transaction when any exist, while still registered,
        /// then removes this instance from the global undo manager's tracked items. Clearing the
        /// flag means a later capture would register it again.
        /// </summary>
        public void Dispose() {
            this.DeleteAllCaptureCurves();
            this._UndoHasBeenInitialized = false;

            UndoItemToTrack toBeRemoved = GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.FirstOrDefault(x => x.UndoItem == this);

            if (toBeRemoved != null) {
                GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Remove(toBeRemoved);
            }
        }
    }
}
