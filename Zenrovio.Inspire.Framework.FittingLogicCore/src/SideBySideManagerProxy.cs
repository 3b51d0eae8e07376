/*
 * Abstract contract for side-by-side list managers. It adds bookmarking to the reset, list and
 * select calls, and right and left bookmark events that subclasses raise through
 * FireRightBookmarkChanged and FireLeftBookmarkChanged. The events keep their handlers in
 * WeakMulticastDelegate fields through custom add and remove accessors rather than plain delegate
 * fields, and each WeakEvent attribute names the field that backs its event.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
	public abstract class SideBySideManagerProxy : IDisposable
	{
		#region Events
		
		public delegate void BookmarkChangedEventHandler(object sender, BookmarkEventArgs e);

		[SuppressMessage("Zenrovio.Framework.FxCop", "Zenrovio.Framework.FxCop.UseWeakEventsCheckAttribute")]
        [WeakEvent("_RightBookmarkChanged")]
		public event BookmarkChangedEventHandler RightBookmarkChanged
		{
			// Add and Remove take the field by reference, so they can create or replace the stored
			// delegate.
			add { Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler>.Add(ref _RightBookmarkChanged, value); }
			remove { Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler>.Remove(ref _RightBookmarkChanged, value); }
		}
		private Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler> _RightBookmarkChanged;


		[SuppressMessage("Zenrovio.Framework.FxCop", "Zenrovio.Framework.FxCop.UseWeakEventsCheckAttribute")]
        [WeakEvent("_LeftBookmarkChanged")]
		public event BookmarkChangedEventHandler LeftBookmarkChanged
		{
			add { Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler>.Add(ref _LeftBookmarkChanged, value); }
			remove { Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler>.Remove(ref _LeftBookmarkChanged, value); }
		}
		private Zenrovio.Framework.WeakMulticastDelegate<BookmarkChangedEventHandler> _LeftBookmarkChanged;
		
		protected void FireRightBookmarkChanged(BookmarkEventArgs eventArgs)
		{
			// Invoke is skipped while the field is still null, as it is before any handler has
			// been added.
			if (_RightBookmarkChanged != null)
			{
				_RightBookmarkChanged.Invoke(this, eventArgs);
			}
		}

		protected void FireLeftBookmarkChanged(BookmarkEventArgs eventArgs)
		{
			if (_LeftBookmarkChanged != null)
			{
				_LeftBookmarkChanged.Invoke(this, eventArgs);
			}
		}

		#endregion // Events


		#region Interface

		public abstract void Reset(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument);

		public abstract CollectionBase GetListItems(Side side);

		public abstract void SetSelectedItem(InstrumentListItem listItem);

		public abstract void BookmarkItem(InstrumentListItem listItem);

		/// <summary>
		/// Empty by default; subclasses that subscribe to other objects override it to detach.
		/// </summary>
		public virtual void Dispose()
		{
		}
		#endregion // Interface
	}
}
