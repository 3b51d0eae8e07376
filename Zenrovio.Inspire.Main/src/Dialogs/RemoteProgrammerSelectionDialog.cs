/*
 * WPF dialog that hands its work to a RemoteProgrammerSelectionDirector created with the window.
 * The director is shown once, on first initialisation outside the designer, and hidden when the
 * window closes. The static Start method creates, shows and tears down the dialog in one modal
 * call while preserving the application cursor state.
 */
using System;
using System.Windows;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Inspire.Framework.GlobalResources;
namespace Zenrovio.Inspire.Main.Dialogs
{
    public class RemoteProgrammerSelectionDialog : WPFDialog
    {
        #region Private Fields

        /// <summary>
        /// Set after the first OnInitialized so later calls skip showing the director again.
        /// </summary>
        private bool _Initialized = false;

        #endregion

        #region Constructors/Destructors

        public RemoteProgrammerSelectionDialog()
        {
            this.Director = new RemoteProgrammerSelectionDirector(this);
            this.Background = SkinResources.CurrentSkinResources["defaultBorderBrush"] as System.Windows.Media.Brush;
        }

        #endregion

        #region Properties

        private RemoteProgrammerSelectionDirector Director
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        #endregion

        #region Protected Methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (_Initialized)
            {
                return;
            }
            // In the designer the director is not shown, but the flag is still set.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.Director.Show();
            }
            _Initialized = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            this.Director.Hide();
            base.OnClosed(e);
        }

        #endregion
        /// <summary>
        /// Creates a fresh dialog per call, blocks in ShowDialog until it closes, then restores the
        /// cursor saved just before showing.
        /// </summary>
        public static void Start()
        {
            RemoteProgrammerSelectionDialog dialog = new RemoteProgrammerSelectionDialog();
            object cursor = Zenrovio.Shared.Controls.WPF.ApplicationCursorManager.SaveCursorState();
            dialog.ShowDialog();
            Zenrovio.Shared.Controls.WPF.ApplicationCursorManager.RestoreSavedCursorState(cursor);
        }
    }
}
