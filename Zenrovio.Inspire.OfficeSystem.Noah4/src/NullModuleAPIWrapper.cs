using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Provides a dummy module API wrapper that provides limited functionality that would
    /// be expected when a standalone AUD file was opened in Noah 4.
    /// </summary>
    public class NullModuleAPIWrapper : IModuleAPI
    {
        #region properties

        /// <summary>
        /// Module name matched in LaunchWithAction to open the standalone audiogram editor; it is
        /// also the name of the only module listed in Modules.
        /// </summary>
        public const string STANDALONE_AUDIOGRAM_MODULE_NAME = "Zenrovio.Inspire.AudiogramModule.noahaud";

        /// <summary>
        /// Always null, since a standalone AUD file has no patient, session or user; callers must
        /// check for null.
        /// </summary>
        public IPatient CurrentPatient
        {
            get { return null; }          
        }

        public ISession CurrentSession
        {
            get { return null; }           
        }

        public IUser CurrentUser
        {
            get { return null; }           
        }

        public IEventPublisher EventPublisher
        {
            get { return null; }
        }

        /// <summary>
        /// Builds a new list on every read, so changes a caller makes to it are never kept.
        /// </summary>
        public List<IModule> Modules
        {
            get
            {
                return new List<IModule>
                {
                    new NullOfficeSystemModule(0x90090, STANDALONE_AUDIOGRAM_MODULE_NAME)
                };
            }            
        }

        #endregion properties

        #region methods

        public void Connect(int moduleId)
        {
        }

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }

        public Int32? GetLaunchInfoModuleID()
        {
            return null;
        }

        public object GetLaunchInfoAction()
        {
            return null;
        }

        /// <summary>
        /// Always returns false, even when the audiogram dialog was shown, updated or printed; any
        /// other module name does nothing.
        /// </summary>
        public bool LaunchWithAction(string moduleName)
        {
            // If this is the standalone audiogram module, then the provider will display
            // a dialog with a read-only audiogram, and any changes done to the audiogram
            // will be sent to the internal Noah class that handles standalone audiogram
            // editing (as opposed to what would happen if a Noah audiologist selected an
            // audiogram fitting task).
            if((moduleName == STANDALONE_AUDIOGRAM_MODULE_NAME) && 
                (Noah4Root.Instance.ClientlessAudiogramProvider != null))
            {
                // Placeholders for the out values that LaunchStandaloneAudiogramModule fills in.
                byte[] updatedAudiogramData = null;
                bool didUpdateAudiogramData = false;
                int audiogramBlobNoahVersion = 0;
                bool printAudiogram = false;

                // Perform the launch, which will determine if we even need to issue an
                // update to the data.
                Noah4Root.Instance.UIObserver.LaunchStandaloneAudiogramModule(
                    Noah4Root.Instance.ClientlessAudiogramProvider.LastUpdatedClientlessAudiogramRawNOAHData,
                    out updatedAudiogramData,
                    out didUpdateAudiogramData,
                    out audiogramBlobNoahVersion,
                    out printAudiogram);

                // Only pushes data back when the dialog reports a change, so a cancelled dialog
                // leaves the stored audiogram as it was.
                if(didUpdateAudiogramData)
                {
                    // Once the process has completed, if the user did not cancel the session with the
                    // provider, then we may need to update the audiogram.
                    Noah4Root.Instance.ClientlessAudiogramProvider.UpdateClientlessAudiogramViaNOAHCompliantData(
                        audiogramBlobNoahVersion, updatedAudiogramData);
                }               
               
                // Printing happens after the update, so the printout shows any edits just made.
                if(printAudiogram)
                {
                    // The option was selected to print the audiogram.
                    Noah4Root.Instance.UIObserver.PrintAudiogram();
                }               
            }

            return false;
        }

        public void PutInfoByPatientID(string identification)
        {
        }

        public Int32[] GetPatientIDsByInfo(string identifier)
        {
            return null;
        }

        /// <summary>
        /// Sets patientId to 0 and returns false, since there is no patient database to match
        /// against.
        /// </summary>
        public bool SetPatientByInfo(int[] patientInfo, out int patientId)
        {
            patientId = 0;
            return false;
        }

        public void Unregister(IManufacturerInfo info)
        {
        }

        public bool RegisterWithNoah(IManufacturerInfo info, bool requireArtwork, bool currentlyInstalling)
        {
            return false;
        }

        /// <summary>
        /// An empty version has no dots, so SupportsRemoteProgrammingIntegration reports false when
        /// this wrapper is in use.
        /// </summary>
        public string GetVersion()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns null rather than an empty sequence; callers must check before enumerating.
        /// </summary>
        public IEnumerable<IPatientSetup> GetPatientsSetupEx()
        {
            return null;
        }

        #endregion methods
    }
}
