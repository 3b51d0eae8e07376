/*
 * WPF dialog that hands its work to a ManageRemoteProgrammerLocationsDirector created with the
 * window. The director is shown on the first initialisation, except inside the designer, and
 * hidden when the window closes. Start opens the dialog modally and restores the application
 * cursor state once it returns.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors.Wpf;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class ManageRemoteProgrammerLocationsDialog : WPFDialog
    {
        #region Private Fields

        /// <summary>
        /// Guards OnInitialized so Director.Show runs at most once per window.
        /// </summary>
        private bool _Initialized = false;

        #endregion

        #region Constructors/Destructors

        public ManageRemoteProgrammerLocationsDialog()
        {
            this.Director = new ManageRemoteProgrammerLocationsDirector(this);
            // Background comes from the current skin resources; the as-cast leaves it null if that
            // entry is not a Brush.
            this.Background = SkinResources.CurrentSkinResources["defaultBorderBrush"] as System.Windows.Media.Brush;
        }

        #endregion

        #region Properties

        private ManageRemoteProgrammerLocationsDirector Director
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

        public static void Start()
        {
            ManageRemoteProgrammerLocationsDialog dialog = new ManageRemoteProgrammerLocationsDialog();
            // Cursor state is captured before the modal loop and restored after ShowDialog
            // returns, so cursor changes made while the dialog is open do not outlast it.
            object cursor = Zenrovio.Shared.Controls.WPF.ApplicationCursorManager.SaveCursorState();
            dialog.ShowDialog();
            Zenrovio.Shared.Controls.WPF.ApplicationCursorManager.RestoreSavedCursorState(cursor);
        }
    }
}
