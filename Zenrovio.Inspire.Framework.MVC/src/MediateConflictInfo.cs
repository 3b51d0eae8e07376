/*
 * Holds what a mediate-conflict check needs to know about one instrument: its fitting MDA, whether
 * it supports AutoPath and wireless synchronization, and its own and paired addresses. The values
 * are set once at construction, either passed in directly or read from an IAudiologyInstrument.
 */
using System;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Functions as a data structure to store information about the instruments involved in a mediate conflict.
    /// </summary>
    public class MediateConflictInfo
    {
        public MediateConflictInfo(IFittingMdaV1 fittingMda, bool isAutoPathSupported, bool isWirelessSupported, string instrumentAddress, string pairedInstrumentAddress)
        {
            FittingMda = fittingMda;
            IsAutoPathSupported = isAutoPathSupported;
            IsWirelessSupported = isWirelessSupported;
            
            InstrumentAddress = instrumentAddress;
            PairedInstrumentAddress = pairedInstrumentAddress;
        }

        /// <summary>
        /// Wireless support is true if the definition supports either FittingMemorySynchronization
        /// or IntuisHandshake. A null or empty instrument address becomes "0", and FittingMda is
        /// null when the instrument's MDA is not an IFittingMdaV1.
        /// </summary>
        public MediateConflictInfo(IAudiologyInstrument ai)
            : this(ai.FittingMDA as IFittingMdaV1,
                   ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoPath), 
                   ai.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingMemorySynchronization) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.IntuisHandshake),
                   !String.IsNullOrEmpty(ai.InstrumentAddress) ? ai.InstrumentAddress : "0",
                   ai.PairAddress.ToString())
        {
        }        

        public IFittingMdaV1 FittingMda { get; private set; }
        public bool IsAutoPathSupported { get; private set; }
        public bool IsWirelessSupported { get; private set; }
        public string InstrumentAddress { get; private set; }
        public string PairedInstrumentAddress { get; private set; }
    }
}
