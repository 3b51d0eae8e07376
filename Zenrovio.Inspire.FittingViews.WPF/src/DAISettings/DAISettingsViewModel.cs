/*
 * Gives the direct audio input settings an undo scope and works out, per memory environment and
 * side, which advanced input choices the dialog offers. Activation builds one wrapper per memory
 * environment and begins an undo transaction. OK ends it, Cancel rolls it back, and deactivation
 * without either aborts it; a flag makes sure at most one of these runs per transaction. Each
 * wrapper re-derives its lists, selection, side, enabled and visible state on every read. It does
 * this from instrument support for DAIAdvanced and from the display text of the environment's
 * input adjustment. A converter shows an adjustment's selected choice name, or Disabled when there
 * is none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.DAISettings
{
    /// <summary>
    /// With the NonShared policy, MEF creates a new view model for every import instead of sharing
    /// one instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DAISettingsViewModel : AdjustmentFittingViewModel
    {
        public event EventHandler CloseCommandExecuted;
        IUndoManager _undoManager;
        /// <summary>
        /// True from SetActive until OK, Cancel or SetInactive closes the transaction, so each
        /// transaction is ended, rolled back or aborted exactly once.
        /// </summary>
        bool _TransactionStillActive = false;

        public ICommand OKCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        private FittingInstrument _leftInstrument;
        private FittingInstrument _rightInstrument;

        /// <summary>
        /// Replaced on every activation; index i matches memory environment i.
        /// </summary>
        public DAIAdjustmentWrapper[] DAIAdjustmentWrappers { get; private set; }

        [ImportingConstructor]
        public DAISettingsViewModel(IFittingViewModelContext context, IUndoManager undoManager) : base(context)
        {
            _leftInstrument = context.LeftInstrument;
            _rightInstrument = context.RightInstrument;
            _undoManager = undoManager;

            OKCommand = new DelegateCommand(ExecuteOK);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        /// <summary>
        /// MEF fills property imports after the constructor runs, so this is used only from
        /// SetActive on, never in the constructor.
        /// </summary>
        [Import]
        public MemoryStandardViewModel MemoryViewModel { get; private set; }

        /// <summary>
        /// Ends the open transaction and clears the flag, so the later SetInactive does not abort
        /// it, then raises CloseCommandExecuted with null event args.
        /// </summary>
        private void ExecuteOK(object parameter)
        {
            if (_TransactionStillActive)
            {
                _undoManager.UndoTransactionEnd();
                _TransactionStillActive = false;
            }
            if (CloseCommandExecuted != null)
                CloseCommandExecuted(this, null);
        }

        /// <summary>
        /// Rolls back the open transaction and clears the flag before raising the same close event
        /// as OK.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            if (_TransactionStillActive)
            {
                _undoManager.UndoTransactionRollBack();
                _TransactionStillActive = false;
            }
            if (CloseCommandExecuted != null)
                CloseCommandExecuted(this, null);
        }
        protected override void SetActive()
        {
            base.SetActive();

            // Wrappers are rebuilt from the current environments, so a change in environment count
            // between activations is picked up.
            DAIAdjustmentWrappers = new DAIAdjustmentWrapper[MemoryViewModel.BaseMemoryEnvironmentViewModels.Count];
            for (int i = 0; i < MemoryViewModel.BaseMemoryEnvironmentViewModels.Count; i++)
            {
                DAIAdjustmentWrappers[i] = new DAIAdjustmentWrapper(MemoryViewModel.BaseMemoryEnvironmentViewModels[i], _leftInstrument, _rightInstrument);
            }
            // The flag stops a second activation without a deactivation in between from opening a
            // nested transaction.
            if (!_TransactionStillActive)
            {
                // The transaction is named with the translated Direct Audio Input text and scoped
                // to the base class's FeatureSupportedSide.
                _undoManager.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DirectAudioInput)/*Direct Audio Input Settings*/, FeatureSupportedSide);
                _TransactionStillActive = true;
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            // Leaving without OK or Cancel discards the transaction through an abort.
            if (_TransactionStillActive)
            {
                _undoManager.UndoTransactionAbort();
                _TransactionStillActive = false;
            }
        }
    }

    /// <summary>
    /// Every property is computed on each read from the environment view model and the two
    /// instruments; nothing is cached except the fixed Disabled choices below.
    /// </summary>
    public class DAIAdjustmentWrapper : System.ComponentModel.INotifyPropertyChanged
    {
        MemoryEnvironmentViewModel _MemoryEnvironmentViewModel;

        /// <summary>
        /// Each side gets a single Disabled choice with ID 0, already selected and previewed on its
        /// own side. It is shown when that side's input is a telephone, so the advanced list then
        /// offers only this entry.
        /// </summary>
        OptionAdjustmentChoice _HAOnlyChoiceLeft;
        OptionAdjustmentChoice _HAOnlyChoiceRight;
        // if the hearing aid is a telephone, this is the way we will show that within the DAIAdjustmentWrapper. We use this
        // in the Environment Settings View as well as the Memory and Environment View
        IOptionAdjustmentChoice[] _HAOnlySelectionLeft;
        IOptionAdjustmentChoice[] _HAOnlySelectionRight;
        // this is used when the GCR and devices are both Binaural and the user is selecting from the left side. This is used 
        // mainly when starting the environment settings view. It is used instead of returning the MemoryView.DirectAudioInputAdvancedViewModel.LeftAdjustment.AvailableChoices 
        // because that variable returns all the available choices for that environment which will allow the user to change the GCR choice which
        // would be bad.
        IOptionAdjustmentChoice[] _EmptySelection;
        FittingInstrument _leftInstrument;
        FittingInstrument _rightInstrument;

        public DAIAdjustmentWrapper(MemoryEnvironmentViewModel memoryEnvironmentViewModel
                      , FittingInstrument leftInstrument
                      , FittingInstrument rightInstrument)
        {
            _MemoryEnvironmentViewModel = memoryEnvironmentViewModel;
            _leftInstrument = leftInstrument;
            _rightInstrument = rightInstrument;
            _HAOnlyChoiceLeft = new OptionAdjustmentChoice();
            _HAOnlyChoiceLeft.Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled); /*Disabled*/
            _HAOnlyChoiceLeft.AdjustmentName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled); /*Disabled*/
            _HAOnlyChoiceLeft.IsEnabled = true;
            _HAOnlyChoiceLeft.IsSelected = true;
            _HAOnlyChoiceLeft.Side = Side.Left;
            _HAOnlyChoiceLeft.ID = 0;
            _HAOnlyChoiceLeft.IsSelectionPreviewed = true;
            _HAOnlyChoiceLeft.SidePreviewed = Side.Left;
            _HAOnlyChoiceLeft.SelectedSide = Side.Left;
            _HAOnlySelectionLeft = new IOptionAdjustmentChoice[] { _HAOnlyChoiceLeft };

            _HAOnlyChoiceRight = new OptionAdjustmentChoice();
            _HAOnlyChoiceRight.Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled); /*Disabled*/
            _HAOnlyChoiceRight.AdjustmentName = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled); /*Disabled*/
            _HAOnlyChoiceRight.IsEnabled = true;
            _HAOnlyChoiceRight.IsSelected = true;
            _HAOnlyChoiceRight.Side = Side.Right;
            _HAOnlyChoiceRight.ID = 0;
            _HAOnlyChoiceRight.IsSelectionPreviewed = true;
            _HAOnlyChoiceRight.SidePreviewed = Side.Right;
            _HAOnlyChoiceRight.SelectedSide = Side.Right;
            _HAOnlySelectionRight = new IOptionAdjustmentChoice[] { _HAOnlyChoiceRight };

            // This is a one-element array holding null, not a zero-length array, so a bound list
            // receives one null item.
            _EmptySelection = new IOptionAdjustmentChoice[1];
        }

        /// <summary>
        /// Checks run in order: missing instrument or no DAIAdvanced gives the empty selection, and
        /// telephone gives the Disabled list. A disabled input or a missing advanced left
        /// adjustment also gives the empty selection. Otherwise the advanced adjustment's own
        /// choices are returned. IsDisabled also returns true when
        /// DirectAudioInputAdvancedViewModel is null, so reaching the later null check means that
        /// view model exists.
        /// </summary>
        public IEnumerable<IOptionAdjustmentChoice> AvailableChoicesLeft
        {
            get
            {
                if (_leftInstrument == null || _leftInstrument.Instrument == null)// PTS: 22276219
                    return _EmptySelection;

                if (!_leftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) )//PTS: 22277928
                    return _EmptySelection;
                if (IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment))
                    return _HAOnlySelectionLeft;
                if (IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment))
                    return _EmptySelection;
                if (_MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.LeftAdjustment == null)
                    return _EmptySelection;
                return _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.LeftAdjustment.AvailableChoices;
            }
        }

        /// <summary>
        /// Same order of checks as AvailableChoicesLeft, applied to the right instrument and the
        /// right adjustments.
        /// </summary>
        public IEnumerable<IOptionAdjustmentChoice> AvailableChoicesRight
        {
            get
            {
                if (_rightInstrument == null || _rightInstrument.Instrument == null)// PTS: 22276219
                    return _EmptySelection;

                if (!_rightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) )//PTS: 22277928
                    return _EmptySelection;
                if (IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment))
                    return _HAOnlySelectionRight;
                if (IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment))
                    return _EmptySelection;
                if (_MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.RightAdjustment == null)
                    return _EmptySelection;
                return _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.RightAdjustment.AvailableChoices;
            }
        }

        /// <summary>
        /// Follows the same checks as AvailableChoicesLeft, returning null where that returns the
        /// empty selection and the single Disabled choice for a telephone input. The setter skips
        /// all checks and writes straight to the advanced left adjustment, so it needs
        /// DirectAudioInputAdvancedViewModel and its LeftAdjustment to be non-null.
        /// </summary>
        public IOptionAdjustmentChoice SelectedChoiceLeft
        {
            get 
            {
                if (_leftInstrument == null || _leftInstrument.Instrument == null)// PTS: 22276219
                    return null;

                if (!_leftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) )//PTS: 22277928
                    return null;
                if (IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment))
                    return _HAOnlyChoiceLeft;
                if (IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment))
                    return null;
                if (_MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.LeftAdjustment == null)
                    return null;
                return _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.LeftAdjustment.SelectedChoice;
            }

            set 
            {
                _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.LeftAdjustment.SelectedChoice = value;
            }
        }


        /// <summary>
        /// Mirrors SelectedChoiceLeft for the right side, with the same requirement on the setter.
        /// </summary>
        public IOptionAdjustmentChoice SelectedChoiceRight
        {
            get
            {
                if (_rightInstrument == null || _rightInstrument.Instrument == null)// PTS: 22276219
                    return null;

                if (!_rightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) )//PTS: 22277928
                    return null;
                if (IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment))
                    return _HAOnlyChoiceRight;
                if (IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment))
                    return null;
                if (_MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.RightAdjustment == null)
                    return null;
                return _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.RightAdjustment.SelectedChoice;
            }

            set
            {
                _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel.RightAdjustment.SelectedChoice = value;
            }
        }

        /// <summary>
        /// Any side other than Left or Right, such as Binaural or None, gives null.
        /// </summary>
        public IOptionAdjustmentChoice GetSelectedChoice(Side side)
        {
            switch (side)
            {
                case Side.Right:
                    return SelectedChoiceRight;

                case Side.Left:
                    return SelectedChoiceLeft;
            }
            return null;
        }

        /// <summary>
        /// A side counts only if its instrument supports direct audio input and its input choice is
        /// set and not Disabled. Both sides give Left_Right and neither gives None. A missing
        /// instrument counts as not supporting the feature.
        /// </summary>
        public Side CurrentSide
        {
            get
            {
                bool Left = true;
                bool Right = true;
                if (_leftInstrument == null || _leftInstrument.Instrument == null ||            
                    !_leftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment == null ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment.SelectedChoice == null ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment.BinauralDisplayText.Equals(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled)) /*Disabled*/ )
                {
                    Left = false;
                }
                if (_rightInstrument == null || _rightInstrument.Instrument == null ||
                    !_rightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment == null ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment.SelectedChoice == null ||
                    _MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment.BinauralDisplayText.Equals(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled)) /*Disabled*/ )
                {
                    Right = false;
                }

                // For example, a Disabled left input and a set right input give Right. Unlike
                // IsDisabled, these checks ignore the advanced view model, and a telephone input
                // still counts as a side.
                if (Left && Right)
                {
                    return Side.Binaural;
                }
                else if (Left)
                {
                    return Side.Left;
                }
                else if (Right)
                {
                    return Side.Right;
                }
                else
                {
                    return Side.None;
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                // Without an advanced view model nothing can be chosen, whatever the inputs are.
                if (_MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel == null)
                    return false;

                // True when at least one side has an input that is neither disabled nor telephone.
                // For example, a Telephone left and a Disabled right give false, while a Telephone
                // left and any other set right input give true.
                if ((!(IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment)) && !IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment)) ||
                    (!(IsDisabled(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment)) && !IsTelephone(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                // The right side is checked first, but the result is symmetric: either side that
                // supports DAIAdvanced and whose input text is not Disabled makes the row visible.
                // Unlike CurrentSide, a null selected choice does not hide it.
                if (_rightInstrument != null && _rightInstrument.Instrument != null)
                {
                    if (_rightInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) &&
                        _MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment != null &&
                        (!(_MemoryEnvironmentViewModel.ItemsViewModel.RightAdjustment.BinauralDisplayText.Equals(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled))) /*Disabled*/ ))
                        return true;
                }
                if (_leftInstrument != null && _leftInstrument.Instrument != null)
                {
                    if (_leftInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DAIAdvanced) &&
                        _MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment != null &&
                        (!(_MemoryEnvironmentViewModel.ItemsViewModel.LeftAdjustment.BinauralDisplayText.Equals(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled))) /*Disabled*/ ))
                        return true;
                }
                return false;
            }
        }

        private bool IsDisabled(IOptionAdjustmentViewModel adjustment)
        {
            // A missing adjustment, a missing selection, Disabled display text or a missing
            // advanced view model all count as disabled, so callers need no separate null checks
            // afterwards.
            if (adjustment == null || adjustment.SelectedChoice == null  ||
                adjustment.BinauralDisplayText.Equals(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled)) /*Disabled*/ ||
                _MemoryEnvironmentViewModel.DirectAudioInputAdvancedViewModel == null)
                return true;
            else
                return false;
        }

        private bool IsTelephone(IOptionAdjustmentViewModel adjustment)
        {
            // Matching is by translated display text against the telephone names and Unknown, so
            // Unknown is treated like a telephone. A null adjustment is never a telephone.
            if (adjustment != null && 
                    (adjustment.BinauralDisplayText.Equals(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone)) /*Telephone*/ ||
                    adjustment.BinauralDisplayText.Equals(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone1)) /*Telephone 1*/ ||
                    adjustment.BinauralDisplayText.Equals(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone2)) /*Telephone 2*/ ||
                    adjustment.BinauralDisplayText.Equals(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone_3)) /*Telephone 3*/ ||
                    adjustment.BinauralDisplayText.Equals(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Unknown)) /*Unknown*/))
                    return true;
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class AdjustmentToNameConverter : System.Windows.Data.IValueConverter
    {
        public AdjustmentToNameConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not an OptionAdjustmentViewModel, a missing selection or an empty
            // name all show the translated Disabled text.
            OptionAdjustmentViewModel adjustment = value as OptionAdjustmentViewModel;
            if (adjustment == null || adjustment.SelectedChoice == null || string.IsNullOrEmpty(adjustment.SelectedChoice.Name))
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Disabled);
            else
                return adjustment.SelectedChoice.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null result means the binding is usable one way only; edits are not pushed back to
            // the source.
            return null;
        }

    }
}
