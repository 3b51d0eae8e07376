using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
	#region Custom EventArgs

	/// <summary>
	/// Carries the affected adjustment together with a flag, so one handler can serve both
	/// additions and removals.
	/// </summary>
	internal class AdjustmentAddedOrRemovedEventArgs<T> : EventArgs
	{
		#region Fields

		/// <summary>
		/// Flag indicating whether the adjustment was added or removed.
		/// </summary>
		private readonly bool m_added;

		/// <summary>
		/// The adjustment being added or removed.
		/// </summary>
		private readonly T m_adjustment;

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this instance was added or removed.
		/// </summary>
		/// <value>Whether the added or removed.</value>
		public bool Added { get { return m_added; } }

		/// <summary>
		/// Gets the adjustment.
		/// </summary>
		/// <value>The adjustment.</value>
		public T Adjustment { get { return m_adjustment; } }
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AdjustmentAddedOrRemovedEventArgs&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="added">if set to <c>true</c> [added].</param>
		/// <param name="adjustment">The adjustment.</param>
		public AdjustmentAddedOrRemovedEventArgs(bool added, T adjustment)
		{
			// True for Add and false for Remove, as passed by the collection below.
			m_added = added;
			m_adjustment = adjustment;
		}

		#endregion
	}

	#endregion

	#region Custom EventHandlers
	/// <summary>
	/// The custom event handler definitions for adjustments being added or removed.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="sender">The sender.</param>
	/// <param name="args">The <see cref="Zenrovio.Hia.Audiology.Instrument.AdjustmentAddedOrRemovedEventArgs&lt;T&gt;"/> instance containing the event data.</param>
	internal delegate void AdjustmentAddedOrRemovedEventHandler<T>(Adjustments<T> sender, AdjustmentAddedOrRemovedEventArgs<T> args);
	#endregion

	/// <summary>
	/// Represents a collection of instrument adjustments.
	/// </summary>
	public class Adjustments<T> : Dictionary<string, T>, IEnumerable<T>, System.Collections.IEnumerable, INotifyCollectionChanged
	{
		#region Events

		/// <summary>
		/// Indicates that an adjustment has been added or removed.
		/// </summary>
		internal event AdjustmentAddedOrRemovedEventHandler<T> AdjustmentAddedOrRemoved;

		/// <summary>
		/// Occurs when the collection changes.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		#endregion

		#region Properties

		/// <summary>
		/// Overloaded indexer to allow us to return null when requesting a non-existing adjustment.
		/// If we don't do this, a KeyNotFoundException will be thrown.
		/// </summary>
		/// <value></value>
		public new T this[string key]
		{
			// Only a getter is declared, so assignment through this type does not compile; writing
			// through a Dictionary reference uses the base setter and raises no event.
			get
			{
				if (ContainsKey(key))
				{
					return base[key];
				}
				else
				{
					// A missing key yields default(T) instead of throwing, so for reference types
					// an absent key and a stored null look the same; Remove depends on this null
					// check.
					return default(T);
				}
			}
		}
		#endregion

		#region Custom Methods
		/// <summary>
		/// Adds the specified adjustment using the specified key.
		/// </summary>
		/// <param name="key">The unique adjustment name.</param>
		/// <param name="adjustment">The adjustment instance.</param>
		public new void Add(string key, T adjustment)
		{
			// base.Add throws on a null or duplicate key before the event is raised, so a failed
			// add never notifies handlers.
			base.Add(key, adjustment);

			//fire the event here
			if (AdjustmentAddedOrRemoved != null)
				AdjustmentAddedOrRemoved(this, new AdjustmentAddedOrRemovedEventArgs<T>(true, adjustment));
			if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, adjustment));
		}

		/// <summary>
		/// Removes the adjustment with the specified key.
		/// </summary>
		/// <param name="key">The unique adjustment name.</param>
		public new void Remove(string key)
		{
			//we need to get the adjustment to remove it from the collection, we'll need
			//to pass it to our event handlers
			T adjustment = this[key];

			//if the adjustment was in the collection
			if (adjustment != null)
			{
				//remove it from the collection
				base.Remove(key);

				//and fire the event
				if (AdjustmentAddedOrRemoved != null)
					AdjustmentAddedOrRemoved(this, new AdjustmentAddedOrRemovedEventArgs<T>(false, adjustment));
				if (CollectionChanged != null)
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, adjustment));
			}
		}

		/// <summary>
		/// Returns an enumerator over the adjustments.
		/// </summary>
		/// <returns>An enumerator over the adjustment values.</returns>
		public new IEnumerator<T> GetEnumerator()
		{
			// Enumerates the values rather than key/value pairs, so foreach over this type yields
			// T. Code holding it as a Dictionary still gets KeyValuePair items.
			return Values.GetEnumerator();
		}
		#endregion
	}
}
