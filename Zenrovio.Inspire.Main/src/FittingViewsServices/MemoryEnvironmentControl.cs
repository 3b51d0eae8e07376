/*
 * Controls the environment of one memory slot on one side for the environment selectors. An
 * instance is created per side and memory index over a shared left/right instrument pair. Each set
 * request goes through E2ESynchronizer with this side's instrument as master and the other ear's
 * as slave, or the reverse for the other-side variant. A copy/move failure becomes an adjustment
 * error shown by the display services instead of propagating. The selection checks compare the
 * environment stored in the memory at this index on either side.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    public class MemoryEnvironmentControl : IMemoryEnvironmentControl
    {
        private Side _side;
        private int _memoryIndex;
        private GenericPair<IAudiologyInstrument> _Instruments;
        private IDisplayServices _display;
        private ICurrentSideProvider _currentSideProvider;
        
        public MemoryEnvironmentControl(GenericPair<IAudiologyInstrument> ins, IDisplayServices displayServices, ICurrentSideProvider currentSideProvider, Side side, int memoryIndex)
        {
            this._Instruments = ins;
            this._side = side;
            _memoryIndex = memoryIndex;
            _display = displayServices;
            _currentSideProvider = currentSideProvider;
        }

        /// <summary>
        /// The sync flag passed on is true only when the current side provider reports Both.
        /// </summary>
        public void TrySetEnvironment(MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer)
        {
            var masterInstrument = _Instruments.GetValue(_side);
            var slaveInstrument = _Instruments.GetValue(_side.OtherSide());
            SetEnvironment(masterInstrument, slaveInstrument, newMemoryEnvironment, _currentSideProvider.CurrentSide == Side.Both, telephoneSupport, isMasterStreamer);
        }

        /// <summary>
        /// Same as TrySetEnvironment but with the roles swapped: the other ear's instrument becomes
        /// master, so the new environment is applied from that side.
        /// </summary>
        public void TrySetOtherEnvironment(MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer)
        {
            var masterInstrument = _Instruments.GetValue(_side);
            var slaveInstrument = _Instruments.GetValue(_side.OtherSide());
            SetEnvironment(slaveInstrument, masterInstrument, newMemoryEnvironment, _currentSideProvider.CurrentSide == Side.Both, telephoneSupport, isMasterStreamer);
        }

        /// <summary>
        /// Only CopyMoveMemoryException is caught here; any other exception from the synchronizer
        /// reaches the caller.
        /// </summary>
        private void SetEnvironment(IAudiologyInstrument master, IAudiologyInstrument slave, MemoryEnvironment newMemoryEnvironment, bool sync, bool telephoneSupport, bool isMasterStreamer)
        {
            try
            {
                E2ESynchronizer.SetAndResolveMemoryEnvironments(master, slave, _memoryIndex, newMemoryEnvironment, sync, telephoneSupport, isMasterStreamer);
            }
            catch (CopyMoveMemoryException)
            {
				AdjustmentErrorDefinition copyMoveError = new AdjustmentErrorDefinition(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SharedMessageCannotChangeMemoryLocation));
                _display.DisplayAdjustmentPositionChangeError(copyMoveError);
            }
        }

        public bool IsCurrenctlySelected(MemoryEnvironment environment)
        {
            return _Instruments.GetValue(_side).GetMemory(_memoryIndex).MemoryEnvironment == environment;
        }

        public bool IsOtherSideIsCurrenctlySelected(MemoryEnvironment environment)
        {
            return _Instruments.GetValue(_side.OtherSide()).GetMemory(_memoryIndex).MemoryEnvironment == environment;
        }
    }
}
