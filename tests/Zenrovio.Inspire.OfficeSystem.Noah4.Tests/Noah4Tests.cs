using System;
using Himsa.Noah.Modules;
using Registration = Himsa.Noah.Modules.Registration.Registration;
using RegistrationData = Himsa.Noah.Modules.Registration.RegistrationData;
using Xunit;

namespace Zenrovio.Inspire.OfficeSystem.Noah4.Tests
{
    // Noah 4's start (Noah4Root.Initialize) asks the host's observer, Zenrovio.Inspire.Host.Noah4Host's Noah4OfficeSystemObserver, which shows WPF
    // message boxes: it runs only with the WPF program. The module wrappers it connects through are tested beneath it,
    // over the NOAH 4 host (NoahHost) as its user leaves it.
    public class Noah4Tests
    {
        private const int InspireModuleId = 589836;

        // NOAH with the module registered as its installer does, a user logged in and no patient chosen.
        private static void NoahWithTheModuleRegistered()
        {
            using (var registration = new Registration())
            {
                registration.RegisterModule(new RegistrationData { ModuleName = "Inspire", ExePath = @"C:\Inspire\Zenrovio.Inspire.Host.Noah4Host.exe", ManufacturerId = 9, ManufacturerModuleId = InspireModuleId });
            }
            NoahHost.LogIn("Ann Lee", "AL");
            NoahHost.SelectPatient(null);
        }

        // The job: the patient, session and user chosen in NOAH are read by the module, and an action it adds to the
        // session stays with the patient in NOAH.
        [Fact]
        public void PatientAndSessionChosenInNoahAreReadAndAnAddedActionIsKept()
        {
            NoahWithTheModuleRegistered();
            NoahHost.SelectPatient(NoahHost.AddPatient("Jane", "Doe", new DateTime(1950, 3, 4), 2, "jane@example.org"));
            Session session = NoahHost.OpenSession();

            var api = new HimsaModuleAPIWrapper();
            try
            {
                api.Connect(InspireModuleId);
                Assert.Equal("Doe", api.CurrentPatient.LastName);
                Assert.Equal("Jane", api.CurrentPatient.FirstName);
                Assert.Equal(new DateTime(1950, 3, 4), api.CurrentPatient.BirthDate);
                Assert.Equal(session.CreateDate, api.CurrentSession.CreateDate);
                Assert.Equal("Ann Lee", api.CurrentUser.Name);

                var fitting = new HimsaActionWrapper(new Himsa.Noah.Modules.Action { DataType = new DataType { Code = 0x83, Format = 100 }, Description = "Left fitting" });
                fitting.SetPrivateData(new byte[] { 1, 2, 3 });
                api.CurrentSession.Actions.Add(fitting);
            }
            finally
            {
                api.Disconnect();
            }

            var again = new HimsaModuleAPIWrapper();
            try
            {
                again.Connect(InspireModuleId);
                IAction kept = again.CurrentPatient.Sessions.GetSession(0).Actions.GetAction(0);
                Assert.Equal("Left fitting", kept.Description);
                Assert.Equal(0x83, kept.DataType.Code);
                Assert.Equal(100, kept.DataType.Format);
                Assert.Equal(new byte[] { 1, 2, 3 }, kept.GetPrivateData());
                Assert.Equal(InspireModuleId, kept.ModuleId);
                Assert.Equal("AL", kept.UserInitials);
            }
            finally
            {
                again.Disconnect();
            }
        }

        // With no patient chosen in NOAH the module reads none, and NOAH's patient browser gives no patient (-1).
        [Fact]
        public void WithNoPatientChosenTheModuleReadsNoneAndTheBrowserGivesNone()
        {
            NoahWithTheModuleRegistered();

            var api = new HimsaModuleAPIWrapper();
            try
            {
                api.Connect(InspireModuleId);
                Assert.False(api.CurrentPatient.IsSet());
                Assert.Null(api.CurrentPatient.LastName);
                Assert.False(api.CurrentPatient.Sessions.IsSet());
                Assert.False(api.CurrentSession.IsSet());

                int patientId;
                Assert.False(api.SetPatientByInfo(null, out patientId));
                Assert.Equal(-1, patientId);
            }
            finally
            {
                api.Disconnect();
            }
        }

        // NOAH refuses a module it has not registered; the wrapper then stays disconnected and asks NOAH nothing,
        // though a patient is chosen there.
        [Fact]
        public void ARefusedModuleStaysDisconnectedAndReadsNoPatient()
        {
            NoahWithTheModuleRegistered();
            NoahHost.SelectPatient(NoahHost.AddPatient("Jane", "Doe", new DateTime(1950, 3, 4), 2, null));
            NoahHost.OpenSession();

            var api = new HimsaModuleAPIWrapper();

            Assert.Throws<InvalidOperationException>(() => api.Connect(65596));

            Assert.False(api.CurrentPatient.IsSet());
            Assert.False(api.CurrentSession.IsSet());
            Assert.Empty(api.Modules);
            Assert.Null(api.GetLaunchInfoModuleID());
            Assert.False(api.LaunchWithAction(InspireModuleId.ToString()));
            // The module name is parsed before the connection is checked.
            Assert.Throws<FormatException>(() => api.LaunchWithAction("Noah Audiogram"));
        }

        [Fact]
        public void SettingADataTypeKeepsTheFormatOnlyWhenTheActionHasOne()
        {
            var typed = new Himsa.Noah.Modules.Action { DataType = new DataType { Code = 1, Format = 200 } };
            new HimsaActionWrapper(typed).DataType = new HimsaDataTypeWrapper(new DataType { Code = 0x83, Format = 100 });
            Assert.Equal(0x83, typed.DataType.Code);
            Assert.Equal(200, typed.DataType.Format);

            var untyped = new HimsaActionWrapper(new Himsa.Noah.Modules.Action { Description = "fitting" });
            untyped.DataType = new HimsaDataTypeWrapper(new DataType { Code = 0x83, Format = 100 });
            Assert.Equal(0x83, untyped.DataType.Code);
            Assert.Equal(0, untyped.DataType.Format);
            // The action itself is kept, with what was set on it before.
            Assert.Equal("fitting", untyped.Description);
        }
    }
}
