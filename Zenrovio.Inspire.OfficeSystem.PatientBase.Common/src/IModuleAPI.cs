using System;
using System.Collections.Generic;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The patient database as the program's office system sees it, in the shape of a NOAH module API: the
    /// current patient, session and user as wrappers that report IsSet, the launch information and the setup data.
    /// </summary>
    public interface IModuleAPI : IDisposable
    {
        IPatient CurrentPatient { get; }

        ISession CurrentSession { get; }

        IUser CurrentUser { get; }

        IEventPublisher EventPublisher { get; }

        List<IModule> Modules { get; }

        void Connect(int moduleId, StartupOperation pbStartupOperation);

        void Disconnect();

        /// <summary>
        /// Null when not connected; otherwise the id of the module that launched the program.
        /// </summary>
        int? GetLaunchInfoModuleID();

        /// <summary>
        /// The action the program was launched with, as an IAction wrapper.
        /// </summary>
        object GetLaunchInfoAction();

        bool LaunchWithAction(string moduleName, out Action callback);

        bool SetPatientByInfo(int[] patientInfo, out IPatient patient);

        string GetVersion();

        byte[] GetSetupData();

        void SetSetupData(XmlDocument preferencesDocument);
    }
}
