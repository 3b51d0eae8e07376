/*
 * Attempts to activate the current memory, taking an Action named postAction.
 */
using System;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingInstrumentActivateMemoryServices
    {
        void AttemptActivateCurrentMemory(Action postAction);
    }
}
