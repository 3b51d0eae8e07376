/*
 * Returns the side opposite the fitting side, but only when the aid on that side is not already in
 * a fitting. Otherwise it returns None.
 */
using System.Activities;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public sealed class GetOtherSide : CodeActivity<Zenrovio.Hia.Audiology.Side>
    {
        public InArgument<Zenrovio.Hia.Audiology.Side> FittingSide { get; set; }
        public InArgument<Zenrovio.Hia.Audiology.GenericPair<IStartFittingAid>> StartFittingAids { get; set; }

        protected override Zenrovio.Hia.Audiology.Side Execute(CodeActivityContext context)
        {
            Zenrovio.Hia.Audiology.Side otherSide = EnumExtensions.GetOppositeSide(FittingSide.Get(context));
            var fittingAid = StartFittingAids.Get(context).GetValue(otherSide);
            // Example: FittingSide is Left, so the other side is Right. If the Right aid is
            // already in fitting, the result is None.
            if (fittingAid.IsAlreadyInFitting)
            {
                return Zenrovio.Hia.Audiology.Side.None; 
            }
            return otherSide;
        }
    }
}
