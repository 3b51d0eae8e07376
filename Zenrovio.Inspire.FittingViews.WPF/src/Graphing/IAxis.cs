/*
 * Axis contract: SetAxisData takes range and pixel length; ToPix and FromPix convert positions and
 * pixels.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    public interface IAxis
    {
        void SetAxisData(double min, double max, double lengthInPix);
        double ToPix(double position);
        double FromPix(double positionInPix);
        double Min
        {
            get;
        }
        double Max
        {
            get;
        }
    }
}
