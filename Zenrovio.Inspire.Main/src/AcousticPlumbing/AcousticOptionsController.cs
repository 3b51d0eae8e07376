/*
 * Keeps category and item radio buttons on an AcousticOptionsControl in step with the selection
 * held by an AcousticPlumbingSideManager, in both directions. The constructor subscribes to the
 * manager's flushed, category-changed and item-changed events and works out the largest item count
 * of any category. Update binds a control, fills one category button per category, then builds
 * item buttons for the selected category. A checked button writes the choice back to the manager
 * between the Pre and Post events, and manager changes re-check the matching buttons. Dispose
 * detaches the handlers from the buttons and the manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
	public class AcousticOptionsController : IDisposable
	{
		private AcousticPlumbingSideManager _AcousticPlumbingSideManager;
		private AcousticOptionsControl _AcousticOptionsControl;
		/// <summary>
		/// Largest AcousticPlumbingItems count of any category, passed to the control's Initialize
		/// and used to hide item buttons past the current category's count; categories with 3, 5
		/// and 2 items give 5.
		/// </summary>
		private int _MaxItemCount;
		private WeakMulticastDelegate<EventHandler> _PreAcousticOptionRadioChecked;
		private WeakMulticastDelegate<EventHandler> _PostAcousticOptionRadioChecked;

		/// <summary>
		/// Category Id to its button, filled only in Update, so empty until a control is bound; a
		/// repeated Id would make Dictionary.Add throw.
		/// </summary>
		private Dictionary<int, AntiAliasRadioButton> _CategoryRadioMap = new Dictionary<int, AntiAliasRadioButton>();
		/// <summary>
		/// Item Id to button for the currently selected category only; rebuilt each time a category
		/// is selected.
		/// </summary>
		private Dictionary<int, AntiAliasRadioButton> _ItemRadioMap = new Dictionary<int, AntiAliasRadioButton>();

		#region Constructor
		public AcousticOptionsController( AcousticPlumbingSideManager acousticPlumbingSideManager )
		{
			_AcousticPlumbingSideManager = acousticPlumbingSideManager;

			AcousticPlumbingSideManager.AcousticPlumbingFlushed += new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingFlushed );
			AcousticPlumbingSideManager.AcousticPlumbingCategoryChanged += new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged );
			AcousticPlumbingSideManager.AcousticPlumbingItemChanged += new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingItemChanged );

			// Must run before Update, because Update passes _MaxItemCount to Initialize.
			SetupPlumbing();
		}
		#endregion

		#region Properties
		protected AcousticPlumbingSideManager AcousticPlumbingSideManager
		{
			get
			{
				return _AcousticPlumbingSideManager;
			}
		}

		protected AcousticOptionsControl AcousticOptionsControl
		{
			get
			{
				return _AcousticOptionsControl;
			}
		}

		public AcousticPlumbingCategories Categories
		{
			get
			{
				return _AcousticPlumbingSideManager.AcousticPlumbingCategories;
			}
		}

		public int MaxItemCount
		{
			get
			{
				return _MaxItemCount;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Pre and Post are raised only from the radio button handlers, around the write to the
		/// manager, not when the change comes from the manager itself.
		/// </summary>
		[WeakEvent( "_PreAcousticOptionRadioChecked" )]
		public event EventHandler PreAcousticOptionRadioChecked
		{
			add
			{
				WeakMulticastDelegate<EventHandler>.Add( ref _PreAcousticOptionRadioChecked, value );
			}
			remove
			{
				WeakMulticastDelegate<EventHandler>.Remove( ref _PreAcousticOptionRadioChecked, value );
			}
		}

		[WeakEvent( "_PostAcousticOptionRadioChecked" )]
		public event EventHandler PostAcousticOptionRadioChecked
		{
			add
			{
				WeakMulticastDelegate<EventHandler>.Add( ref _PostAcousticOptionRadioChecked, value );
			}
			remove
			{
				WeakMulticastDelegate<EventHandler>.Remove( ref _PostAcousticOptionRadioChecked, value );
			}
		}

		private void OnPreAcousticOptionRadioChecked()
		{
			if( _PreAcousticOptionRadioChecked != null )
				_PreAcousticOptionRadioChecked.Invoke( this, EventArgs.Empty );
		}

		private void OnPostAcousticOptionRadioChecked()
		{
			if( _PostAcousticOptionRadioChecked != null )
				_PostAcousticOptionRadioChecked.Invoke( this, EventArgs.Empty );
		}
		#endregion

		#region Methods
		/// <summary>
		/// Updates the AcousticOptionsController to use the specififed AcousticOptionsControl.
		/// </summary>
		/// <remarks>
		/// This method will destroy any current relationship with another AcousticOptionsControl.
		/// </remarks>
		/// <param name="acousticOptionsControl"></param>
		internal void Update( AcousticOptionsControl acousticOptionsControl )
		{
			// Initialize gets the category count and _MaxItemCount before any button is fetched by
			// index, and handlers are removed from the old buttons so they stop driving the
			// manager.
			_AcousticOptionsControl = acousticOptionsControl;

			_AcousticOptionsControl.Initialize( Categories.Count, _MaxItemCount );

			foreach( AntiAliasRadioButton categoryRadioButton in _CategoryRadioMap.Values )
				categoryRadioButton.CheckedChanged -= CategoryRadioButton_CheckedChanged;

			foreach( AntiAliasRadioButton itemRadioButton in _ItemRadioMap.Values )
				itemRadioButton.CheckedChanged -= ItemRadioButton_CheckedChanged;

			_CategoryRadioMap.Clear();
			_ItemRadioMap.Clear();

			for( int i = 0 ; i < Categories.Count ; i++ )
			{
				// Setup category radio button
				AntiAliasRadioButton radioButton = _AcousticOptionsControl.GetCategoryRadioButton( i );
				AcousticPlumbingCategory acousticPlumbingCategory = Categories[i];

				radioButton.Text = acousticPlumbingCategory.Name;
				radioButton.Image = GetItemImage( acousticPlumbingCategory.DefaultItem );
				radioButton.Tag = acousticPlumbingCategory;
				_CategoryRadioMap.Add( acousticPlumbingCategory.Id, radioButton );
			}

			// Category handlers are attached only after this, so checking the selected category
			// here does not write back to the manager; item handlers are already attached inside
			// SelectCategoryCheckboxAndSetupItems, so checking the item next goes through
			// ItemRadioButton_CheckedChanged.
			SelectCategoryCheckboxAndSetupItems( AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory );
			SelectItemCheckbox( AcousticPlumbingSideManager.SelectedAcousticPlumbingItem );

			foreach( AntiAliasRadioButton radioButton in _CategoryRadioMap.Values )
				radioButton.CheckedChanged += new EventHandler( CategoryRadioButton_CheckedChanged );
		}

		/// <summary>
		/// Maps the item's icon type to a small theme image; None and any unlisted value share the
		/// vent image.
		/// </summary>
		private Image GetItemImage( AcousticPlumbingItem item )
		{
			switch( item.Icon )
			{
				case AcousticPlumbingIconType.SealControlling:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsBuildInSeal, ButtonImageType.Small );
					}
				case AcousticPlumbingIconType.Vented:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsVent, ButtonImageType.Small );
					}
				case AcousticPlumbingIconType.NotApplicable:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsCustom, ButtonImageType.Small );
					}
				case AcousticPlumbingIconType.Telephone:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsTelephone, ButtonImageType.Small );
					}
				case AcousticPlumbingIconType.Occlusion:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsComfortSeal, ButtonImageType.Small );
					}
				case AcousticPlumbingIconType.None:
				default:
					{
						return ThemeManager.Instance.GetButtonThemeImage( ButtonTheme.AcousticTypeIconsVent, ButtonImageType.Small );
					}
			}
		}

		/// <summary>
		/// Checks the category's button only if it is known, and sets the item header to empty when
		/// the default item has no name, else tubing or vent text by IsThinTube. Then rebuilds the
		/// item buttons, for example with _MaxItemCount 5 and a category of 3 items, buttons 0 to 2
		/// are shown, labelled and bound, and 3 to 4 are hidden.
		/// </summary>
		protected void SelectCategoryCheckboxAndSetupItems( AcousticPlumbingCategory selectedCategory )
		{
			if( selectedCategory != null && _CategoryRadioMap.ContainsKey( selectedCategory.Id ) )
			{
				_CategoryRadioMap[selectedCategory.Id].Checked = true;

				if( string.IsNullOrEmpty( selectedCategory.DefaultItem.Name ) )
				{
					_AcousticOptionsControl.ItemHeaderText = String.Empty;
				}
				else
				{
					if( selectedCategory.DefaultItem.IsThinTube )
						_AcousticOptionsControl.ItemHeaderText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ACOUSTIC_OPTIONS_TUBING );
					else
						_AcousticOptionsControl.ItemHeaderText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ACOUSTIC_OPTIONS_VENT );
				}
			}

			foreach( AntiAliasRadioButton radioButton in _ItemRadioMap.Values )
			{
				// The handler is removed before unchecking so the uncheck does not reach
				// ItemRadioButton_CheckedChanged.
				radioButton.CheckedChanged -= ItemRadioButton_CheckedChanged;
				radioButton.Checked = false;
			}

			_ItemRadioMap.Clear();

			int numberOfItems = 0;
			// A null category, or one whose default item has an empty name, gets no item buttons,
			// so the loop below hides all of them.
			if( selectedCategory != null )
				numberOfItems = string.IsNullOrEmpty( selectedCategory.DefaultItem.Name ) ? 0 : selectedCategory.AcousticPlumbingItems.Count;

			for( int i = 0 ; i < numberOfItems ; i++ )
			{
				// Setup item radio button
				AntiAliasRadioButton radioButton = _AcousticOptionsControl.GetItemRadioButton( i );
				AcousticPlumbingItem acousticPlumbingItem = selectedCategory.AcousticPlumbingItems[i];

				radioButton.Visible = true;
				radioButton.Text = acousticPlumbingItem.Name;
				radioButton.Tag = acousticPlumbingItem;
				radioButton.CheckedChanged += new EventHandler( ItemRadioButton_CheckedChanged );
				_ItemRadioMap.Add( acousticPlumbingItem.Id, radioButton );
			}

			for( int i = numberOfItems ; i < _MaxItemCount ; i++ )
			{
				_AcousticOptionsControl.GetItemRadioButton( i ).Visible = false;
			}
		}

		/// <summary>
		/// Does nothing when the item is not among the current category's buttons; otherwise checks
		/// it and gives the checked category button the item's icon instead of the default item's.
		/// </summary>
		protected void SelectItemCheckbox( AcousticPlumbingItem selectedItem )
		{
			if( selectedItem != null && _ItemRadioMap.ContainsKey( selectedItem.Id ) )
			{
				_ItemRadioMap[selectedItem.Id].Checked = true;
				foreach( var categoryRadioBtn in _CategoryRadioMap.Values )
				{
					if( categoryRadioBtn.Checked )
						categoryRadioBtn.Image = GetItemImage( selectedItem );
				}
			}
		}

		/// <summary>
		/// Recomputed on construction and on each flush; stays 0 when there are no categories.
		/// </summary>
		protected void SetupPlumbing()
		{
			_MaxItemCount = 0;

			foreach( AcousticPlumbingCategory acousticPlumbingCategory in Categories )
			{
				_MaxItemCount = Math.Max( _MaxItemCount, acousticPlumbingCategory.AcousticPlumbingItems.Count );
			}
		}

		/// <summary>
		/// Returns the Tag of the first checked category button, or null when none is checked or no
		/// control is bound.
		/// </summary>
		protected AcousticPlumbingCategory GetCheckedCategory()
		{
			foreach( AntiAliasRadioButton radioButton in _CategoryRadioMap.Values )
			{
				if( radioButton.Checked )
					return radioButton.Tag as AcousticPlumbingCategory;
			}
			return null;
		}

		protected AcousticPlumbingItem GetCheckedItem()
		{
			foreach( AntiAliasRadioButton radioButton in _ItemRadioMap.Values )
			{
				if( radioButton.Checked )
					return radioButton.Tag as AcousticPlumbingItem;
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Runs on both check and uncheck, but only the checked button acts; the busy cursor wraps
		/// the whole handler and is restored on both paths.
		/// </summary>
		private void ItemRadioButton_CheckedChanged( object sender, EventArgs e )
		{
			ApplicationCursorManager.SetCursor( CursorType.WorkInProgress );

			AntiAliasRadioButton radioButton = sender as AntiAliasRadioButton;
			if( radioButton.Checked )
			{
				OnPreAcousticOptionRadioChecked();

				AcousticPlumbingSideManager.SelectedAcousticPlumbingItem = radioButton.Tag as AcousticPlumbingItem;

				// If the manager ends up holding a different item from the one clicked, the
				// buttons are re-synced to the manager's choice.
				if( AcousticPlumbingSideManager.SelectedAcousticPlumbingItem.Id != ( ( AcousticPlumbingItem )radioButton.Tag ).Id )
				{
					SelectItemCheckbox( AcousticPlumbingSideManager.SelectedAcousticPlumbingItem );
				}
				OnPostAcousticOptionRadioChecked();
			}

			ApplicationCursorManager.RestoreFromCursor( CursorType.WorkInProgress );
		}

		/// <summary>
		/// Writes to the manager only when the clicked category's Id differs from its current one;
		/// a category-changed event from the manager then rebuilds the item buttons through the
		/// handler below, and the button for the manager's resulting category is re-checked.
		/// </summary>
		private void CategoryRadioButton_CheckedChanged( object sender, EventArgs e )
		{
			ApplicationCursorManager.SetCursor( CursorType.WorkInProgress );

			AntiAliasRadioButton radioButton = sender as AntiAliasRadioButton;
			if( radioButton.Checked )
			{
				OnPreAcousticOptionRadioChecked();

				if( AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Id != ( ( AcousticPlumbingCategory )radioButton.Tag ).Id )
				{
					AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory = radioButton.Tag as AcousticPlumbingCategory;
					if( _CategoryRadioMap.ContainsKey( AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Id ) )
						_CategoryRadioMap[AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Id].Checked = true;
				}
				OnPostAcousticOptionRadioChecked();
			}

			ApplicationCursorManager.RestoreFromCursor( CursorType.WorkInProgress );
		}

		private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged( object sender, SideEventArgs e )
		{
			SelectItemCheckbox( AcousticPlumbingSideManager.SelectedAcousticPlumbingItem );
		}

		private void AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged( object sender, SideEventArgs e )
		{
			SelectCategoryCheckboxAndSetupItems( AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory );
		}

		/// <summary>
		/// Recomputes the largest item count and, when a control has been bound, re-runs Update so
		/// buttons and maps are rebuilt from the manager's current categories.
		/// </summary>
		private void AcousticPlumbingSideManager_AcousticPlumbingFlushed( object sender, SideEventArgs e )
		{
			SetupPlumbing();

			if( AcousticOptionsControl != null )
				Update( AcousticOptionsControl );
		}

		/// <summary>
		/// Removes the handlers only; the maps and the bound control are left as they are.
		/// </summary>
		public virtual void Dispose()
		{
			foreach( AntiAliasRadioButton radioButton in _CategoryRadioMap.Values )
				radioButton.CheckedChanged -= CategoryRadioButton_CheckedChanged;

			foreach( AntiAliasRadioButton itemRadioButton in _ItemRadioMap.Values )
				itemRadioButton.CheckedChanged -= ItemRadioButton_CheckedChanged;

			AcousticPlumbingSideManager.AcousticPlumbingFlushed -= new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingFlushed );
			AcousticPlumbingSideManager.AcousticPlumbingCategoryChanged -= new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged );
			AcousticPlumbingSideManager.AcousticPlumbingItemChanged -= new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingItemChanged );

		}
	}
}
