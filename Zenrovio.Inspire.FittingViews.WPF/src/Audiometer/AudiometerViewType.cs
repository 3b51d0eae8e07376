/*
 * Names the two audiometer views: threshold and UCL.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Audiometer
{
    public enum AudiometerViewType
    {
        Threshold,
        UCL
    }

}
