/*
 * Code-behind for the directionality details view, exported as a new instance per import, which
 * only loads its XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class AcousticAnalyzerDirectionalityDetailsView
	{
		public AcousticAnalyzerDirectionalityDetailsView()
		{
			InitializeComponent();
		}
	}
}
