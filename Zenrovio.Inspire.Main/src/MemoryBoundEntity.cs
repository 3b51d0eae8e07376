/*
 * Keeps the memory an entity is bound to (both memories for binaural) and tells subclasses through
 * two hooks when a binding changes. The public BindToMemory picks the side or sides from the Side
 * fixed at construction. The private overload compares and swaps each reference. OnMemoryBindEnd
 * fires once, after all sides are handled, if at least one binding changed.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main
{
	public abstract class MemoryBoundEntity
	{
		private Side _Side;
		private IMemory _BoundLeftMemory;
		private IMemory _BoundRightMemory;

		public MemoryBoundEntity(Side side)
		{
			_Side = side;
		}

		public Side Side
		{
			get { return _Side; }
		}

		protected IMemory BoundLeftMemory
		{
			get { return _BoundLeftMemory; }
		}

		protected IMemory BoundRightMemory
		{
			get { return _BoundRightMemory; }
		}

		public void BindToMemory(IMemory leftMemory, IMemory rightMemory)
		{
			bool memoryChanged = false;
			// Any side value other than Right, Left or Binaural binds nothing and raises no hook.
			switch (_Side)
			{
				case Side.Right:
					memoryChanged = BindToMemory(Side.Right, ref _BoundRightMemory, rightMemory);
					break;
				case Side.Left:
					memoryChanged = BindToMemory(Side.Left, ref _BoundLeftMemory, leftMemory);
					break;
				case Side.Binaural:
					memoryChanged = BindToMemory(Side.Left, ref _BoundLeftMemory, leftMemory);
					// The right side is always compared and bound here, even when the left side
					// already changed.
					memoryChanged |= BindToMemory(Side.Right, ref _BoundRightMemory, rightMemory);
					break;
			}

			if (memoryChanged)
			{
				OnMemoryBindEnd();
			}
		}

		private bool BindToMemory(Side side, ref IMemory existingMemory, IMemory newMemory)
		{
			bool changed = false;
			// Null to null counts as no change; a non-null memory replaced by null counts as a
			// change when its Equals returns false for null.
			if (existingMemory == null)
			{
				if (newMemory != null)
				{
					changed = true;
				}
			}
			else if (!existingMemory.Equals(newMemory))
			{
				changed = true;
			}
			if (changed)
			{
				// Called before the assignment, so during the hook BoundLeftMemory or
				// BoundRightMemory still returns the old memory.
				OnMemoryBindChanging(side, newMemory);
				existingMemory = newMemory;
			}
			return changed;
		}
		protected virtual void OnMemoryBindChanging(Side side, IMemory memory) { }
		protected virtual void OnMemoryBindEnd() { }
	}
}
