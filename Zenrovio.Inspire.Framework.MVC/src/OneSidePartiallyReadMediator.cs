/*
 * Checks, when the user switches to Both, whether the other ear's instrument was only partly read
 * and lacks the memory shown on the active side. If so, the switch puts both sides on memory 0.
 * IsMediationManaged reads the Memento, so the Memento must be set before that property is read.
 */
#region Usings

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

#endregion

namespace Zenrovio.Inspire.Framework.MVC
{
    public class OneSidePartiallyReadMediator : SideSwitchMediator
    {
        /// <summary>
        /// True only when the memento's current side is currentSide, the other side came from a
        /// partially read instrument, and its read state says the memory index active on
        /// currentSide is not yet ready.
        /// </summary>
        private bool IsOtherSideNotReadyForMemory(Hia.Audiology.Side currentSide, Hia.Audiology.Side newInstrumentSide)
        {
            var oldInstrumentContext = Memento.GetContext(currentSide);
            int memIndexOnCurrentInst = oldInstrumentContext.CurrentMemoryIndex;

            bool wasOnRightInstrumentSide = Memento._CurrentSide == currentSide;

            var newInstrumentSideContext = Memento.GetContext(newInstrumentSide);

            return wasOnRightInstrumentSide && 
                newInstrumentSideContext.ContextInitializeCondition == FittingInstrumentSource.PartiallyReadInstrument && 
                !newInstrumentSideContext.ReadCompleteState.IsMemoryReady(memIndexOnCurrentInst);
        }

        public override bool IsMediationManaged
        {
            get
            {
                if (Memento._ClickedSide != Hia.Audiology.Side.Both)
                    return false;

                // Both directions are tested, so either ear being the active one can trigger
                // mediation.
                return IsOtherSideNotReadyForMemory(Hia.Audiology.Side.Right, Hia.Audiology.Side.Left) ||
                       IsOtherSideNotReadyForMemory(Hia.Audiology.Side.Left, Hia.Audiology.Side.Right);
            }
        }

        public override SwitchResult ManageSideSwitch()
        {
            // Memory 0 is chosen for both sides without looking at the memento.
            return new SwitchResult(Hia.Audiology.Side.Both, 0, 0);
        }
    }
}
