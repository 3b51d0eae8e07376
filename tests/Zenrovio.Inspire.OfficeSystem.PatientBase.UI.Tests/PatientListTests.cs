/*
 * Checks the paging of a patient list held in memory: ten patients named Patient0 to Patient9 go
 * into the provider, and FetchCount and FetchRange are then checked against starts inside, past
 * and before the list, and against an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Tests
{
    /// <summary>
    /// The patient lists beneath the browser: the paging rule of a list held in memory. SQL Server
    /// does not run here.
    /// </summary>
    public class PatientListTests
    {
        /// <summary>
        /// Runs once before the class's first test, so the settings file exists before any test
        /// builds a provider.
        /// </summary>
        static PatientListTests()
        {
            PatientBaseSettingsFile.Ensure();
        }

        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Unreachable = "Server=127.0.0.1,1;Database=PatientBase;User ID=pb;Password=secret;Connect Timeout=2";

        [Fact]
        public void APageIsClampedToTheList()
        {
            // The preview API needs a data provider, and this one points at the refused address;
            // the paging checked below reads only the list.
            var previewApi = new PatientBasePreviewApi(new SqlPatientBaseDataProvider(Unreachable));
            var patients = Enumerable.Range(0, 10)
                .Select(i => PatientBasePatient.CreatePatient(previewApi, new Client { Id = Guid.NewGuid(), LastName = "Patient" + i }))
                .ToList();
            var provider = new ProHearImportPatientItemsProvider(patients);

            Assert.Equal(10, provider.FetchCount());
            // Start 8 with count 5 asks for indexes 8 to 12, but only 8 and 9 exist, so the page
            // holds two.
            Assert.Equal(new[] { "Patient8", "Patient9" }, provider.FetchRange(8, 5).Select(p => p.LastName));
            // Start 12 lies past the last index, 9, and is drawn back to it, so the page holds
            // one.
            Assert.Equal(new[] { "Patient9" }, provider.FetchRange(12, 5).Select(p => p.LastName));
            // Start -3 is raised to 0, so count 2 gives the first two.
            Assert.Equal(new[] { "Patient0", "Patient1" }, provider.FetchRange(-3, 2).Select(p => p.LastName));
        }

        [Fact]
        public void AnEmptyListGivesAnEmptyPage()
        {
            var provider = new ProHearImportPatientItemsProvider(new List<IPatientBasePatient>());

            Assert.Equal(0, provider.FetchCount());
            // An empty list gives a count of zero and an empty page, without throwing.
            Assert.Empty(provider.FetchRange(0, 20));
        }
    }
}
