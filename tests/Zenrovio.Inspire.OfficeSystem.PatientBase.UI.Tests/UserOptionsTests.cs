using System;
using System.Data.SqlClient;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Tests
{
    /// <summary>
    /// The rules beneath the options' users page, the user form and the change-password overlay,
    /// whose view models hold a WPF dialog: the user manager they call. SQL Server does not run here.
    /// </summary>
    public class UserOptionsTests
    {
        static UserOptionsTests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=pb;Password=secret;Connect Timeout=2";

        [Fact]
        public void APasswordShorterThanSixCharactersIsRefusedBeforeTheDatabase()
        {
            var users = new PatientBaseUserManager(new SqlPatientBaseDataProvider(Unreachable));
            Guid token = Guid.NewGuid(), user = Guid.NewGuid();
            IPatientBaseUser added;

            Assert.Equal(UserManagerResult.InvalidPassword, users.AddUser(token, "jo", "abcde", "Jo", "Doe", PatientBaseRole.Practitioner, out added));
            Assert.Null(added);
            Assert.Equal(UserManagerResult.InvalidPassword, users.UpdateUserPassword(token, user, "secret1", "abcde"));
            Assert.Equal(UserManagerResult.InvalidPassword, users.ResetUserPassword(token, user, "abcde"));
            Assert.Equal(UserManagerResult.InvalidPassword, users.UpdateUserPasswordByUsername("jo", "secret1", "abcde"));
            Assert.Equal(UserManagerResult.InvalidPassword, users.TechSupportUpdateUserPassword(user, "jo", "abcde"));

            // Six characters pass the rule and go to the database, whose refusal reaches the overlay
            // (only a wrong old password or an inactive user becomes a result).
            Assert.Throws<SqlException>(() => users.UpdateUserPasswordByUsername("jo", "secret1", "abcdef"));
        }
    }
}
