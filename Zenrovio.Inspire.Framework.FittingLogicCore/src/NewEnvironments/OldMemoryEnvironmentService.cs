/*
 * Applies a memory environment change to a left and right instrument pair through E2ESynchronizer
 * and can auto-adjust gain afterwards. For qualifying live streaming setups, data-changed handling
 * on both sides' communication instruments is held back during the change. Afterwards it is
 * released and the pending writes are flushed.
 */
using System.Resources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.Extensions;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    public class OldMemoryEnvironmentService : IOldMemoryEnvironmentService
    {
        private readonly ICommunicationsMgr _commMgr;
        /// <summary>
        /// Holds both fitting instruments, which TrySetEnvironment looks up by side.
        /// </summary>
        private readonly GenericPair<FittingInstrument> _Instruments = new GenericPair<FittingInstrument>(null, null);

        public OldMemoryEnvironmentService(FittingInstrument right, FittingInstrument left, ICommunicationsMgr commMgr)
        {
            _Instruments.SetValues(left, right);

            //  Used for Ignore Data Change events and Issue Pending Writes
            _commMgr = commMgr;
        }
        
        // Instrument Interface
        public void TrySetEnvironment(Side masterSide, int memoryIndex, MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer)
        {
            // The master is the side the caller names; the slave is always the opposite side.
            var master = _Instruments.GetValue(masterSide);
            var slave = _Instruments.GetValue(masterSide.OtherSide());

            var masterInstrument = master.Instrument;
            var slaveInstrument = slave.Instrument;

            // Suppression applies only when the master firmware is at least stflex1p1u4, telephone
            // support is on, the master is the streamer and both sides are live. In any other case
            // writes go out as usual.
            bool IgnoreEvents = (masterInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.stflex1p1u4))
                                && telephoneSupport && isMasterStreamer
                                && master.Source == FittingInstrumentSource.Live
                                && slave.Source == FittingInstrumentSource.Live;

            if (IgnoreEvents && _commMgr != null)
            {
                //  Turn off the ignore data changed event for both instruments so that we don't have to send 2 sync single memory commands      
                _commMgr.GetInstrument(masterSide).IgnoreFittingDataChangedEvent = true;
                _commMgr.GetInstrument(masterSide.OtherSide()).IgnoreFittingDataChangedEvent = true;
            }

            E2ESynchronizer.SetAndResolveMemoryEnvironments(masterInstrument,slaveInstrument,
                        memoryIndex, newMemoryEnvironment, sync, telephoneSupport, isMasterStreamer);

            // The preference is read on every call. When it is set, gain is checked on the same
            // memory index of both instruments.
            GeneralAccessUserPreferencesFacade generalAccessPrefFacade = new GeneralAccessUserPreferencesFacade();
            if (generalAccessPrefFacade.ApplyAutoGainAdjust)
            {
                masterInstrument.GetMemory(memoryIndex).AutoAdjustGainIfNecessary();
                slaveInstrument.GetMemory(memoryIndex).AutoAdjustGainIfNecessary();
            }


            // Uses the same guard as the suppression step. Each side is re-enabled before its
            // pending writes are issued, the other side before the master side.
            if (IgnoreEvents && _commMgr != null)
            {
                _commMgr.GetInstrument(masterSide.OtherSide()).IgnoreFittingDataChangedEvent = false;
                _commMgr.GetInstrument(masterSide.OtherSide()).IssuePendingWrites();
                _commMgr.GetInstrument(masterSide).IgnoreFittingDataChangedEvent = false;
                _commMgr.GetInstrument(masterSide).IssuePendingWrites();
            }            
        }

    }
}
