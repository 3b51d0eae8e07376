/*
 * Code-behind that only loads the control's XAML-defined layout when the control is created.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public partial class PreviousSubmissionsTable : UserControl
    {
        public PreviousSubmissionsTable()
        {
            InitializeComponent();
        }
    }
}
