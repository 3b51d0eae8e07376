/*
 * Pairs a translated option label with the interval number it selects.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    public class SyncInterval
    {
        public string DisplayName { get; set; }
        public int Value { get; set; }
    }
}
