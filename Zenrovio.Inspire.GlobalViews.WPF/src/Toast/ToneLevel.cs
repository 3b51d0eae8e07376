/*
 * Pairs a numeric tone level with the text shown for it; ToString returns that text, so lists
 * display the label.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class ToneLevel
    {
        public ToneLevel(double level, string display)
        {
            Level = level;
            DisplayLevel = display;
        }

        public double Level { get; set; }

        public string DisplayLevel { get; set; }

        public override string ToString()
        {
            return DisplayLevel;
        }
    }
}
