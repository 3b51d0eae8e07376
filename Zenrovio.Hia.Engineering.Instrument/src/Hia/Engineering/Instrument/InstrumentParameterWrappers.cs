/*
 * A named list of InstrumentParameterWrapper with no added members.
 */
namespace Zenrovio.Hia.Engineering.Instrument
{
    using System.Collections.Generic;

    public class InstrumentParameterWrappers : List<InstrumentParameterWrapper>
    {
    }
}
