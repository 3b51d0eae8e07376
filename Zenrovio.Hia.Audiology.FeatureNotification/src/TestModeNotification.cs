/*
 * Internal carrier for the flag saying whether test mode is being entered.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class TestModeNotification : ITestModeNotification
    {
        public bool EnteringTestMode { get; set; }
    }
}
