using Zenrovio.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Zenrovio.Inspire.OfficeSystem
{
	#region class OfficeSystemItems

	/// <summary>
	/// This collection contains a list of items.
	/// </summary>
	public class OfficeSystemItems : CollectionBase, IOfficeSystemItems
	{

		#region fields
		private bool _readOnly;
		private Type _itemType;
		/// <summary>
		/// Keep track of multiple Begin calls so that we only end when we have an equal number of Ends.
		/// </summary>
		private int _eventTransactionCount;
		/// <summary>
		/// Keep the args of the latest event occurring during a transaction, raised at the end of the outermost transaction.
		/// </summary>
		private DirtyChangedEventArgs _dirtyEventArgs;

		private const string ITEM = "item";
		private const string ARGS = "args";
		private const string TYPE_ERROR = "value must be of type {0}.";
		#endregion

		#region dirty changed event
		/// <summary>
		/// This event is triggered when the property "Dirty" is changed by one of the elements of the collection.
		/// </summary>
		[WeakEvent( "_DirtyChanged" )]
		public event DirtyChangedEventHandler DirtyChanged
		{
			add { WeakMulticastDelegate<DirtyChangedEventHandler>.Add( ref _DirtyChanged, value ); }
			remove { WeakMulticastDelegate<DirtyChangedEventHandler>.Remove( ref _DirtyChanged, value ); }
		}
		/// <summary>
		/// When added to a multicast delegate, this field will be replaced with a weak multicast delegate.
		/// </summary>
		private WeakMulticastDelegate<DirtyChangedEventHandler> _DirtyChanged;

		#endregion

		#region empty collection

		/// <summary>
		/// An empty collection.
		/// </summary>
		private static readonly OfficeSystemItems EmptyCollection;


		/// <summary>
		/// Static constructor.
		/// </summary>
		static OfficeSystemItems()
		{

			EmptyCollection = new OfficeSystemItems();

		}
		#endregion

		#region constructors
		/// <summary>
		/// No value constructor.
		/// </summary>
		public OfficeSystemItems() : this( null ) { }

		/// <summary>
		/// Single value constructor.
		/// </summary>
		/// <param name="itemType">The type of objects that can be added to the collection.  If null, no restrictions on the items are made.</param>
		public OfficeSystemItems( Type itemType )
		{
			_itemType = itemType;
		}
		#endregion

		#region properties

		/// <summary>
		/// Indicates the Dirty property of any element is true.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				foreach( object o in List )
				{
					IOfficeSystemItem item = o as IOfficeSystemItem;
					if( item != null && item.IsDirty )
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Accesses the element at the specified index in the collection.
		/// </summary>
		/// <param name="index">The index of the element to access.</param>
		public IOfficeSystemBaseItem this[ int index ]
		{
			get
			{
				return (IOfficeSystemBaseItem)List[ index ];
			}
			set
			{
				List[ index ] = value;
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Adds an element to the end of the list.
		/// </summary>
		/// <param name="item">The element to add to the list.</param>		
		public int Add( IOfficeSystemBaseItem item )
		{
			return List.Add( item );
		}


		/// <summary>
		/// Adds a list of elements to the end of the list in a batch.
		/// </summary>
		/// <remarks>
		/// If an argument error occurs, the elements already added by this call are removed.
		/// </remarks>
		/// <param name="items">The elements to add to the list.</param>		
		public void AddRange( IOfficeSystemBaseItem[] items )
		{
			// If the very first Add fails, index stays 0, so no rollback is needed.
			int index = -1;
			int oldCount = List.Count;
			// Dirty events raised during the batch are held back and reported once, as the latest
			// one, after the last item is added.
			this.BeginEventTransaction();
			try
			{
				for( index = 0; index < items.Length; index++ )
				{
					this.List.Add( items[ index ] );
				}
			}
			catch( ArgumentException )
			{
				// Only items added by this call are rolled back, from oldCount through index
				// items. Items that were already in the list stay.
				if( index > 0 )
				{
					this.InnerList.RemoveRange( oldCount, index );
				}
				throw;
			}
			finally
			{
				// This runs even when an item fails. The transaction count is restored, and any
				// buffered event is still raised.
				this.EndEventTransaction( true );
			}
		}

		/// <summary>
		/// Inserts a new item in the list at the specified position.
		/// </summary>
		/// <param name="index">The location in the list to insert the item.</param>
		/// <param name="item">The item to add to the list.</param>
		public void Insert( int index, IOfficeSystemBaseItem item )
		{
			List.Insert( index, item );
		}

		/// <summary>
		/// Removes an element from the list.
		/// </summary>
		/// <param name="item">The element to remove from the list.</param>
		public void Remove( IOfficeSystemBaseItem item )
		{
			List.Remove( item );
		}

		/// <summary>
		/// Searches the list for an element and returns its index.
		/// </summary>
		/// <param name="item">The element to find in the list.</param>
		/// <returns>The index of the specified element.</returns>
		public int IndexOf( IOfficeSystemBaseItem item )
		{
			return List.IndexOf( item );
		}

		/// <summary>
		/// Determines if the list contains an element.
		/// </summary>
		/// <param name="item">The element to search for in the list.</param>
		/// <returns>True if the element exists in the list, otherwise false</returns>
		public bool Contains( IOfficeSystemBaseItem item )
		{
			return List.Contains( item );
		}

		/// <summary>
		/// Removes all elements in the list.
		/// </summary>
		public new void Clear()
		{
			this.CheckReadOnly();
			this.BeginEventTransaction();
			try
			{
				foreach( object o in InnerList )
				{
					this.UnregisterItem( o as IOfficeSystemBaseItem );
				}
				List.Clear();
			}
			finally
			{
				EndEventTransaction( true );
			}
		}

		/// <summary>
		/// Determines if this collection is currently inside an event transaction. Useful if events are overriden.
		/// </summary>
		public bool IsInEventTransaction
		{
			get
			{
				return this._eventTransactionCount > 0;
			}
		}

		/// <summary>
		/// Call this method to begin a transaction affecting the collection. Each call must be accompanied by a corresponding End, which will resume normal behavior.
		/// Other methods may check IsInEventTransaction to determine if the collection is in transaction, and wait to later call EndEventTransaction to handle the events raised.
		/// </summary>
		public void BeginEventTransaction()
		{
			this._eventTransactionCount++;
		}

		/// <summary>
		/// This method should be called after ending a transaction started with Begin. If raiseEvent is true, and it can be raised, then it will be raised by this method.
		/// Otherwise, the buffered event args are discarded when the outermost transaction ends.
		/// </summary>
		/// <param name="raiseEvent">Generally true, unless the buffered event should not be raised at the end of the outermost transaction.</param>
		public virtual void EndEventTransaction( bool raiseEvent )
		{
			this._eventTransactionCount--;
			// Clamping at 0 keeps an extra End call from pushing the count negative, which would
			// stop later Begin calls from buffering.
			if( this._eventTransactionCount <= 0 )
			{
				DirtyChangedEventArgs buffer = this._dirtyEventArgs;
				this._eventTransactionCount = 0;
				if( buffer != null )
				{
					this._dirtyEventArgs = null;
					if( raiseEvent )
					{
						this.OnDirtyChanged( this, buffer );
					}
				}
			}
		}

		private void CheckReadOnly()
		{
			if( this._readOnly )
			{
				throw new ReadOnlyException();
			}
		}


		/// <summary>
		/// This event is raised after an item has been added to the list.
		/// </summary>
		/// <param name="index">The location the item has been inserted at.</param>
		/// <param name="value">The item added to the list.</param>
		protected override void OnInsertComplete( int index, object value )
		{
			this.RegisterItem( (IOfficeSystemBaseItem)value );
			base.OnInsertComplete( index, value );
		}

		/// <summary>
		/// This event is raised after an item is removed from the list.
		/// </summary>
		/// <param name="index">The index of the item removed from the list.</param>
		/// <param name="value">The item removed from the list.</param>
		protected override void OnRemoveComplete( int index, object value )
		{
			this.UnregisterItem( (IOfficeSystemBaseItem)value );
			base.OnRemoveComplete( index, value );
		}

		/// <summary>
		/// This event is raised after an element in the list has been changed from one element to another.
		/// </summary>
		/// <param name="index">The index of the changed item.</param>
		/// <param name="oldValue">The item removed from the list.</param>
		/// <param name="newValue">The item added to the list.</param>
		protected override void OnSetComplete( int index, object oldValue, object newValue )
		{
			// The new item is registered before the old one is unregistered. If the same item is
			// set in place, it keeps the same number of handlers.
			this.RegisterItem( (IOfficeSystemBaseItem)newValue );
			this.UnregisterItem( (IOfficeSystemBaseItem)oldValue );
			base.OnSetComplete( index, oldValue, newValue );
		}

		protected void RegisterItem( IOfficeSystemBaseItem item )
		{
			IOfficeSystemItem i = item as IOfficeSystemItem;
			if( i != null )
			{
				// A handler is attached for every insert or set. An item added twice gets two
				// handlers, and a removal detaches only one of them.
				i.DirtyChanged += new DirtyChangedEventHandler( this.DirtyChangedHandler );
			}
		}

		protected void UnregisterItem( IOfficeSystemBaseItem item )
		{
			IOfficeSystemItem i = item as IOfficeSystemItem;
			if( i != null )
			{
				i.DirtyChanged -= new DirtyChangedEventHandler( this.DirtyChangedHandler );
			}
		}
		/// <summary>
		/// Inner event, called first for all changed events.
		/// </summary>
		/// <param name="source">The source of the changed notice.</param>
		/// <param name="args">Event Args. These args are unique to this event handler and can not be fed to other event handlers.</param>
		protected virtual void OnDirtyChanged( object source, DirtyChangedEventArgs args )
		{
			if( args == null )
			{
				throw new ArgumentNullException( ARGS );
			}
			// Inside a transaction only the most recent args are kept, and earlier ones are
			// overwritten. Nested transactions therefore report a single change at the end.
			if( this.IsInEventTransaction )
			{
				this._dirtyEventArgs = args;
				return;
			}
			if( this._DirtyChanged != null )
			{
				this._DirtyChanged.Invoke( source, args );
			}
		}

		private void DirtyChangedHandler( object source, DirtyChangedEventArgs args )
		{
			this.OnDirtyChanged( source, args );
		}
		#endregion

		#region IOfficeSystemItems Members

		/// <summary>
		/// Set to make the list readonly.
		/// </summary>
		/// <param name="readOnly">True to make the collection readonly, otherwise false.</param>
		public void SetReadOnly( bool readOnly )
		{
			_readOnly = readOnly;
		}

		/// <summary>
		/// CollectionBase calls this before insert, set and remove. That single check enforces
		/// read-only mode, rejects null, and applies the type restriction for all of them.
		/// </summary>
		protected override void OnValidate( object item )
		{
			this.CheckReadOnly();
			if( item == null )
			{
				throw new ArgumentNullException( ITEM );
			}
			if( _itemType == null )
			{
				return;
			}
			if( !this._itemType.IsInstanceOfType( item ) )
			{
				throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, TYPE_ERROR, this._itemType.FullName ) );
			}
		}

		#endregion


		#region equals and hashcode

		public override bool Equals( object obj )
		{
			OfficeSystemItems items = obj as OfficeSystemItems;
			// Equal lists have the same items in the same order, compared with each item's own
			// Equals.
			if( items == null || this.List.Count != items.Count )
			{
				return false;
			}
			for( int i = 0; i < this.Count; i++ )
			{
				if( !this.List[ i ].Equals( items[ i ] ) )
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion


		/// <summary>
		/// This method reverses the order of elements in the list.
		/// </summary>
		public void Reverse()
		{
			// The reverse works on InnerList directly, so no validation, read-only check or events
			// run for it.
			this.InnerList.Reverse();
		}

		/// <summary>
		/// This method sorts the elements in the list.
		/// </summary>
		public void Sort()
		{
			// The sort also bypasses the read-only check and raises no events.
			this.InnerList.Sort( new Comparer() );
		}

		#region class Comparer
		private class Comparer : IComparer
		{
			public int Compare( object x, object y )
			{
				IOfficeSystemItem itemX = x as IOfficeSystemItem;
				IOfficeSystemItem itemY = y as IOfficeSystemItem;

				// If both are null, or both are not IOfficeSystemItem, they compare equal. Such
				// entries sort before all real items.
				if( itemX == itemY )
				{
					return 0;
				}

				if( itemX == null )
				{
					return -1;
				}

				if( itemY == null )
				{
					return 1;
				}

				//Sort by CreateDate, sort order of the type, then side.
				if( itemX.CreateDate < itemY.CreateDate )
				{
					return -1;
				}

				if( itemX.CreateDate > itemY.CreateDate )
				{
					return 1;
				}

				int sortOrderX = GetSortOrder( itemX.SpecificType );
				int sortOrderY = GetSortOrder( itemY.SpecificType );

				if( sortOrderX < sortOrderY )
				{
					return -1;
				}

				if( sortOrderX > sortOrderY )
				{
					return 1;
				}

				// The side is taken from the first interface the item implements that has one.
				// Items without any of these interfaces have no side and are treated as equal on
				// side.
				OfficeSystemSide? xSide = ( itemX as IOfficeSystemFitting )?.Side ?? ( itemX as IOfficeSystemSidedSelection )?.Side ?? ( itemX as IOfficeSystemElectronicOrderItem )?.Side;
				OfficeSystemSide? ySide = ( itemY as IOfficeSystemFitting )?.Side ?? ( itemY as IOfficeSystemSidedSelection )?.Side ?? ( itemY as IOfficeSystemElectronicOrderItem )?.Side;

				//Compare by side
				if( xSide != null && ySide != null )
				{
					if( xSide == ySide )
					{
						return 0;
					}
					// If the sides differ, Left sorts first. With Right versus Unknown, the Right
					// item sorts after.
					return xSide == OfficeSystemSide.Left || ySide == OfficeSystemSide.Right ? -1 : 1;
				}

				return 0;
			}

			private int GetSortOrder( OfficeSystemType officeSystemType )
			{
				// If a type is not in the list, this returns -1, which places it before Order.
				int result = officeSystemTypeSortOrder.IndexOf( officeSystemType );
				return result;
			}

			private List<OfficeSystemType> officeSystemTypeSortOrder = new List<OfficeSystemType>()
			{
				OfficeSystemType.Order,
				OfficeSystemType.HearingAid,
				OfficeSystemType.Fitting,
				OfficeSystemType.DataLogger,
				OfficeSystemType.Earmold,
				OfficeSystemType.DummySelection,
				OfficeSystemType.Unknown,
				OfficeSystemType.Audiogram,
				OfficeSystemType.StockItem,
				OfficeSystemType.Warranty,
				OfficeSystemType.Repair,
				OfficeSystemType.Client,
				OfficeSystemType.User,
				OfficeSystemType.Root,
				OfficeSystemType.Token,
				OfficeSystemType.ElectronicOrder,
				OfficeSystemType.ElectronicOrderItem,
				OfficeSystemType.ElectronicUpdate
			};
		}

		#endregion
	}
	#endregion
}
