using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.Main.Dialogs;
using System.ComponentModel.Composition;
using System.Windows.Automation;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Defines the <see cref="AcousticAnalyzerMusicDetailsDirector" />
    /// </summary>
    public class AcousticAnalyzerMusicDetailsDirector : AcousticAnalyzerDetailsDirector
    {

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerMusicDetailsDirector"/> class.
        /// </summary>
        /// <param name="parentDialog">The parent dialog.</param>
        public AcousticAnalyzerMusicDetailsDirector(WPFFittingDialog parentDialog)
            : base(parentDialog, false)
        {
            //Set the AutomationID on the hosting window
            parentDialog.SetValue(AutomationProperties.AutomationIdProperty, "EnvironmentManagerAutoMusicDialog");
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Gets the content panel.
        /// </summary>
        /// <returns></returns>
        protected override System.Windows.Controls.UserControl GetContentView()
        {
            // Imported through the base class's SatisfyImportsOnce; null before activation.
            return MusicView;
        }

        /// <summary>
        /// Gets the content view model.
        /// </summary>
        /// <returns></returns>
        protected override IAcousticAnalyzerDetailsViewModel GetContentViewModel()
        {
            // The base class sets its IsActive and memory-enabled flags.
            return MusicViewModel;
        }

        #endregion

        /// <summary>
        /// Gets the music view.
        /// </summary>
        /// <value>The music view.</value>
        [Import]
        private AcousticAnalyzerMusicDetailsView MusicView
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the music view model.
        /// </summary>
        /// <value>The music view model.</value>
        [Import]
        private AcousticAnalyzerMusicDetailsViewModel MusicViewModel
        {
            get;
            set;
        }
    }
}
