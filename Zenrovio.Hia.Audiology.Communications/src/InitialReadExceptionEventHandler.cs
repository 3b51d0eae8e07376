/*
 * A handler signature that carries a Side and the Exception reported for its initial read.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void InitialReadExceptionEventHandler(Side side, Exception ex);
}
