/*
 * Resets applied self-learning for one chosen memory or for all memories on the current side, as
 * one undo transaction, behind a command whose enabled state follows the side, the chosen memory
 * and each item's undone state. Callers fill LeftData and RightData through the public setters and
 * pick the target with SetMemoryType, which also rebuilds the description text. Running the
 * command sets Undone on every matching enabled item. While active, the view model listens to each
 * item's SelfLearningUndoneChanged so the command re-queries when an item is reset elsewhere.
 */
using InspireStringEnums;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    [Export(typeof(IRemoveSelfLearningViewModel))]
    public class RemoveSelfLearningViewModel : BinauralFittingViewModel, IRemoveSelfLearningViewModel
    {
        private string _RemoveDescription = string.Empty;
        /// <summary>
        /// Holds the enum's default until SetMemoryType is first called.
        /// </summary>
        private MemoryType _MemoryType;
        private readonly IUndoManager _UndoManager = null;
        private ObservableCollection<SelfLearningItemViewModel> _leftData = new ObservableCollection<SelfLearningItemViewModel>();
        private ObservableCollection<SelfLearningItemViewModel> _rightData = new ObservableCollection<SelfLearningItemViewModel>();

        [ImportingConstructor]
        public RemoveSelfLearningViewModel(ICurrentSideProvider currentSideProvider, IUndoManager undoManager, IFittingViewModelContext context)
            : base(context)
        {
            // CanRemoveSelfLearning is the guard; callers must call FireCanExecuteChanged whenever
            // any input to that guard changes.
            RemoveSelfLearningCommand = new DelegateCommand(RemoveSelfLearning, CanRemoveSelfLearning);
            // A side change alters which instruments and which enabled items the guard looks at,
            // so it is re-queried here.
            currentSideProvider.CurrentSideChanged += (e, args) => RemoveSelfLearningCommand.FireCanExecuteChanged();
            _UndoManager = undoManager;
        }

        protected override void SetActive()
        {
            base.SetActive();

            // Only items already in the lists at activation get the handler; Union visits an item
            // found in both lists once.
            foreach (var item in LeftData.Union(RightData))
            {
                item.SelfLearningUndoneChanged += item_SelfLearningUndoneChanged;
            }

            // State may have changed while inactive, so the guard is evaluated again on
            // activation.
            RemoveSelfLearningCommand.FireCanExecuteChanged();
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Detaches from the items currently in the lists, mirroring SetActive.
            foreach (var item in LeftData.Union(RightData))
            {
                item.SelfLearningUndoneChanged -= item_SelfLearningUndoneChanged;
            }
        }

        public DelegateCommand RemoveSelfLearningCommand { get; private set; }

        public string RemoveDescription
        {
            get { return _RemoveDescription; }
            set
            {
                // Notifies only on a real change of text.
                if (_RemoveDescription != value)
                {
                    _RemoveDescription = value;
                    RaisePropertyChanged(() => RemoveDescription);
                }
            }
        }

        private void RemoveSelfLearning(object arg)
        {
            try
            {
                // The transaction is opened before any item is touched so every reset lands in one
                // undo step; the finally block closes it even if a reset throws.
                _UndoManager.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys.ResetSelfLearningKey), FeatureSupportedSide);

                // MemoryType.AllMemories is the "no single memory selected" value and means reset
                // every enabled memory on the current side.
                if (_MemoryType == MemoryType.AllMemories)
                {
                    TrackData.TrackSelfLearningUndoLearning("ALL");
                    // A predicate that is always true selects every enabled item on the current
                    // side.
                    UndoSelfLearning(item => true);
                }
                else
                {
                    TrackData.TrackSelfLearningUndoLearning(_MemoryType.ToString());
                    UndoSelfLearning(item => item.Memory.MemoryType == _MemoryType);
                }

                // Reset items now report Undone, so the guard normally turns the command off here.
                RemoveSelfLearningCommand.FireCanExecuteChanged();
            }
            finally
            {
                _UndoManager.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Gets its result by filtering the enabled items of the current side; setting Undone to
        /// true asks the item to remove its applied learning, which the item skips when it is
        /// already unlearned.
        /// </summary>
        private void UndoSelfLearning(Predicate<SelfLearningItemViewModel> criteria)
        {
            //If on left side, don't include right side, and vice versa
            var instrumentsMemoryData = this.GetEnabledMemoryDataForCurrentSide();

            foreach (var item in instrumentsMemoryData)
            {
                if (criteria(item))
                {
                    var memIndex = DataLogging.DataLogHelper.GetMemoryIndex(item.Memory.MemoryType);
                    item.Undone = true;
                }
            }
        }

        /// <summary>
        /// The first three checks fail if any included side fails them; the fourth needs at least
        /// one included side with applied learning. For example, binaural with the left side live
        /// and the right side emulated returns false at the first check.
        /// </summary>
        private bool CanRemoveSelfLearning(object arg)
        {
            // Check the fitting instruments allow the remove (based on the fitting instrument source).
            if (CurrentSide.DoesIncludedSideExist(side => GetInstrument(side).Source != FittingInstrumentSource.Live))
            {
                return false;
            }

            // Check the fitting instruments are in a valid self-learning state, see
            // "12.1.2.1 Inspire 5.1 Self Learning Requirements 01.00.00" for the business rules.
            if (CurrentSide.DoesIncludedSideExist(side => GetInstrument(side).IsSelfLearningDataInvalid))
            {
                return false;
            }

            // Make sure that self learning removal is allowed.
            if (CurrentSide.DoesIncludedSideExist(side => !GetInstrument(side).IsSelfLearningRemovalAllowed))
            {
                return false;
            }

            // Make sure that self learning data has been applied.
            if (!CurrentSide.DoesIncludedSideExist(side => GetInstrument(side).SelfLearningApplied()))
            {
                return false;
            }

            // Beyond the instrument checks, an item must remain that is not undone and has a
            // non-zero delta, since a zero delta has nothing learned to remove.
            if (_MemoryType == MemoryType.AllMemories)
            {
                return GetEnabledMemoryDataForCurrentSide().FirstOrDefault(item => item.Undone == false && item.Delta != 0) != null;
            }

            return GetEnabledMemoryDataForCurrentSide().FirstOrDefault(item => item.Undone == false && item.Memory.MemoryType == _MemoryType && item.Delta != 0) != null;
        }

        /// <summary>
        /// Binaural joins the enabled right items with the enabled left items; any side other than
        /// Binaural or Right falls through to the left list.
        /// </summary>
        private List<SelfLearningItemViewModel> GetEnabledMemoryDataForCurrentSide()
        {
            if (this.CurrentSide == Side.Binaural)
            {
                return RightData.Where(item => item.Memory.RightEnabled == true)
                    .Union(LeftData.Where(item => item.Memory.LeftEnabled == true))
                    .ToList();
            }

            if (this.CurrentSide == Side.Right)
            {
                return RightData.Where(item => item.Memory.RightEnabled == true).ToList();
            }

            return LeftData.Where(item => item.Memory.LeftEnabled == true).ToList();
        }

        private void SetRemoveDescription(MemoryType memoryType)
        {
            // Builds the translated description, a single space, then the formatted memory name.
            RemoveDescription = UITranslator.GetString(InspireStringKeys.ResetSelfLearningDescriptionKey) + " " + DataLogHelper.GetFormattedMemoryName(memoryType);
        }

        #region I Remove Self Learning View Model

        public ObservableCollection<SelfLearningItemViewModel> LeftData
        {
            get { return this._leftData; }
            set { this._leftData = value; }
        }

        public ObservableCollection<SelfLearningItemViewModel> RightData
        {
            get { return this._rightData; }
            set { this._rightData = value; }
        }

        /// <summary>
        /// The type is stored before the description and guard refresh, because both read it.
        /// </summary>
        public void SetMemoryType(MemoryType memoryType)
        {
            _MemoryType = memoryType;
            SetRemoveDescription(memoryType);
            RemoveSelfLearningCommand.FireCanExecuteChanged();
            RaisePropertyChanged(() => RemoveSelfLearningCommand);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Raised by an item when its self-learning state changes, so the command can turn off once
        /// nothing is left to reset.
        /// </summary>
        private void item_SelfLearningUndoneChanged(object sender, EventArgs e)
        {
            RemoveSelfLearningCommand.FireCanExecuteChanged();
            RaisePropertyChanged(() => RemoveSelfLearningCommand);
        }

        #endregion
    }
}
