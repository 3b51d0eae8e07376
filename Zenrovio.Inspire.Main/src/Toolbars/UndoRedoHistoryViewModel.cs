/*
 * Builds a snapshot list of UndoRedoItem entries from UndoRedoManager's undo or redo stack, chosen
 * by the mode, with each entry's stack position as its Index. Items call back into this view model
 * when their selection changes, so the tooltip text recounts the chosen steps. Executing closes
 * the popup state, queues the undo or redo at background dispatcher priority, restores the wait
 * cursor when the dispatch completes or aborts, and records a tracking event. The list is rebuilt
 * from the manager only by UpdateUndoRedoStack.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Main.Toolbars
{
    public class UndoRedoHistoryViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// The mode must be stored before UpdateUndoRedoStack, because that method picks the undo
        /// or redo stack from it.
        /// </summary>
        public UndoRedoHistoryViewModel(UndoRedoMode mode)
        {
            _mode = mode;
            UpdateUndoRedoStack();
        }

        #region fields

        private UndoRedoMode _mode;
        private bool _isOpen;
        private IEnumerable<UndoRedoItem> _undoRedoStack;

        #endregion

        #region properties

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value; 
                RaisePropertyChanged(()=>IsOpen);
            }
        }

        /// <summary>
        /// The getter builds the list lazily if it is still null. The setter replaces the list and
        /// notifies bindings.
        /// </summary>
        public IEnumerable<UndoRedoItem> UndoRedoStack
        {
            get
            {
                if (_undoRedoStack == null)
                {
                    UpdateUndoRedoStack();
                }
                return _undoRedoStack;
            }
            set 
            {
                _undoRedoStack = value;
                RaisePropertyChanged(()=>UndoRedoStack);
            }
        }

        /// <summary>
        /// The loop leaves first at the highest selected Index plus 1, since indices rise in list
        /// order. Example: items 0 to 3 with 0, 1 and 2 selected give 3, which is formatted into
        /// the plural text. Exactly 1 uses the singular text. No selection gives 0 and the plural
        /// text.
        /// </summary>
        public string UndoRedoActionsText
        {
            get
            {
                var first = 0;

                foreach (var item in UndoRedoStack)
                {
                    if (item.IsSelected)
                    {
                        first = item.Index + 1;
                    }
                }

                if (_mode == UndoRedoMode.Undo)
                {
                    if (first == 1)
                    {
                        return UITranslator.GetString(InspireStringKeys.SingularUndoMultipleToolTipText);
                    }

                    return string.Format(CultureInfo.InvariantCulture,
                                UITranslator.GetString(InspireStringKeys.PluralUndoMultipleToolTipText),
                                first.ToString(CultureInfo.InvariantCulture));
                }

                if (first == 1)
                {
                    return UITranslator.GetString(InspireStringKeys.SingularRedoMultipleToolTipText);
                }
                return string.Format(CultureInfo.InvariantCulture,
                            UITranslator.GetString(InspireStringKeys.PluralRedoMultipleToolTipText),
                            first.ToString(CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// The undo or redo runs later at Background priority. So IsOpen, the UndoRedoStack
        /// notification and the tracking event all happen before the manager actually acts. The
        /// index is the number of the deepest step to undo or redo.
        /// </summary>
        public void ExecuteUndoRedo(int index)
        {
            IsOpen = false;

            var dispatch = InspireController.Instance.BeginInvoke.BeginInvokeWithPriority(DispatcherPriority.Background,
                                                                                          () =>
                                                                                              {
                                                                                                  if (_mode == UndoRedoMode.Undo)
                                                                                                  {
                                                                                                      UndoRedoManager.Undo(index);
                                                                                                  }
                                                                                                  else
                                                                                                  {
                                                                                                      UndoRedoManager.Redo(index);
                                                                                                  }
                                                                                              });

            // Both completion and abort go to the same handler, so the wait cursor is restored
            // however the dispatch ends.
            dispatch.Completed += dispatch_Completed;
            dispatch.Aborted += dispatch_Completed;

            RaisePropertyChanged(() => this.UndoRedoStack);

            if (_mode == UndoRedoMode.Undo)
            {
                TrackData.ToolbarItemClicked("Undo (Multiple)");
            }
            else
            {
                TrackData.ToolbarItemClicked("Redo (Multiple)");
            }

            
        }

        void dispatch_Completed(object sender, EventArgs e)
        {
            ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
        }

        /// <summary>
        /// Called by each UndoRedoItem whose selection actually changes.
        /// </summary>
        public void UpdateText()
        {
            RaisePropertyChanged(() => UndoRedoActionsText);
        }

        /// <summary>
        /// Indices are assigned 0, 1, 2 in the stack's enumeration order. A new list is always
        /// created, and assigning it raises UndoRedoStack.
        /// </summary>
        public void UpdateUndoRedoStack()
        {
            var newUndoRedoStack = new List<UndoRedoItem>();
            var index = 0;
            var undoList = _mode == UndoRedoMode.Undo ? UndoRedoManager.UndoStack : UndoRedoManager.RedoStack;
            foreach (var i in undoList)
            {
                newUndoRedoStack.Add(new UndoRedoItem(i.Side, i.UndoRedoText, index, this));
                index++;
            }

            UndoRedoStack = newUndoRedoStack;
        }

        #endregion
    }

    /// <summary>
    /// One history entry. Its Index serves both for prefix selection in the popup and as the
    /// argument passed to the manager.
    /// </summary>
    public class UndoRedoItem : PropertyChangedViewModel
    {
        public UndoRedoItem(Side side, string undoRedoText, int index, UndoRedoHistoryViewModel parentVM)
        {
            Side = side;
            UndoRedoText = undoRedoText;
            Index = index;
            ParentVM = parentVM;
        }
        /// <summary>
        /// Must be non-null, because both the IsSelected setter and ExecuteUndoRedo call into it.
        /// </summary>
        private UndoRedoHistoryViewModel ParentVM;

        #region IsSelected Property

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            // Only a real change raises IsSelected and makes the parent recompute its text, so
            // repeated assignments of the same value cost nothing.
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                    ParentVM.UpdateText();
                }
            }
        }

        #endregion

        #region Properties

        public Side Side { get; private set; }
        public string UndoRedoText { get; private set; }
        public int Index { get; private set; }

        #endregion

        #region Methods
        public void ExecuteUndoRedo()
        {
            ParentVM.ExecuteUndoRedo(Index);
        }

        /// <summary>
        /// Gives the side name, a colon and the action text, for example "Left: " followed by the
        /// entry's text.
        /// </summary>
        public override string ToString()
        {
            return Side.ToString() + ": " + UndoRedoText;
        }

        #endregion
    }
}
