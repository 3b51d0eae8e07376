/*
 * Tracks which cursor each control should show when several parts of an application request
 * cursors at once. Instance returns one shared manager, and its _descriptors map each control to a
 * ControlCursorState created on that control's first SetCursor call. Each request is counted per
 * cursor, and the control shows the highest-ranked held cursor in a fixed precedence running from
 * Default up to WaitCursor. RestoreCursor releases one request, and a cursor is dropped only when
 * its count reaches zero. The control then switches to the next held cursor or to restoreTo,
 * whichever ranks higher, and RestoreCursor needs an earlier SetCursor on the same control.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Globalization;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class CursorManager
	{
		#region Class Declarations
		/// <summary>
		/// Holds the cursors requested for one control as reference-counted descriptors in a
		/// SortedList ordered by precedence, so the last entry is the highest-ranked request and is
		/// the one the control shows.
		/// </summary>
		private class ControlCursorState
		{
			private Control _control;
			/// <summary>
			/// Key and value are the same descriptor object, and the ordering comes from
			/// CursorDescriptor.CompareTo, which also accepts a bare Cursor so the list can be
			/// searched with one.
			/// </summary>
			private SortedList _cursors;
			//
			public ControlCursorState(Control control)
			{
				_control = control;
				_cursors = new SortedList();
			}

			/// <summary>
			/// A repeat request bumps the cursor's counter unless assertOnly is set, in which case
			/// it only makes sure the cursor is present. A cursor seen for the first time gets a
			/// new descriptor with counter 1.
			/// </summary>
			public void SetCursor(Cursor cursor, bool assertOnly)
			{
				int index = -1;
				CursorDescriptor descriptor = null;
				//
				index = _cursors.IndexOfKey(cursor);
				//
				if (index != -1)
				{
					descriptor = (CursorDescriptor)_cursors.GetByIndex(index);
					if (assertOnly == false)
					{
						// The ++ operator changes the counter on the very object stored in the
						// list, so the stored entry is updated without being written back.
						++descriptor;
					}
				}
				else
				{
					descriptor = new CursorDescriptor(cursor);
					_cursors.Add(descriptor, descriptor);
				}
				//
				_control.Cursor = ((CursorDescriptor)_cursors.GetByIndex(_cursors.Count - 1)).Cursor;
			}

			/// <summary>
			/// Releases one hold on restoreFrom, and a cursor that is not held is ignored. Only
			/// when its counter reaches zero is it removed and the shown cursor recomputed, so a
			/// cursor still held by another caller leaves the control unchanged.
			/// </summary>
			public void RestoreCursor(Cursor restoreFrom, Cursor restoreTo)
			{
				int index = _cursors.IndexOfKey(restoreFrom);
				if (index == -1)
					return;
				CursorDescriptor descriptor = (CursorDescriptor)_cursors.GetByIndex(index);
				if ((--descriptor).Counter == 0)
				{
					_cursors.RemoveAt(index);
					if (_cursors.Count == 0)
					{
						_control.Cursor = restoreTo;
					}
					else
					{
						// Shows whichever ranks higher, the top remaining request or restoreTo.
						// Example: Hand remains and restoreTo is Default, so Hand (ordinal 2)
						// compared with Default (0) returns 1 and Hand stays shown.
						CursorDescriptor descriptorAlt = (CursorDescriptor)_cursors.GetByIndex(_cursors.Count - 1);
						bool restoreToWins;
						try
						{
							restoreToWins = descriptorAlt.CompareTo(restoreTo) < 0;
						}
						catch (ArgumentException)
						{
							// A cursor outside the precedence list ranks below every managed cursor.
							restoreToWins = false;
						}
						if (restoreToWins)
						{
							_control.Cursor = restoreTo;
						}
						else
						{
							_control.Cursor = descriptorAlt.Cursor;
						}
					}
				}
			}
			#endregion

			#region Class CursorDescriptor
			/// <summary>
			/// Wraps a cursor with a use counter and its rank in the fixed precedence list.
			/// Equality and hashing follow the wrapped cursor, and a descriptor compares against
			/// either another descriptor or a bare Cursor.
			/// </summary>
			private class CursorDescriptor : IComparable
			{
				/// <summary>
				/// Precedence from lowest to highest, and a cursor's index here is its ordinal:
				/// Default is 0 and WaitCursor is 5.
				/// </summary>
				private static ArrayList _partialOrder;
				private Cursor _cursor;

				static CursorDescriptor()
				{
					_partialOrder = new ArrayList();
					//
					_partialOrder.Add(Cursors.Default);
					_partialOrder.Add(Cursors.Arrow);
					_partialOrder.Add(Cursors.Hand);
					_partialOrder.Add(Cursors.Help);
					_partialOrder.Add(Cursors.AppStarting);
					_partialOrder.Add(Cursors.WaitCursor);
				}

				public int Counter
				{
					get { return _counter; }
				}

				public Cursor Cursor
				{
					get { return _cursor; }
				}

				/// <summary>
				/// Starts at 1 because a descriptor is created for its first request.
				/// </summary>
				private int _counter = 1;
				private int _ordinal = -1;
				//
				public CursorDescriptor(Cursor cursor)
				{
					if (cursor == null)
					{
						throw (new ArgumentNullException("cursor"));
					}
					//
					_ordinal = _partialOrder.IndexOf(cursor);
					// Only cursors in the precedence list can be wrapped, and any other cursor
					// throws ArgumentException here.
					if (_ordinal == -1)
					{
						throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "{0} cursor cannot be maanaged through  this class.", cursor), "cursor");
					}
					_cursor = cursor;
				}

				public override int GetHashCode()
				{
					return _cursor.GetHashCode();
				}

				/// <summary>
				/// Accepts a descriptor or a bare Cursor and compares the wrapped cursors, and it
				/// returns false for null or any other type.
				/// </summary>
				public override bool Equals(object obj)
				{
					if (obj == null ||
						((obj is CursorDescriptor) == false &&
						(obj is Cursor) == false))
					{
						return (false);
					}
					Cursor cursor = (obj is CursorDescriptor) ? ((CursorDescriptor)obj).Cursor : (Cursor)obj;
					return (cursor == this.Cursor);
				}

				public static bool operator ==(CursorDescriptor lhs, CursorDescriptor rhs)
				{
					// Casting to object keeps the null test from recursing into this operator.
					if (((object)lhs) == null)
					{
						return (((object)rhs) == null);
					}
					return (lhs.Equals(rhs));
				}

				public static bool operator !=(CursorDescriptor lhs, CursorDescriptor rhs)
				{
					return (!(lhs == rhs));
				}

				public static CursorDescriptor operator ++(CursorDescriptor cursorDescriptor)
				{
					++(cursorDescriptor._counter);
					return (cursorDescriptor);
				}

				public static CursorDescriptor operator --(CursorDescriptor cursorDescriptor)
				{
					--(cursorDescriptor._counter);
					return (cursorDescriptor);
				}

				/// <summary>
				/// Returns -1, 0 or 1 by comparing this ordinal with the other cursor's position in
				/// the precedence list, so Help (3) against WaitCursor (5) gives -1. Null, other
				/// types and unlisted cursors throw ArgumentException.
				/// </summary>
				public int CompareTo(object obj)
				{
					if ((obj == null) ||
						((obj is CursorDescriptor == false) &&
						(obj is Cursor == false)))
					{
						throw (new ArgumentException("Object are not comparable", "obj"));
					}
					Cursor cursor = (obj is CursorDescriptor) ? ((CursorDescriptor)obj).Cursor : (Cursor)obj;
					//
					int index = _partialOrder.IndexOf(cursor);
					if (index < 0)
					{
						throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "{0} cursor cannot be maanaged through  this class.", cursor), "cursor");
					}
					//
					if (_ordinal < index)
						return (-1);	// _ordinal preceeds index in the _partialOrder
					//
					return (_ordinal == index) ? 0 : 1;	// _ordinal follows index in the _partialOrder
				}
			}
			#endregion
		}

		#region Instance variables
		/// <summary>
		/// Created lazily by Instance, and _syncRoot guards that creation.
		/// </summary>
		private static CursorManager _instance = null;
		private static object _syncRoot = new Object();
		//
		// Maintains the cursor state for all the controls used by this manager
		private HybridDictionary _descriptors = new HybridDictionary();
		#endregion

		#region Construction/Disposal
		private CursorManager()
		{
		}
		#endregion

		#region Properties
		public static CursorManager Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_syncRoot)
					{
						// Checked again inside the lock so that two threads passing the first test
						// together create only one manager.
						if (_instance == null)
						{
							_instance = new CursorManager();
						}
					}
				}
				return (_instance);
			}
		}
		#endregion

		#region Public members
		public void SetCursor(Cursor cursor, Control control)
		{
			SetCursor(cursor, false, control);
		}

		public void SetCursor(Cursor cursor, params Control[] controls)
		{
			SetCursor(cursor, false, controls);
		}

		/// <summary>
		/// A null array throws, and an empty array does nothing.
		/// </summary>
		public void SetCursor(Cursor cursor, bool assertOnly, params Control[] controls)
		{
			if (controls == null)
			{
				throw (new ArgumentNullException("controls"));
			}
			for (int i = 0; i < controls.Length; ++i)
			{
				SetCursor(cursor, assertOnly, controls[i]);
			}
		}

		/// <summary>
		/// Null arguments throw before any state is created. The control's state is created on
		/// first use and kept in _descriptors under the control.
		/// </summary>
		public void SetCursor(Cursor cursor, bool assertOnly, Control control)
		{
			if (control == null)
			{
				throw (new ArgumentNullException("control"));
			}
			if (cursor == null)
			{
				throw (new ArgumentNullException("cursor"));
			}
			ControlCursorState cursors = _descriptors[control] as ControlCursorState;
			if (cursors == null)
			{
				_descriptors[control] = (cursors = new ControlCursorState(control));
			}
			cursors.SetCursor(cursor, assertOnly);
		}

		public void RestoreCursor(Cursor restoreFrom, Cursor restoreTo, params Control[] controls)
		{
			if (controls == null)
			{
				throw (new ArgumentNullException("controls"));
			}
			for (int i = 0; i < controls.Length; ++i)
			{
				RestoreCursor(restoreFrom, restoreTo, controls[i]);
			}
		}

		public void RestoreCursor(Cursor restoreFrom, Cursor restoreTo, Control control)
		{
			if (control == null)
			{
				throw (new ArgumentNullException("control"));
			}
			if (restoreFrom == null)
			{
				throw (new ArgumentNullException("restoreFrom"));
			}
			if (restoreTo == null)
			{
				throw (new ArgumentNullException("restoreTo"));
			}
			// A control never passed to SetCursor has no state, and this throws, whereas an unheld
			// restoreFrom is silently ignored.
			ControlCursorState cursors = _descriptors[control] as ControlCursorState;
			if (cursors == null)
			{
				throw new InvalidOperationException(
					String.Format(CultureInfo.InvariantCulture, "The cursor cannot be restored for {0}", control.Text));
			}
			cursors.RestoreCursor(restoreFrom, restoreTo);
		}
		#endregion
	}
}
