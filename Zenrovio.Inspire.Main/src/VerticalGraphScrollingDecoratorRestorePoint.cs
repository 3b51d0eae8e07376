/*
 * Saves a VerticalGraphScrollingDecorator's scroll settings so they can be put back later. The
 * constructor records whether the decorator was decorated and, only then, its mouse-down reload
 * flag. The floor, ceiling and span are saved only when that flag is false, because otherwise they
 * are reloaded at each grid-line mouse down. Restore writes back just what was captured and does
 * not decorate or undecorate.
 */
namespace Zenrovio.Inspire.Main
{
	public class VerticalGraphScrollingDecoratorRestorePoint
	{
		bool _WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint = false;
		bool _CachedIsYAxisScrollRangeUpdatedOnMouseDown;
		int _CachedYAxisCeiling;
		int _CachedYAxisFloor;
		int _CachedYGridSpan;

		public VerticalGraphScrollingDecoratorRestorePoint(VerticalGraphScrollingDecorator decorator)
		{
			this._WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint = (decorator as VerticalGraphScrollingDecorator).IsDecorated;
			if (_WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint)
			{
				this._CachedIsYAxisScrollRangeUpdatedOnMouseDown = decorator.IsYAxisScrollRangeUpdatedOnMouseDown;
				if (!decorator.IsYAxisScrollRangeUpdatedOnMouseDown)
				{
					this._CachedYAxisCeiling        = decorator.YAxisCeiling;
					this._CachedYAxisFloor          = decorator.YAxisFloor;
					this._CachedYGridSpan           = decorator.YGridSpan;
				}

			}
		}

		/// <summary>
		/// Leaves the decorator unchanged if it was not decorated when this restore point was
		/// created.
		/// </summary>
		public void Restore(VerticalGraphScrollingDecorator decorator)
		{
			if (_WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint)
			{
				decorator.IsYAxisScrollRangeUpdatedOnMouseDown  = this._CachedIsYAxisScrollRangeUpdatedOnMouseDown;
				if (!_CachedIsYAxisScrollRangeUpdatedOnMouseDown)
				{
					decorator.YAxisCeiling = this._CachedYAxisCeiling;
					decorator.YAxisFloor = this._CachedYAxisFloor;
					decorator.YGridSpan = this._CachedYGridSpan;
				}
			}
		}

		public bool WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint
		{
			get { return _WasVerticalGraphScrollingDecoratorDecoratedAtRestorePoint; }
		}
	}
}
