using System;
using Xunit;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import.Tests
{
    // The ProHear source is read over ODBC (its Visual FoxPro driver) and the records are stored in the
    // SQL Server patient database; neither exists here, so only what the import does before it reads
    // a record is tested.
    public class ImportTests
    {
        [Fact]
        public void CancelledOrProviderlessImportReadsAndStoresNothing()
        {
            var import = new LocalImport { Provider = new ProHear32DataProvider(), ImportErrors = new ImportErrors(), OptimizeDatabaseAfterImport = false };
            import.Cancel();

            // A fetch would fail: the provider has no source to open.
            import.RunImport(Guid.NewGuid());

            Assert.Null(import.Provider.ClientList);
            Assert.Equal(0, import.ImportErrors.ErrorCount);
            Assert.Throws<ArgumentException>(() => new LocalImport().RunImport(Guid.NewGuid()));
        }
    }
}
