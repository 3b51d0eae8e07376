/*
 * Couples named adjustments of the left and right instruments so they move together while the
 * lockstep checkbox is visible and checked. Update rebuilds one coordinator per adjustment name
 * found on both instruments and hooks the checkbox events once. It shows the checkbox only in
 * binaural mode, then raises LockStepRefreshed and pushes the enabled flag to every coordinator.
 * Later checkbox visibility or check changes repeat that push. Dispose unbinds the coordinators.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class AdjustmentLockstepController : FittingControllerBase
    {
        #region override or private members

        /// <summary>
        /// Guards the checkbox event subscription so repeated Updates attach the handlers only
        /// once. After Reset, the next Update attaches them again.
        /// </summary>
        private bool initialized;

        #endregion

        #region Component Designer Members

        private CheckBox _lockstepEnableCheckBox;
        /// <summary>
        /// This list is replaced entirely whenever Update sees both instruments. The coordinators
        /// are unbound before they are dropped, and again on Dispose.
        /// </summary>
        private List<MonauralAdjustmentLockstepCoordinator> lockStepCoordinators = new List<MonauralAdjustmentLockstepCoordinator>();
        /// <summary>
        /// Must be set before an Update that has both instruments, because
        /// InitializeLockStepCoordinators enumerates it.
        /// </summary>
        private List<string> _locksteppedAdjustments;
        #endregion Component Designer Members

        #region Constructors
        public AdjustmentLockstepController(IContainer container)
            : base(container)
        {
        }

        #endregion Constructors

        #region Public properties
        public CheckBox LockStepEnableCheckBox
        {
            get
            {
                return _lockstepEnableCheckBox;
            }
            set
            {
                _lockstepEnableCheckBox = value;
            }//set
        }//property LockStepEnableCheckBox

        public List<string> LockSteppedAdjustments
        {
            get { return _locksteppedAdjustments; }
            set { _locksteppedAdjustments = value; }
        }
        [Browsable(false)]
        public bool LockStepEnabled
        {
            // Returns false while the checkbox is hidden, even if it is checked. Leaving binaural
            // mode therefore disables the coupling without clearing the check.
            get { return LockStepEnableCheckBox.Visible && LockStepEnableCheckBox.Checked; }
        }
        #endregion Public properties

        internal void Reset()
        {
            initialized = false;
        }

        #region Public functions 

        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);
            IAudiologyInstrument leftInstrument = state.LeftContext.Instrument;
            IAudiologyInstrument rightInstrument = state.RightContext.Instrument;

            // If either instrument is missing, the existing coordinators are kept as they are.
            if (leftInstrument != null && rightInstrument != null)
            {
                InitializeLockStepCoordinators(leftInstrument, rightInstrument);
            }

            if (!initialized)
            {
                LockStepEnableCheckBox.VisibleChanged += new EventHandler(LockStepEnableCheckBox_VisibleChanged);
                LockStepEnableCheckBox.CheckedChanged += new EventHandler(LockStepEnableCheckBox_CheckedChanged);
                initialized = true;
            }
            
            // Changing Visible can already trigger a refresh through VisibleChanged. The explicit
            // refresh below covers Updates where visibility does not change.
            LockStepEnableCheckBox.Visible = (state.CurrentSide == Side.Binaural);
            
            RefreshLockStepCoordinators();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnbindLockSteppers();
            }
            base.Dispose(disposing);
        }
        #endregion Public functions 

        #region Private functions 

        private void InitializeLockStepCoordinators(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument)
        {
            // Unbinding before Clear stops the discarded coordinators from linking the old
            // adjustments.
            UnbindLockSteppers();
            lockStepCoordinators.Clear();

            foreach (string adjustmentName in LockSteppedAdjustments)
            {
                IAdjustment right = rightInstrument.Adjustments[adjustmentName];
                IAdjustment left = leftInstrument.Adjustments[adjustmentName];

                // A name missing on either instrument is skipped. For example, three names with
                // one absent on the right yield two coordinators.
                if (right != null && left != null)
                {
                    // Each new coordinator starts with the current enabled state, so it is correct
                    // before the next refresh.
                    MonauralAdjustmentLockstepCoordinator ls = new MonauralAdjustmentLockstepCoordinator(left, right, LockStepEnabled);
                    lockStepCoordinators.Add(ls);
                }
            }
        }

        private void LockStepEnableCheckBox_VisibleChanged(object sender, EventArgs e)
        {
            RefreshLockStepCoordinators();
        }//LockStepEnableCheckBox_VisibleChanged()

        private void LockStepEnableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RefreshLockStepCoordinators();
        }//LockStepEnableCheckBox_CheckedChanged()

        private void UnbindLockSteppers()
        {
            foreach (MonauralAdjustmentLockstepCoordinator lc in lockStepCoordinators)
            {
                lc.Unbind();
            }
        }//UnbindLockSteppers()

        private void RefreshLockStepCoordinators()
        {
            // The event is raised before the coordinators receive the new flag, so handlers still
            // see them in their previous state.
            if(LockStepRefreshed != null)
            {
                LockStepRefreshed(this, EventArgs.Empty);
            }
            foreach (MonauralAdjustmentLockstepCoordinator lc in lockStepCoordinators)
            {
                lc.LockStepEnabled = LockStepEnabled;
            }
        } //RefreshLockStepCoordinators()

        #endregion Private functions 

        #region Public events
        public event EventHandler LockStepRefreshed;

        #endregion Public events
    }


}
