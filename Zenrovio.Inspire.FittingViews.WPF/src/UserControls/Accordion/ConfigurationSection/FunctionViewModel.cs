/*
 * Represents one function category as a draggable, selectable item whose functions are a non-empty
 * set fixed at construction. Selection is owned by a shared UserControlSelectionManager. Setting
 * IsSelected only asks the manager, and the stored flag changes only when SetSelected is called,
 * which also raises the change notification. Starting a drag calls the manager's start hook and
 * selects the item. Ending it schedules deselection and the manager's end hook a quarter second
 * later, and picks the drop animation from the target's effect. Clone copies the item with
 * animation off.
 */
using Zenrovio.Inspire.Controls.General.WPF.DragAndDrop;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;


namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public class FunctionViewModel : PropertyChangedViewModel, IDragSource, ICloneable
    {
        private FittingInstrument _leftFI, _rightFI;
        private IEnumerable<UserControlFunctionWrapper> _functions;
        private bool _isSelected;
        private bool _isDragInProgress;

        #region Constructor
        public FunctionViewModel(UserControlCategory category, IEnumerable<UserControlFunctionWrapper> functions, UserControlSelectionManager selectionManager, FittingInstrument leftFI, FittingInstrument rightFI, bool animate)
        {
            // Count() walks the sequence. A null and an empty set both raise
            // ArgumentNullException, so no instance ever has zero functions.
            if (functions == null || functions.Count() == 0)
            {
                throw new ArgumentNullException("Every FunctionViewModel must have at least one function");
            }
            this.Category = category;
            this._functions = functions;
            this.SelectionManager = selectionManager;
            // Within this class the instruments are only read by Clone, which passes them to the
            // copy.
            this._leftFI = leftFI;
            this._rightFI = rightFI;
            this.Animate = animate;
        }
        #endregion


        public UserControlSelectionManager SelectionManager
        {
            get;
            private set;
        }

        public bool Animate
        {
            get;
            private set;
        }

        public string Name
        {
            get
            {
                return UserControlExtensions.GetDisplayName(Category);
            }
        }

        public UserControlCategory Category
        {
            get;
            private set;
        }

        public IEnumerable<UserControlFunctionWrapper> Functions
        {
            get
            {
                return _functions;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The setter does not write _isSelected; the value read back changes only if the
                // manager responds by calling SetSelected.
                SelectionManager.SelectFunction(this, value);
            }
        }

        public void SetSelected(bool isSelected)
        {
            _isSelected = isSelected;
            RaisePropertyChanged(() => IsSelected);
        }

        public bool IsAnyFunctionSelected
        {
            get
            {
                // Read live from the manager, so RefreshIsAnyFunctionSelected must be called to
                // notify bindings when the manager's state changes.
                return SelectionManager.IsAnyFunctionSelected;
            }
        }

        public void RefreshIsAnyFunctionSelected()
        {
            RaisePropertyChanged(() => IsAnyFunctionSelected);
        }

        public bool IsDragInProgress
        {
            get { return _isDragInProgress; }
            set
            {
                _isDragInProgress = value;
                RaisePropertyChanged(() => IsDragInProgress);
            }
        }

        #region IDragSource Members

        public DragDropEffects GetDragEffects(object dataContext)
        {
            return DragDropEffects.Move;
        }

        public object GetData(object dataContext)
        {
            // The payload carries this view model as its second argument, with the first left
            // null.
            return new DragDropData(null, this);
        }

        public void OnDragStart()
        {
            SelectionManager.OnFunctionDragStart();

            IsSelected = true;
        }

        public DropAnimation OnDragEnd(IDropTarget dropTarget)
        {
            // Deferred by 0.25 s on the current thread's dispatcher, so deselection and the
            // manager's end hook run only after this method has returned its animation.
            Extensions.DelayInvoke(Dispatcher.CurrentDispatcher, TimeSpan.FromSeconds(0.25), new Action(() =>
            {
                this.IsSelected = false;
                SelectionManager.OnFunctionDragEnd();
            }), DispatcherPriority.Normal);

            if (dropTarget == null)
            {
                return DropAnimation.Decelerate;
            }
            // Only a target that reports Move for this item gets Defy; a missing target or any
            // other effect gets Decelerate.
            if (dropTarget.GetDropEffects(this) == DragDropEffects.Move)
            {
                return DropAnimation.Defy;
            }
            else
            {
                return DropAnimation.Decelerate;
            }
        }

        public void OnDragAborted()
        {

        }
        #endregion

        public object Clone()
        {
            // The copy shares the same functions, manager and instruments but always has Animate
            // false. SetSelected copies the flag directly rather than going through the manager.
            FunctionViewModel newFvm = new FunctionViewModel(this.Category, this._functions, this.SelectionManager, _leftFI, _rightFI, false);
            newFvm.SetSelected(_isSelected);
            return newFvm;
        }
    }
}
