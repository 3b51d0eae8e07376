/*
 * Drives a paged dialog that shows one recommended style per page, with that style's colour
 * swatches and a bulleted description. The base class holds the page index, page count, size and
 * the close and browse commands. This class sets the page count to the number of styles. On each
 * page change it picks the first swatch of the new style. Picking a swatch, whether automatically
 * or through SwatchSelectedCommand, clears the Selected flag on every swatch of every style, sets
 * it on the chosen one, and then raises change notifications for the computed properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Zenrovio.Hia.Fitting.ProductSelection.Recommend;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs {
	public class StyleDetailsViewModel : BrowsableDialogViewModel {

		/// <summary>
		/// Enumerated again on every CurrentStyle access through ElementAt, so its order defines
		/// the page order.
		/// </summary>
		IEnumerable<RecommendStyle> _allStyles;
		StyleDetailsView _styleDetailsView;
		/// <summary>
		/// Matched against swatch IDs of the current style only.
		/// </summary>
		int _selectedSwatchID;
		bool _showIncludeThisProductCheckbox;

		#region Constructor
		public StyleDetailsViewModel(IEnumerable<RecommendStyle> styles, object view, object innerView,
			IIsActive isActive, bool showIncludeThisProductCheckbox)
			: base(view, innerView, isActive) {

			_allStyles = styles;
			_styleDetailsView = innerView as StyleDetailsView;
			_height = 500;
			_width = 750;
			_numberOfPages = styles.Count();
			_showIncludeThisProductCheckbox = showIncludeThisProductCheckbox;

			CloseCommand = new DelegateCommand(this.ExecuteCloseCommand);
			BrowseToNextCommand = new DelegateCommand(this.ExecuteBrowseToNextCommand);
			BrowseToPreviousCommand = new DelegateCommand(this.ExecuteBrowseToPreviousCommand);
			SwatchSelectedCommand = new DelegateCommand(this.ExecuteSwatchSelectedCommand);

			// Selects the initial swatch, which needs at least one style, because CurrentStyle
			// indexes into the collection.
			this.PageChanged();
		}
		#endregion

		#region Commands

		#region Properties
		public ICommand SwatchSelectedCommand { get; protected set; }
		#endregion

		#region Command Actions
		protected void ExecuteSwatchSelectedCommand(object parameter) {
			// The command parameter must be a boxed int, or the cast throws.
			this._selectedSwatchID = (int)parameter;
			SetCurrentSwatchAsSelected();
			this.Refresh();
		}
		#endregion
		#endregion

		#region Properties - General
		public RecommendStyle CurrentStyle {
			get { return _allStyles.ElementAt(_currentPageIndex); }
		}

		public RecommendStyleColorSwatchImage CurrentSwatch {
			// Null when no swatch in the current style has the selected ID.
			get { return CurrentStyle.ColorSwatchImagesGroup1.Where(s => s.ID == this._selectedSwatchID).FirstOrDefault(); }
		}

		public List<RecommendStyleColorSwatchImage> AllSwatchImages {
			get {
				// Returns null for zero or one swatch, so one swatch gives null and three give the
				// list.
				if (CurrentStyle.ColorSwatchImagesGroup1.Count <= 1) {
					return null;
				} else {
					return CurrentStyle.ColorSwatchImagesGroup1;
				}
			}
		}

		public string FormattedDescription {
			get { return FormatTextWithBulletPoints(CurrentStyle.Description); }
		}

		public bool ShowIncludeThisProductCheckbox {
			get { return this._showIncludeThisProductCheckbox; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// These properties have no setters and are computed from the page index and swatch ID, so
		/// they must be re-announced after either changes.
		/// </summary>
		protected override void Refresh() {
			RaisePropertyChanged(() => this.CurrentStyle);
			RaisePropertyChanged(() => this.CurrentSwatch);
			RaisePropertyChanged(() => this.FormattedDescription);
			RaisePropertyChanged(() => this.AllSwatchImages);
		}

		protected override void PageChanged() {
			// With no swatches, the previous swatch ID is kept and no refresh is raised here.
			if ((this.CurrentStyle.ColorSwatchImagesGroup1 != null) && (this.CurrentStyle.ColorSwatchImagesGroup1.Count() > 0)) {
				this._selectedSwatchID = CurrentStyle.ColorSwatchImagesGroup1.First().ID;
				SetCurrentSwatchAsSelected();
				this.Refresh();
			}
		}

		private void SetCurrentSwatchAsSelected() {
			// Clearing across all styles leaves at most one swatch flagged in the whole
			// collection.
			foreach (RecommendStyle style in _allStyles) {
				foreach (RecommendStyleColorSwatchImage swatch in style.ColorSwatchImagesGroup1) {
					swatch.Selected = false;
				}
			}
			if (CurrentSwatch != null) {
				CurrentSwatch.Selected = true;
			}
		}

		#endregion
	}
}
