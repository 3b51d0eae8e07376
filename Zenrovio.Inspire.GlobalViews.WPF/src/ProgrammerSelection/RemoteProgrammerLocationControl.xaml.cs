/*
 * Code-behind that only loads the XAML for a remote programmer location control, plus a view model
 * that wraps a RemoteProgrammerLocation and exposes its Code and Name.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public partial class RemoteProgrammerLocationControl : UserControl
    {
        public RemoteProgrammerLocationControl()
        {
            InitializeComponent();
        }
    }
}

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class RemoteProgrammerLocationViewModel
    {
        public RemoteProgrammerLocationViewModel(RemoteProgrammerLocation location)
        {
            this.Location = location;
        }

        public RemoteProgrammerLocation Location { get; set; }

        /// <summary>
        /// Reads and writes go straight to Location, so edits made through the view model change
        /// the wrapped object.
        /// </summary>
        public string Code
        {
            get
            {
                return this.Location.Code;
            }
            set
            {
                this.Location.Code = value;
            }
        }
        public string Name
        {
            get
            {
                return this.Location.Name;
            }
            set
            {
                this.Location.Name = value;
            }
        }

        /// <summary>
        /// Not assigned in this class; whoever creates the view model sets it.
        /// </summary>
        public System.Windows.Input.ICommand DeleteCommand { get; set; }
    }
}
