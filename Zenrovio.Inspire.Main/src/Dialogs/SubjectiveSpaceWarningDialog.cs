/*
 * Warning dialog whose SubjectiveSpaceWarningDirector receives the caller's IWarningViewModel
 * along with the window. It uses the shared application icon rather than a skin background. The
 * director is shown on the first initialisation outside the designer and hidden when the window
 * closes.
 */
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class SubjectiveSpaceWarningDialog : WPFDialog
    {
        #region Private Fields

        /// <summary>
        /// Ensures the director is shown only on the first OnInitialized call.
        /// </summary>
        private bool _Initialized = false;

        #endregion

        #region Constructors/Destructors

        public SubjectiveSpaceWarningDialog(IWarningViewModel viewModel)
        {
            this.Director = new SubjectiveSpaceWarningDirector(this, viewModel);
            this.Icon = IconLoader.IconImageSource;
        }

        #endregion

        #region Properties

        private SubjectiveSpaceWarningDirector Director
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
            // Design-time rendering skips Director.Show, so the view model is not driven inside
            // the designer.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.Director.Show();
            }
            _Initialized = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The director is hidden before base close processing runs.
            this.Director.Hide();
            base.OnClosed(e);
        }

        #endregion
    }
}
