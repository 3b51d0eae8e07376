/*
 * WPF dialog driven by a ProgrammerSelectionDirector created in the constructor. The director is
 * shown on the first initialisation outside the designer and hidden on close. The dialog also sets
 * a DataTrackingKey and has no static Start helper, so callers create and show it themselves.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors.Wpf;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class ProgrammerSelectionDialog : WPFDialog
    {
        #region Private Fields

        private bool _Initialized = false;

        #endregion

        #region Constructors/Destructors

        public ProgrammerSelectionDialog()
        {
            this.Director = new ProgrammerSelectionDirector(this);
            this.Background = SkinResources.CurrentSkinResources["defaultBorderBrush"] as System.Windows.Media.Brush;
            // Identifies this dialog through the DataTrackingKey property that the WPFDialog base
            // exposes.
            this.DataTrackingKey = "ProgrammerSelection";
        }

        #endregion

        #region Properties

        private ProgrammerSelectionDirector Director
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

            // Returns early on repeat initialisation so Director.Show runs only once.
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
    }
}
