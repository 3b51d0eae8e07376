using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Gender = Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.Gender;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Tests
{
    /// <summary>
    /// The provider's side of the stored procedures, without a server: the mapping of the result rows
    /// (the procedures' columns, as the schema returns them) and what a refused connection does.
    /// </summary>
    public class SqlPatientBaseDataProviderTests
    {
        // The machine's settings file, with the defaults; without it the first read tries to create
        // one with Windows permissions, which Mono cannot set.
        static SqlPatientBaseDataProviderTests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=pb;Password=secret;Connect Timeout=2";

        private static readonly Guid Client = Guid.NewGuid(), Modifier = Guid.NewGuid();

        private static object Fill(string method, DataSet data)
        {
            try
            {
                return typeof(SqlPatientBaseDataProvider).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new SqlPatientBaseDataProvider(Unreachable), new object[] { data });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        private static DataTable Table(DataSet data, params string[] columns)
        {
            var table = data.Tables.Add();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(object));
            }
            return table;
        }

        // The columns of usp_GetActionList and usp_GetActionListByActionGroup.
        private static DataSet Actions(params object[][] rows)
        {
            var data = new DataSet();
            var table = Table(data, "ID", "Client", "OriginalID", "LastModifiedDate", "ActionGroup", "Description", "ModuleID", "SerialNumber",
                "DataType_Code", "DataType_Format", "DataType_FormatExt", "PublicData", "PrivateData", "LastModifiedBy", "FirstName", "LastName");
            foreach (object[] row in rows)
            {
                table.Rows.Add(row);
            }
            return data;
        }

        private static object[] Action(int code, object publicData)
        {
            return new object[] { Guid.NewGuid(), Client, DBNull.Value, new DateTime(2024, 3, 5, 12, 0, 0), new DateTime(2024, 3, 5, 11, 0, 0),
                "Fitting", 7, "SN1", code, 2, 0, publicData, DBNull.Value, Modifier, "Ann", "Lee" };
        }

        [Fact]
        public void ActionRowsMapToActionsWithTheSideTheirCodeGives()
        {
            string blob = Convert.ToBase64String(Encoding.UTF8.GetBytes(new string('x', 500)));
            var actions = (List<IActionData>)Fill("FillActionList", Actions(
                Action((int)ActionType.Audiogram, DataUtilities.CompressData(blob)),
                Action((int)ActionType.Audiogram22, DBNull.Value),
                Action((int)ActionType.FittingLeft, DBNull.Value),
                Action((int)ActionType.Unknown, DBNull.Value)));

            IActionData audiogram = actions[0];
            Assert.Equal(Client, audiogram.ClientId);
            Assert.Equal(Guid.Empty, audiogram.OriginalId);
            Assert.Equal(DateTime.SpecifyKind(new DateTime(2024, 3, 5, 11, 0, 0), DateTimeKind.Utc).ToLocalTime(), audiogram.ActionGroup);
            Assert.Equal(7, audiogram.ModuleId);
            Assert.Equal(blob, audiogram.PublicData); // stored compressed, read back inflated
            Assert.Equal(string.Empty, audiogram.PrivateData);
            Assert.Equal("Ann", audiogram.LastModifiedBy.FirstName);

            Assert.Equal(new[] { Side.Binaural, Side.Binaural, Side.Undefined, Side.None }, new[] { actions[0].Side, actions[1].Side, actions[2].Side, actions[3].Side });
        }

        [Fact]
        public void NoActionRowsGiveNull()
        {
            Assert.Null(Fill("FillActionList", Actions()));
        }

        [Fact]
        public void SearchRowsAndTheirCountsMapToTheResult()
        {
            // The two result sets of usp_SearchClientList, usp_PerformClientListSearch and usp_GetRecentClients.
            var data = new DataSet();
            Table(data, "Id", "CompanyId", "FirstName", "LastName", "BirthDate", "Gender", "Active", "HasChildren", "IsLocal", "ImportedFromPH", "SessionCount")
                .Rows.Add(Client, Guid.NewGuid(), "Ann", "Lee", DBNull.Value, 2, true, false, true, false, DBNull.Value);
            Table(data, "TotalRows", "LocalRows").Rows.Add(41, 17);

            var result = (ISearchResult)Fill("FillSearchResults", data);

            IClient client = Assert.Single(result.Clients);
            Assert.Equal(Client, client.Id);
            Assert.Equal("Lee", client.LastName);
            Assert.Equal(DateTime.MinValue, client.BirthDate); // no birthdate stored
            Assert.Equal((Gender)2, client.Gender);
            Assert.True(client.IsLocal);
            Assert.Equal(0, client.SessionCount);
            Assert.Equal(41, result.ResultCount);
            Assert.Equal(17, result.LocalCount);
        }

        [Fact]
        public void ARefusedLoginIsAFailedLoginNotAnError()
        {
            ILoginData login = new SqlPatientBaseDataProvider(Unreachable).Login("admin", "secret");

            Assert.False(login.LoginResult);
            Assert.Equal(Guid.Empty, login.SessionToken);
            Assert.Equal(PatientBaseRole.Unknown, login.Role);
            Assert.True(login.ShowCloudDialog);
        }

        [Fact]
        public void ARefusedConnectionIsNoDataErrorButSurfacesAsItsSqlException()
        {
            var provider = new SqlPatientBaseDataProvider(Unreachable);

            // Only server errors above 65000 become PatientBaseDataException; a connection failure
            // reaches the caller unchanged.
            var refused = Assert.Throws<SqlException>(() => provider.Logout(Guid.NewGuid()));
            Assert.True(refused.Number <= 65000);
            Assert.Throws<SqlException>(() => provider.GetUserList(Guid.NewGuid()));

            // The company data loads lazily, and its failure is wrapped once with the cause inside.
            var init = Assert.Throws<Exception>(() => provider.CompanyId);
            Assert.StartsWith("Initialization failed", init.Message);
            Assert.IsType<SqlException>(init.InnerException);
        }

        [Fact]
        public void TheShippedSettingsGiveTheProgramsConnectionItsAccountAndDecryptedPassword()
        {
            // The patient-database host's App.config is this test's configuration (see the project).
            var connection = new SqlConnectionStringBuilder(new SqlPatientBaseDataProvider().ConnectionString);

            Assert.Contains(connection.DataSource, new[] { @"(local)\PATIENTBASE_2019", @"(local)\PATIENTBASE_2014", @"(local)\PATIENTBASE" });
            Assert.Equal("PatientBaseUser", connection.UserID);
            Assert.Equal("QmcccFPXj63AT2Qn", connection.Password);
        }
    }
}
