using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.OfficeSystem;
using System.Xml;
using System.IO;
using System.Data;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework;
using System.Collections;
using System.Text;
using System.Windows.Threading;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using System.Globalization;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Manager responsible for retrieving, updating, and updating the current audiogram.
    /// </summary>
    public class AudiogramManager
    {
        /// <summary>
        /// Guards InitializeAudiogram only; the event handlers and SetCurrentAudiogram called from
        /// other paths do not take this lock.
        /// </summary>
        private object obLock = new object();

        /// <summary>
        /// The current client identified in TestManager
        /// </summary>
        static IOfficeSystemClient _audiogramClient;

        /// <summary>
        /// The current instance of the AudiogramManager singleton
        /// </summary>
        static AudiogramManager _Instance;

        /// <summary>
        /// The previously used audiogram provided by the Office System
        /// </summary>
        IOfficeSystemAudiogram _previousOfficeSystemAudiogram;

        /// <summary>
        /// The office system root this instance subscribed to at construction
        /// </summary>
        IOfficeSystemRoot _systemRoot;

        /// <summary>
        /// Audiogram values from office system.
        /// </summary>
        private Audiogram _CurrentAudiogram = new Audiogram();
        
        /// <summary>
        /// The previously used audiogram
        /// </summary>
        private Audiogram _PreviousAudiogram;

        /// <summary>
        /// Free-text notes cleared whenever the current client is added or removed, so notes never
        /// carry over from one client to the next.
        /// </summary>
        public string Notes { get; set; } = string.Empty;

        #region Events
        /// <summary>
        /// Notifies listeners that an audiogram has been added.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler<AudiogramEventArgs>> _AudiogramAdded;

        //<summary>
        //Notifies listeners that an audiogram has been added
        //</summary>
        [WeakEvent("_AudiogramAdded")]
        public event EventHandler<AudiogramEventArgs> AudiogramAdded
        {
            // Listeners are held through a weak multicast delegate, so subscribing does not keep
            // the listener alive; a collected listener simply stops receiving the event.
            add
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Add(ref _AudiogramAdded, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Remove(ref _AudiogramAdded, value);
            }
        }

        /// <summary>
        /// Notifies listeners that an audiogram has been removed.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler<AudiogramEventArgs>> _AudiogramRemoved;

        //<summary>
        //Notifies listeners that an audiogram has been removed
        //</summary>
        [WeakEvent("_AudiogramRemoved")]
        public event EventHandler<AudiogramEventArgs> AudiogramRemoved
        {
            add
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Add(ref _AudiogramRemoved, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Remove(ref _AudiogramRemoved, value);
            }
        }

        /// <summary>
        /// Notifies listeners that an audiogram has been updated.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler<AudiogramEventArgs>> _AudiogramUpdated;

        //<summary>
        //Notifies listeners that an audiogram has been updated
        //</summary>
        [WeakEvent("_AudiogramUpdated")]
        public event EventHandler<AudiogramEventArgs> AudiogramUpdated
        {
            add
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Add(ref _AudiogramUpdated, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Remove(ref _AudiogramUpdated, value);
            }
        }

        /// <summary>
        /// Notifies the a fitting session needs to validate the audiogram after
        /// updating the audiogram.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _ValidateAudiogramAfterUpdate;

        /// <summary>
        /// Raised asynchronously on the dispatcher after every change of the current audiogram,
        /// with null event args.
        /// </summary>
        [WeakEvent("_ValidateAudiogramAfterUpdate")]
        public event EventHandler ValidateAudiogramAfterUpdate
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _ValidateAudiogramAfterUpdate, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _ValidateAudiogramAfterUpdate, value);
            }
        }

        /// <summary>
        /// Notifies listeners that estimated data is being used for the audiogram.
        /// </summary>
        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler<AudiogramEventArgs>> _UseEstimatedData;

        //<summary>
        //Notifies listeners that estimated data is being used for the audiogram
        //</summary>
        [WeakEvent("_UseEstimatedData")]
        public event EventHandler<AudiogramEventArgs> UseEstimatedData
        {
            add
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Add(ref _UseEstimatedData, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<AudiogramEventArgs>>.Remove(ref _UseEstimatedData, value);
            }
        }
        #endregion

        /// <summary>
        /// Constructs the singleton instance of the Audiogram Manager by setting up the event handlers
        /// and initializing the Audiogram.
        /// </summary>
        private AudiogramManager()
        {
            // Loads the audiogram before subscribing, so the first value is present even if no
            // client or provider event ever arrives.
            InitializeAudiogram();

            IOfficeSystemRoot systemRoot = OfficeSystemManager.CurrentRoot;
            _systemRoot = systemRoot;
            if (systemRoot != null)
            {
                systemRoot.CurrentClientAdded += new EventHandler(officeSystemRoot_CurrentClientAdded);
                systemRoot.CurrentClientRemoved += new EventHandler(officeSystemRoot_CurrentClientRemoved);
            }
            // When a client is already selected at construction, it is remembered here so Instance
            // can detect a later client change and rebuild the singleton.
            if ((systemRoot != null) && (systemRoot.CurrentClient != null))
            {
                systemRoot.CurrentClient.ClientAudiogramChanged += new EventHandler(CurrentClient_ClientAudiogramChanged);
                _audiogramClient = systemRoot.CurrentClient;
            }

            // The clientless provider path lets an audiogram arrive without any selected client.
            if (systemRoot != null && (OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider != null))
            {
                IOfficeSystemClientlessAudiogramProvider clientlessAudiogramProvider = OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider;
                clientlessAudiogramProvider.ClientlessAudiogramChanged += new EventHandler(clientlessAudiogramProvider_ClientlessAudiogramChanged);
            }

        }

        private void clientlessAudiogramProvider_ClientlessAudiogramChanged(object sender, EventArgs e)
        {
            // The provider's current XML replaces the audiogram; listeners receive a copy of it,
            // and nothing is raised when deserialization yields null.
            SetCurrentAudiogram( DeserializeAudiogramFromXMLDocument(OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider.ClientlessAudiogram.AudiogramXml));
            FireAudiogramUpdatedEvent(CurrentAudiogram);
        }

        private void officeSystemRoot_CurrentClientAdded(object sender, EventArgs e)
        {
            IOfficeSystemRoot systemRoot = OfficeSystemManager.CurrentRoot;
            
            if ((systemRoot != null) && (systemRoot.CurrentClient != null))
            {
                systemRoot.CurrentClient.ClientAudiogramChanged += new EventHandler(CurrentClient_ClientAudiogramChanged);
                _audiogramClient = systemRoot.CurrentClient;
                // A new client starts with empty notes.
                Notes = string.Empty;
            }
        }

        private void officeSystemRoot_CurrentClientRemoved(object sender, EventArgs e)
        {
            IOfficeSystemRoot systemRoot = OfficeSystemManager.CurrentRoot;

            if ((systemRoot != null) && (systemRoot.CurrentClient != null))
            {
                // Removing a freshly created delegate still unsubscribes, because delegate
                // equality compares target and method.
                systemRoot.CurrentClient.ClientAudiogramChanged -= new EventHandler(CurrentClient_ClientAudiogramChanged);
                _audiogramClient = null;
                Notes = string.Empty;
            }
        }

        private void CurrentClient_ClientAudiogramChanged(object sender, EventArgs e)
        {
            // A client-level change reloads the whole audiogram but raises none of the added,
            // updated or removed events here.
            InitializeAudiogram();
        }

        /// <summary>
        /// Populates the Audiogram value off of what the office system has.
        /// </summary>
        public void InitializeAudiogram()
        {
            // All branches below only run when an office system root exists; with no root the
            // current audiogram is left untouched.
            lock (obLock)
            {
                if (OfficeSystemManager.CurrentRoot != null)
                {
                    if (OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider != null)
                    {
                        // Get an Audiogram from the TextFixture
                        if (OfficeSystemManager.CurrentRoot.OfficeSystemName == "TextFixture")
                        {
                            SetCurrentAudiogram(GetAndPopulateAudiogramFromOfficeSystem());
                        }
                        else
                        {
                            SetCurrentAudiogram(DeserializeAudiogramFromXMLDocument(OfficeSystemManager.CurrentRoot.ClientlessAudiogramProvider.
                            ClientlessAudiogram.AudiogramXml));
                        }
                    }
                    else
                    {
                        // Without a clientless provider the audiogram comes from the current
                        // client; this may set null when retrieval is not possible.
                        SetCurrentAudiogram(GetAndPopulateAudiogramFromOfficeSystem());
                    }
                }
            }
        }

        /// <summary>
        /// Gets the singleton instance of the Audiogram Manager.
        /// </summary>
        public static AudiogramManager Instance
        {
            get
            {
                IOfficeSystemRoot systemRoot = OfficeSystemManager.CurrentRoot;

                // The singleton is rebuilt when the root disappears or the selected client differs
                // from the one last seen, so callers must not cache Instance across client
                // changes. Subscribers to the old instance's events stop receiving them after a
                // rebuild. Not thread-safe: concurrent first access can build two instances.
                if (_Instance == null)
                {
                    _Instance = new AudiogramManager();
                }
                else if ((systemRoot == null) || (systemRoot.CurrentClient != _audiogramClient))
                {
                    _Instance.DetachFromOfficeSystem();
                    _Instance = new AudiogramManager();
                }

                return _Instance;
            }
        }


        /// <summary>
        /// Removes this instance's handlers from the office system objects it subscribed to.
        /// </summary>
        private void DetachFromOfficeSystem()
        {
            if (_systemRoot != null)
            {
                _systemRoot.CurrentClientAdded -= new EventHandler(officeSystemRoot_CurrentClientAdded);
                _systemRoot.CurrentClientRemoved -= new EventHandler(officeSystemRoot_CurrentClientRemoved);
                if (_systemRoot.ClientlessAudiogramProvider != null)
                {
                    _systemRoot.ClientlessAudiogramProvider.ClientlessAudiogramChanged -= new EventHandler(clientlessAudiogramProvider_ClientlessAudiogramChanged);
                }
            }
            if (_audiogramClient != null)
            {
                _audiogramClient.ClientAudiogramChanged -= new EventHandler(CurrentClient_ClientAudiogramChanged);
            }
            if (_previousOfficeSystemAudiogram != null)
            {
                _previousOfficeSystemAudiogram.AudiogramChangedEvent -= new AudiogramChangedEventHandler(OSAudiogram_AudiogramChangedEvent);
                _previousOfficeSystemAudiogram = null;
            }
        }

        #region "Methods"

        /// <summary>
        /// Retrieves an audiogram from the office systems and populates the content 
        /// of the audiogram from data that lives within the office system. This method
        /// is used to import data from the office system.
        /// </summary>
        /// <returns>
        /// The Audiogram retrieved from the office system.
        /// </returns>
        private Audiogram GetAndPopulateAudiogramFromOfficeSystem()
        {
            Audiogram retVal = null;

            // Returns null, not an empty audiogram, when there is no root or it cannot retrieve
            // audiograms; callers treat null as no data.
            if (OfficeSystemManager.CurrentRoot == null || !OfficeSystemManager.CurrentRoot.CanRetrieveAudiogram)
            {
                return retVal;
            }

            XmlDocument audiogramDocument = null;
            IOfficeSystemRoot systemRoot = OfficeSystemManager.CurrentRoot;

            if (systemRoot != null && systemRoot.CurrentClient != null)
            {
                IOfficeSystemAudiogram officeSystemAudiogram = systemRoot.CurrentClient.Audiogram;
                if (officeSystemAudiogram != null)
                {
                    try
                    {
                        // Only fetches when the office system reports stale data, avoiding a round
                        // trip on every read.
                        if (officeSystemAudiogram.NeedsFetch)
                        {
                            officeSystemAudiogram.Fetch();
                        }
                        audiogramDocument = officeSystemAudiogram.AudiogramXml;
                        retVal = DeserializeAudiogramFromXMLDocument(audiogramDocument);
                    }
                    catch (OfficeSystemException)
                    {
                        // A failed fetch or read yields an empty audiogram instead of propagating,
                        // so a non-null result does not guarantee data.
                        retVal = new Audiogram();
                    }
                }
                // Keeps exactly one change subscription: the handler moves from the previous
                // office system audiogram object to the current one, so change events are not
                // received twice.
                if (_previousOfficeSystemAudiogram != officeSystemAudiogram)
                {
                    if (_previousOfficeSystemAudiogram != null)
                    {
                        _previousOfficeSystemAudiogram.AudiogramChangedEvent -= new AudiogramChangedEventHandler(OSAudiogram_AudiogramChangedEvent);
                    }
                    if (officeSystemAudiogram != null)
                    {
                        officeSystemAudiogram.AudiogramChangedEvent += new AudiogramChangedEventHandler(OSAudiogram_AudiogramChangedEvent);
                    }
                    _previousOfficeSystemAudiogram = officeSystemAudiogram;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Deserializes the Audiogram data from an XML document formatted as an
        /// office system audiogram.
        /// </summary>
        /// <param name="audiogramDocument">
        /// XML Document for the audiogram
        /// </param>
        /// <returns>
        /// The Audiogram deseralized from the XML document.
        /// </returns>
        private static Audiogram DeserializeAudiogramFromXMLDocument(XmlDocument audiogramDocument)
        {
            Audiogram deserializedAudiogram = null;

            if (audiogramDocument != null)
            {
                DataSet ds = new DataSet();
                MemoryStream stream = new MemoryStream();
                // The document is written to memory and reread so the DataSet can load its
                // embedded schema from it.
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                try
                {
                    audiogramDocument.WriteTo(writer);
                    writer.Flush();
                    // Rewind after writing; without it ReadXml would start at the end of the
                    // stream and read nothing.
                    stream.Seek(0, SeekOrigin.Begin);

                    ds.ReadXml(stream, XmlReadMode.ReadSchema);
                    // The first table's name is taken as the audiogram's state name, so the XML
                    // must contain at least one table.
                    deserializedAudiogram = Audiogram.DeserializeState(ds, ds.Tables[0].TableName);
                }
                finally
                {
                    writer.Close();
                    stream.Close();
                }
            }
            return deserializedAudiogram;
        }



        /// <summary>
        /// Translates the specified audiogram curve into the its Adult, BTE+Tube equivalent.
        /// </summary>
        public Curve TranslateAudiogramCurveForFittingDisplay(
            AudiogramCurveType audiogramCurveType,
            FittingInstrument fittingInstrument)
        {
            // Returns null when the instrument has no audiogram or target, and for any curve type
            // not handled below.
            if ((fittingInstrument.Audiogram != null) &&
                (fittingInstrument.Target != null))
            {
                switch (audiogramCurveType)
                {
                    case AudiogramCurveType.Threshold:
                        {
                            // Thresholds are always SPL CURVES so they do not have to be translated to BTE+Tube!
                            return fittingInstrument.Target.SPLThresholdCurve;
                        }
                    case AudiogramCurveType.UCL:
                        {
                            return TranslateAudiogramCurveForFittingDisplay(
                                Audiogram.TranslateUCLCurve(fittingInstrument.Audiogram.GetUCLCurve(fittingInstrument.Side)),
                                fittingInstrument.Target.Coupler,
                                fittingInstrument.Instrument);
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// Translates the specified audiogram curve into the its Adult, BTE+Tube equivalent.
        /// </summary>
        private Curve TranslateAudiogramCurveForFittingDisplay(Curve audiogramCurve,
                                                               Coupler coupler,
                                                               IAudiologyInstrument instrument)
        {
            // Make sure we have a valid audiogram curve
            if (audiogramCurve != null)
            {
                try
                {
                    Curve retVal = new Curve(audiogramCurve.Count);
                    for (int i = 0; i < audiogramCurve.Count; i++)
                    {
                        // Each point is converted from HL to SPL at its own frequency; the
                        // frequency key is unchanged and both values are truncated to long before
                        // conversion.
                        retVal.Add(audiogramCurve.GetKey(i), Corrections.FromHLToSPL((long)audiogramCurve.GetKey(i), (long)audiogramCurve.GetByIndex(i)));
                    }
                    
                    // See if we need to translate the UCL's to adult. The instrument won't be RE(C) provided in tube fitting, skip
                    if (coupler == Coupler.ProvidedRECD)
                    {
                        Curve recdCurve;
                        // Hiqa firmware uses the general RECD curve; other firmware uses the
                        // insert RECD curve.
                        if(instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Hiqa)
                        {
                            recdCurve = instrument.Model.GetCurrentlyUsedRecdCurve;
                        }
                        else 
                        {
                            recdCurve = instrument.Model.GetCurrentlyUsedInsertRECDCurve;
                        }


                        // If there is less data in the recd curve than the ucl curve, it
                        // will force it to assume the additional ucl frequencies have recd
                        // levels of 0, so this fills in the missing recd frequencies to
                        // represent sharp fall off in recd
                        foreach (int freq in retVal.Keys)
                        {
                            if (!recdCurve.ContainsKey(freq))
                            {
                                // A very low placeholder marks each frequency the RECD curve
                                // lacks, so interpolation sees a sharp fall-off instead of
                                // assuming 0 dB. Note this adds keys to the curve object returned
                                // by the model.
                                recdCurve.Add(freq, -32767);
                            }
                        }

                        recdCurve.InterpolateMissingUsingLog10();
                        // Adds the RECD curve onto the SPL values point by point, giving the adult
                        // equivalent for display.
                        retVal.AddCurve(recdCurve);
                    }
                    return retVal;
                }
                catch (Exception ex)
                {
                    // Any failure during conversion is logged at debug level and the method
                    // returns null.
                    BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "", ex);
                }
            }
            return null;
        }

        /// <summary>
        /// The current audiogram
        /// </summary>
        public Audiogram CurrentAudiogram
        {
            get
            {
                // Returns a copy on every read, so changes made by a caller never reach the stored
                // audiogram; null stays null.
                return _CurrentAudiogram?.CopyAudiogram();
            }
        }

        /// <summary>
        /// The previously used audiogram
        /// </summary>
        public Audiogram PreviousAudiogram
        {
            // Returns the stored object itself, not a copy.
            get { return _PreviousAudiogram; }
        }

        /// <summary>
        /// This value indictes if
        /// we using estimated data for the audiogram.
        /// </summary>
        public bool IsUsingEstimatedData
        {
            get;
            set;
        }

        public void SetIsUsingEstimatedAudiogramData(
            Side side,
            Audiogram rightAudiogram,
            Audiogram leftAudiogram,
            FittingFormula rightFittingFormula,
            FittingFormula leftFittingFormula)
        {
            // The flag is set before processing and is never reset in this class.
            IsUsingEstimatedData = true;

            // Do the processing on the single sides before we place it into the
            // full audiogram, that way we don't have to worry about getting each 1 ear
            // audiogram beautified properly
            if (side.IsSideIncluded(Side.Right))
            {
                // Each side is processed alone before merging, and the passed audiograms are
                // changed in place.
                AudiogramProcessor.DoAudiogramProcessing(rightAudiogram, Side.Right, rightFittingFormula);
            }
            if (side.IsSideIncluded(Side.Left))
            {
                AudiogramProcessor.DoAudiogramProcessing(leftAudiogram, Side.Left, leftFittingFormula);
            }
            Audiogram newAudiogram = new Audiogram();
            newAudiogram.ReplaceSide(Side.Right, rightAudiogram, Side.Right);
            newAudiogram.ReplaceSide(Side.Left, leftAudiogram, Side.Left);

            // Now get the event fired
            _UseEstimatedData?.Invoke(this, new AudiogramEventArgs(ActionChangedType.Updated,
                                                                                                           newAudiogram,
                                                                                                           false));
        }

        public void SetDeafnessForSide(Side side, bool isDeaf, Audiogram currentAudiogramForThisSide, Audiogram currentAudiogramForOtherSide)
        {
            if (isDeaf)
            {
                // For a deaf side every bone conduction frequency is set to 120 dB marked as
                // masked with no data, keeping the existing frequency set.
                AudiogramCurve currentBCCurveForThisSide = currentAudiogramForThisSide.GetBoneThresholdCurve(side);
                AudiogramCurve newBCCurveForThisSide = new AudiogramCurve();
                currentBCCurveForThisSide.ForEach(freq => newBCCurveForThisSide.Add(freq.Key, new AudiogramPoint(120.0, AudiogramPointType.MaskedNoData)));
                currentAudiogramForThisSide.SetBoneThresholdCurve(side, newBCCurveForThisSide);
            }
            else
            {
                // Not deaf: restores bone conduction from the office system, or from a fresh
                // Lybarger-processed audiogram when none can be retrieved.
                var osAudiogram = GetAndPopulateAudiogramFromOfficeSystem();
                if (osAudiogram == null)
                {
                    // Default to Lybarger
                    osAudiogram = new Audiogram();
                    AudiogramProcessor.DoAudiogramProcessing(osAudiogram, side, FittingFormula.Lybarger);
                }
                AudiogramCurve newBCCurveForThisSide = osAudiogram.GetBoneThresholdCurve(side);
                currentAudiogramForThisSide.SetBoneThresholdCurve(side, newBCCurveForThisSide);
            }
            Audiogram newAudiogram = new Audiogram();
            // Merges this side with the other side's audiogram into a new one so listeners receive
            // both ears together.
            newAudiogram.ReplaceSide(side, currentAudiogramForThisSide, side);
            newAudiogram.ReplaceSide(side.GetOppositeSide(), currentAudiogramForOtherSide, side.GetOppositeSide());

            // Now get the event fired
            _UseEstimatedData?.Invoke(this, new AudiogramEventArgs(ActionChangedType.Updated,
                                                                                                           newAudiogram,
                                                                                                           false));
        }

        public bool IsShowingAudiogramDialog { get; set; }


        private void SetCurrentAudiogram(Audiogram newCurrentAudiogram)
        {
            // In-situ markers belong to the previous audiogram and are cleared on every
            // replacement.
            _InSituMarkers.Clear();
            _PreviousAudiogram = _CurrentAudiogram;
            _CurrentAudiogram = newCurrentAudiogram;

            // CurrentDispatcher belongs to the calling thread and is created there if needed, so
            // validation is queued on the thread that set the audiogram and runs after this method
            // returns.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

            if (dispatcher != null)
            {
                dispatcher.BeginInvoke(new Action(() =>
                {
                    this._ValidateAudiogramAfterUpdate?.Invoke(this, null);
                }));
            }

            // Logged in place of a side's air threshold curve when the audiogram or that curve is
            // null.
            string leftAudiogram = "No Audiogram";
            string rightAudiogram = "No Audiogram";

            if (newCurrentAudiogram != null)
            {
                if (newCurrentAudiogram.GetATLCurve(Side.Left) != null)
                {
                    leftAudiogram = newCurrentAudiogram.GetATLCurve(Side.Left).ToString();
                }

                if (newCurrentAudiogram.GetATLCurve(Side.Right) != null)
                {
                    rightAudiogram = newCurrentAudiogram.GetATLCurve(Side.Right).ToString();
                }
            }

            BasicLogManager.GetLogger(this.GetType()).Info("Audiogram:  Setting Left Audiogram to: " + leftAudiogram);

            BasicLogManager.GetLogger(this.GetType()).Info("Audiogram:  Setting Right Audiogram to: " + rightAudiogram);
        }

        /// <summary>
        /// Holds at most one bool per side, keyed by Side; a side never marked reads as not in
        /// situ.
        /// </summary>
        private Hashtable _InSituMarkers = new Hashtable(2);
        public void MarkSideAsInSitu(Zenrovio.Hia.Audiology.Side side, bool markAsInSitu)
        {
            if (!_InSituMarkers.Contains(side))
            {
                _InSituMarkers.Add(side, markAsInSitu);
            }
            else
            {
                _InSituMarkers[side] = markAsInSitu;
            }
        }

        public bool SideMarkedAsInSitu(Side side)
        {
            if (side == Side.Left || side == Side.Right)
            {
                if (_InSituMarkers.Contains(side))
                {
                    return (bool)_InSituMarkers[side];
                }
            }
            else
            {
                // Only Left or Right may be queried; any other side value, for example both sides,
                // throws.
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "SideMarkedAsInSitu doesn't support side {0}", side));
            }
            return false;
        }
        #endregion

        #region Office System ==EVENT== Observer
        void OSAudiogram_AudiogramChangedEvent(object sender, AudiogramChangedEventArgs args)
        {

            // Each handler below loads and stores the audiogram once per change.
            switch (args.Type)
            {
                // Change types other than Added, Removed or Updated only reload, without raising
                // any event.
                case ActionChangedType.Added:
                    OnAudiogramAdded();
                    break;
                case ActionChangedType.Removed:
                    OnAudiogramRemoved();
                    break;
                case ActionChangedType.Updated:
                    OnAudiogramUpdated();
                    break;
                default:
                    SetCurrentAudiogram(GetAndPopulateAudiogramFromOfficeSystem());
                    break;
            }

        }

        #endregion

        #region ==BOUNCE== of OS ==EVENT TO== Component
        /// <summary>
        /// Upon accepting the event that the audiogram has changed, load up
        /// the audiogram and notify anyone listening an audiogram has been added
        /// </summary>
        private void OnAudiogramAdded()
        {
            Audiogram newAudiogram = GetAndPopulateAudiogramFromOfficeSystem();
            // Listeners are notified before the audiogram is stored, so CurrentAudiogram still
            // returns the previous audiogram inside their handlers.
            _AudiogramAdded?.Invoke(this, new AudiogramEventArgs(ActionChangedType.Added,
                                                                                             newAudiogram));
            SetCurrentAudiogram(newAudiogram);
        }

        /// <summary>
        /// Upon accepting the event that an audiogram has been removed, load up 
        /// the audiogram and notify anyone listening that the audiogram has been removed.
        /// </summary>
        private void OnAudiogramRemoved()
        {
            // Removal passes null as the new audiogram and then clears the current audiogram.
            _AudiogramRemoved?.Invoke(this, new AudiogramEventArgs(ActionChangedType.Removed,
                                                                                               null));
            SetCurrentAudiogram(null);
        }

        /// <summary>
        /// Upon recieving that the audiogram has updated, load up the office 
        /// system audiogram, and notify anyone listening that the audiogram has been 
        /// updogram. 
        /// </summary>
        private void OnAudiogramUpdated()
        {
            Audiogram newAudiogram = GetAndPopulateAudiogramFromOfficeSystem();
            FireAudiogramUpdatedEvent(newAudiogram);
            SetCurrentAudiogram(newAudiogram);
        }

        private void FireAudiogramUpdatedEvent(Audiogram latestAudiogramLoadedFromOfficeSystem)
        {
            // A null load raises no update event, so listeners are never passed a null audiogram
            // on update.
            if (latestAudiogramLoadedFromOfficeSystem != null)
            {
                _AudiogramUpdated?.Invoke(this, new AudiogramEventArgs(ActionChangedType.Updated,
                                                                                               latestAudiogramLoadedFromOfficeSystem));
            }
        }
        #endregion

        /// <summary>
        /// List of ranges of audiogram curve data types.
        /// </summary>
        public enum AudiogramCurveType
        {
            Threshold = 0,  // DB HL
            /// <summary>
            /// UCL values are converted for display from the coupler to BTE plus tube.
            /// </summary>
            UCL = 1,  // Ear Canal SPL coupler TO BTE+TUBE (Ac+Tm)
            // Names that Zenrovio.Inspire.Main uses.
            ATL = 2,
        }
    }
}
