/*
 * InputLevelModel is a fixed record of one table row: its curve input level, its single-cell
 * models and two flags, isCr1 and isCr2. InputLevel is the row view model. It pairs that model
 * with the row's cell and group-cell view models and adds Hidden and HeaderLabel, both of which
 * raise change notifications.
 */
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class InputLevelModel
    {
        private readonly CurveInputLevel curveInputLevel;
        private readonly IEnumerable<SingleCellModel> cells;
        private readonly bool isCr1;
        private readonly bool isCr2;

        /// <summary>
        /// Both flags default to false. The cells enumerable is stored as given, so a deferred
        /// query behind it is re-run on each enumeration.
        /// </summary>
        public InputLevelModel(CurveInputLevel curveInputLevel, IEnumerable<SingleCellModel> cells, bool isCr1 = false, bool isCr2 = false)
        {
            this.curveInputLevel = curveInputLevel;
            this.cells = cells;
            this.isCr1 = isCr1;
            this.isCr2 = isCr2;
        }

        public CurveInputLevel CurveInputLevel
        {
            get { return curveInputLevel; }
        }

        public IEnumerable<SingleCellModel> Cells
        {
            get { return cells; }
        }

        public bool IsCr1
        {
            get { return isCr1; }
        }

        public bool IsCr2
        {
            get { return isCr2; }
        }
    }

    public class InputLevel : PropertyChangedViewModel, IRow
    {
        private readonly InputLevelModel model;
        private readonly IEnumerable<IFrequencyAndValue> cells;
        private IEnumerable<IGroupCellViewModel> _groupCells;
        private bool _hidden;
        private string _headerLabel;

        /// <summary>
        /// The cell view models arrive separately from model.Cells. The model carries the cell
        /// models, and this row exposes the view models built over them.
        /// </summary>
        public InputLevel(InputLevelModel model, IEnumerable<IFrequencyAndValue> cells, IEnumerable<IGroupCellViewModel> groupcells)
        {
            this.model = model;
            this.cells = cells;
            _groupCells = groupcells;
        }

        public InputLevelModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// Exposed as a non-generic IEnumerable, as the IRow member requires.
        /// </summary>
        public IEnumerable Cells
        {
            get { return cells; }
        }

        public IEnumerable GroupCells
        {
            get { return _groupCells; }
        }

        public bool Hidden
        {
            get { return _hidden; }
            // Raises a notification on every set, even when the value is unchanged.
            set { _hidden = value;
            RaisePropertyChanged(() => this.Hidden);
            }
        }

        public string HeaderLabel
        {
            get { return _headerLabel; }
            set { _headerLabel = value;
            RaisePropertyChanged(() => this.HeaderLabel);
            }
        }


        public CurveInputLevel CurveInputLevel
        {
            get { return model.CurveInputLevel; }
        }

        /// <summary>
        /// These flags read through to the model and never change after construction.
        /// </summary>
        public bool IsCR1
        {
            get { return model.IsCr1; }
        }

        public bool IsCR2
        {
            get { return model.IsCr2; }
        }
    }
}
