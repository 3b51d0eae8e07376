using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// An update as the updater keeps it: the server's UpdateBase (delegated to) plus the local
    /// download and installation state. Same shape as Update of Zenrovio.Updater2.Common.
    /// </summary>
    [System.Serializable]
    public partial class Update : IUpdateBase
    {
        private const string defaultDownloadDirectory = "";

        public Update()
            : this(new UpdateBase(), defaultDownloadDirectory)
        {
        }

        public Update(UpdateBase updateBase)
            : this(updateBase, defaultDownloadDirectory)
        {
        }

        public Update(UpdateBase updateBase, string downloadDirectory)
        {
            UpdateBase = updateBase;
            DownloadDirectory = downloadDirectory;
        }

        /// <summary>
        /// The object that this class delegates to.
        /// </summary>
        [XmlIgnore]
        public UpdateBase UpdateBase { get; private set; }

        [XmlAttribute]
        public string Application
        {
            get { return UpdateBase.Application; }
            set { UpdateBase.Application = value; }
        }

        public string Description
        {
            get { return UpdateBase.Description; }
            set { UpdateBase.Description = value; }
        }

        [XmlArrayItem("File")]
        public UpdateFile[] Files
        {
            get { return UpdateBase.Files; }
            set { UpdateBase.Files = value; }
        }

        [XmlAttribute]
        public System.Guid Id
        {
            get { return UpdateBase.Id; }
            set { UpdateBase.Id = value; }
        }

        public bool Mandatory
        {
            get { return UpdateBase.Mandatory; }
            set { UpdateBase.Mandatory = value; }
        }

        public bool RequiresUser
        {
            get { return UpdateBase.RequiresUser; }
            set { UpdateBase.RequiresUser = value; }
        }

        public string Title
        {
            get { return UpdateBase.Title; }
            set { UpdateBase.Title = value; }
        }

        public UpdateType UpdateType
        {
            get { return UpdateBase.UpdateType; }
            set { UpdateBase.UpdateType = value; }
        }

        [XmlIgnore]
        public System.Version Version
        {
            get { return UpdateBase.Version; }
            set { UpdateBase.Version = value; }
        }

        [XmlElement("Version")]
        public string VersionAsString
        {
            get { return Version.ToString(); }
            set { Version = new System.Version(value); }
        }

        /// <summary>
        /// The directory that the update content files are downloaded to.
        /// </summary>
        public string DownloadDirectory { get; set; }

        public UpdateState State { get; set; }

        public DownloadError DownloadError { get; set; }

        public object DownloadErrorData { get; set; }

        public InstallationError InstallationError { get; set; }

        public object InstallationErrorData { get; set; }

        /// <summary>
        /// True when a download or installation error is set.
        /// </summary>
        public bool HasError()
        {
            return DownloadError != DownloadError.None || InstallationError != InstallationError.None;
        }

        /// <summary>
        /// The process that installs the update, so it can be found again after a restart.
        /// </summary>
        public int ActivationProcessId { get; set; }

        /// <summary>
        /// Delete the downloaded content after the update was activated.
        /// </summary>
        public bool DeleteAfterActivation { get; set; }

        public bool Hidden { get; set; }

        public bool Selected { get; set; }

        public static List<Update> UpdateListFromUpdateBaseArray(UpdateBase[] updateBaseArray)
        {
            List<Update> updateList = null;
            if (updateBaseArray != null)
            {
                updateList = new List<Update>();
                foreach (var updateBase in updateBaseArray)
                {
                    updateList.Add(new Update(updateBase));
                }
            }
            return updateList;
        }
    }
}
