/*
 * Event data carrying the read transaction being reported. Unlike the side-based args, its
 * property can be set publicly.
 */
using Zenrovio.Hia.Audiology.Communications;
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ReadProgressEventArgs : EventArgs
    {
        public IInstrumentReadTransaction ReadTransaction { get; set; }
    }
}
