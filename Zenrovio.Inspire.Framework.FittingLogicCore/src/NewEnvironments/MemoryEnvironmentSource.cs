/*
 * List types for memory environments: one list per memory, and a list of those per instrument.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.Extensions;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;


namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class MemoryEnvironmentList : List<ISelectableEnvironment>
    {
        public void AddRangeSafe(List<ISelectableEnvironment> list)
        {
            // A null list adds nothing instead of making AddRange throw.
            if (list == null)
            {
                return;
            }
            this.AddRange(list); 
        }

    }

    public class InstrumentMemoryList : List<MemoryEnvironmentList>
    { }
}
