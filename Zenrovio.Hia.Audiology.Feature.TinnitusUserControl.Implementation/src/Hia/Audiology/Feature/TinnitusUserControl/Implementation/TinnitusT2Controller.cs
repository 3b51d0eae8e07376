/*
 * Relays a DTMF change to the tinnitus level controller. It stores the new position, passes on
 * either a synch or a position change, and then refreshes the owning feature.
 */
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    internal class TinnitusT2Controller : PropertyChangedHelper, ITinnitusT2Controller
    {
        private TinnitusUserControlFeature UserControlFeature { get; set; }

        public int DTMFCurrentPosition { get; set; }

        public TinnitusT2Controller(TinnitusUserControlFeature _userControlFeature)
        {
            UserControlFeature = _userControlFeature;
        }

        /// <summary>
        /// The position is stored before the level controller is called, so it already holds the
        /// new value while that controller runs. Refresh comes last, so listeners are told only
        /// after the level controller has handled the change.
        /// </summary>
        public void RespondToDTMFChange(bool Synch, int dTMFCurrentPosition)
        {
            DTMFCurrentPosition = dTMFCurrentPosition;
            if (Synch)
            {
                RespondToSynchOperation();
            }
            else
            {
                RespondToChangingPosition();
            }
            UserControlFeature.Refresh();
        }

        private void RespondToChangingPosition()
        {
            UserControlFeature.GetLevelController().RespondToDTMFNewPosition();
        }

        private void RespondToSynchOperation()
        {
            UserControlFeature.GetLevelController().RespondToDTMFSynch();
        }
    }
}
