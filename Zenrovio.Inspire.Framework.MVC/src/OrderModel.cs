/*
 * Wraps the office system's current order so controllers can add selections, save, build an order
 * report and work with the linked electronic order. The order is looked up afresh through
 * OfficeSystemRoot.Instance.CurrentOrder on every access. AddSelections checks capacity before
 * adding anything and then raises SelectionAddedToOrderEvent once. Save and
 * CreateOrderReportXmlString first check that the order's data is complete. They signal problems
 * by throwing the CancelException subclasses declared here, which carry the maximum item count or
 * the list of missing data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Zenrovio.Framework;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.OrderSchema;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC
{
	#region OrderEvents

	#region SelectionAddedToOrderEvent

	/// <summary>
	/// Carries the selection reported by SelectionAddedToOrderEvent; AddSelections passes only the
	/// last selection of a batch.
	/// </summary>
	public class SelectionAddedToOrderEventArgs : EventArgs
	{
		public readonly IOfficeSystemSelection selection;

		internal SelectionAddedToOrderEventArgs(IOfficeSystemSelection selection)
		{
			this.selection = selection;
		}
	}

	#endregion //SelectionAddedToOrderEvent

	#region TooManyItemsInOrderException

	/// <summary>
	/// Thrown by AddSelections when a batch would exceed the order's capacity; maxNumberOfItems
	/// holds the order's MaxCount, not the number of free slots left.
	/// </summary>
	internal class TooManyItemsInOrderException : CancelException
	{
		public readonly int maxNumberOfItems;

		internal TooManyItemsInOrderException(int maxNumberOfItems)
		{
			this.maxNumberOfItems = maxNumberOfItems;
		}
	}

	#endregion //TooManyItemsInOrderException

	#region MissingOrderDataException

	/// <summary>
	/// Thrown by Save and CreateOrderReportXmlString when IsDataComplete is false, carrying the
	/// order's MissingData list.
	/// </summary>
	internal class MissingOrderDataException : CancelException
	{
		public readonly string[] missingData;

		internal MissingOrderDataException(string[] missingData)
		{
			this.missingData = missingData;
		}
	}

	#endregion //MissingOrderDataException

	#region InvalidOrderCatalogException

	/// <summary>
	/// Thrown by CreateOrderReportXmlString when a non-deleted hearing aid in the order has no
	/// OptionManager.
	/// </summary>
	internal class InvalidOrderCatalogException : CancelException
	{
		internal InvalidOrderCatalogException()
		{
		}
	}

	#endregion //InvalidOrderCatalogException

	#endregion //OrderEvents

	public sealed class OrderModel
	{
		/// <summary>
		/// Backing store for SelectionAddedToOrderEvent; it stays null until a handler is added,
		/// which AddSelections checks before raising the event.
		/// </summary>
		private WeakMulticastDelegate<EventHandler<SelectionAddedToOrderEventArgs>> _SelectionAddedToOrderEvent;
		#region Constructors

		private OrderModel()
		{

		}
		#endregion //Constructors

		#region SelectionAddedToOrderEvent

		[WeakEvent("_SelectionAddedToOrderEvent")]
		public event EventHandler<SelectionAddedToOrderEventArgs> SelectionAddedToOrderEvent
		{
			add { WeakMulticastDelegate<EventHandler<SelectionAddedToOrderEventArgs>>.Add(ref _SelectionAddedToOrderEvent, value); }
			remove { WeakMulticastDelegate<EventHandler<SelectionAddedToOrderEventArgs>>.Remove(ref _SelectionAddedToOrderEvent, value); }
		}

		#endregion //SelectionAddedToOrderEvent

		#region Public Properties

		/// <summary>
		/// Resolved on each access rather than held in a field, so every member works on whatever
		/// order OfficeSystemRoot holds at that moment.
		/// </summary>
		private IOfficeSystemOrder CurrentOrder
		{
			get { return OfficeSystemRoot.Instance.CurrentOrder; }
		}

		public OrderHeader CurrentOrderHeader
		{
			get { return CurrentOrder.Header; }
		}

		/// <summary>
		/// Counts all OrderItems, including ones marked deleted, so an order that holds only
		/// deleted items is not reported as empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return CurrentOrder.OrderItems.Count == 0; }
		}

		public bool IsDirty
		{
			get { return CurrentOrder.IsDirty; }
		}

		public void SetDirty()
		{
			CurrentOrder.SetDirty();
		}

		#endregion //Public Properties

		#region Internal Methods

		/// <summary>
		/// Gives information needed to determine if a selection is part of a given model.
		/// </summary>
		/// <param name="selection">Selection being checked for ownership</param>
		/// <returns>true if the selection is owned by the current order</returns>
		internal bool ContainsSelection(IOfficeSystemSelection selection)
		{
			return (object.ReferenceEquals(selection.Parent, CurrentOrder));
		}

		internal void AddSelections(ICollection<IOfficeSystemSelection> selectionsToAdd)
		{
			// Free slots, e.g. MaxCount 10 and Count 8 give 2; a batch of 3 selections then throws
			// before any is added, so a rejected batch adds nothing.
			int numberOfAvailableItemsInOrder = CurrentOrder.MaxCount - CurrentOrder.Count;

			if (selectionsToAdd.Count > numberOfAvailableItemsInOrder)
			{
				throw new TooManyItemsInOrderException(CurrentOrder.MaxCount);
			}

			IOfficeSystemSelection lastOrderedSelection = null;
			
			// Items are added in the collection's enumeration order, and only the last one is
			// remembered for the event.
			foreach (IOfficeSystemSelection selection in selectionsToAdd)
			{
				CurrentOrder.AddOrderItem(selection);

				lastOrderedSelection = selection;
			}

			// An empty collection leaves lastOrderedSelection null, so no event is raised;
			// otherwise handlers hear once per batch, not once per selection.
			if (lastOrderedSelection != null && _SelectionAddedToOrderEvent != null)
			{
				_SelectionAddedToOrderEvent.Invoke(this, new SelectionAddedToOrderEventArgs(lastOrderedSelection));
			}
		}

		#endregion //Internal Methods

		#region Public Methods

		public void GetSaveParameters(bool clone, out string customDescription, out int descriptionLength, out ActionType actionType)
		{
			// Seeds the description and its length from the order, then lets OfficeSystemUtil
			// adjust both by reference using the non-deleted selections.
			customDescription = CurrentOrder.CustomDescription;

			descriptionLength = CurrentOrder.Description.Length;

			OfficeSystemUtil.GetSaveDescriptionParameters(clone, GetOrderItems(), ref customDescription, ref descriptionLength);

			actionType = OfficeSystemUtil.DetermineSaveActionType(clone, GetItem());
		}

		/// <summary>
		/// Wraps the single current order in a sequence, the form DetermineSaveActionType takes.
		/// </summary>
		private IEnumerable<IOfficeSystemItem> GetItem()
		{
			yield return CurrentOrder;
		}

		/// <summary>
		/// Lazily yields the non-deleted items; each is cast to IOfficeSystemSelection, so an item
		/// of another type throws InvalidCastException when it is reached.
		/// </summary>
		public IEnumerable<IOfficeSystemSelection> GetOrderItems()
		{
			foreach (IOfficeSystemItem orderItem in CurrentOrder.OrderItems)
			{
				if (orderItem.IsDeleted == false)
				{
					yield return (IOfficeSystemSelection)orderItem;
				}
			}
		}

		#endregion //Public Methods

		#region Internal Methods

		internal void Save(bool clone, string customDescription)
		{
			// The description and the ActionGroup timestamp are written before the completeness
			// check, so they stay set on the order even when MissingOrderDataException is thrown.
			CurrentOrder.CustomDescription = customDescription;
			CurrentOrder.ActionGroup = DateTime.Now;

			if (!CurrentOrder.IsDataComplete)
			{
				throw new MissingOrderDataException(CurrentOrder.MissingData);
			}

			if (clone)
			{
				// SetToNew runs only after validation passes, so a rejected clone leaves the order
				// unchanged apart from the two fields set above.
				CurrentOrder.SetToNew();
			}

			IOfficeSystemElectronicOrder electronicOrder = CurrentOrder.ElectronicOrder;

			// An electronic order that needs a fetch is loaded first, so IsNew, IsUpdatable and
			// SynchronizeItems below read its current state.
			if (electronicOrder != null && electronicOrder.NeedsFetch)
			{
				electronicOrder.Fetch();
			}

			// When the electronic order is new or updatable, its items are synchronized from the
			// order, and the order is saved before the electronic order; otherwise only the order
			// is saved.
			if (electronicOrder != null && ((electronicOrder.IsNew || electronicOrder.IsUpdatable)))
			{
				electronicOrder.SynchronizeItems(CurrentOrder);

				CurrentOrder.Save();

				electronicOrder.Save();
			}
			else
			{
				CurrentOrder.Save();
			}
		}

		#endregion //Internal Methods

		#region Internal Methods

		internal string CreateOrderReportXmlString()
		{
			if (!CurrentOrder.IsDataComplete)
			{
				throw new MissingOrderDataException(CurrentOrder.MissingData);
			}

			// Only hearing aids are checked; other item types, and deleted hearing aids, pass
			// without an OptionManager.
			foreach (object orderItem in CurrentOrder.OrderItems)
			{
				IOfficeSystemHearingAid ha = orderItem as IOfficeSystemHearingAid;
				if (null != ha && false == ha.IsDeleted)
				{
					if (null == ha.OptionManager)
					{
						throw new InvalidOrderCatalogException();
					}
				}
			}

			return OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderXmlString(CurrentOrder);
		}

		/// <summary>
		/// Fetches the electronic order if needed, and returns null both when the order has none
		/// and when the fetched one is marked deleted.
		/// </summary>
		internal IOfficeSystemElectronicOrder GetCurrentElectronicOrder()
		{
			IOfficeSystemElectronicOrder electronicOrder = CurrentOrder.ElectronicOrder;

			if (electronicOrder != null)
			{
				if (electronicOrder.NeedsFetch)
				{
					electronicOrder.Fetch();
				}

				if (electronicOrder.IsDeleted)
				{
					electronicOrder = null;
				}
			}

			return electronicOrder;
		}

		internal IOfficeSystemElectronicOrder CreateNewElectronicOrder()
		{
			return CurrentOrder.CreateElectronicOrder();
		}

		/// <summary>
		/// Goes through GetCurrentElectronicOrder, so a pending fetch happens before the electronic
		/// order's items are synchronized from the order.
		/// </summary>
		internal void SynchronizeWithElectronicOrder()
		{
			IOfficeSystemElectronicOrder electronicOrder = GetCurrentElectronicOrder();
			electronicOrder.SynchronizeItems(CurrentOrder);
		}

		#endregion //Internal Methods
		
	}
}
