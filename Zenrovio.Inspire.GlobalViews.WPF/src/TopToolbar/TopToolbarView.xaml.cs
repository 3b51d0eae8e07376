/*
 * Code-behind for the top toolbar that exposes the undo-history button from its markup to code
 * outside the view.
 */
using System.Windows.Controls;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.TopToolbar
{
	/// <summary>
	/// Interaction logic for TopToolbarView.xaml
	/// </summary>
	public partial class TopToolbarView : UserControl
    {
		public TopToolbarView()
		{
			this.InitializeComponent();
		}

        public Button UndoHistoryButton
        {
            get { return ButtonUndoHistory; }
        }
    }
}
