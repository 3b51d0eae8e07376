namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    internal class ProgrammerSelectionViewModel
    {
        /// <summary>
        /// Initializes a new instance of the ProgrammerSelectionViewModel class.
        /// </summary>
        public ProgrammerSelectionViewModel()
        {
        }
    }
}
