/*
 * Callback contracts that receive visibility changes for graph curves: soft, average, loud and max
 * output response curves and their symbols, the audiogram threshold, and target curves.
 * IVisibilityManagerFactory takes these clients when it creates its managers.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public interface IResponseCurvesVisibilityUpdatesClient
    {
        void SetLoudVisibility( bool visible );
        void SetSoftVisibility( bool visible );
        void SetAverageVisibility( bool visible );
        void SetMaxOutputVisibility( bool visible );
        void SetSoftCurveSymbolsVisibility(bool visible);
        void SetAverageCurveSymbolsVisibility(bool visible);
        void SetLoudCurveSymbolsVisibility(bool visible);
        void SetMaxOutputCurveSymbolsVisibility( bool visible );
    }

    public interface IAudiogramCurvesVisibilityUpdatesClient
    {
        void SetThresholdCurveVisible( bool value );
    }

    public interface ITargetCurvesVisibilityUpdatesClient
    {
        void SetLoudVisibility( bool value );
        void SetSoftVisibility( bool value );
        void SetAverageVisibility( bool value );
    }

    /// <summary>
    /// Inherits the target setters, so an input stimulus client must also handle soft, average and
    /// loud visibility.
    /// </summary>
    public interface IInputStimulusCurvesVisibilityUpdatesClient : ITargetCurvesVisibilityUpdatesClient
    {
        void SetMulticurveVisibility( bool value );
    }
}
