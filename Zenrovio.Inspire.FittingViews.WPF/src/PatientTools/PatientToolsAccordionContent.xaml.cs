/*
 * Code-behind for the patient tools accordion content user control; its constructor only loads the
 * layout declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.PatientTools;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools
{
	/// <summary>
	/// Interaction logic for PatientToolsAccordionContent.xaml
	/// </summary>
	public partial class PatientToolsAccordionContent : UserControl
	{
		public PatientToolsAccordionContent()
		{
			InitializeComponent();
		}
	}
}
