/*
 * Provides a base for screens that hold up to three child directors (left, right and binaural) and
 * show only the one matching the current side. The first constructor builds an anchored,
 * double-buffered main panel inset from the form's edges. Both constructors create the themed
 * fitting canvas and subscribe to instrument changes. Show initializes lazily, subscribes to side
 * changes once, and shows the child matching the current context, while Hide unsubscribes and
 * hides all children. An instrument change discards every child and clears the initialized flag,
 * so subclasses rebuild their children in InitializeDirector on the next Show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using WFC = Zenrovio.Inspire.Main;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FittingFeaturesFormDirectorBase : FittingDirector
    {
        /// <summary>
        /// These are insets in pixels that the first constructor uses to place the main panel. They
        /// are public, static and writable, so changing them affects only panels created afterward.
        /// </summary>
        public static int TopBorderWidth = 4;
        public static int RightBorderWidth = 15;
        public static int LeftBorderWidth = 15;

        private Director m_LeftDirector;
        private Director m_RightDirector;
        private Director m_BinauralDirector;
        private DoubleBufferedPanel _MainControlPanel;
        private WFC.FittingCanvasControl _FittingCanvasControl;
        /// <summary>
        /// Records whether State_SideChanged is attached, so Show adds the handler at most once
        /// between Hides.
        /// </summary>
        private bool ListeningForSideChanged;

        public FittingFeaturesFormDirectorBase(ShellFormView form)
            : base(form)
        {
            _MainControlPanel = new DoubleBufferedPanel();
            _MainControlPanel.Top = TopBorderWidth;
            _MainControlPanel.Left = LeftBorderWidth;
            // For example, a form 800 pixels wide gives a panel 800 - 15 - 15 = 770 wide, and a
            // form 600 high gives 600 - 4 = 596, since there is no bottom inset.
            _MainControlPanel.Width = form.Width - _MainControlPanel.Left - RightBorderWidth;
            _MainControlPanel.Height = form.Height - _MainControlPanel.Top;
            _MainControlPanel.BackColor = Color.Transparent;
            // Anchoring all four edges makes the panel keep these insets as the form is resized.
            _MainControlPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _MainControlPanel.Name = @"mainControlPanel";
            // The panel is registered by name in DirectedControls and then placed on the form.
            this.DirectedControls.Add(_MainControlPanel.Name, _MainControlPanel);
            form.Controls.Add(_MainControlPanel);

            _FittingCanvasControl = new WFC.FittingCanvasControl(this);

            ((Control)_FittingCanvasControl).Font = FontTheme.GetFont(ThemeFont.FittingForm_BodyRegularText_Font);
            ((Control)_FittingCanvasControl).ForeColor = ColorTheme.GetColor(ThemeColor.BackgroundGlass);

            // Subscribing here lets InstrumentChanged discard and rebuild the child directors
            // whenever the instrument changes.
            ForceDirectorToListenToInstrumentChanged();
        }

        /// <summary>
        /// This overload creates no main panel, so MainControlPanel returns null for directors
        /// built with it.
        /// </summary>
        public FittingFeaturesFormDirectorBase(ShellFormView form, InspireFittingController controller)
            : base(form)
        {
            _FittingCanvasControl = new WFC.FittingCanvasControl(this);
            ((Control)_FittingCanvasControl).Font = FontTheme.GetFont(ThemeFont.FittingForm_BodyRegularText_Font);
            ((Control)_FittingCanvasControl).ForeColor = ColorTheme.GetColor(ThemeColor.BackgroundGlass);

            ForceDirectorToListenToInstrumentChanged();
        }


        protected virtual void State_SideChanged(object sender, EventArgs e)
        {
            EnforceSideRules();
        }

        /// <summary>
        /// For Binaural, Left or Right, the other two children are hidden before the matching one
        /// is shown, and any null child is skipped. Any other side value leaves every child as it
        /// was.
        /// </summary>
        protected void EnforceSideRules()
        {
            switch (this.State.CurrentSide)
            {
                case Side.Binaural:
                    if (RightDirector != null)
                    {
                        RightDirector.Hide();
                    }
                    if (LeftDirector != null)
                    {
                        LeftDirector.Hide();
                    }

                    if (BinauralDirector != null)
                    {
                        BinauralDirector.Show();
                    }

                    break;
                case Side.Left:
                    if (RightDirector != null)
                    {
                        RightDirector.Hide();
                    }

                    if (BinauralDirector != null)
                    {
                        BinauralDirector.Hide();
                    }

                    if (LeftDirector != null)
                    {
                        LeftDirector.Show();
                    }

                    break;
                case Side.Right:
                    if (LeftDirector != null)
                    {
                        LeftDirector.Hide();
                    }
                    if (BinauralDirector != null)
                    {
                        BinauralDirector.Hide();
                    }

                    if (RightDirector != null)
                    {
                        RightDirector.Show();
                    }

                    break;

                default:

                    break;
            }
        }

        protected Director LeftDirector
        {
            get
            {
                return m_LeftDirector;
            }
            set
            {
                m_LeftDirector = value;
            }
        }

        protected Director RightDirector
        {
            get
            {
                return m_RightDirector;
            }
            set
            {
                m_RightDirector = value;
            }
        }

        protected Director BinauralDirector
        {
            get
            {
                return m_BinauralDirector;
            }
            set
            {
                m_BinauralDirector = value;
            }
        }

        public DoubleBufferedPanel MainControlPanel
        {
            get
            {
                return _MainControlPanel;
            }
        }

        public WFC.FittingCanvasControl FittingCanvasControl
        {
            get
            {
                return _FittingCanvasControl;
            }
        }

        /// <summary>
        /// Detaching the handler and clearing the flag lets the next Show attach it again. All
        /// three children are then hidden whatever the current side is.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            State.SideChanged -= State_SideChanged;
            ListeningForSideChanged = false;
            if (BinauralDirector != null)
            {
                BinauralDirector.Hide();
            }

            if (RightDirector != null)
            {
                RightDirector.Hide();
            }

            if (LeftDirector != null)
            {
                LeftDirector.Hide();
            }
        }

        /// <summary>
        /// Initialization comes first, because subclass InitializeDirector is where the children
        /// are created.
        /// </summary>
        public override void Show()
        {
            if (!Initialized)
            {
                InitializeDirector();
            }

            base.Show();

            if (!ListeningForSideChanged)
            {
                State.SideChanged += State_SideChanged;
            }

            ListeningForSideChanged = true;
            // The child is picked by the type of CurrentContext rather than by CurrentSide, and
            // only that child is shown here; the others keep whatever state they had.
            if (State.CurrentContext is LeftContext)
            {
                if (LeftDirector != null)
                {
                    LeftDirector.Show();
                }
                return;
            }
            if (State.CurrentContext is RightContext)
            {
                if (RightDirector != null)
                {
                    RightDirector.Show();
                }
                return;
            }
            if (State.CurrentContext is BinauralContext)
            {
                if (BinauralDirector != null)
                {
                    if (BinauralDirector != null)
                    {
                        BinauralDirector.Show();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Each child is hidden completely and dropped, then _Initialized is cleared so the next
        /// Show rebuilds the children from the new instrument state. If the screen is visible, Show
        /// runs at once, and because ListeningForSideChanged is still true it does not attach the
        /// side handler a second time.
        /// </summary>
        protected override void InstrumentChanged(object sender, EventArgs e)
        {
            if (LeftDirector != null)
            {
                LeftDirector.HideCompletely();
            }

            LeftDirector = null;
            if (RightDirector != null)
            {
                RightDirector.HideCompletely();
            }

            RightDirector = null;

            if (BinauralDirector != null)
            {
                BinauralDirector.HideCompletely();
            }

            BinauralDirector = null;

            _Initialized = false;

            if (IsShowing)
            {
                Show();
            }
        }
    }
}
