using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;

namespace Zenrovio.Inspire.Main.Directors.Wpf
    {
    /// <summary>
    /// Directional version of Data Logging panel display
    /// </summary>
    public class DataLoggingDirectionalPanelDirector : DataLoggingDirector
        {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataLoggingDirectionalPanelDirector(InspireFittingController controller)
            : base(controller)
            {
            }

        #region DataLoggingDirector Overrides

        /// <summary>
        /// Override for basic panel creation
        /// </summary>
        protected override ContentControl CreateContentPanel()
            {
            DataLoggingDirectionalView view = new DataLoggingDirectionalView();
            // Each view gets its own view model, built on the host view model.
            view.DataContext = new DataLoggingDirectionalViewModel(this.HostViewModel);

            return view;
            }

        #endregion
        }
    }
