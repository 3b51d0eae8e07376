/*
 * Shows a modal dialog whose behaviour lives in an AddRemoteProgrammerLocationDirector created in
 * the constructor. The director is shown once when WPF initializes the window, except in the
 * designer. It is hidden when the window closes. Start wraps the blocking ShowDialog call with a
 * save and restore of the application cursor.
 */
#region Module namespace references

using System;
using System.ComponentModel;
using System.Drawing;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Shared.Controls.WPF;

#endregion Module namespace references

namespace Zenrovio.Inspire.Main.Dialogs
{
    /// <summary>
    /// Modal dialog for adding a remote programmer location
    /// </summary>
    public class AddRemoteProgrammerLocationDialog : WPFDialog
    {
        #region Member

        /// <summary>
        /// Set after the first pass through OnInitialized, so a repeated call cannot show the
        /// director a second time.
        /// </summary>
        bool _Initialized;

        #endregion Member

        #region CTOR

        public AddRemoteProgrammerLocationDialog(AddRemoteProgrammerLocation addLocation)
        {
            Director = new AddRemoteProgrammerLocationDirector(this, addLocation);
            // The lookup uses "as", so a missing or non-brush skin entry leaves Background null
            // instead of throwing.
            this.Background = SkinResources.CurrentSkinResources["defaultBorderBrush"] as System.Windows.Media.Brush;
        }

        #endregion CTOR

        #region Properties
        AddRemoteProgrammerLocationDirector Director { get; set; }
        #endregion Properties

        #region Methods

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (_Initialized == true)
                return;

            // If not in design mode instantiate the director and call initialize
            if (DesignerProperties.GetIsInDesignMode(this) == false)
                Director.Show();

            _Initialized = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The director is hidden before the base close handling runs.
            Director.Hide();
            base.OnClosed(e);
        }
        #endregion Methods
        public static void Start(AddRemoteProgrammerLocation addLocation)
        {
            AddRemoteProgrammerLocationDialog diag = new AddRemoteProgrammerLocationDialog(addLocation);

            // ShowDialog blocks until the dialog closes, so the cursor is restored only after the
            // user is done with it.
            object cursor = ApplicationCursorManager.SaveCursorState();
            diag.ShowDialog();
            ApplicationCursorManager.RestoreSavedCursorState(cursor);
        }
    }
}
