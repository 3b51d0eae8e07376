using System.Collections.Generic;
using System;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    #region Events

    /// <summary>
    /// Raised with the side and band that changed.
    /// </summary>
    public delegate void BandChangedHandler( object o, MusicBandChangedEventArgs e );

    #endregion

    /// <summary>
    /// Shares hover and selection of music bands between graph and table, with separate lists for
    /// soft and loud levels.
    /// </summary>
    public interface IMusicCuesMediator
    {
        #region Events

        event EventHandler HoveredSoftIndexesChanged;
        event SelectionChangedHandler SelectedSoftIndexesChanged;
        event EventHandler HoveredLoudIndexesChanged;
        event SelectionChangedHandler SelectedLoudIndexesChanged;
        event BandChangedHandler BandUpdated;
        event EventHandler SelectionCleared;

        #endregion

        #region Properties

        /// <summary>
        /// One flag per band; true means that band is hovered.
        /// </summary>
        List<bool> HoveredSoftIndexes
        { get; set; }

        List<bool> SelectedSoftIndexes
        { get; set; }

        List<bool> HoveredLoudIndexes
        { get; set; }

        List<bool> SelectedLoudIndexes
        { get; set; }

        /// <summary>
        /// Suppresses graph events if set to true.  When it is set to false,
        /// the MusicBandChanged event is intercepted by FineTuneMusicControlView
        /// and the MusicBandChanged is raised - event have to be called on the UI thread, and these have
        /// no effect upon the backend when suppressed
        /// </summary>
        bool SuppressEvents
        { get; set; }

        /// <summary>
        /// This should be called after multiple indexes have been changed and andling
        /// of the same event needs to be avoided (i.e., <seealso cref="SelectedSoftIndexesChanged"/>).
        /// </summary>
        void FireHoveredIndexesChanged();

        /// <summary>
        /// The source says whether the table or the graph made the change, so that view can skip
        /// its own update.
        /// </summary>
        void FireSelectedIndexesChanged( MusicSelectionChangedSource source );

        /// <summary>
        /// Raises BandUpdated for one band index on one side.
        /// </summary>
        void FireBandUpdated( Side side, int bandIndex );
        #endregion
    }
}
