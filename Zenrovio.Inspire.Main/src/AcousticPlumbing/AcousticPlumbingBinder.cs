/*
 * Keeps several AcousticPlumbingSideManager selections in step: when one raises category-changed
 * or item-changed, its selected category, and for item changes also its selected item, is copied
 * by Id to every other bound manager. Each target is unbound while it is set, so the events it
 * raises then do not come back into the binder and drive the others again, and it is rebound
 * afterwards. Setting Enabled to false stops copying without unbinding, and Dispose unbinds every
 * manager.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.FittingLogicCore;

using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;

namespace Zenrovio.Inspire.Main.AcousticPlumbing
{
	public class AcousticPlumbingBinder : IDisposable
	{
		#region Fields
		/// <summary>
		/// Add ignores a manager already present, so each one is subscribed at most once.
		/// </summary>
		private List<AcousticPlumbingSideManager> _BoundAcousticPlumbingSideManagers = new List<AcousticPlumbingSideManager>();
		private bool _Enabled = true;
		#endregion

		#region Constructor
		public AcousticPlumbingBinder()
		{
		}
		#endregion

		#region Properties
		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				_Enabled = value;
			}
		}
		#endregion

		#region Methods
		public void Add( AcousticPlumbingSideManager acousticPlumbingSideManager )
		{
			if( _BoundAcousticPlumbingSideManagers.Contains( acousticPlumbingSideManager ) )
				return;

			_BoundAcousticPlumbingSideManagers.Add( acousticPlumbingSideManager );
			BindToAcousticPlumbingSideManager( acousticPlumbingSideManager );
		}

		public void Remove( AcousticPlumbingSideManager acousticPlumbingSideManager )
		{
			if( !_BoundAcousticPlumbingSideManagers.Contains( acousticPlumbingSideManager ) )
				return;

			_BoundAcousticPlumbingSideManagers.Remove( acousticPlumbingSideManager );
			UnbindFromAcousticPlumbingSideManager( acousticPlumbingSideManager );
		}

		/// <summary>
		/// Removes from the front until empty; each Remove also unbinds that manager.
		/// </summary>
		public void Clear()
		{
			while( _BoundAcousticPlumbingSideManagers.Count > 0 )
				Remove( _BoundAcousticPlumbingSideManagers[0] );
		}

		private void BindToAcousticPlumbingSideManager( AcousticPlumbingSideManager acousticPlumbingSideManager )
		{
			acousticPlumbingSideManager.AcousticPlumbingCategoryChanged += new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged );
			acousticPlumbingSideManager.AcousticPlumbingItemChanged += new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingItemChanged );
		}

		private void UnbindFromAcousticPlumbingSideManager( AcousticPlumbingSideManager acousticPlumbingSideManager )
		{
			acousticPlumbingSideManager.AcousticPlumbingCategoryChanged -= new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged );
			acousticPlumbingSideManager.AcousticPlumbingItemChanged -= new EventHandler<SideEventArgs>( AcousticPlumbingSideManager_AcousticPlumbingItemChanged );
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// The category is set before the item, so the target takes both of the driver's selections
		/// in that order.
		/// </summary>
		private void AcousticPlumbingSideManager_AcousticPlumbingItemChanged( object sender, SideEventArgs e )
		{
			if( !Enabled )
				return;

			// The sender is the driver and is compared by reference to skip itself; the other
			// managers are unbound, set and rebound one at a time.
			AcousticPlumbingSideManager driver = sender as AcousticPlumbingSideManager;

			foreach( AcousticPlumbingSideManager acousticPlumbingSideManager in _BoundAcousticPlumbingSideManagers )
			{
				if( acousticPlumbingSideManager != driver )
				{
					UnbindFromAcousticPlumbingSideManager( acousticPlumbingSideManager );
					acousticPlumbingSideManager.SetSelectedAcousticPlumbingCategoryById( driver.SelectedAcousticPlumbingCategory.Id );
					acousticPlumbingSideManager.SetSelectedAcousticPlumbingItemById( driver.SelectedAcousticPlumbingItem.Id );
					BindToAcousticPlumbingSideManager( acousticPlumbingSideManager );
				}
			}
		}

		/// <summary>
		/// Copies only the driver's category; each target keeps whatever item its own
		/// SetSelectedAcousticPlumbingCategoryById leaves selected.
		/// </summary>
		private void AcousticPlumbingSideManager_AcousticPlumbingCategoryChanged( object sender, SideEventArgs e )
		{
			if( !Enabled )
				return;

			AcousticPlumbingSideManager driver = sender as AcousticPlumbingSideManager;

			foreach( AcousticPlumbingSideManager acousticPlumbingSideManager in _BoundAcousticPlumbingSideManagers )
			{
				if( acousticPlumbingSideManager != driver )
				{
					UnbindFromAcousticPlumbingSideManager( acousticPlumbingSideManager );
					acousticPlumbingSideManager.SetSelectedAcousticPlumbingCategoryById( driver.SelectedAcousticPlumbingCategory.Id );
					BindToAcousticPlumbingSideManager( acousticPlumbingSideManager );
				}
			}

		}

		/// <summary>
		/// Unbinding every manager here stops further copying between them.
		/// </summary>
		public void Dispose()
		{
			Clear();
		}
		#endregion

	}

}
