using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.PatientBase.Config;
using Zenrovio.Translation;
using Zenrovio.Inspire.Framework.MVC;
using System.Reflection;
using Zenrovio.Framework;
using Zenrovio.Inspire.Main;

using Common = Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using PbAPI = Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Provides control of a NullModule in the Module Editor. Functions as a null module.
    /// Here for completeness (since the NullModule has all events in the main project) and
    /// to allow for backwards compatibility.
    /// </summary>
    public class NullModuleAPIWrapper : IModuleAPI
    {

        #region IModuleAPI members

        /// <summary>
        /// Every query returns null or false and every command does nothing, so callers must handle
        /// null patient, session, user, publisher and module list.
        /// </summary>
        public PbAPI.IPatient CurrentPatient => null;

        public PbAPI.ISession CurrentSession => null;

        public PbAPI.IUser CurrentUser => null;

        public PbAPI.IEventPublisher EventPublisher => null;

        public List<PbAPI.IModule> Modules => null;

        public void Connect(int moduleId, StartupOperation pbStartupOperation)
        {
            // nothing to do
        }

        public void Disconnect()
        {
            // nothing to do
        }

        public void Dispose()
        {
            // nothing to do
        }

        public int? GetLaunchInfoModuleID()
        {
            return null;
        }

        public object GetLaunchInfoAction()
        {
            return null;
        }

        public bool LaunchWithAction(string moduleName, out System.Action callback)
        {
            callback = null;
            // A false return with a null callback means the launch did not happen.
            return false;
        }

        public bool SetPatientByInfo(int[] patientInfo, out PbAPI.IPatient patient)
        {
            patient = null;
            return false;
        }

        public void Unregister(ManufacturerInfo info)
        {
            // nothing to do
        }

        /// <summary>
        /// Always reports that registration did not take place.
        /// </summary>
        public bool RegisterWithNoah(ManufacturerInfo info, bool requireArtwork, bool currentlyInstalling)
        {
            // nothing to do
            return false;
        }

        public string GetVersion()
        {
            // Returns an empty version string rather than null.
            return string.Empty;
        }

        public byte[] GetSetupData()
        {
            return null;
        }

        public void SetSetupData(XmlDocument preferencesDocument)
        {
            // Null Module wouldn't have any settings to save
            return;
        }
        
        #endregion
    }
}
