/*
 * Keeps the auto-streaming memory's environment in step with the instrument-level
 * AutoStreamingEnabled adjustment on IsIndriProductFamily and IsInchwormOrLeechProductFamily
 * instruments. Position 0 expects AccessoryMute and any other position expects AccessoryListen.
 * ErrorExists reports a mismatch, and FixProblem writes the expected environment.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForIndriInchwormAutostreamingMemory : IFeatureFixService
    {
        readonly IAudiologyInstrument _instrument;

        public FeatureFixForIndriInchwormAutostreamingMemory(IAudiologyInstrument ai)
        {
            _instrument = ai;
        }

        public bool ErrorExists
        {
            get
            {
                var autoStreaming = _instrument.Adjustments[HIAAdjustmentType.AutoStreamingEnabled];

                if (autoStreaming != null)
                {
                    if ((_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily()) ||
                        (_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsInchwormOrLeechProductFamily()))
                    {
                        // FirstOrDefault takes only the first auto-streaming memory, and an
                        // instrument without one reports no error.
                        var as_mem = _instrument.Memories.FirstOrDefault(m => m.IsAutoStreamingMemory);
                        if (as_mem != null)
                        {
                            // For example, position 1 expects AccessoryListen, so an
                            // auto-streaming memory left in AccessoryMute is reported as an error.
                            var member = autoStreaming.Position == 0 ? MemoryEnvironment.AccessoryMute : MemoryEnvironment.AccessoryListen;

                            return as_mem.MemoryEnvironment != member;
                        }
                    }
                }

                return false;
            }
        }

        public void FixProblem()
        {
            var autoStreaming = _instrument.Adjustments[HIAAdjustmentType.AutoStreamingEnabled];
            // FixProblem repeats none of ErrorExists' checks. First throws when no memory is the
            // auto-streaming memory, and autoStreaming is used without a null test, so both
            // conditions confirmed by ErrorExists are needed here.
            var as_mem = _instrument.Memories.First(m => m.IsAutoStreamingMemory);

            var expectedEnvironment = autoStreaming.Position == 0 ? MemoryEnvironment.AccessoryMute : MemoryEnvironment.AccessoryListen;
            _instrument.SynchronizeIndicatorsForMemoryChangedSuppressor.Suppress(() => {
                as_mem.MemoryEnvironment = expectedEnvironment;
            });
        }
    }
}
