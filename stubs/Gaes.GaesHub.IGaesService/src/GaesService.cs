// Stand-in for the GAES hub's client library, which no registry serves: no GAES hub runs here, so registering with it fails, there is no current patient or session, and a new action is an in-memory record that belongs to no session.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gaes.GaesHub.IGaesService
{
    public enum ActionCode
    {
        UPause,
        NG_Audiogram,
        Settings,
        UserPreferences,
        VWEBXML3D_ACTIONCODE,
        VWEBXML4D_ACTIONCODE
    }

    public enum ApplicationType
    {
        Administrative
    }

    public class DataType
    {
        public ActionCode Code { get; set; }
        public short PrivateFormat { get; set; }
        public short PublicFormat { get; set; }
    }

    public class Action
    {
        public int ActionId { get; set; }
        public int ApplicationId { get; set; }
        public DateTime CreationDate { get; set; }
        public string Description { get; set; }
        public DataType GaesDataType { get; set; }
        public DateTime GroupAction { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public int ManufacturerId { get; set; }
        public int PatientId { get; set; }
        public string PrivateData { get; set; }
        public byte[] PrivateDataBytes { get; set; }
        public string PublicData { get; set; }
        public byte[] PublicDataBytes { get; set; }
        public int[] ReferencedActions { get; set; }
        public int SessionId { get; set; }

        public string ByteArrayToStr(byte[] array)
        {
            return array == null ? null : Convert.ToBase64String(array);
        }

        public byte[] StrToByteArray(string str)
        {
            return str == null ? null : Convert.FromBase64String(str);
        }
    }

    public class Actions : IEnumerable
    {
        private readonly List<Action> _actions = new List<Action>();

        public int Count => _actions.Count;

        public void Add(Action action)
        {
            _actions.Add(action);
        }

        public IEnumerator GetEnumerator()
        {
            return _actions.GetEnumerator();
        }
    }

    public class Session
    {
        public Actions Actions { get; } = new Actions();
        public DateTime CreationDate { get; set; }
        public int SessionId { get; set; }
    }

    public class Sessions : IEnumerable
    {
        private readonly List<Session> _sessions = new List<Session>();

        public int Count => _sessions.Count;

        public IEnumerator GetEnumerator()
        {
            return _sessions.GetEnumerator();
        }
    }

    public class Patient
    {
        public enum GenderEnum
        {
            gUnspecified
        }

        public DateTime BirthDate { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public GenderEnum Gender { get; set; }
        public Sessions Sessions { get; } = new Sessions();
        public int PatientId { get; set; }

        public int Age()
        {
            DateTime today = DateTime.Today;
            int age = today.Year - BirthDate.Year;
            return BirthDate.Date > today.AddYears(-age) ? age - 1 : age;
        }
    }

    public interface IGaesFunctionsSession
    {
        Session GetSession();
        void Add(Action action);
        void UpdateActionSimple(Action action);
    }

    public interface IGaesFunctions
    {
    }

    public class ApplicationData
    {
        public int Id { get; set; }
        public ApplicationType Type { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public string AppPath { get; set; }
    }

    public class RegistrationData
    {
        public int ManufacturerId { get; set; }
        public ApplicationData Application { get; } = new ApplicationData();
    }

    public class Setup
    {
        /// <summary>99 is the hub's failure result: no hub is installed here.</summary>
        public int RegisterApplicationIntoSystem(RegistrationData regData)
        {
            return 99;
        }
    }

    public class Service
    {
        public delegate void EventActionAddedEventHandler(Action action);

        public delegate void EventActionUpdatedEventHandler(Action action);

        public event EventActionAddedEventHandler EventActionAdded;

        public event EventActionUpdatedEventHandler EventActionUpdated;

        public Patient CurrentPatient => null;

        public IGaesFunctionsSession CurrentSession => null;

        public IGaesFunctions Data => null;

        public Setup Setup { get; } = new Setup();

        public Action CreateEmptyAction()
        {
            return new Action { GaesDataType = new DataType(), CreationDate = DateTime.Now, LastModifiedDate = DateTime.Now };
        }

        public int GetLanguageLCID()
        {
            return -1;
        }

        public Action GetLaunchAction()
        {
            return null;
        }

        public string GetProxyState()
        {
            return "NotConnected";
        }

        public bool Register(RegistrationData regData)
        {
            return false;
        }

        public void UnRegister()
        {
        }
    }
}
