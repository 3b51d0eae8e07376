/*
 * View model for the display options popup. On activation it takes the option list from the
 * real-time provider and subscribes to option, memory-index and memory-environment changes. On
 * deactivation it frees the options through the provider, clears the list and unsubscribes. When
 * the sound view options change, each option re-raises Selected. IsCurrentMemorySetToMusic tells
 * whether any included side's current memory uses the music environment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DisplayMenuViewModel : AdjustmentFittingViewModel, IDisplayOptionsInfoProvider
    {
        private IRealTimeProvider _RealTimeProvider;
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;
        private DelegateCommand _closeDisplayMenuPopup;
        
        [ImportingConstructor]
        public DisplayMenuViewModel(IRealTimeProvider realTimeProvider, IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentProvider)
            : base(context)
        {
            _RealTimeProvider = realTimeProvider;
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
        }

        protected override void SetActive()
        {
            base.SetActive();

            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;

            // DisplayOptions has no change notification of its own, so it is raised explicitly
            // after assignment.
            DisplayOptions = _RealTimeProvider.DisplayManager_GetDisplayOptions();
            _RealTimeProvider.DisplayManager_SoundViewDisplayOptionsChanged += this.OnSoundViewDisplayOptionsChanged;
            OnPropertyChanged("DisplayOptions");
        }

        protected override void SetInactive()
        {
            // The options are freed and the local reference cleared. A change event arriving later
            // finds DisplayOptions null and does nothing.
            _RealTimeProvider.DisplayManager_FreeDisplayOptions();
            _RealTimeProvider.DisplayManager_SoundViewDisplayOptionsChanged -= this.OnSoundViewDisplayOptionsChanged;

            DisplayOptions = null;

            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= _currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            base.SetInactive();
        }

        /// <summary>
        /// An environment change can turn music on or off for the current memory, so the flag is
        /// re-read.
        /// </summary>
        private void _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.IsCurrentMemorySetToMusic);
        }

        /// <summary>
        /// A different memory index can land on a memory with another environment, so the flag is
        /// re-read.
        /// </summary>
        private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.IsCurrentMemorySetToMusic);
        }

        public bool IsCurrentMemorySetToMusic
        {
            get
            {
                var leftInstrument = this._LeftFI.Instrument;
                var rightInstrument = this._RightFI.Instrument;
                var currentMemIndex = this._currentMemoryIndexProvider.CurrentMemoryIndex;
                // The && operators bind tighter than ||, so this evaluates as (all left checks) ||
                // (all right checks). A side counts only if it is included, has an instrument,
                // supports MemoryEnvironment, has more memories than the index, and that memory is
                // Music. For example, with index 2 and two left memories, 2 > 2 fails for left, so
                // only the right side can yield true.
                return (CurrentSide.IsSideIncluded(Hia.Audiology.Side.Left))
                            && leftInstrument != null && leftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryEnvironment)
                            && leftInstrument.Memories.Count > currentMemIndex && leftInstrument.Memories[currentMemIndex].MemoryEnvironment == MemoryEnvironment.Music
                    || (CurrentSide.IsSideIncluded(Hia.Audiology.Side.Right))
                            && rightInstrument != null && rightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MemoryEnvironment)
                            && rightInstrument.Memories.Count > currentMemIndex && rightInstrument.Memories[currentMemIndex].MemoryEnvironment == MemoryEnvironment.Music;
            }
        }

        /// <summary>
        /// Options hold no selection state themselves. Firing Selected makes each bound check box
        /// call its getter and read the provider's state again.
        /// </summary>
        private void OnSoundViewDisplayOptionsChanged(Object sender, EventArgs e)
        {
            if (DisplayOptions != null)
            {
                foreach(DisplayOptionInfo option in DisplayOptions)
                {
                    option.FireSelectedChanged();
                }
            }
        }

        public string PopupLabel
        {
            get {
                return UITranslator.GetString(InspireStringKeys.displayMenuLabel); }
        }

        /// <summary>
        /// The private setter raises no notification; SetActive raises it by hand.
        /// </summary>
        public IEnumerable<DisplayOptionInfo> DisplayOptions
        {
            get;
            private set;
        }

        public RealTimeControlViewModel RealTimeControlVM
        {
            get; set;
        }
        public DelegateCommand CloseDisplayPopupCommand
        {
            get
            {
                if (_closeDisplayMenuPopup == null)
                {
                    _closeDisplayMenuPopup = new DelegateCommand(param =>
                    {
                        // Closes by clearing the flag on RealTimeControlVM, which throws
                        // NullReferenceException if that property was never set.
                        this.RealTimeControlVM.DisplayMenuIsOpen = false;
                    }
                        , param => true);
                }
                return _closeDisplayMenuPopup;
            }
        }
    }
}
