using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// The class SideReverter.
    /// </summary>
    public class SideReverter
    {
        #region Privates
        /// <summary>
        /// The _ view model
        /// </summary>
        private readonly BinauralFittingViewModel _ViewModel;
        /// <summary>
        /// The _ original side
        /// </summary>
        private Side _OriginalSide;
        /// <summary>
        /// The _ user changed sides
        /// </summary>
        private bool _UserChangedSides;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SideReverter" /> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public SideReverter(BinauralFittingViewModel viewModel)
        {
            _ViewModel = viewModel;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Activates the view model.
        /// </summary>
        public void ActivateViewModel()
        {
            _OriginalSide = _ViewModel.CurrentSide;
            _ViewModel.IsActive = true;
            _UserChangedSides = false;
            // Subscribe only after the start side is captured and the flag cleared, so only side
            // changes made while active count as user changes.
            _ViewModel.SideChanged += _ViewModel_SideChanged;
        }

        /// <summary>
        /// Reverts the side and deactivate view model.
        /// </summary>
        public void RevertSideAndDeactivateViewModel()
        {
            // Unsubscribe before reverting, so that if setting CurrentSide raises SideChanged, the
            // revert is not counted as a user change.
            _ViewModel.SideChanged -= _ViewModel_SideChanged;
            _ViewModel.IsActive = false;
            // A side the user picked is kept. The start side is restored only if no SideChanged
            // was seen while active.
            if (!_UserChangedSides && _ViewModel.CurrentSide != _OriginalSide)
            {
                _ViewModel.CurrentSide = _OriginalSide;
            }
        }
        #endregion

        #region Event Processing
        
        /// <summary>
        /// Handles the SideChanged event of the _ViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _ViewModel_SideChanged(object sender, EventArgs e)
        {
            // Every SideChanged counts, whatever the sender or event data.
            _UserChangedSides = true;
        }
        #endregion
    }
}
