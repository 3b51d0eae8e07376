using System.Windows.Controls;

#if InspireConfigScope_Local

// This file is part of the Project Scope pre-processor directives. This should not be changed without ensuring the change is considered with respect to other
// values of the pre-processor directive.
 
using InspireStringEnums = InspireStringEnums_Local;
#endif

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public partial class SelfCheckNoDataAvailablePanel : UserControl
	{
		public SelfCheckNoDataAvailablePanel()
		{
			InitializeComponent();
		}
	} // END SelfCheckNoDataAvilablePanel class

}
