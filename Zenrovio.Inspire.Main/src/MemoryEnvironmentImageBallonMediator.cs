using System;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Memory/Environment balloon mediator.
    /// </summary>
    public class MemoryEnvironmentImageBallonMediator : ImageListBoxBalloonMediator
    {
        #region Member Variables

        private readonly EnvironmentListManager _EnvironmentListManager;
        private readonly EnvironmentListManagerProxy _EnvironmentListManagerProxy;

        #endregion

        /// <summary>
        /// Initializes a new instance of the MemoryEnvironmentImageBallonMediator class.
        /// </summary>
        /// <param name="environmentChangeObserver">The capswitch environment change observer</param>
        public MemoryEnvironmentImageBallonMediator(IEnvironmentChangeObserver environmentChangeObserver)
        {
            // Same setup as MemoryEnvironmentBalloonMediator, but for the image list variant.
            _EnvironmentListManager = new EnvironmentListManager();
            _EnvironmentListManager.EnvironmentChangeObserver = environmentChangeObserver;
            _EnvironmentListManager.MemoryEnvironmentChangeFailure += EnvironmentManager_MemoryEnvironmentChangeFailure;
            _EnvironmentListManagerProxy = new EnvironmentListManagerProxy(_EnvironmentListManager);
        }

        /// <summary>
        /// Gets the ListManagerProxy
        /// </summary>
        protected override ListManagerProxy ListManagerProxy => _EnvironmentListManagerProxy;

        /// <summary>
        /// Presents the memory/environment
        /// </summary>
        /// <param name="currentSide">
        /// The current side.
        /// </param>
        /// <param name="selectedMemoryIndex">
        /// The selected memory index.
        /// </param>
        /// <param name="owner">
        /// The owner.
        /// </param>
        /// <param name="rightInstrument">
        /// The right instrument.
        /// </param>
        /// <param name="leftInstrument">
        /// The left instrument.
        /// </param>
        /// <param name="presentFlags">
        /// How the balloons are to be presented.
        /// </param>
        public void PresentBalloons(Side currentSide,
            int selectedMemoryIndex,
            Control owner,
            IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument,
            PresentBalloonFlags presentFlags
            )
        {
            // As in the side-by-side mediator, the memory index is set before the base
            // presentation uses the proxy.
            _EnvironmentListManagerProxy.MemoryIndex = selectedMemoryIndex;
            PresentBalloons(currentSide, owner, rightInstrument, leftInstrument, presentFlags);
        }

        /// <summary>
        /// Handles a MemoryEnvironmentChangeFailure event
        /// </summary>
        /// <param name="sender">Object that raised the event</param>
        /// <param name="eventArgs">MemoryEnvironmentChangeFailureEventArgs</param>
        private void EnvironmentManager_MemoryEnvironmentChangeFailure(object sender, MemoryEnvironmentChangeFailureEventArgs eventArgs)
        {
            string message = string.Empty;
            // Builds the same right-then-left message as the side-by-side mediator; an empty or
            // null side message is left out.
            if (!string.IsNullOrEmpty(eventArgs.RightMessage))
            {
                message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CAPSwitchSideValue_Right) + ": " + eventArgs.RightMessage + "\n";
            }

            if (!string.IsNullOrEmpty(eventArgs.LeftMessage))
            {
                message += UITranslator.GetString(InspireStringEnums.InspireStringKeys.CAPSwitchSideValue_Left) + ": " + eventArgs.LeftMessage;
            }

            CustomMessageBox messageBox = new CustomMessageBox(message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.CAPSwitchEnvironmentChangeFailedDialogText_Value_InspireApplication), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
            messageBox.Show();
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public override void Dispose()
        {
            // The proxy is not disposed here, and no view-change handler was subscribed, so none
            // is detached.
            _EnvironmentListManager.MemoryEnvironmentChangeFailure -= EnvironmentManager_MemoryEnvironmentChangeFailure;
            _EnvironmentListManager.EnvironmentChangeObserver = null;
            base.Dispose();
        }
    }
}
