/*
 * Base WPF dialog for fitting views that holds an InspireFittingController and a FittingDirector
 * and exposes them through IFittingDialog and the WinForms IWin32Window interface. Director must
 * be assigned before the window initialises, because OnInitialized shows it once and OnClosed
 * hides it. Feature queries and Dispose go straight to the director. Closing is marked as
 * requiring a forced close, and the explicit IFittingDialog members pass through to the base
 * class's force-close support.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class WPFFittingDialog : WPFDialog, IFittingDialog, System.Windows.Forms.IWin32Window
    {
        #region Private Fields

        private bool _Initialized = false;

        #endregion

        #region Constructors/Destructors

        public WPFFittingDialog(InspireFittingController controller)
        {            
            this.Controller = controller;
            this.ShowSystemMenu = false;
            // The explicit ForceClose and WasCloseForced members below expose this forced-close
            // setting through IFittingDialog.
            this.RequiresForceClose = true;
        }

        #endregion

        #region Properties

        public InspireFittingController Controller { get; private set; }

        #endregion

        #region Public Methods

        public bool IsFeatureAvailable(FittingFeatures feature)
        {
            return this.Director.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// Returns ShowDialog's result as object to fit the IFittingDialog contract.
        /// </summary>
        public object ShowFittingDialog()
        {
            return this.ShowDialog();
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Marks the dialog disposed and then disposes the director; the window itself is not
        /// closed here.
        /// </summary>
        public void Dispose()
        {
            this.IsDisposed = true;
            this.Director.Dispose();
        }

        #endregion
        public FittingDirector Director { get; set; }

        #region Protected Methods

        /// <summary>
        /// There is no design-mode check here, so the director is shown on the first initialisation
        /// whenever it runs and must already be set.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (_Initialized)
            {
                return;
            }           

            this.Director.Show();

            _Initialized = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            this.Director.Hide();
            base.OnClosed(e);
        }

        #endregion

        public bool Aborted { get; set; }
        bool IFittingDialog.WasCloseForced
        {
            get { return base.WasCloseForced; }
        }

        void IFittingDialog.ForceClose()
        {
            base.ForceClose();
        }
    }
}
