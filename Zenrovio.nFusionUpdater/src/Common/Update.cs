using System.Collections.Generic;
using System.Xml.Serialization;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Implementation of IUpdate, containing implementation specific methods and properties not defined in IUpdate.
    /// Implemented as a Proxy, delegating common functionality to UpdateBase
    /// </summary>
    [System.Serializable]
    public partial class Update : IUpdateBase {
        #region Variables

        /// <summary>
        /// An empty string, not null, is the default download directory.
        /// </summary>
        private const string defaultDownloadDirectory = "";

        private UpdateBase updateBase;
        private string downloadDirectory;

        private UpdateState state;
        private DownloadError downloadError;
        private object downloadErrorData;
        private InstallationError installationError;
        private object installationErrorData;
        private PublishError publishError;
        private object publishErrorData;

        private int activationProcessId;
        private bool deleteAfterActivation;

        private bool hidden;
        private bool selected;
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless constructor for XML deserialization. It creates a fresh UpdateBase so the
        /// delegating properties never dereference null.
        /// </summary>
        public Update()
            : this(new UpdateBase(), defaultDownloadDirectory) {

        }

        /// <summary>
        /// Initializes a new instance of the Update class with a UpdateBase object
        /// </summary>
        public Update(UpdateBase updateBase)
            : this(updateBase, defaultDownloadDirectory) {

        }

        /// <summary>
        /// Initializes a new instance of the Update class with a UpdateBase object and a download directory
        /// </summary>
        public Update(UpdateBase updateBase, string downloadDirectory) {
            // updateBase must not be null, or every delegating property throws
            // NullReferenceException.
            UpdateBase = updateBase;
            DownloadDirectory = downloadDirectory;
        }
        #endregion

        #region IUpdate Properties - Part of the XML Files for Updates
        /// <summary>
        /// The object that this class delegates to.
        /// </summary>
        [XmlIgnore]
        public UpdateBase UpdateBase {
            // Ignored because the wrapped object's values are serialized through the delegating
            // properties below, keeping the XML flat.
            get { return updateBase; }
            private set { updateBase = value; }
        }

        /// <summary>
        /// The application that the update is for, used to query for specific updates using IUpdater.GetAvailableUpdates.
        /// </summary>
        [XmlAttribute]
        public string Application {
            get { return UpdateBase.Application; }
            set { UpdateBase.Application = value; }
        }

        /// <summary>
        /// Point users should read to decide whether to install a particular update
        /// </summary>
        public string Description {
            get { return UpdateBase.Description; }
            set { UpdateBase.Description = value; }
        }

        /// <summary>
        /// The set of files that are needed to install this update
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem("File")]
        public UpdateFile[] Files {
            get { return UpdateBase.Files; }
            set { UpdateBase.Files = value; }
        }

        /// <summary>
        /// Id that uniquely identifies an update
        /// </summary>
        [XmlAttribute]
        public System.Guid Id {
            get { return UpdateBase.Id; }
            set { UpdateBase.Id = value; }
        }

        /// <summary>
        /// Determines whether to prompt the user to allow them to install.
        /// </summary>
        public bool Mandatory {
            get { return UpdateBase.Mandatory; }
            set { UpdateBase.Mandatory = value; }
        }

        /// <summary>
        /// Determines whether user intervention is required to install the update.
        /// </summary>
        public bool RequiresUser {
            get { return UpdateBase.RequiresUser; }
            set { UpdateBase.RequiresUser = value; }
        }

        /// <summary>
        /// Title of the update that will be presented to the user.
        /// </summary>
        public string Title {
            get { return UpdateBase.Title; }
            set { UpdateBase.Title = value; }
        }

        /// <summary>
        /// The type of the update - what it applies to (Driver, Software, Firmware, Hearing Aid)
        /// </summary>
        public UpdateType UpdateType {
            get { return UpdateBase.UpdateType; }
            set { UpdateBase.UpdateType = value; }
        }

        /// <summary>
        /// The version of the update to distinguish between other updates.  This is compared to a Version object.
        /// </summary>
        [XmlIgnore]
        public System.Version Version {
            // Ignored here and serialized through VersionAsString instead.
            get { return UpdateBase.Version; }
            set { UpdateBase.Version = value; }
        }

        /// <summary>
        /// The version of the update to distinguish between other updates in a string format
        /// </summary>
        [XmlElement("Version")]
        public string VersionAsString {
            // The getter throws if Version is null. The setter rejects null or malformed text:
            // "1.2.3" parses, but "1" throws because major and minor are both required.
            get { return Version.ToString(); }
            set { Version = new System.Version(value); }
        }
        #endregion

        #region Properties - Not part of the XML file.
        /// <summary>
        /// The directory that the update content files (EXE/MSI/ZIP) files will be downloaded to.
        /// </summary>
        public string DownloadDirectory {
            // The properties from here on live only on this wrapper, not in UpdateBase. A new
            // wrapper around the same UpdateBase starts with default state, no errors and all
            // flags false.
            get { return downloadDirectory; }
            set { downloadDirectory = value; }
        }

        /// <summary>
        /// The state that the update is in.
        /// </summary>
        public UpdateState State {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// If an error happens during the download process, this stores what error happened if it is not None.
        /// </summary>
        public DownloadError DownloadError {
            get { return downloadError; }
            set { downloadError = value; }
        }

        /// <summary>
        /// Extra data for the download error.
        /// </summary>
        public object DownloadErrorData {
            get { return downloadErrorData; }
            set { downloadErrorData = value; }
        }

        /// <summary>
        /// If an error happens during the installation process, this stores what error happened if it is not None.
        /// </summary>
        public InstallationError InstallationError {
            get { return installationError; }
            set { installationError = value; }
        }

        /// <summary>
        /// Extra data for the installation error.
        /// </summary>
        public object InstallationErrorData {
            get { return installationErrorData; }
            set { installationErrorData = value; }
        }

        /// <summary>
        /// If an error happens during the publishing process, this stores what error happened if it is not None.
        /// </summary>
        public PublishError PublishError {
            get { return publishError; }
            set { publishError = value; }
        }

        /// <summary>
        /// Extra data for the publish error.
        /// </summary>
        public object PublishErrorData {
            get { return publishErrorData; }
            set { publishErrorData = value; }
        }

        /// <summary>
        /// Returns if any of the Error properties have been set to indicate an error state.
        /// </summary>
        public bool HasError() {
            // Any one of the three error kinds counts. The accompanying error data is not
            // consulted.
            if (DownloadError != DownloadError.None ||
                InstallationError != InstallationError.None ||
                PublishError != PublishError.None)
                return true;

            return false;
        }

        /// <summary>
        /// If activating, this is the process id of the process so it can be reattached to when the updater restarts
        /// </summary>
        public int ActivationProcessId {
            // 0 until set.
            get { return activationProcessId; }
            set { activationProcessId = value; }
        }

        /// <summary>
        /// Should the contents in <see cref="DownloadDirectory"/> be deleted after activating the update (but not if the update is only downloaded). Handled by <see cref="UpdaterService"/>.
        /// </summary>
        public bool DeleteAfterActivation {
            get { return deleteAfterActivation; }
            set { deleteAfterActivation = value; }
        }

        /// <summary>
        /// Is this update hidden, so the <see cref="UpdaterMainPage"/> does not list this update.
        /// </summary>
        public bool Hidden {
            get { return hidden; }
            set { hidden = value; }
        }

        /// <summary>
        /// Is this update selected to install. Can be managed by user using <see cref="UpdaterMainPage"/>.
        /// </summary>
        public bool Selected {
            get { return selected; }
            set { selected = value; }
        }
        #endregion

        /// <summary>
        /// Returns null, not an empty list, for null input. Each Update wraps the array element
        /// without copying it, so setters write through to it. A null element yields an Update
        /// whose delegating properties throw.
        /// </summary>
        public static List<Update> UpdateListFromUpdateBaseArray(UpdateBase[] updateBaseArray) {
            List<Update> updateList = null;
            if (updateBaseArray != null) {
                updateList = new List<Update>();
                foreach (var updateBase in updateBaseArray) {
                    // Uses the empty default download directory.
                    updateList.Add(new Update(updateBase));
                }
            }
            return updateList;
        }
    }
}
