using System;
using System.Collections.Generic;
using Zenrovio.nFusionUpdater.Common;
using System.Xml.Serialization;
using System.Globalization;
using System.Security.Permissions;
using System.Security;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    /// <summary>
    /// Zenrovio.nFusionUpdater.WindowsService.PersistedSettings
    /// </summary>
    public class PersistedSettings : IPersistedSettings
    {
        /// <summary>
        /// Without a saved value, the last check time is when the object was created, not a time in
        /// the past.
        /// </summary>
        private DateTime lastCheckForUpdatesTime = DateTime.Now;

        /// <summary>
        /// Gets the last check for updates time.
        /// </summary>
        /// <value>The last check for updates time.</value>
        /// <remarks>
        /// Initial assumption is now.
        /// </remarks>
        public DateTime LastCheckForUpdatesTime
        {
            get { return lastCheckForUpdatesTime; }
            set { lastCheckForUpdatesTime = value; }
        }

        private SchedulerFrequency schedulerFrequency = SchedulerFrequency.EveryDay;

        /// <summary>
        /// Gets the scheduler frequency.
        /// </summary>
        /// <value>The scheduler frequency.</value>
        public SchedulerFrequency SchedulerFrequency
        {
            get { return schedulerFrequency; }
            set { schedulerFrequency = value; }
        }

        private SchedulerTime schedulerTime = SchedulerTime.AtStartup;

        /// <summary>
        /// Gets the scheduler time.
        /// </summary>
        /// <value>The scheduler time.</value>
        public SchedulerTime SchedulerTime
        {
            get { return schedulerTime; }
            set { schedulerTime = value; }
        }

        /// <summary>
        /// Gets the date to when check for update be postponed
        /// </summary>
        public String PostPonedDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        private Boolean automaticallyDownload;

        /// <summary>
        /// Gets or sets a value indicating whether [automatically download].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatically download]; otherwise, <c>false</c>.
        /// </value>
        public Boolean AutomaticallyDownload
        {
            get { return automaticallyDownload; }
            set { automaticallyDownload = value; }
        }

        private Boolean automaticallyInstall;

        /// <summary>
        /// Gets or sets a value indicating whether [automatically install].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatically install]; otherwise, <c>false</c>.
        /// </value>
        public Boolean AutomaticallyInstall
        {
            get { return automaticallyInstall; }
            set { automaticallyInstall = value; }
        }

        private List<Guid> uncheckedUpdates = new List<Guid>();

        /// <summary>
        /// Gets the unchecked updates.
        /// </summary>
        /// <value>
        /// The unchecked updates.
        /// </value>
        /// <remarks>
        /// This is a list of updates that the user doesn't want selected by default.
        /// </remarks>
        public List<Guid> UncheckedUpdates
        {
            get { return uncheckedUpdates; }
            set { uncheckedUpdates = value; }
        }

        private List<Guid> hiddenUpdates = new List<Guid>();

        /// <summary>
        /// Gets the hidden updates.
        /// </summary>
        /// <value>
        /// The hidden  updates.
        /// </value>
        /// <remarks>
        /// This is a list of updates that the user doesn't even want to see.
        /// </remarks>
        public List<Guid> HiddenUpdates
        {
            get { return hiddenUpdates; }
            set { hiddenUpdates = value; }
        }

        private uint calculatedBitRate;

        /// <summary>
        /// Gets or sets the bit rate.
        /// </summary>
        /// <value>The bit rate.</value>
        public uint CalculatedBitRate
        {
            get { return calculatedBitRate; }
            set { calculatedBitRate = value; }
        }

        private string lastManufacturerUsed;

        /// <summary>
        /// The last Inspire Manufacturer selected in this session of the 
        /// Inspire Updater.
        /// </summary>
        public string LastManufacturerUsed
        {
            get { return lastManufacturerUsed; }
            set { lastManufacturerUsed = value; }
        }

        private string lastTargetAudienceUsed;

        /// <summary>
        /// The last Inspire Target Audience selected in this session of the
        /// Inspire Updater.
        /// </summary>
        public string LastTargetAudienceUsed
        {
            get { return lastTargetAudienceUsed; }
            set { lastTargetAudienceUsed = value; }
        }

        private TimeSpan waitForInternetConnectionTime = TimeSpan.FromMinutes(2);
        /// <summary>
        /// TimeSpan is not written by XmlSerializer, so this property is skipped and the string
        /// shadow below is saved instead.
        /// </summary>
        [XmlIgnore]
        public TimeSpan WaitForInternetConnectionTime
        {
            get { return waitForInternetConnectionTime; }
            set { waitForInternetConnectionTime = value; }
        }

        [XmlElement("WaitForInternetConnectionTime", DataType = "duration")]
        public String WaitForInternetConnectionTimeSerializable
        {
            get { return WaitForInternetConnectionTime.ToString(); }
            // InvariantCulture keeps reading the saved text the same way on every machine; a
            // default of 2 minutes reads as 00:02:00.
            set { WaitForInternetConnectionTime = TimeSpan.Parse(value, CultureInfo.InvariantCulture); }
        }

        private String fileName;

        /// <summary>
        /// The file name.
        /// </summary>
        [XmlIgnore]
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        #region Loading/Saving

        internal static PersistedSettings Load(string preferencesFileName)
        {
            // Loading goes through the shared generic helper, which decides the format and what
            // happens when the file is missing.
            return PersistedSettingsHelper<PersistedSettings>.Load(preferencesFileName);
        }

        private PersistedSettingsHelper<PersistedSettings> helper = new PersistedSettingsHelper<PersistedSettings>();

        public void Save()
        {
            // The helper field above is not used here; saving goes through the static helper.
            PersistedSettingsHelper<PersistedSettings>.Save(this);
        }

        #endregion Loading/Saving
    }
}
