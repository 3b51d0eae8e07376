/*
 * Code-behind for the roll-off popup that FeaturesView opens with a roll-off adjustment as its
 * data context.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Features
{
	/// <summary>
	/// Interaction logic for FeaturesRolloffPopup.xaml
	/// </summary>
	public partial class FeaturesRolloffPopup : UserControl
	{
        #region Constructor

		public FeaturesRolloffPopup()
		{
			InitializeComponent();
		}

        #endregion
	}
}
