using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Memory/Environment balloon mediator.
    /// </summary>
    public class MemoryEnvironmentBalloonMediator : ListBoxBalloonMediator
    {
        #region Member Variables
        /// <summary>
        /// The manager holds the failure event and the observer; the proxy wraps it and is the
        /// object the base class passes to the windows.
        /// </summary>
        private readonly EnvironmentSideBySideManager m_environmentSideBySideManager;
        private readonly EnvironmentSideBySideManagerProxy m_environmentSideBySideManagerProxy;

        #endregion

        #region Constructor and new members

        /// <summary>
        /// Initializes a new instance of the MemoryEnvironmentBalloonMediator class.
        /// </summary>
        /// <param name="capSwitchEnvironmentChangeObserver">The capswitch environment change observer</param>
        public MemoryEnvironmentBalloonMediator(IEnvironmentChangeObserver capSwitchEnvironmentChangeObserver)
            :this(capSwitchEnvironmentChangeObserver,false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the MemoryEnvironmentBalloonMediator class.
        /// </summary>
        /// <param name="capSwitchEnvironmentChangeObserver">The capswitch environment change observer</param>
        /// <param name="isShownFromModalForm">Is the balloon list being shown from a modal form</param>
        public MemoryEnvironmentBalloonMediator(IEnvironmentChangeObserver capSwitchEnvironmentChangeObserver, bool isShownFromModalForm)
            : base(isShownFromModalForm)
        {
            m_environmentSideBySideManager = new EnvironmentSideBySideManager();
            m_environmentSideBySideManager.EnvironmentChangeObserver = capSwitchEnvironmentChangeObserver;
            // Every subscription made here is undone in Dispose.
            m_environmentSideBySideManager.MemoryEnvironmentChangeFailure += EnvironmentManager_MemoryEnvironmentChangeFailure;
            m_environmentSideBySideManagerProxy = new EnvironmentSideBySideManagerProxy(m_environmentSideBySideManager);
            // close the environment balloon when a new view is loaded
            AppController.Instance.ViewChanging += AppController_ViewChanging;
        }


        /// <summary>
        /// When a new view is loaded close the environment balloon.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments that relate to this event.
        /// </param>
        private void AppController_ViewChanging(object sender, ViewChangedEventArgs e)
        {
            // Hiding one window hides the other through the base VisibleChanged handler, so one
            // Hide call is enough. Reading these properties creates a window that does not exist
            // yet.
            if (LeftListBoxBalloonWindow.Visible)
            {
                LeftListBoxBalloonWindow.Hide();
            }
            else if (RightListBoxBalloonWindow.Visible)
            {
                RightListBoxBalloonWindow.Hide();
            }
        }

        /// <summary>
        /// Gets the SideBySideManagerProxy
        /// </summary>
        protected override SideBySideManagerProxy SideBySideManagerProxy
        {
            get { return m_environmentSideBySideManagerProxy; }
        }

        /// <summary>
        /// Presents the memory/environment
        /// </summary>
        /// <param name="currentSide">
        /// The current side.
        /// </param>
        /// <param name="selectedSide">
        /// The selected side.
        /// </param>
        /// <param name="selectedMemoryIndex">
        /// The selected memory index.
        /// </param>
        /// <param name="rightBalloonOwner">
        /// The right balloon owner.
        /// </param>
        /// <param name="leftBalloonOwner">
        /// The left balloon owner.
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
            Side selectedSide,
            int selectedMemoryIndex,
            Control rightBalloonOwner, Control leftBalloonOwner,
            IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument,
            PresentBalloonFlags presentFlags
            )
        {
            // A request for both sides falls back to one side when the memory is not visible on an
            // instrument or when that side has no owner control. The right side is checked first,
            // so when both sides fail the result is Left. Both instruments must be non-null,
            // because their Memories are read before any null check.
            if (currentSide == Side.Both)
            {
                Side listBoxSide = Side.Both;

                if ((!rightInstrument.Memories.ContainsVisibleMemoryIndex(selectedMemoryIndex) || rightBalloonOwner == null))
                {
                    listBoxSide = Side.Left;
                }
                else if ((!leftInstrument.Memories.ContainsVisibleMemoryIndex(selectedMemoryIndex) || leftBalloonOwner == null))
                {
                    listBoxSide = Side.Right;
                }
                currentSide = listBoxSide;
            }

            // The memory index must be set before presentation, because PresentBalloons resets the
            // proxy with the instruments and shows the list.
            m_environmentSideBySideManagerProxy.MemoryIndex = selectedMemoryIndex;
            this.PresentBalloons(currentSide, selectedSide, rightBalloonOwner, leftBalloonOwner, rightInstrument, leftInstrument, presentFlags);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles environment||memory change failures.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event arguments.
        /// </param>
        void EnvironmentManager_MemoryEnvironmentChangeFailure(object sender, MemoryEnvironmentChangeFailureEventArgs eventArgs )
        {
            // Each non-empty side message gets a translated side prefix; the right message ends in
            // a newline so that the left one starts on its own line. When both messages are empty,
            // the box shows an empty message.
            string message = string.Empty;
            if (eventArgs.RightMessage != null && eventArgs.RightMessage.Length > 0)
            {
                message = UITranslator.GetString(InspireStringKeys.CAPSwitchSideValue_Right) + ": " + eventArgs.RightMessage + "\n";
            }

            if (eventArgs.LeftMessage != null && eventArgs.LeftMessage.Length > 0)
            {
                message += UITranslator.GetString(InspireStringKeys.CAPSwitchSideValue_Left) + ": " + eventArgs.LeftMessage;
            }

            CustomMessageBox messageBox = new CustomMessageBox(message, UITranslator.GetString(InspireStringKeys.CAPSwitchEnvironmentChangeFailedDialogText_Value_InspireApplication), MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
            messageBox.Show();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose method
        /// </summary>
        public override void Dispose()
        {
            // Undoes every subscription and reference set up in the constructor before the base
            // class closes the windows.
            m_environmentSideBySideManager.MemoryEnvironmentChangeFailure -= EnvironmentManager_MemoryEnvironmentChangeFailure;
            m_environmentSideBySideManager.EnvironmentChangeObserver = null;
            m_environmentSideBySideManagerProxy.Dispose();
            AppController.Instance.ViewChanging -= AppController_ViewChanging;
            base.Dispose();
        }
        #endregion
    }
}
