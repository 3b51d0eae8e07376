/*
 * Drives the features fitting screen by building child directors and switching its own extras on
 * and off with visibility. On initialization, and again when the pre-instrument-change
 * notification arrives, it creates one side director per valid ear context. It adds a binaural
 * director only when both ears are valid and neither binaural incompatibility flag is set. Show
 * and Hide bracket the visible period: they raise and lower a shared incompatible-window count and
 * add and remove memory buttons through a decorator built on first use, and Hide also closes an
 * open graphs dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ProductSelection.Options;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesFormDirector : NonGraphFittingScreenDirector
    {
        private PFSToolTip m_toolTip;
        /// <summary>
        /// Stays null until the MemoryButtonDecorator property first builds it, then is reused by
        /// every Show and Hide.
        /// </summary>
        FeaturesScreenMemoryButtonDecorator m_memoryButtonDecorator = null;

        public FittingFeaturesFormDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        /// Unconditionally reports that this screen needs compatible firmware.
        /// </summary>
        protected override bool RequiresCompatibleFirmware()
        {
            return true;
        }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.GenericFeatures_SubTitle);
        }

        /// <summary>
        /// Exposes the inherited ControlPanel under this name; side directors pass it to their
        /// decorators as the container for feature controls.
        /// </summary>
        public Control FittingCanvasControl
        {
            get
            {
                return ControlPanel;
            }
        }

        /// <summary>
        /// The _Initialized guard makes repeat calls no-ops. Base initialization runs before any
        /// child is created, and the flag is set only after both finish, so an exception leaves the
        /// director uninitialized and the next call retries.
        /// </summary>
        protected override void InitializeDirector()
        {
            if (!_Initialized)
            {
                base.InitializeDirector();
                CreateDirectors();
                _Initialized = true;
            }
        }

        /// <summary>
        /// Each null check keeps an existing director, so a second call only fills gaps: if the
        /// right context becomes valid later, a right director is added and the left one is kept. A
        /// director is never removed here, even if its context stops being valid.
        /// </summary>
        private void CreateDirectors()
        {
            if (State.LeftContext.IsValidContext)
            {
                if (LeftDirector == null)
                {
                    LeftDirector = new FittingFeaturesFormDirectorSideBase(this);
                }
            }
            if (State.RightContext.IsValidContext)
            {
                if (RightDirector == null)
                {
                    RightDirector = new FittingFeaturesFormDirectorSideBase(this);
                }
            }
            if (State.LeftContext.IsValidContext && State.RightContext.IsValidContext)
            {
                // If either incompatibility flag is set, no binaural director is created, so the
                // binaural side of this screen has no child to show.
                if (BinauralDirector == null && !State.BinauralCircuitsIncompatible && !State.BinauralCircuitsFirmwareIncompatible)
                {
                    BinauralDirector = new FittingFeaturesBinauralFormDirectorBase(this);
                }
            }
        }

        public override void Show()
        {
            // Paired with the decrement in Hide, so every Show should be matched by exactly one
            // Hide to keep the shared count balanced.
            Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
            MemoryButtonDecorator.Decorate();
            base.Show();
        }

        public override void Hide()
        {
            Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

            base.Hide();

            // The graphs dialog is closed only after the base hide has run, and only if one is
            // currently open.
            if (Controller.ViewGraphsDialog != null)
            {
                Controller.ViewGraphsDialog.PerformClose();
            }

            MemoryButtonDecorator.UnDecorate();
        }

        /// <summary>
        /// The base handler runs first so that CreateDirectors sees the updated context validity
        /// when it fills in missing directors.
        /// </summary>
        protected override void OnPreInstrumentChanged(object sender, EventArgs e)
        {
            base.OnPreInstrumentChanged(sender, e);
            CreateDirectors();
        }

        /// <summary>
        /// Created through the shared view on first access and cached in m_toolTip, so all
        /// SetToolTip calls share one instance.
        /// </summary>
        private PFSToolTip ToolTip
        {
            get
            {
                if (m_toolTip != null)
                {
                    return m_toolTip;
                }
                else
                {
                    m_toolTip = InspireController.Instance.View.CreateToolTip();
                    return m_toolTip;
                }
            }
        }

        private void SetToolTip(Control control, string caption)
        {
            ToolTip.SetToolTip(control, caption);
        }

        private FeaturesScreenMemoryButtonDecorator MemoryButtonDecorator
        {
            get
            {
                if (m_memoryButtonDecorator == null)
                {
                    m_memoryButtonDecorator = new FeaturesScreenMemoryButtonDecorator(Controller,
                        new FeaturesScreenMemoryButtonDecorator.MainScreenAddRemoveMemoryButtons());
                }
                return m_memoryButtonDecorator;
            }
        }

        protected override void State_SideChanged(object sender, EventArgs e)
        {
            base.State_SideChanged(sender, e);
        }

        #region helper Methods for Memory buttons
        public void EnableMemoryButtons(int memCount)
        {
            bool isEnabled = State != null && Controller.Model.AreInstrumentsReadComplete(
                (ReadCompleteState rc) => rc.AreAllMemoriesReady);
        }

        public void SetMemoryTabText(int memoryIndex, string memoryTabText)
        {
        }

        public void SetSupplementalMemoryTabImage(int memoryIndex, Image memoryTabImage)
        {
        }
        #endregion
    }
}
