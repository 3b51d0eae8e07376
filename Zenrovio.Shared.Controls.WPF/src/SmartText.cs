namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Base sizes (device-independent units) that views bind to with x:Static for text-bearing
    /// list items: Small/Large item heights with and without a custom (two-line) name, and the
    /// width and height of a wrapped message that stands in for the small memory list.
    /// </summary>
    public static class SmartText
    {
        public static readonly double SmallBaseSize = 32.0;
        public static readonly double SmallNoCustomBaseSize = 28.0;
        public static readonly double LargeBaseSize = 52.0;
        public static readonly double LargeNoCustomBaseSize = 44.0;
        public static readonly double SmallBaseWidthLong = 160.0;
        public static readonly double SmallMemoryListBaseHeightLong = 96.0;
    }
}
