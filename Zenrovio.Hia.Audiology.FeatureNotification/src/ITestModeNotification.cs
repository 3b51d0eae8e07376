/*
 * Read-only view whose flag tells subscribers whether test mode is being entered.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    public interface ITestModeNotification : INotification
    {
        bool EnteringTestMode { get; }
    }
}
