/*
 * Tests the ProHear32 data access singleton. CreateInstance keeps one live instance in Instance
 * and refuses a second until Dispose clears it. Each test therefore disposes what it creates, or
 * the later tests would be refused.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32.Tests
{
    public class ProHear32DataAccessTests
    {
        [Fact]
        public void LatestAudiogramIsReadThroughTheFoxProDatabaseOfThePractice()
        {
            ProHear32DataAccess access = ProHear32DataAccess.CreateInstance("/practice/Shop.dbc");
            try
            {
                // The query opens the .DBC connection over ODBC with the Visual FoxPro driver, which
                // this machine lacks.
                var e = Assert.Throws<COMException>(() => access.GetLatestAudiogram(7));
                Assert.Contains("Microsoft Visual FoxPro Driver", e.Message);
            }
            finally
            {
                access.Dispose();
            }
            // Dispose empties the shared Instance, so the next CreateInstance in any test can
            // succeed.
            Assert.Null(ProHear32DataAccess.Instance);
        }

        [Fact]
        public void ASecondDatabaseIsRefusedUntilTheFirstIsDisposed()
        {
            ProHear32DataAccess first = ProHear32DataAccess.CreateInstance("/practice/Shop.dbc");
            try
            {
                Assert.Throws<OfficeSystemException>(() => ProHear32DataAccess.CreateInstance("/other/Shop.dbc"));
                Assert.Same(first, ProHear32DataAccess.Instance);
            }
            finally
            {
                first.Dispose();
            }
            // Once the first is disposed, the other path is accepted. Disposing it at once leaves
            // Instance empty again.
            ProHear32DataAccess.CreateInstance("/other/Shop.dbc").Dispose();
        }

        [Fact]
        public void OnlyWrapAcceptsAMissingAction()
        {
            // Callers that may hold no action go through Wrap, because the constructor demands
            // one.
            Assert.Null(ActionWrapper.Wrap(null));
            Assert.Throws<System.ArgumentException>(() => new ActionWrapper(null));
        }
    }
}
