/*
 * Row view model that holds the caller's untyped sequences of single cells and group cells, plus a
 * header label and a hidden flag. Both setters raise change notification on every assignment, even
 * when the value is unchanged.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Shared.Controls.WPF;
    using System.Collections;
    
    public class InputLevel : PropertyChangedViewModel, IRow
    {
        private IEnumerable _cells;
        private IEnumerable _groupCells;
        private bool _hidden;
        private string _headerLabel;
        
        public InputLevel(IEnumerable cells, IEnumerable groupcells)
        {
            // The sequences are stored as given and not enumerated, so later changes to them show
            // through Cells and GroupCells.
            _cells = cells;
            _groupCells = groupcells;
        }
        public IEnumerable Cells { get { return _cells; } }
        public IEnumerable GroupCells { get { return _groupCells; } }
        public bool Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                _hidden = value;
                RaisePropertyChanged(() => Hidden);
            }
        }
        public string HeaderLabel
        {
            get
            {
                return _headerLabel;
            }
            set
            {
                _headerLabel = value;
                RaisePropertyChanged(() => HeaderLabel);
            }
        }
    }
}
