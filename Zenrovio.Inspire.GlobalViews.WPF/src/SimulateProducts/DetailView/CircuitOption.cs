/*
 * Presents one circuit option as a pair of per-ear selections for binding. It holds a left and a
 * right wrapper, either of which may be absent, plus a shared SelectionModel whose current side
 * decides which ear can be edited, and a callback that says whether the ears are linked. Setting
 * the checked state on one side writes that wrapper and, when the ears are linked, copies the
 * value to the other side. It raises a change notification for each side it actually alters. The
 * model's SideChanged event re-raises both enabled properties so bindings read them again.
 */
namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    using System;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.MVC;

    public class CircuitOption : ViewModelBase
    {
        private ISelectionInputWrapper _left;
        private ISelectionInputWrapper _right;
        private SelectionModel _model;
        /// <summary>
        /// Queried on every check change rather than cached, so linking can change at any time; a
        /// null callback means the sides are never linked.
        /// </summary>
        private Func<bool> _areSidesLinked;

        public CircuitOption(ISelectionInputWrapper left, ISelectionInputWrapper right, SelectionModel model, Func<bool> areSidesLinked)
        {
            this._left = left;
            this._right = right;
            this._model = model;
            this._areSidesLinked = areSidesLinked;

            this._model.SideChanged += this._model_SideChanged;
        }

        private void _model_SideChanged(object sender, System.EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsEnabledLeft);
            this.RaisePropertyChanged(() => this.IsEnabledRight);
        }

        /// <summary>
        /// Left takes priority and right is read only when left is null, so at least one of the two
        /// wrappers must be set.
        /// </summary>
        public string Text => this._left == null ? this._right.Text : this._left.Text;

        public string Name => this._left == null ? ((ProductSelectionOption)this._right).Name : ((ProductSelectionOption)this._left).Name;

        /// <summary>
        /// True when either side exists and is enabled, unlike IsEnabledLeft and IsEnabledRight,
        /// which also require the model's current side.
        /// </summary>
        public bool Enabled => (this._left != null && ((ProductSelectionOption)this._left).Enabled) || (this._right != null && ((ProductSelectionOption)this._right).Enabled);

        public bool IsCheckedLeft
        {
            get => this._left != null && this._left.Selected;

            set
            {
                if (this._left != null && this._left.Selected != value)
                {
                    this._left.Selected = value;
                    this.RaisePropertyChanged(() => this.IsCheckedLeft);

                    // Mirroring writes _right.Selected directly instead of going through
                    // IsCheckedRight, so the other setter is not re-entered.
                    if (this._areSidesLinked != null && this._areSidesLinked()
                        && this._right != null && this._right.Selected != value)
                    {
                        this._right.Selected = value;
                        this.RaisePropertyChanged(() => this.IsCheckedRight);
                    }
                }
            }
        }

        public bool IsCheckedRight
        {
            get => this._right != null && this._right.Selected;

            set
            {
                if (this._right != null && this._right.Selected != value)
                {
                    this._right.Selected = value;
                    this.RaisePropertyChanged(() => this.IsCheckedRight);

                    if (this._areSidesLinked != null && this._areSidesLinked()
                        && this._left != null && this._left.Selected != value)
                    {
                        this._left.Selected = value;
                        this.RaisePropertyChanged(() => this.IsCheckedLeft);
                    }
                }
            }
        }

        /// <summary>
        /// Editable only when the model's current side includes Left and a left option exists and
        /// is enabled.
        /// </summary>
        public bool IsEnabledLeft => this._model.CurrentSide.IsSideIncluded(Side.Left) && this._left != null && ((ProductSelectionOption)this._left).Enabled;

        public bool IsEnabledRight => this._model.CurrentSide.IsSideIncluded(Side.Right) && this._right != null && ((ProductSelectionOption)this._right).Enabled;

        public bool IsAvailableLeft => this._left != null;

        public bool IsAvailableRight => this._right != null;
    }
}
