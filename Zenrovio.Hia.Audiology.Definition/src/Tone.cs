using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// The test tones (Hz) of the verify-comfort measurement, in the order the tone generator
    /// numbers them.
    /// </summary>
    public static class Tone
    {
        public static readonly ReadOnlyCollection<int> Indexes =
            new ReadOnlyCollection<int>(new[] { 200, 250, 500, 1000, 1500, 2000, 3000, 4000, 6000, 8000 });
    }
}
