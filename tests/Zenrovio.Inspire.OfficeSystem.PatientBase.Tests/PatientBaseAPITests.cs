using System;
using System.Data.SqlClient;
using System.Globalization;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Tests
{
    /// <summary>
    /// The patient database as a fitting module sees it: PatientBaseAPI over Zenrovio.Inspire.OfficeSystem.PatientBase.Data's SQL provider.
    /// SQL Server does not run here, so what the store receives goes through the provider without a
    /// server, and a refused connection stands for the server.
    /// </summary>
    public class PatientBaseAPITests
    {
        static PatientBaseAPITests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=pb;Password=secret;Connect Timeout=2";

        private static PatientBaseAPI Api()
        {
            return new PatientBaseAPI(611669, null, AppDomain.CurrentDomain.BaseDirectory, null)
            {
                PatientBaseDataProvider = new SqlPatientBaseDataProvider(Unreachable)
            };
        }

        private static IPatientBasePatient Patient(PatientBaseAPI api)
        {
            return PatientBasePatient.CreatePatient(api, new Client { Id = Guid.NewGuid(), FirstName = "Ann", LastName = "Lee" });
        }

        [Fact]
        public void AnAudiogramStoredInThePatientsSessionIsHandedToTheStoreAsThePatientsAction()
        {
            var api = Api();
            IPatientBasePatient patient = Patient(api);
            api.SetCurrentPatient(patient);
            Assert.Equal(DateTime.UtcNow.Date, api.CurrentSession.ActionGroup.Date);

            IPatientBaseAction audiogram = api.CreateAction(api.CreateDataType((short)ActionType.Audiogram, 1, 0));
            audiogram.Description = "Audiogram";
            byte[] curves = { 10, 20, 35, 50, 65, 70 }, setup = { 1, 2, 3 };
            audiogram.SetPublicData(curves);
            audiogram.SetPrivateData(setup);

            // The record that saving hands to usp_WriteAction; the provider compresses its payloads
            // before it connects, so the refused connection leaves them as they would be sent.
            ActionData stored = ActionData.Create(audiogram);
            Assert.Throws<SqlException>(() => api.PatientBaseDataProvider.WriteAction(api.SessionToken, stored));
            Assert.Equal(patient.ID, stored.ClientId);
            Assert.Equal(611669, stored.ModuleId);
            Assert.Equal(Guid.Empty, stored.OriginalId);
            Assert.Equal("Audiogram", stored.Description);
            Assert.Equal((short)ActionType.Audiogram, (short)stored.DataTypeCode);
        }

        [Fact]
        public void GivingAWrappedActionItsDataTypeKeepsThatActionAndItsValues()
        {
            var api = Api();
            api.SetCurrentPatient(Patient(api));
            new PatientBaseOfficeSystemWrapper(api);

            IPatientBaseAction action = api.CreateAction();
            action.Description = "Audiogram";
            byte[] curves = { 10, 20, 35, 50, 65, 70 };
            action.SetPublicData(curves);

            // A module names the data type after it has filled in the action's other values.
            var wrapper = new PatientBaseActionWrapper(action);
            wrapper.DataType = new PatientBaseDataTypeWrapper(api.CreateDataType((short)ActionType.Audiogram, 1, 0));

            Assert.Equal((short)ActionType.Audiogram, action.DataType.Code);
            Assert.Equal("Audiogram", wrapper.Description);
            Assert.Equal(curves, wrapper.GetPublicData());
        }

        [Fact]
        public void ARefusedServerReachesTheCallerInsteadOfLookingLikeNoData()
        {
            var api = Api();
            IPatientBasePatient patient = Patient(api);
            api.SetCurrentPatient(patient);

            // Only the server's own data errors are turned into "nothing": no id, no sessions.
            Assert.Throws<SqlException>(() => api.CreateAction(api.CreateDataType((short)ActionType.Audiogram, 1, 0)).Save());
            Assert.Throws<SqlException>(() => patient.SessionHeaders);

            // A new patient's contact details are encrypted with the company's key, which the
            // provider loads from the database first.
            var created = Assert.Throws<Exception>(() => api.AddNewPatient(new PatientBasePatientDataContainer { LastName = "Lee" }));
            Assert.IsType<SqlException>(created.InnerException);
        }

        [Fact]
        public void ASearchTermThatReadsAsADateLooksUpBirthdates()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var api = Api();
                int total;

                Assert.Throws<SqlException>(() => api.GetSearchPatientDataForRange("Lee", 0, 10, out total));
                // A birthdate is searched in its stored, encrypted form, so the company's key is
                // loaded before the search is sent.
                var byDate = Assert.Throws<Exception>(() => api.GetSearchPatientDataForRange("3/2/1950", 0, 10, out total));
                Assert.StartsWith("Initialization failed", byDate.Message);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
