using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Zenrovio.Hia.Cloud.Data;


namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    /// <summary>
    /// Binary-serializable so Clone can deep-copy it; every field reachable from here must also be
    /// serializable or Clone throws.
    /// </summary>
    [Serializable]
    public class FittingInstrumentCloudInformation
    {

        /// <summary>
        /// Never assigned here, so it keeps the int default of zero; a custom memory with
        /// identifier zero would read as "none loaded".
        /// </summary>
        public static int INVALID_CUSTOM_MEMORY_IDENTIFIER;

        #region Constructor

        public FittingInstrumentCloudInformation()
        {

            this.Initialize();
        }


        /// <summary>
        /// Excluded from serialization, so a clone always comes back with no synchronous session
        /// context and IsSynchronousRemoteFitting false.
        /// </summary>
        [NonSerialized]
        private SynchronousRemoteProgrammingSessionContext _synchronousRemoteProgrammingContext;

        #endregion

        /// <summary>
        /// Initializes class
        /// </summary>
        private void Initialize()
        {
            // Clear calls this too, so every cache and session field is reset together;
            // AssociatedPatient, the save message and the baseline serializations are not reset
            // here.
            this.CustomMemoryEditedSnapshots = new Dictionary<int, CustomMemorySnapshot>();
            this.CustomMemoryParentSnapshots = new Dictionary<int, CustomMemorySnapshot>();
            this.CustomMemoryBaselineSnapshots = new Dictionary<int, CustomMemorySnapshot>();
            this.CurrentlyLoadedCustomMemoryIdentifier = INVALID_CUSTOM_MEMORY_IDENTIFIER;
            this.CurrentlyLoadedCustomMemoryName = string.Empty;
            this.DataStatus = CloudDataStatus.NotChecked;
            this.RemoteProgrammingToken = string.Empty;
            this.CloudHearingAidData = null;
            // Dropping the context ends the synchronous-fitting state, since
            // IsSynchronousRemoteFitting only checks for null.
            this.SynchronousRemoteProgrammingContext = null;
        }

        #region Properties

        /// <summary>
        /// A dictionary mapping memory identifier to an edited serialized copy of the instrument that corresponds to the memory
        /// in question. The memory identifier values match those that you would find in the list of CloudCustomMemory items returned
        /// when retrieving client data from the cloud.
        /// </summary>
        /// <remarks>
        /// These dictionaries allow us to maintain a separate cache of the unsaved changes made to each loaded custom memory. With these
        /// rolling changes maintained in memory, we will be able to prompt the user to save on client closure or memory load, and discard
        /// or save the changes as appropriate.
        /// 
        /// The REASON these are stored in a dictionary is because these instrument values are per SIDE. As such, we must store the same
        /// memory twice to represent the left and right side. I considered constructing KeyValuePairs to use as keys, but that's just
        /// so clumsy! Give me a break!
        /// </remarks>
        public Dictionary<int, CustomMemorySnapshot> CustomMemoryEditedSnapshots { get; set; }

        /// <summary>
        /// A dictionary mapping memory identifier to a loaded copy of the instrument that corresponds to the memory
        /// in question. The memory identifier values match those that you would find in the list of CloudCustomMemory items returned
        /// when retrieving client data from the cloud. Instruments stored in this dictionary are read-only reference.
        /// </summary>
        /// <remarks>
        /// These dictionaries allow us to maintain a separate cache of the baseline changes made to each loaded custom memory. With these
        /// baseline changes maintained in memory, we will be able to prompt the user to save on client closure or memory load, and discard
        /// or save the changes as appropriate.
        /// 
        /// The REASON these are stored in a dictionary is because these instrument values are per SIDE. As such, we must store the same
        /// memory twice to represent the left and right side. I considered constructing KeyValuePairs to use as keys, but that's just
        /// so clumsy! Give me a break!
        /// </remarks>
        public Dictionary<int, CustomMemorySnapshot> CustomMemoryBaselineSnapshots { get; set; }


        /// <summary>
        /// A dictionary mapping memory identifier to the currently loaded custom memory's parent memory copy of the instrument that corresponds to the memory
        /// in question. The memory identifier values match those that you would find in the list of CloudCustomMemory items returned
        /// when retrieving client data from the cloud.Instruments stored in this dictionary are read-only reference.
        /// </summary>
        /// <remarks>
        /// These dictionaries allow us to maintain a separate cache of the parent memory for the currently loaded custom memory. 
        /// Rolling saves use the parent memory instruments, so that if for example active memory is 5, and currently loaded custom is 6, and
        /// we save a rolling change, we aren't just doing a SAME Memory save to active memory 5 which is obviously not what we want.
        /// 
        /// The REASON these are stored in a dictionary is because these instrument values are per SIDE. As such, we must store the same
        /// memory twice to represent the left and right side. I considered constructing KeyValuePairs to use as keys, but that's just
        /// so clumsy! Give me a break!
        /// </remarks>
        public Dictionary<int, CustomMemorySnapshot> CustomMemoryParentSnapshots { get; set; }

        /// <summary>
        /// A value indicating the currently loaded custom memory identifier (from the cloud). INVALID_CUSTOM_MEMORY_IDENTIFIER implies none.
        /// </summary>
        public int CurrentlyLoadedCustomMemoryIdentifier { get; set; }

        /// <summary>
        /// A string value indicating the currently loaded custom memory name (from the cloud). This only matters
        /// if (CurrentlyLoadedCustomMemoryIdentifer > INVALID_CUSTOM_MEMORY_IDENTIFIER).
        /// </summary>
        public string CurrentlyLoadedCustomMemoryName { get; set; }

        /// <summary>
        /// An object containing all of the data for the cloud hearing aids in the current (cloud) context.
        /// </summary>
        public Zenrovio.Hia.Cloud.Data.ICloudHearingAidData CloudHearingAidData { get; set; }


        /// <summary>
        /// A string value containing the remote programming token used for the current remote programming session.
        /// </summary>
        public string RemoteProgrammingToken { get; set; }


        /// <summary>
        /// A value indicating the status of data we've downloaded from the cloud.
        /// </summary>
        public CloudDataStatus DataStatus { get; set; }

        /// <summary>
        /// Stores an instance of the cloud patient object associated with the current fitting instrument context.
        /// </summary>
        public Zenrovio.Hia.Cloud.Data.ICloudPatient AssociatedPatient { get; set; }

        /// <summary>
        /// Stores a string value representing a custom voicemail message to send to the patient from the
        /// cloud.
        /// </summary>
        public string CustomCloudSaveMessageToPatient { get; set; }


        /// <summary>
        /// A CloudRemoteProgrammingRequest object corresponding to the currently active remote programming request that has been
        /// retrieved from the cloud.
        /// </summary>
        public Zenrovio.Hia.Cloud.Data.ICloudRemoteProgrammingRequest RemoteProgrammingRequest { get; set; }

        /// <summary>
        /// The current real-time session context.  Null if we are not currently in a real-time, or if it is an asynchronous RT.
        /// </summary>
        public SynchronousRemoteProgrammingSessionContext SynchronousRemoteProgrammingContext
        {
            get => _synchronousRemoteProgrammingContext;
            set
            {
                _synchronousRemoteProgrammingContext = value;
            }
        }
        /// <summary>
        /// True whenever a real-time session context is set, independent of any asynchronous
        /// request.
        /// </summary>
        public bool IsSynchronousRemoteFitting
        {
            get
            {
                return SynchronousRemoteProgrammingContext != null;
            }
        }

        /// <summary>
        /// True whenever a remote programming request is held; both this and the synchronous flag
        /// can be true at once.
        /// </summary>
        public bool IsAsynchronousRemoteFitting
        {
            get
            {
                return RemoteProgrammingRequest != null;
            }
        }

        public bool IsRemoteFitting
        {
            get
            {
                return IsSynchronousRemoteFitting || IsAsynchronousRemoteFitting;
            }
        }
        #region Remote Instruments

        /// <summary>
        /// Returns a value indicating if a custom memory is currently loaded.
        /// </summary>
        public bool IsCustomMemoryLoaded
        {
            get
            {
                // Compares against the sentinel only, so the name and the snapshot dictionaries
                // are not consulted.
                return (this.CurrentlyLoadedCustomMemoryIdentifier != INVALID_CUSTOM_MEMORY_IDENTIFIER);
            }
        }
        #endregion
        #endregion



        #region Methods

        /// <summary>
        /// Clears out information contained in this class
        /// </summary>
        public void Clear()
        {
            this.Initialize();
        }

        /// <summary>
        /// Clones the object
        /// </summary>
        /// <returns></returns>
        public FittingInstrumentCloudInformation Clone()
        {

            // Deep copy through BinaryFormatter; the session context is dropped because it is
            // marked NonSerialized.
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, this);
            ms.Position = 0;

            FittingInstrumentCloudInformation returnObject =
                (FittingInstrumentCloudInformation)bf.Deserialize(ms);
            ms.Close();

            return returnObject;

        }

        #endregion
        public string FittingBaselineInstrumentSerialization { get; set; }

        public string FittingBaselineFittingMDASerialization { get; set; }
    }


    /// <summary>
    /// Serializable so snapshots survive the BinaryFormatter round trip in Clone.
    /// </summary>
    [Serializable]
    public class CustomMemorySnapshot
    {
        #region Properties

        /// <summary>
        /// Stores a serialized copy of the parameters for the digital GMD of the hearing aid in question.
        /// </summary>
        public string ParameterSerializationDigital { get; set; }

        /// <summary>
        /// Stores a serialized copy of the parameters for the acoustic GMD of the hearing aid in question.
        /// </summary>
        public string ParameterSerializationAcoustic { get; set; }

        /// <summary>
        /// Stores the combo music adaptation position to be used when transmitting data to the aid.
        /// </summary>
        public int MusicAdaptationPosition { get; set; }

        /// <summary>
        /// Stores the tinnitus stimulus shape position in use during a cloud save.
        /// </summary>
        public int TinnitusStimulusShapePosition { get; set; }

        #endregion

    }
}
