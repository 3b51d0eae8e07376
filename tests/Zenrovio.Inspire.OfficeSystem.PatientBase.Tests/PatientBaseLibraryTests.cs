/*
 * Checks that, with no office-system connection, handing the library a null preferences document
 * returns without throwing.
 */
using Xunit;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Tests
{
    public class PatientBaseLibraryTests
    {
        [Fact]
        public void OfflineANullPreferencesDocumentIsIgnored()
        {
            Assert.False(PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem);

            PatientBaseLibrary.Instance.SetUserInfo(null);
        }
    }
}
