/*
 * Tracking type for installer data with no members beyond its constructor.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class InstallerData
    {
        public InstallerData()
        {
        }
    }
}
