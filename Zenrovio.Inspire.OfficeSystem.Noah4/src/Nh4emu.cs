using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    #region enums

    /// <summary>
    /// Buttons that can be passed in to the observer.
    /// </summary>
    public enum ButtonTypes
    {
        Ok,

        OkCancel,

        YesNo,

        NoCancel,

        // Named by the NOAH 4 host (Zenrovio.Inspire.Host.Noah4Host).
        Custom
    }

    /// <summary>
    /// Available interactive icons.
    /// </summary>
    public enum IconTypes
    {
        Error,

        Warning,

        Question,

        Exclamation,

        // Named by the NOAH 4 host (Zenrovio.Inspire.Host.Noah4Host).
        Information,
    }

    /// <summary>
    /// List of valid results from a message box dialog.
    /// </summary>
    public enum MessageBoxResultTypes
    {
        /// <summary>
        /// Ok option selected.
        /// </summary>
        Ok,

        /// <summary>
        /// Cancel option selected.
        /// </summary>
        Cancel,

        /// <summary>
        /// Yes option selected.
        /// </summary>
        Yes,

        /// <summary>
        /// No option selected.
        /// </summary>
        No
    }

    /// <summary>
    /// Available FastView data formats.
    /// </summary>
    public enum Noah4FastViewDataFormat
    {
        Unknown,

        Pdf,

        Rtf,

        Jpg
    }

    /// <summary>
    /// Kinds of notification; the order sets each member's underlying value.
    /// </summary>
    public enum Noah4NotificationType
    {
        ActionAdded,
        ActionRemoved,
        ActionRestored,
        ActionsAdded,
        ActionPurged,
        ActionUpdated,
        LanguageChanged,
        ModuleDisconnect,
        MustDisconnect,
        None,
        PatientChanged,
        PatientUpdated,
        RegionChanged,
        SafeToClose,
        SessionAdded,
        SessionRemoved,
        StatusUpdateAdded,
        StatusUpdateUpdated,
        UserChanged,
        UserUpdated,
        ServerConnectionLostReconnecting,
        ServerReconnected,
        ServerConnectionLost
    }

    /// <summary>
    /// Outcome of showing the patient browser. NoPatientSelected is kept apart from Fail so that
    /// the browser closing without a choice can be handled on its own.
    /// </summary>
    internal enum ShowPatientBrowserReturn
    {
        Pass,
        Fail,
        NoPatientSelected
    }
    #endregion enums

    #region interfaces

    /// <summary>
    /// Exposes Action level functionality.
    /// </summary>
    public interface IAction
    {
        #region properties

        /// <summary>
        /// Despite its DateTime type, this value groups actions made together.
        /// </summary>
        DateTime ActionGroup { get; set; }

        DateTime CreateDate { get; }

        IDataType DataType { get; set; }

        String Description { get; set; }

        int Id { get; }

        DateTime LastModifiedDate { get; }

        IModule Module { get; }

        int ModuleId { get; }

        IActions Parent { get; }

        String UserInitials { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Returns a new action holding the data converted to the given format code.
        /// </summary>
        IAction ConvertData(Int16 convertToFormat);

        byte[] GetPrivateData();

        byte[] GetPublicData();

        Boolean IsSet();

        void SetPrivateData(byte[] data);

        void SetPublicData(byte[] data);

        IFastView GetFastView();
        /// <summary>
        /// Getting and setting the FastView preview of this action's data.
        /// </summary>
        void SetFastView(IFastView fastView);
        #endregion methods
    }

    /// <summary>
    /// Exposes Actions level functionality.
    /// </summary>
    public interface IActions
    {
        #region properties

        int Count { get; }

        #endregion properties

        #region methods

        void Add(IAction action);

        /// <summary>
        /// Looks up by position, while Remove takes an action id; the two are not the same value.
        /// </summary>
        IAction GetAction(int index);

        Boolean IsSet();

        void Remove(int actionId);

        #endregion methods
    }

    /// <summary>
    /// Exposes DataType level functionality.
    /// </summary>
    public interface IDataType
    {
        #region methods

        short Code { get; set; }

        short Format { get; set; }

        #endregion methods
    }

    /// <summary>
    /// Exposes events for modules to subscribe to.
    /// </summary>
    public interface IEventPublisher
    {
        #region events

        /// <summary>
        /// Raised for the notifications listed in Noah4NotificationType.
        /// </summary>
        event EventHandler Notify;

        #endregion events
    }

    public interface IFastView
    {
        DateTime CreateDate { get; }
        byte[] Data { get; set; }
        Noah4FastViewDataFormat Format { get; set; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Version of the FastView data.
        /// </summary>
        int Version { get; }
        bool IsSet();
    }

    /// <summary>
    /// Exposes IMC client callback functionality.
    /// </summary>
    public interface IIMCClient
    {
        #region methods

        /// <summary>
        /// Callback function for when the IMC server is ready to return data back to the 
        /// IMC client. The IMC server is expected to have set its result member variable
        /// value before this function is called.
        /// </summary>
        /// <param name="data">the result of the call.</param>
        void DataReady(Object data);

        /// <summary>
        /// Callback function for when the IMC server is ready to receive data. The imcClient
        /// parameter is expected to be initialized by the IMC client prior to calling the 
        /// server.
        /// </summary>
        /// <param name="IIMCServer">the server if no error occurs.</param>
        void ServerReady(ref IIMCServerEx IIMCServer);

        #endregion methods
    }

    /// <summary>
    /// Exposes base IMC server functionality.
    /// </summary>
    public interface IIMCServerEx
    {
        #region methods

        /// <summary>
        /// Used when a specific integer member variable and a specific integer return value
        /// are required. The data parameter is passed in and back.
        /// </summary>
        /// <param name="commandID">the command being issued to the IMC server.</param>
        /// <param name="info">additional information (such as protocol number) used for security.</param>
        /// <param name="data">the data associated with the command.</param>
        /// <param name="result">the result of the command.</param>
        void CommandEx(int commandID, int info, ref Object data, ref Int32 result);

        /// <summary>
        /// Called by the IMC client to tell the IMC server to cleanup any resources it acquired
        /// early on during initialization and execution. The IMC should uses its state as a basis
        /// for stopping what it is doing and exiting.
        /// </summary>
        void Stop();

        #endregion methods
    }
    /// <summary>
    /// Exposes Module level functionality.
    /// </summary>
    public interface IModule
    {
        #region properties
        int ModuleId { get; set; }

        string Name { get; set; }

        string Path { get; set; }

        String IMCServer { get; }

        /// <summary>
        /// Represents the protocols this module is associated with.
        /// </summary>
        List<IProtocol> Protocols { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Launches the module based on the module Name.
        /// </summary>
        /// <param name="imcClient">the IMC client for the IMC server.</param>
        void LaunchIMCModule(IIMCClient imcClient);

        Boolean IsSet();

        #endregion methods
    }

    /// <summary>
    /// Exposes module API level functionality.
    /// </summary>
    public interface IModuleAPI
    {
        #region properties

        IPatient CurrentPatient { get; }

        ISession CurrentSession { get; }

        IUser CurrentUser { get; }

        IEventPublisher EventPublisher { get; }

        List<IModule> Modules { get; }

        #endregion properties

        #region methods

        void Connect(int moduleId);

        void Disconnect();

        void Dispose();

        Int32? GetLaunchInfoModuleID();

        object GetLaunchInfoAction();

        bool LaunchWithAction(string moduleName);

        void PutInfoByPatientID(string identification);

        Int32[] GetPatientIDsByInfo(string patientInfo);

        bool SetPatientByInfo(Int32[] patientInfo, out Int32 patientId);

        void Unregister(Interfaces.IManufacturerInfo info);

        bool RegisterWithNoah(Interfaces.IManufacturerInfo info, bool requireArtwork, bool currentlyInstalling);

        String GetVersion();

        IEnumerable<IPatientSetup> GetPatientsSetupEx();


        #endregion methods
    }

    /// <summary>
    /// Exposes Noah 4 observer functionality.
    /// </summary>
    public interface INoah4Observer
    {
        #region methods

        string ExecutablePath();

        /// <summary>
        /// Runs the delegate on the UI thread with the given arguments, for callers on other
        /// threads.
        /// </summary>
        void ExecuteOnUIThread(Delegate method, params object[] args);

        void InvokeShutdown();

        Boolean IsDirty();

        void NavigateToWelcome(Boolean displaySavePrompt);

        void NavigateToTeleHear(Boolean displaySavePrompt);

        Boolean IsSessionActive();

        void RestoreCursor(Shared.Controls.WPF.CursorType cursorType);

        void SetCursor(Shared.Controls.WPF.CursorType cursorType);

        void SetTitle(string title);

        void ShowDebugMessage(string message);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="promptOverride">If not <see langword="null"/> or empty, the prompt
        /// to show instead of the usual "Save changes?" prompt.</param>
        Boolean ShowSaveDialog(string promptOverride);

        /// <summary>
        /// Returns a bool rather than a MessageBoxResultTypes value.
        /// </summary>
        bool ShowUIMessageBox(String message, String caption, ButtonTypes buttons, IconTypes icon);

        void CloseSplashScreen();

        bool AbortSwitchPatient();

        void PrintAudiogram();
        
        /// <summary>
        /// The out values report the edited audiogram, whether it changed, the version of the data
        /// blob, and whether printing was asked for. Callers should use updatedAudiogramData only
        /// when didUpdateAudiogramData is true.
        /// </summary>
        bool LaunchStandaloneAudiogramModule(byte[] audiogramData,
            out byte[] updatedAudiogramData, 
            out bool didUpdateAudiogramData,
            out int audiogramBlobNoahVersion,
            out bool printAudiogram);
      
        /// <summary>
        /// Called in pairs with ShowThirdPartyWindowEnd around showing an outside window.
        /// </summary>
        void ShowThirdPartyWindowBegin();
        
        void ShowThirdPartyWindowEnd();

        byte[] SerializeFittingReport();
        #endregion methods
    }

    /// <summary>
    /// Exposes Patient Setup level functionality.
    /// </summary>
    public interface IPatient
    {
        #region properties

        DateTime BirthDate { get; }

        DateTime CreateDate { get; }

        String FirstName { get; }

        Int16 Gender { get; }

        String LastName { get; }

        ISessions Sessions { get; }

        String Email { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Raw setup data kept for the patient. This code does not read its format.
        /// </summary>
        void SetSetupData(byte[] data);
        byte[] GetSetupData();
        Boolean IsSet();

        #endregion methods
    }

    /// <summary>
    /// Exposes Patient Setup level functionality.
    /// </summary>
    public interface IPatientSetup
    {
        #region properties

        /// <summary>
        /// Id of this setup record, apart from PatientId and ModuleId.
        /// </summary>
        int ID { get; }

        DateTime CreateDate { get; }

        int PatientId { get; }

        int ModuleId { get; }

        byte[] Setup { get; }

        #endregion properties
    }

    /// <summary>
    /// Exposes Protocol level functionality.
    /// </summary>
    public interface IProtocol
    {
        #region properties
        Int16 Number { get; }

        #endregion properties

        #region methods

        #endregion methods
    }

    /// <summary>
    /// Exposes Session level functionality.
    /// </summary>
    public interface ISession
    {
        #region properties

        IActions Actions { get; }

        DateTime CreateDate { get; }

        #endregion properties

        #region methods

        Boolean IsSet();

        #endregion methods
    }

    /// <summary>
    /// Exposes Sessions level functionality.
    /// </summary>
    public interface ISessions
    {
        #region properties

        int Count { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Looks up by position; valid indexes run from 0 to Count minus 1.
        /// </summary>
        ISession GetSession(int index);

        Boolean IsSet();

        #endregion methods
    }

    /// <summary>
    /// Exposes User level functionality.
    /// </summary>
    public interface IUser
    {
        #region properties

        String Name { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// Raw setup data for the user, with the same get and set pattern as IPatient.
        /// </summary>
        byte[] GetSetupData();

        void SetSetupData(byte[] data);

        Boolean IsSet();

        #endregion methods
    }
    #endregion interfaces
}
