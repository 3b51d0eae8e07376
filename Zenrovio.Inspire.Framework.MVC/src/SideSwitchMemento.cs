/*
 * Holds the inputs of one side switch: the supported, current and clicked sides, plus the right
 * and left contexts. These are public fields that mediators read through their Memento property.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
    public class SideSwitchMemento
    {
        public ISideFittingContext _RightContext;
        public ISideFittingContext _LeftContext;
        public Hia.Audiology.Side _SupportedSide = Hia.Audiology.Side.None;
        public Hia.Audiology.Side _CurrentSide = Hia.Audiology.Side.None;
        public Hia.Audiology.Side _ClickedSide = Hia.Audiology.Side.None;

        public SideSwitchMemento(Hia.Audiology.Side supportedSide, Hia.Audiology.Side currentSide, Hia.Audiology.Side clickedSide, ISideFittingContext rightContext, ISideFittingContext leftContext)
        {
            _SupportedSide = supportedSide;
            _CurrentSide = currentSide;
            _ClickedSide = clickedSide;
            _RightContext = rightContext;
            _LeftContext = leftContext;
        }

        /// <summary>
        /// Maps Right and Left to their contexts; any other side, such as Both or None, gives null.
        /// </summary>
        public ISideFittingContext GetContext(Hia.Audiology.Side side)
        {
            switch (side)
            {
                case Hia.Audiology.Side.Right:
                    return _RightContext;
                case Hia.Audiology.Side.Left:
                    return _LeftContext;
            }
            return null;
        }
    }
}
