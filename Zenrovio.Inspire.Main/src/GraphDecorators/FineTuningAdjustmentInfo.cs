/*
 * The fine-tuning variants reuse the band and channel adjustment infos, including their input
 * levels and curves, but return each range's fine-tuning adjustment object instead. SymbolStyles
 * bundles four theme images, one per symbol state (normal, mouse over, selected, mouse down), and
 * applies them to an interactive graph symbol. Only the three static style sets exist, because the
 * constructor is private.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    /// <summary>
    /// Keeps the band name, the medium input level and the band curve; only the object returned per
    /// index differs.
    /// </summary>
    public class FineTuningAverageAdjustmentInfo : BandBasedAdjustmentInfo
    {
        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Bands[index].FineTuningAdjustment;
        }
    }

    /// <summary>
    /// Inherits the "GLoud" name, the loud level and the loud curve, but returns the channel's
    /// LoudFineTuningAdjustment instead of a named Adjustments entry.
    /// </summary>
    public class FineTuningLoudAdjustmentInfo : ChannelLoudAdjustmentInfo
    {
        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Channels[index].LoudFineTuningAdjustment;
        }
    }
    /// <summary>
    /// Same as the loud variant, but reads SoftFineTuningAdjustment and keeps the soft level and
    /// curve.
    /// </summary>
    public class FineTuningSoftAdjustmentInfo : ChannelSoftAdjustmentInfo
    {
        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Channels[index].SoftFineTuningAdjustment;
        }
    }
    /// <summary>
    /// Instances can be created only through the static fields below, because the constructor is
    /// private.
    /// </summary>
    public class SymbolStyles
    {
        private SymbolStyles() { }

        public static SymbolStyles GraphGrabHandleEllipse = new SymbolStyles()
        { 
            SymbolNormalTheme = ThemeImage.GraphGrabHandleEllipseRegular,
            SymbolMouseOverTheme = ThemeImage.GraphGrabHandleEllipseRollover,
            SymbolSelectedTheme = ThemeImage.GraphGrabHandleEllipseRollover,
            SymbolMouseDownTheme = ThemeImage.GraphGrabHandleEllipseRollover
        };

        public static SymbolStyles GraphGrabHandleCircle = new SymbolStyles()
        {
            SymbolNormalTheme = ThemeImage.GraphGrabHandleCircleRegular,
            SymbolMouseOverTheme = ThemeImage.GraphGrabHandleCircleFirstLevelRollover,
            SymbolSelectedTheme = ThemeImage.GraphGrabHandleCircleFirstLevelRollover,
            SymbolMouseDownTheme = ThemeImage.GraphGrabHandleCircleFirstLevelRollover
        };

        /// <summary>
        /// Mixes image sets: circle images when normal and selected, ellipse images on mouse over
        /// and mouse down.
        /// </summary>
        public static SymbolStyles FineTuning = new SymbolStyles()
        {
            SymbolNormalTheme = ThemeImage.GraphGrabHandleCircleRegular,
            SymbolMouseOverTheme = ThemeImage.GraphGrabHandleEllipseRegular,
            SymbolSelectedTheme = ThemeImage.GraphGrabHandleCircleFirstLevelRollover,
            SymbolMouseDownTheme = ThemeImage.GraphGrabHandleEllipseRollover
        };
        private ThemeImage SymbolNormalTheme { get; set; }
        private ThemeImage SymbolSelectedTheme { get; set; }
        private ThemeImage SymbolMouseDownTheme { get; set; }
        private ThemeImage SymbolMouseOverTheme { get; set; }

        /// <summary>
        /// All four state styles take the height and width of the normal image, so state images of
        /// other sizes are drawn at the normal size. Images are fetched from ThemeManager on every
        /// call.
        /// </summary>
        public void ApplyStyles(InteractiveSymbol symbol)
        {
            var image = ThemeManager.Instance.GetThemeImage(SymbolNormalTheme);
            symbol.SymbolStyle.SymbolType = SymbolType.Image;
            symbol.SymbolStyle.Image = image;
            symbol.SymbolStyle.Height = image.Height;
            symbol.SymbolStyle.Width = image.Width;

            symbol.MouseOverSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(SymbolMouseOverTheme);
            symbol.MouseOverSymbolStyle.SymbolType = SymbolType.Image;
            symbol.MouseOverSymbolStyle.Height = image.Height;
            symbol.MouseOverSymbolStyle.Width = image.Width;

            symbol.SymbolMouseDownSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(SymbolMouseDownTheme);
            symbol.SymbolMouseDownSymbolStyle.SymbolType = SymbolType.Image;
            symbol.SymbolMouseDownSymbolStyle.Height = image.Height;
            symbol.SymbolMouseDownSymbolStyle.Width = image.Width;

            symbol.SelectedSymbolStyle.Image = ThemeManager.Instance.GetThemeImage(SymbolSelectedTheme);
            symbol.SelectedSymbolStyle.SymbolType = SymbolType.Image;
            symbol.SelectedSymbolStyle.Height = image.Height;
            symbol.SelectedSymbolStyle.Width = image.Width;
        }
    }
}
