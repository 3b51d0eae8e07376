/*
 * Saves the adjustment's Position when the binder is constructed. RestorePosition later writes
 * that saved value back to the same adjustment.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class AdjustmentPositionBinder
    {
        private IAdjustment _adjustment;
        private int _position;

        public AdjustmentPositionBinder(IAdjustment adjustment)
        {
            this._adjustment = adjustment;
            this._position = adjustment.Position;
        }

        public void RestorePosition()
        {
            this._adjustment.Position = this._position;
        }
    }
}
