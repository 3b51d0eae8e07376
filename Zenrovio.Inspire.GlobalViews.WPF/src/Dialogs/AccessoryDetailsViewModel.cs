/*
 * Shows recommended accessories one per page in the browsable dialog. The base class tracks the
 * page index and calls Refresh after each move, so the view rebinds the current accessory and its
 * bullet-formatted description.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Effects;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Fitting.ProductSelection.Recommend;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Shared.Controls.WPF;

    public class AccessoryDetailsViewModel : BrowsableDialogViewModel
    {
        private IEnumerable<RecommendAccessory> _allAccessories;
        private AccessoryDetailsView _accessoryDetailsView;
        private bool _showUseThisAccessoryCheckbox;

        /// <summary>
        /// Walks the sequence with ElementAt to the shared page index, so at least one accessory
        /// must be present whenever the view reads this.
        /// </summary>
        public RecommendAccessory CurrentAccessory
        {
            get
            {
                return _allAccessories.ElementAt(_currentPageIndex);
            }
        }

        public string FormattedDescription
        {
            get
            {
                // Bullet markers become lines starting with "• ": "Uses{0}A{0}B" turns into
                // "Uses", then a blank line, then "• A" and "• B".
                return this.FormatTextWithBulletPoints(this.CurrentAccessory.Description);
            }
        }

        public bool ShowUseThisAccessoryCheckbox
        {
            get
            {
                return this._showUseThisAccessoryCheckbox;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessoryDetailsViewModel"/> class.
        /// </summary>
        /// <param name="accessories">The recommend accessories.</param>
        public AccessoryDetailsViewModel(IEnumerable<RecommendAccessory> accessories, object view, object innerView, IIsActive isActive, bool showUseThisAccessoryCheckbox)
            : base(view, innerView, isActive)
        {
            this._allAccessories = accessories;

            this._accessoryDetailsView = innerView as AccessoryDetailsView;

            // Overrides the base default height of 500, while the base width of 700 stays.
            this._height = 450;

            this._numberOfPages = accessories.Count();

            _showUseThisAccessoryCheckbox = showUseThisAccessoryCheckbox;

            // The base class never assigns these commands, so each derived dialog must set them
            // for its buttons to act.
            this.CloseCommand = new DelegateCommand(this.ExecuteCloseCommand);
            this.BrowseToNextCommand = new DelegateCommand(this.ExecuteBrowseToNextCommand);
            this.BrowseToPreviousCommand = new DelegateCommand(this.ExecuteBrowseToPreviousCommand);
        }

        protected override void Refresh()
        {
            this.RaisePropertyChanged(() => this.CurrentAccessory);
            this.RaisePropertyChanged(() => this.FormattedDescription);
        }
    }
}
