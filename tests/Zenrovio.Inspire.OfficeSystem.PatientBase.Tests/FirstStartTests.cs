using System;
using System.Linq;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Tests
{
    /// <summary>
    /// The patient-database host's first start on an empty SQL Server instance. 115's
    /// SqlDatabaseManager.GetStartOperation reads the instances from the registry and connects to
    /// SQL Server, PatientBaseRoot.Initialize asks 206's observer (WPF) and 056's LoginViewModel holds
    /// a WPF dialog, so none of them runs here; what they hand each other does.
    /// </summary>
    public class FirstStartTests
    {
        [Fact]
        public void TheOperationOfAFirstStartIsTheOneTheRootTheHostAndTheLogInCreateTheDatabaseFor()
        {
            // GetStartOperation with no database listed, and with a single Create entry left by an unfinished creation
            StartupOperation firstStart = StartupOperation.CreateDatabase;

            // PatientBaseRoot.Initialize asks for the first-run locale and connects for CreateNewDatabase instead of
            // refusing an unavailable database; 206's observer opens the first-user dialog (AdminLoginViewModel) for
            // UserManagement; its LoginViewModel creates the database for CreateDatabase
            Assert.Equal(StartupOperation.CreateNewDatabase, firstStart);
            Assert.Equal(StartupOperation.UserManagement, firstStart);

            // a later start (NoAction: the created database is the active one) opens the plain log-in
            Assert.NotEqual(firstStart, StartupOperation.NoAction);
        }

        [Fact]
        public void EveryIconThePatientDatabaseAsksForIsOneTheHostShows()
        {
            // 206's observer shows Error, Info, Question and Warning and throws for any other icon
            var shown = new[] { IconTypes.Error, IconTypes.Info, IconTypes.Question, IconTypes.Warning };

            Assert.All(Enum.GetValues(typeof(IconTypes)).Cast<IconTypes>(), icon => Assert.Contains(icon, shown));
        }
    }
}
