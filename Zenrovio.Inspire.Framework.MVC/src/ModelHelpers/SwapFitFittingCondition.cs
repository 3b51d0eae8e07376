/*
 * Extends a new live fitting condition with saved session instruments for the right and left
 * sides. They are handed out for swap fit only when present and when their definition supports the
 * SwapFit audiology feature.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC.ModelHelpers
{
    public class SwapFitFittingCondition : NewLiveFittingCondition
    {
        /// <summary>used for getting the instruments for swap fit</summary>
        private readonly IAudiologyInstrument _RightSessionInstrument;
        /// <summary>used for getting the instruments for swap fit</summary>
        private readonly IAudiologyInstrument _LeftSessionInstrument;

        /// <summary>
        /// Either session instrument may be null; both are stored unchanged.
        /// </summary>
        public SwapFitFittingCondition(IAudiologyInstrument ai, Hia.Audiology.Side side, bool initialDirtyState, AudiogramComposer audiogramComposer, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument) : base(ai, side, initialDirtyState, audiogramComposer)
        {
            _RightSessionInstrument = rightSessionInstrument;
            _LeftSessionInstrument = leftSessionInstrument;
        }

        /// <summary>
        /// Example: with side Left and a left session instrument whose definition lacks SwapFit,
        /// the first test fails, and the second fails because the side is not Right, so the result
        /// is null. Any side other than Left or Right also returns null.
        /// </summary>
        public override IAudiologyInstrument GetSavedInstrumentForSwapFit(Hia.Audiology.Side side)
        {
            if (Hia.Audiology.Side.Left == side && null != _LeftSessionInstrument && true == _LeftSessionInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SwapFit))
            {
                return _LeftSessionInstrument;
            }

            if (Hia.Audiology.Side.Right == side && null != _RightSessionInstrument && true == _RightSessionInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SwapFit))
            {
                return _RightSessionInstrument;
            }

            return null;
        }
    }
}
