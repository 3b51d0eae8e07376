/*
 * Drives a wireless-accessories screen with on/off toggles for a remote control, a mobile device
 * (CPED), a lightning adapter, a remote microphone, a mini mobile device and audio streaming, plus
 * per-memory streaming switches, pairing-address entry and warning flags. Each toggle is a
 * binaural composite that the base RefreshAdjustmentViewModel builds from a named instrument
 * adjustment, and the bound boolean properties read that composite's active adjustment. SetActive
 * attaches fitting-data, memory, adjustment and undo handlers, and SetInactive must detach the
 * same set. Those handlers raise PropertyChanged for derived properties, which never notify on
 * their own. Pairing turns a four-digit hex entry plus a prefix into an address and writes it to
 * each eligible instrument inside one undo transaction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// MEF exports this view model, and NonShared gives each importer its own instance.
    /// Per-instance state, such as the cached list of eligible instruments and the lazily built
    /// commands, is therefore never shared between screens.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class WirelessConfigurationAccessoriesViewModel : AdjustmentFittingViewModel
    {
        private const int one = 1;
        private const int two = 2;
        private const int three = 3;
        private const int four = 4;
        private const int five = 5;
        /// <summary>
        /// Translated once, when the type is first used, so a later change of UI language is not
        /// reflected here. There are five entries, so GetPerMemoryStreamingLabel accepts indices 0
        /// to 4 only.
        /// </summary>
        private static readonly String[] MemoryStreamingLabels =
        {
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_MEMORY1),
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_MEMORY2),
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_MEMORY3),
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_MEMORY4),
            UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_MEMORY5),
        };
        /// <summary>
        /// Entry i is i+1 followed by ": ", formatted in the culture that is current when the type
        /// initializes, so index 0 gives "1: ". Each per-memory streaming toggle uses these entries
        /// as its Name, so a memory index above 4 has no label and throws IndexOutOfRangeException.
        /// </summary>
        private static readonly string[] MemoryEnvironmentStreamingLabels =
        {
            1.ToString(CultureInfo.CurrentCulture) + ": ",
            2.ToString(CultureInfo.CurrentCulture) + ": ",
            3.ToString(CultureInfo.CurrentCulture) + ": ",
            4.ToString(CultureInfo.CurrentCulture) + ": ",
            5.ToString(CultureInfo.CurrentCulture) + ": "
        };
        /// <summary>
        /// SetAddressPrefix chooses between these image paths: the CPED barcode when the mobile
        /// device is selected, and the remote barcode otherwise.
        /// </summary>
        private const String CPED_ADDRESS_IMAGE = "Images/CPEDBarCode.png";
        private const String REMOTE_ADDRESS_IMAGE = "Images/BarCode.png";
        private GenericPair<FittingAdjustmentProxy> _RemoteControlOptionAdjProx = new GenericPair<FittingAdjustmentProxy>(null, null);

        /// <summary>
        /// MEF supplies the context and the undo manager. The undo manager is stored before
        /// BuildSyncingInstructions runs, and that method reads the current fitting instrument
        /// through the base class, so base(context) must already have set up the instruments.
        /// </summary>
        [ImportingConstructor]
        public WirelessConfigurationAccessoriesViewModel(IFittingViewModelContext context, IUndoManager undoManager)
            : base(context)
        {
            UndoManager = undoManager;
            this.BuildSyncingInstructions();
        }

        /// <summary>
        /// Undo manager
        /// </summary>
        public IUndoManager UndoManager { get; private set; }

        #region ViewModels that Adjust Instruments

        /// <summary>
        /// Override to enforce the control be in an active state.  Should be called by the host in most cases,
        /// but our TabContent is lazy loaded, so sometimes it must be pushed.
        /// </summary>
        protected override void SetActive()
        {
            // SingleSideIterator yields each single side of the supported side, so a binaural
            // fitting subscribes on both instruments and a one-sided fitting on one. Every
            // subscription below has a matching removal in SetInactive. A handler added here but
            // not removed there stays attached, and a second activation makes it run twice per
            // event.
            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                FittingInstrument inst = this.GetInstrument(side);
                inst.FittingDataChanged += this.FittingDataChanged;
                // Each memory is fetched again by its index so that its environment-change event
                // can be subscribed. An environment change renames the per-memory rows, so the
                // handler rebuilds both per-memory lists.
                foreach (IMemory mem in inst.Instrument.Memories)
                {
                    inst.Instrument.GetMemory(mem.MemoryIndex).MemoryEnvironmentChanged += this.WirelessConfigurationAccessoriesViewModel_MemoryEnvironmentChanged;
                }
                // A given instrument model may lack any of the accessory adjustments, so each
                // lookup is null-checked and a missing adjustment simply gets no handler.
                var rcAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteControlEnabled);
                if (rcAdj != null)
                {
                    rcAdj.PositionChangeAttempted += this.rcAdj_PositionChangeAttempted;
                }

                var rcTypeAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.RemoteControlType);
                if (rcTypeAdj != null)
                {
                    rcTypeAdj.PositionChangeAttempted += this.rcTypeAdj_PositionChangeAttempted;
                }

                var cpedAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsCPEDEnabled);
                if (cpedAdj != null)
                {
                    // CPED and lightning adapter share one handler because both affect the same
                    // derived properties and the pairing-address prefix.
                    cpedAdj.PositionChangeAttempted += cpedOrLightningAdj_PositionChangeAttempted;
                }

                var lightningAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsLightningAdapterEnabled);
                if (lightningAdj != null)
                {
                    lightningAdj.PositionChangeAttempted += cpedOrLightningAdj_PositionChangeAttempted;
                }

                var streamAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.AudioStreamingEnabled);
                if (streamAdj != null)
                {
                    streamAdj.PositionChangeAttempted += this.streamAdj_PositionChangeAttempted;
                }

                // Looked up by a literal name that GetAutoStreamingEnabledAdjustment and
                // SetInactive also use, so all three must change together.
                var autoStreamingEnabledAdj = inst.GetAdjustment("AutoStreamingEnabled");
                if (autoStreamingEnabledAdj != null)
                {
                    autoStreamingEnabledAdj.PositionChangeAttempted += this.optimizedStreamingAdj_PositionChangeAttempted;
                }

                var remoteMicEnabledAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteMicEnabled);
                if (remoteMicEnabledAdj != null)
                {
                    remoteMicEnabledAdj.PositionChangeAttempted += this.RemoteMicAdj_PositionChangeAttempted;
                }

                var miniMobileEnabledAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsMiniMobileEnabled);
                if (miniMobileEnabledAdj != null)
                {
                    miniMobileEnabledAdj.PositionChangeAttempted += this.MiniMobileAdj_PositionChangeAttempted;
                }
            }

            // Subscribed once per activation, outside the side loop, because one undo manager
            // serves both sides.
            this.UndoManager.UndoStackChanged += this.UndoManager_UndoStackChanged;
            // The base activation runs after the handlers are attached. The derived properties are
            // re-raised last so that bindings pick up any state that changed while the screen was
            // inactive.
            base.SetActive();
            this.RefreshPropertiesForFittingDataChanges();
        }

        /// <summary>
        /// Override to enforce the control be in an inactive state.  Should be called by the host in most cases,
        /// but our TabContent is lazy loaded, so sometimes it must be pushed.
        /// </summary>
        protected override void SetInactive()
        {
            // Mirrors SetActive handler for handler. The lookups are repeated rather than cached,
            // so they must resolve the same adjustment objects as at activation for each -= to
            // remove the handler.
            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                FittingInstrument inst = this.GetInstrument(side);
                inst.FittingDataChanged -= this.FittingDataChanged;
                foreach (IMemory mem in inst.Instrument.Memories)
                {
                    inst.Instrument.GetMemory(mem.MemoryIndex).MemoryEnvironmentChanged -= this.WirelessConfigurationAccessoriesViewModel_MemoryEnvironmentChanged;
                }

                var rcAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteControlEnabled);
                if (rcAdj != null)
                {
                    rcAdj.PositionChangeAttempted -= this.rcAdj_PositionChangeAttempted;
                }

                var rcTypeAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.RemoteControlType);
                if (rcTypeAdj != null)
                {
                    rcTypeAdj.PositionChangeAttempted -= this.rcTypeAdj_PositionChangeAttempted;
                }

                var cpedAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsCPEDEnabled);
                if (cpedAdj != null)
                {
                    cpedAdj.PositionChangeAttempted -= this.cpedOrLightningAdj_PositionChangeAttempted;
                }

                var lightningAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsLightningAdapterEnabled);
                if (lightningAdj != null)
                {
                    lightningAdj.PositionChangeAttempted -= this.cpedOrLightningAdj_PositionChangeAttempted;
                }

                var streamAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.AudioStreamingEnabled);
                if (streamAdj != null)
                {
                    streamAdj.PositionChangeAttempted -= this.streamAdj_PositionChangeAttempted;
                }

                var autoStreamingEnabledAdj = inst.GetAdjustment("AutoStreamingEnabled");
                if (autoStreamingEnabledAdj != null)
                {
                    autoStreamingEnabledAdj.PositionChangeAttempted -= this.optimizedStreamingAdj_PositionChangeAttempted;
                }

                var remoteMicEnabledAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteMicEnabled);
                if (remoteMicEnabledAdj != null)
                {
                    remoteMicEnabledAdj.PositionChangeAttempted -= this.RemoteMicAdj_PositionChangeAttempted;
                }

                var miniMobileEnabledAdj = inst.GetAdjustment(FittingInstrument.AdjustmentKeys.IsMiniMobileEnabled);
                if (miniMobileEnabledAdj != null)
                {
                    miniMobileEnabledAdj.PositionChangeAttempted -= this.MiniMobileAdj_PositionChangeAttempted;
                }
            }

            this.UndoManager.UndoStackChanged -= this.UndoManager_UndoStackChanged;
            base.SetInactive();
        }

        /// <summary>
        /// Refreshes options view model
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // Order matters here. The base refresh runs first and the accessory composites are
            // rebuilt next. Only then do SetAddressPrefix, the streamer images and the syncing
            // instructions run, because they read RemoteControlEnabledViewModel,
            // CPEDEnabledViewModel and AudioStreamingEnabledViewModel.
            base.RefreshAdjustmentViewModels();

            this.RefreshRemoteControlEnabledViewModel();

            this.RefreshRemoteControlOptionViewModel();

            this.RefreshAutoStreamingEnabledViewModel();

            this.RefreshCPEDEnabledViewModel();

            this.RefreshRemoteMicEnabledViewModel();

            this.RefreshMiniMobileEnabledViewModel();

            this.RefreshLightningAdapterEnabledViewModel();

            // Needs the remote control and CPED composites already rebuilt. If either is null it
            // does nothing and keeps the previous prefix and image.
            this.SetAddressPrefix();

            // Must run before SetStreamerImages and before the per-memory lists, because both read
            // AudioStreamingEnabledViewModel.
            this.RefreshAudioStreamingProperties();

            this.RefreshPerMemoryStreamingEnabled();

            this.RefreshPerMemoryStreamingAttenuation();

            // AreBinauralDifferencesSupported lets left and right hold different special-feature
            // choices. The getter passed here takes a Side rather than a FittingInstrument.
            var specialFeatureViewFactory = new VisibilityEnabledOptionAdjustmentViewModelFactory { AreBinauralDifferencesSupported = true };
            this.RemoteControlSpecialFeatureViewModel = this.RefreshAdjustmentViewModel(this.RemoteControlSpecialFeatureViewModel, specialFeatureViewFactory, this.GetRemoteControlSpecialFeatureViewModel);

            this.SetStreamerImages();

            this.RefreshSyncingInstructionsState();

            // Refresh can run while the screen is hidden. In that case the per-memory and audio
            // streaming composites are disposed right after being rebuilt, while the other
            // accessory composites are kept.
            if (!this.IsActive)
            {
                foreach (var attenuationViewModel in this.PerMemoryStreamingAttenuationViewModels)
                {
                    this.DisposeAdjustmentViewModel(attenuationViewModel);
                }

                foreach (var enabledEntry in this.PerMemoryStreamingEnabledViewModels)
                {
                    // The dictionary keys are the composites; the tooltip values need no disposal.
                    this.DisposeAdjustmentViewModel(enabledEntry.Key);
                }

                this.DisposeAdjustmentViewModel(this.AudioStreamingEnabledViewModel);
            }
        }
        
        /// <summary>
        /// Undo and redo change adjustment values without passing through the toggle commands, so
        /// every derived accessory flag and text is re-raised here. This handler does not recompute
        /// the syncing instructions or the streamer images.
        /// </summary>
        private void UndoManager_UndoStackChanged(object sender, EventArgs e)
        {
            //Bindings to Undo/Redo actions
            RaisePropertyChanged("IsCPEDEnabled");
            RaisePropertyChanged("IsRemoteControlEnabled");
            RaisePropertyChanged("IsAudioStreamingEnabled");
            RaisePropertyChanged("AnyStreamersEnabled");
            RaisePropertyChanged("OptimizedStreaming");
            RaisePropertyChanged("ShowOptimizedStreamingText");
            RaisePropertyChanged("ConfigureDevicesText");
            RaisePropertyChanged("IsRemoteMicEnabled");
            RaisePropertyChanged("IsMiniMobileEnabled");
            RaisePropertyChanged("IsLightningAdapterEnabled");
            RaisePropertyChanged("ShowMobileMicStreamingOptions");
            
        }

        #endregion

        #region streamingPerMemory

        /// <summary>
        /// Both per-memory lists show memory environment names, so any environment change on any
        /// memory of either side rebuilds them. The event arguments are not used.
        /// </summary>
        private void WirelessConfigurationAccessoriesViewModel_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            this.RefreshPerMemoryStreamingEnabled();
            this.RefreshPerMemoryStreamingAttenuation();
        }

        /// <summary>
        /// Builds a fresh dictionary from the current instrument's memories. Each memory's
        /// streaming-enabled composite maps to a tooltip that holds the memory title and each
        /// side's CROS adjustment text. The dictionary is replaced as a whole, which raises
        /// PerMemoryStreamingEnabledViewModels once.
        /// </summary>
        private void RefreshPerMemoryStreamingEnabled()
        {
            var dict = new Dictionary<BinauralBooleanAdjustmentCompositeViewModel, BinauralToolTip>();
            foreach (IMemory mem in this.GetACurrentFittingInstrument().Instrument.Memories)
            {
                // An auto-streaming memory is listed only when the instrument definition supports
                // AutoStreaming; every other memory is always listed.
                if (!mem.IsAutoStreamingMemory || this.GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                {
                int memIdx = mem.MemoryIndex;
                // The previous composite is taken by position memIdx among the dictionary keys so
                // that RefreshAdjustmentViewModel can reuse it. A new composite is built when
                // there is no dictionary yet or when it has no more than memIdx entries.
                BinauralBooleanAdjustmentCompositeViewModel curVM = this.PerMemoryStreamingEnabledViewModels != null && this.PerMemoryStreamingEnabledViewModels.Count > memIdx ? this.PerMemoryStreamingEnabledViewModels.Keys.ElementAt(memIdx) : null;

                // The factory name comes from MemoryEnvironmentStreamingLabels, so memory index 2
                // is named "3: ". The per-side tooltip getter always returns an empty string
                // because the row tooltip is supplied separately as the dictionary value.
                var newVM = this.RefreshAdjustmentViewModel(curVM, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = GetPerMemoryEnvironmentStreamingLabel(memIdx), GetToolTip = (adj, side) => string.Empty }, this.GetPerMemoryStreamingEnabledViewModel(memIdx));
                // A null result is left out of the dictionary, so a row exists only for a memory
                // that produced a composite.
                if (newVM != null)
                {
                    newVM.NeverShowImage = true;
                    string memoryTitle = this.GetMemoryTitle(memIdx);
                    // For a normal memory, the active adjustment's name is put in front of the
                    // environment title. The auto-streaming memory keeps its translated title
                    // alone.
                    if (!mem.IsAutoStreamingMemory && newVM.ActiveAdjustment != null)
                    {
                        memoryTitle = newVM.ActiveAdjustment.Name + memoryTitle;
                    }

                    var memoryTooltip = new BinauralToolTip(Side.Binaural, memoryTitle, this.CrosTransmitterSide);
                    // The CROS text is read per side, and a side that lacks this memory's CROS
                    // adjustment gets an empty string instead of failing.
                    var crosLeft = this._LeftFI.GetAdjustment(FittingInstrument.GetFilteredMemoryAdjustmentName(memIdx, MemoryAdjustmentFilter.Cros));
                    memoryTooltip.LeftText = crosLeft != null ? crosLeft.PerformanceString : string.Empty;
                    var crosRight = this._RightFI.GetAdjustment(FittingInstrument.GetFilteredMemoryAdjustmentName(memIdx, MemoryAdjustmentFilter.Cros));
                    memoryTooltip.RightText = crosRight != null ? crosRight.PerformanceString : string.Empty;
                    dict.Add(newVM, memoryTooltip);
                }
            }
            }

            this.PerMemoryStreamingEnabledViewModels = dict;
        }

        /// <summary>
        /// Returns the first non-blank title across the fitted instruments. A missing memory, or
        /// one in the Diagnostics or TelecoilInputProgram environment, contributes nothing. The
        /// auto-streaming memory contributes its translated label, and any other memory its
        /// CurrentEnvironmentName. When no side yields a title, the current instrument's own
        /// environment name is used, so diagnostics and telecoil memories still end up with their
        /// raw name.
        /// </summary>
        private String GetMemoryTitle(int memoryIndex)
        {
            string memoryTitle = this.Instruments.Enumerate().Where(fi => fi != null && fi.Instrument != null).Select(
                fi =>
                {
                    var memoryObject = fi.Instrument.GetMemory(memoryIndex);
                    if (memoryObject == null
                        || memoryObject.MemoryEnvironmentType == MemoryEnvironmentType.Diagnostics
                        || memoryObject.MemoryEnvironmentType == MemoryEnvironmentType.TelecoilInputProgram)
                    {
                        return null;
                    }

                    if (memoryObject.IsAutoStreamingMemory)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_AUTOSTREAMINGMEMORY);
                    }

                    return memoryObject.CurrentEnvironmentName;
                }).Where(x => !string.IsNullOrWhiteSpace(x)).FirstOrDefault();

            return string.IsNullOrWhiteSpace(memoryTitle)
                 ? this.GetACurrentFittingInstrument().Instrument.GetMemory(memoryIndex).CurrentEnvironmentName
                 : memoryTitle;
        }

        /// <summary>
        /// The remote mic and mini mobile commands share this method. The linked-memory state and
        /// OptimizedStreaming are sampled before the toggle, so the stream-boost warning appears
        /// only when flipping this accessory actually changed OptimizedStreaming while a linked
        /// auto-streaming memory exists. The busy cursor is restored in finally even if the toggle
        /// throws.
        /// </summary>
        private void ToggleRemoteMicAccessoryEnabledAdjustment(BinauralBooleanAdjustmentCompositeViewModel viewModel)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.LOADINGAPPLICATION);

                bool linked = this.IsStreamBoostMemoryLinkedOnAnySide();
                bool initialOptimizedStreaming = this.OptimizedStreaming;

                // When the composite or its active adjustment is null, the toggle is skipped. The
                // warning check still runs and finds nothing changed.
                if (viewModel?.ActiveAdjustment != null)
                {
                    viewModel.ActiveAdjustment.IsSelected = !viewModel.ActiveAdjustment.IsSelected;
                    this.RaisePropertyChanged("IsRemoteMicEnabled");
                    this.RaisePropertyChanged("IsMiniMobileEnabled");
                    this.RaisePropertyChanged("StreamingPerMemoryEnabled");
                    this.RaisePropertyChanged("ConfigureDevicesText");
                    this.RaisePropertyChanged("AnyStreamersEnabled");
                    this.RaisePropertyChanged("CPedRemoteMicStreamingHeader");
                    this.RaisePropertyChanged("ShowMobileMicStreamingOptions");
                    this.RefreshSyncingInstructionsState();
                }
               
                // Raised again outside the branch, so the two enabled flags update even when there
                // was nothing to toggle.
                this.RaisePropertyChanged("IsRemoteMicEnabled");
                this.RaisePropertyChanged("IsMiniMobileEnabled");
               
                
                if (linked && initialOptimizedStreaming != this.OptimizedStreaming)
                {
                    SimpleCustomWpfMessageBox.Show(
                          UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING_WARNING),
                          UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING),
                          MessageBoxButtons.OK,
                          CustomMessageBoxIcon.Warning);
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.LOADINGAPPLICATION);
            }
        }

        /// <summary>
        /// Gets the label for the memory in <see paramref="memoryIndex"/>. 
        /// In Sequoia this is hardcoded, but in the future it should be obtained by translated memory range names.
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        public static string GetPerMemoryStreamingLabel(int memoryIndex)
        {
            // A direct array lookup: index 0 returns the first memory header, and any index
            // outside 0 to 4 throws IndexOutOfRangeException.
            return MemoryStreamingLabels[memoryIndex];
        }

        private static string GetPerMemoryEnvironmentStreamingLabel(int memoryIndex)
        {
            // Private counterpart for the numeric "n: " labels, with the same 0 to 4 range.
            return MemoryEnvironmentStreamingLabels[memoryIndex];
        }

        private bool IsTelephoneMemory(int memoryIndex)
        {
            // A memory counts as a telephone memory when either side's memory at that index is a
            // telephone input program or an offset environment.
            return this.IsTelephoneMemory(memoryIndex, Side.Right) || this.IsTelephoneMemory(memoryIndex, Side.Left);
        }

        private bool IsTelephoneMemory(int memoryIndex, Side side)
		{
			IAudiologyInstrument audiologyInstrument = GetInstrument(side).Instrument;

			// A side without an instrument counts as not telephone, so in a one-sided fitting only
			// the fitted side decides.
			if (audiologyInstrument == null)
			{
				return false;
			}
			
            // GetMemory is dereferenced directly, so the index must exist on every side that has
            // an instrument.
            var memory = audiologyInstrument.GetMemory(memoryIndex);
            return memory.MemoryEnvironmentType == MemoryEnvironmentType.TelephoneInputProgram ||
                memory.MemoryEnvironmentType.IsOffsetEnvironment();
        }

        private GetAdjustment GetPerMemoryStreamingEnabledViewModel(int memoryIndex)
        {
            // Returns a delegate rather than an adjustment, so that RefreshAdjustmentViewModel can
            // resolve the per-memory key against each side's FittingInstrument. The closure
            // captures the memoryIndex parameter.
            return fi => fi.GetAdjustment(FittingInstrument.GetPerMemoryStreamingEnabledAdjustmentName(memoryIndex));
        }

        private void RefreshPerMemoryStreamingAttenuation()
        {
            // Builds one microphone-attenuation composite per memory, using the same
            // auto-streaming filter as the enabled list, then replaces the array as a whole.
            Zenrovio.Hia.Audiology.Instrument.Memories mems = this.GetACurrentFittingInstrument().Instrument.Memories;
            int memCount = mems.Count();
            List<BinauralOptionAdjustmentCompositeViewModel> models = new List<BinauralOptionAdjustmentCompositeViewModel>();
            for (int i = 0; i < memCount; i++)
            {
                if (!mems[i].IsAutoStreamingMemory || this.GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                    { 
                int memIdx = mems[i].MemoryIndex;
                // Unlike the enabled list, the previous composite is found by loop position i
                // rather than by memory index. The new result is added even when it is null, so
                // the array can hold null entries.
                BinauralOptionAdjustmentCompositeViewModel curVM = this.PerMemoryStreamingAttenuationViewModels != null && this.PerMemoryStreamingAttenuationViewModels.Length > i ? this.PerMemoryStreamingAttenuationViewModels[i] : null;

                BinauralOptionAdjustmentCompositeViewModel newVM = this.RefreshAdjustmentViewModel(
                            curVM,
                            new MicrophoneAttenuationViewModelFactory(memIdx),
                            side =>
                            {
                                // Reads the microphone setting directly from the memory's
                                // adjustment collection by key, not through a filtered
                                // FittingInstrument name. A side without a memory at this index
                                // contributes null.
                                var inst = this.GetInstrument(side).Instrument;

                                var mem = inst.GetMemory(memIdx);
                                if (mem == null)
                                {
                                    return null;
                                }

                                return mem.Adjustments[FittingInstrument.AdjustmentKeys.AudioStreamingMicrophoneEnabledPerMemory];
                            });

                models.Add(newVM);
            }
            }

            this.PerMemoryStreamingAttenuationViewModels = models.ToArray();
        }
        private void RefreshAutoStreamingEnabledViewModel()
        {
            // After the rebuild, the optimized-streaming properties and the toggle command's
            // CanExecute are refreshed, because OptimizedStreamingAvailable depends on whether the
            // new composite has an active adjustment.
            var autoStreamingVM = this.RefreshAdjustmentViewModel(this.OptimizedStreamingEnabledViewModel, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_AUTOSTREAMINGMEMORY) }, this.GetAutoStreamingEnabledAdjustment);
            this.OptimizedStreamingEnabledViewModel = autoStreamingVM;

            this.RaisePropertyChanged("OptimizedStreaming");
            this.RaisePropertyChanged("OptimizedStreamingAvailable");
            this.RaisePropertyChanged("OptimizedStreamingEnabled");
            this.RaisePropertyChanged("ShowOptimizedStreamingText");
            this.ToggleOptimizedStreamingCommand.FireCanExecuteChanged();
        }

        private void RefreshRemoteControlEnabledViewModel()
        {
            // Each accessory composite uses the never-apply-binaurally factory with a translated
            // label, and NeverShowImage hides its icon. A null result is stored as is, and
            // IsRemoteControlEnabled then reads false.
            var rcVm = this.RefreshAdjustmentViewModel(this.RemoteControlEnabledViewModel, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTECONTROLLABEL) }, this.GetRemoteControlEnabledViewModel);
            if (rcVm != null)
            {
                rcVm.NeverShowImage = true;
            }

            this.RemoteControlEnabledViewModel = rcVm;
        }

        private void RefreshRemoteControlOptionViewModel()
        {
            // Assigning through the property setter also rebuilds RemoteOptions around the new
            // composite.
            var rcTypeVm = this.RefreshAdjustmentViewModel(this.RemoteControlOptionViewModel, new OptionAdjustmentViewModelFactory(), side => this.GetInstrument(side).GetAdjustment(FittingInstrument.AdjustmentKeys.RemoteControlType));
            this.RemoteControlOptionViewModel = rcTypeVm;
        }

        // Is CPED Enabled
        private void RefreshCPEDEnabledViewModel()
        {
            // Its getter falls back to the legacy CPED key, so instruments that only have the
            // older adjustment name still produce a composite.
            var cpedVm = this.RefreshAdjustmentViewModel(this.CPEDEnabledViewModel, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_MOBILEDEVICELABEL) }, this.GetCPEDEnabledViewModel);

            if (cpedVm != null)
            {
                cpedVm.NeverShowImage = true;
            }

            this.CPEDEnabledViewModel = cpedVm;
        }

        private void RefreshRemoteMicEnabledViewModel()
        {
            var remoteMicEnabledVm = this.RefreshAdjustmentViewModel(this.RemoteMicEnabledViewModel, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTEMICLABEL) }, this.GetRemoteMicEnabledViewModel);

            if (remoteMicEnabledVm != null)
            {
                remoteMicEnabledVm.NeverShowImage = true;
            }

            this.RemoteMicEnabledViewModel = remoteMicEnabledVm;
        }

        private void RefreshMiniMobileEnabledViewModel()
        {
            // Same pattern as the other accessories: a translated label, no image, and a null
            // result stored unchanged.
            string miniMobileLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_MINIMOBILELABEL);
            var binauralStringComposite = new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory{ Name = miniMobileLabel };
            var vm = this.RefreshAdjustmentViewModel(this.MiniMobileEnabledViewModel, binauralStringComposite, this.GetMiniMobileEnabledViewModel);
            if (vm != null)
            {
                vm.NeverShowImage = true;
            }

            this.MiniMobileEnabledViewModel = vm;
        }

        private void RefreshLightningAdapterEnabledViewModel()
        {
            // Same pattern for the lightning adapter. IsLightningAdapterEnabled,
            // FavoriteButtonAvailable and ConfigureDevicesText all read this composite.
            string lightningLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_LIGHTNINGADAPTERLABEL);
            var binauralAccessoryFactory = new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = lightningLabel};
            var vm = this.RefreshAdjustmentViewModel(this.LightningAdapterEnabledViewModel, binauralAccessoryFactory, this.GetLightningAdapterEnabledViewModel);
            if (vm != null)
            {
                vm.NeverShowImage = true;
            }

            this.LightningAdapterEnabledViewModel = vm;
        }

        /// <summary>
        /// Needed for Zenrovio.Inspire.Control Binding
        /// </summary>
        private void RefreshAudioStreamingProperties()
        {
            // The enabled composite drives IsAudioStreamingEnabled and the streamer images. The
            // start/stop composite built next feeds the two start-mode warnings, which read the
            // taper of its selected choice.
            this.AudioStreamingEnabledViewModel = this.RefreshAdjustmentViewModel(this.AudioStreamingEnabledViewModel, new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory { Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ENABLELABEL) }, this.GetAudioStreamingEnabledAdjustment);
            if (this.AudioStreamingEnabledViewModel != null)
            {
                this.AudioStreamingEnabledViewModel.NeverShowImage = true;
            }

            this.AudioStreamingStartStopViewModel = this.RefreshAdjustmentViewModel(this.AudioStreamingStartStopViewModel, new OptionAdjustmentViewModelFactory(), side => this.GetInstrument(side).GetAdjustment(FittingInstrument.AdjustmentKeys.AudioStreamingMode));
        }

        private void RefreshSyncingInstructionsState()
        {
            // BuildSyncingInstructions creates only one of the two remote-control instruction view
            // models, chosen by this same test, so the test must give the same answer here as it
            // did at construction.
            if (this.BluetoothAccessoriesSupported)
            {
                this.BluetoothRemoteControlInstructionsViewModel.IsControlSelected = this.IsRemoteControlEnabled;
            }
            else
            {
                // Note: when unpaired the control will get excluded, display instructions
                // to setup the device. 
                this.RemoteControlInstructionsViewModel.IsControlSelected = this.IsRemoteControlEnabled && !this.IsPaired;
            }

            // Unpair instructions appear only for a remote that is enabled and paired. IsPaired is
            // read from the instrument, so this method must run again after pairing or unpairing,
            // as both commands do.
            this.RemoteControlUnpairInstructionsViewModel.IsControlSelected = this.IsRemoteControlEnabled && this.IsPaired;
            this.RemoteMicInstructionsViewModel.IsControlSelected = this.IsRemoteMicEnabled;
            this.MiniMobileInstructionsViewModel.IsControlSelected = this.IsMiniMobileEnabled;
            this.CpedInstructionsViewModel.IsControlSelected = this.IsCPEDEnabled;
            this.LightningAdapterInstructionsViewModel.IsControlSelected = this.IsLightningAdapterEnabled;
        }

        /// <summary>
        /// This looks for an adjustment named "RemoteControlEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetRemoteControlEnabledViewModel(FittingInstrument fi)
        {
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteControlEnabled);
        }

        /// <summary>
        /// This looks for an adjustment named "AutoStreamingEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetAutoStreamingEnabledAdjustment(FittingInstrument fi)
        {
            // The same literal key that SetActive and SetInactive use for the position-change
            // handler.
            return fi.GetAdjustment("AutoStreamingEnabled");
        }

        /// <summary>
        /// This looks for an adjustment named "CPEDEnabled"/"CellPhoneEntertainmentDeviceEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetCPEDEnabledViewModel(FittingInstrument fi)
        {
            // Tries the current key first and the legacy key second, and returns null only when
            // neither exists.
            var adj = fi.GetAdjustment(FittingInstrument.AdjustmentKeys.IsCPEDEnabled);
            if (adj == null)
            {
                adj = fi.GetAdjustment(FittingInstrument.LegacyAdjustmentKeys.IsCPEDEnabled);
            }

            return adj;
        }

        /// <summary>
        /// This looks for an adjustment named "RemoteMicEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetRemoteMicEnabledViewModel(FittingInstrument fi)
        {
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.IsRemoteMicEnabled);
        }

        /// <summary>
        /// This looks for an adjustment named "MiniMobileEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetMiniMobileEnabledViewModel(FittingInstrument fi)
        {
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.IsMiniMobileEnabled);
        }

        /// <summary>
        /// This looks for an adjustment named "LightningAdapterEnabled" in the given FittingInstrument.
        /// </summary>
        /// <param name="fi">FittingInstrument from which to find this adjustment view model</param>
        /// <returns>The found adjustment, null if it doesn't exist</returns>
        private IAdjustment GetLightningAdapterEnabledViewModel(FittingInstrument fi)
        {
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.IsLightningAdapterEnabled);
        }

        private IAdjustment GetRemoteControlSpecialFeatureViewModel(Side side)
        {
            // Side.Left reads _LeftFI; every other side value, including Binaural, reads _RightFI.
            FittingInstrument fi = side == Side.Left ? this._LeftFI : this._RightFI;
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.RemoteControlSpecialFeature);
        }

        private IAdjustment GetAudioStreamingEnabledAdjustment(FittingInstrument fi)
        {
            return fi.GetAdjustment(FittingInstrument.AdjustmentKeys.AudioStreamingEnabled);
        }

        private IAdjustment GetMicrophoneAttenuation(FittingInstrument fi, int index)
        {
            // Builds the filtered memory key for microphone attenuation at this index and looks it
            // up, returning whatever GetAdjustment gives for that key.
            string key = FittingInstrument.GetFilteredMemoryAdjustmentName(index, MemoryAdjustmentFilter.AudioStreamingMicAttenPerMemory);
            return fi.GetAdjustment(key);
        }

        /// <summary>
        /// This function determines which streamer images are shown
        /// </summary>
        private void SetStreamerImages()
        {
            // Does nothing unless the audio streaming composite exists and is enabled and the CPED
            // composite exists. Otherwise the three streamer flags keep their previous values.
            if (this.AudioStreamingEnabledViewModel != null && this.AudioStreamingEnabledViewModel.IsEnabled && this.CPEDEnabledViewModel != null)
            {
                // Worked cases: streaming on and CPED on set both flags true. Streaming on alone
                // hides the CPED streamer but still shows a streamer. CPED on alone shows the CPED
                // streamer. Neither clears both flags. In the both-on case, ShowCPEDStreamer is
                // left unchanged.
                if (this.AudioStreamingEnabledViewModel.ActiveAdjustment != null
                && this.AudioStreamingEnabledViewModel.ActiveAdjustment.IsSelected && this.IsCPEDEnabled)
                {
                    this.ShowAnyStreamers = true;
                    this.ShowBothStreamers = true;
                }
                else
                {
                    this.ShowBothStreamers = false;
                    if (this.AudioStreamingEnabledViewModel.ActiveAdjustment != null
                    && this.AudioStreamingEnabledViewModel.ActiveAdjustment.IsSelected)
                    {
                        this.ShowCPEDStreamer = false;
                        this.ShowAnyStreamers = true;
                    }
                    else if (this.IsCPEDEnabled)
                    {
                        this.ShowCPEDStreamer = true;
                        this.ShowAnyStreamers = true;
                    }
                    else
                    {
                        this.ShowCPEDStreamer = false;
                        this.ShowAnyStreamers = false;
                    }
                }
            }
        }

        public bool FavoriteButtonAvailable
        {
            get
            {
                // A derived property with no notifying setter. Any code that changes the CPED,
                // remote control or lightning adapter state must raise FavoriteButtonAvailable
                // itself, as the toggle commands and the RemoteOptions handler do.
                return this.IsCPEDEnabled || this.IsRemoteControlEnabled || this.IsLightningAdapterEnabled;
            }
        }

        private void SetAddressPrefix()
        {
            // Chooses whose pairing prefix and barcode image to show: the CPED adjustment when the
            // CPED composite is enabled and selected, otherwise the remote control adjustment. The
            // resulting prefix later decides the address base in TranslateMulticastAddress.
            if (this.RemoteControlEnabledViewModel != null && this.CPEDEnabledViewModel != null)
            {
                string adjKey = FittingInstrument.AdjustmentKeys.IsRemoteControlEnabled;
                if (this.CPEDEnabledViewModel.ActiveAdjustment != null && this.CPEDEnabledViewModel.IsEnabled && this.CPEDEnabledViewModel.ActiveAdjustment.IsSelected)
                {
                    adjKey = FittingInstrument.AdjustmentKeys.IsCPEDEnabled;
                    this.RemoteAddressImage = CPED_ADDRESS_IMAGE;
                }
                else
                {
                    this.RemoteAddressImage = REMOTE_ADDRESS_IMAGE;
                }

                this.RemoteAddressPrefix = this.GetPrefixString(adjKey);
            }
        }
        private string GetPrefixString(string adj)
        {
            // Reads the adjustment on the side the remote control composite currently shows: Left
            // reads _LeftFI and any other side reads _RightFI. Returns null when the adjustment is
            // missing or does not implement IPairingAddressPrefix.
            var targetFI = this.RemoteControlEnabledViewModel.CurrentSide == Side.Left ? this._LeftFI : this._RightFI;
            var pairingAddressPrefix = targetFI.GetAdjustment(adj) as IPairingAddressPrefix;
            if (pairingAddressPrefix != null)
            {
                return pairingAddressPrefix.Prefix;
            }

            return null;
        }

        private void FittingDataChanged(object sender, EventArgs e)
        {
            // Raised by either instrument's fitting data. It only re-raises derived properties and
            // recomputes the streamer images; it does not rebuild the composites.
            this.RefreshPropertiesForFittingDataChanges();
        }

        private void RefreshPropertiesForFittingDataChanges()
        {
            // The pairing state and the start-mode warnings are recomputed from the instrument on
            // every read, so raising their names is all a fitting-data change needs.
            this.RaisePropertyChanged("MulticastAddress");
            this.RaisePropertyChanged("IsPaired");
            this.RaisePropertyChanged("IsUnpaired");
            this.RaisePropertyChanged("RemoteSyncingEnabled");
            this.RaisePropertyChanged("StreamingPerMemoryEnabled");
            this.RaisePropertyChanged("ManualStartWithIncorrectFavoriteButtonConfiguration");
            this.RaisePropertyChanged("AutomaticStartWithNoMediaStreamingMemories");
            this.RaisePropertyChanged("OptimizedStreaming");
            this.RaisePropertyChanged("OptimizedStreamingAvailable");
            this.RaisePropertyChanged("OptimizedStreamingEnabled");
            this.RaisePropertyChanged("ShowOptimizedStreamingText");
            this.RaisePropertyChanged("IsAudioStreamingEnabled");
            this.ToggleOptimizedStreamingCommand.FireCanExecuteChanged();
            this.SetStreamerImages();
        }

        private void streamAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The per-memory rows and streamer images follow the audio streaming switch
            // immediately.
            this.RaisePropertyChanged("StreamingPerMemoryEnabled");
            this.SetStreamerImages();
            // Position 1 counts as on here. RemoteSyncingEnabled is re-raised only when streaming
            // turns on while the remote control is selected, which needs the remote control
            // composite to exist with an active adjustment.
            if (e.NewPosition == 1 && this.RemoteControlEnabledViewModel.ActiveAdjustment.IsSelected)
            {
                this.RaisePropertyChanged("RemoteSyncingEnabled");
            }

            this.RaisePropertyChanged("PerMemoryStreamingAttenuationViewModels");
            this.RaisePropertyChanged("OptimizedStreaming");
            this.RaisePropertyChanged("ShowOptimizedStreamingText");
        }

        private void optimizedStreamingAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Refreshes the optimized-streaming bindings and the command's CanExecute, in the same
            // way as RefreshAutoStreamingEnabledViewModel.
            this.RaisePropertyChanged("OptimizedStreaming");
            this.RaisePropertyChanged("OptimizedStreamingAvailable");
            this.RaisePropertyChanged("OptimizedStreamingEnabled");
            this.RaisePropertyChanged("ShowOptimizedStreamingText");
            this.ToggleOptimizedStreamingCommand.FireCanExecuteChanged();
        }

        private void cpedOrLightningAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged("RemoteSyncingEnabled");
            this.RaisePropertyChanged("StreamingPerMemoryEnabled");
            this.RaisePropertyChanged("RemoteControlSpecialFeatureViewModel");
            this.RaisePropertyChanged("PerMemoryStreamingAttenuationViewModels");
            this.RaisePropertyChanged("OptimizedStreaming");
            this.RaisePropertyChanged("ShowOptimizedStreamingText");
            this.SetStreamerImages();
            // Turning CPED or the lightning adapter off (position 0) clears any typed pairing
            // address. Any positive position recomputes the prefix and image, which can switch
            // between the CPED and remote barcodes.
            if (e.NewPosition == 0 && !String.IsNullOrEmpty(this.UserEnteredMulticastAddress))
            {
                this.UserEnteredMulticastAddress = String.Empty;
            }
            if (e.NewPosition > 0)
                this.SetAddressPrefix();
        }
        private void rcAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged("RemoteSyncingEnabled");
            // Same clearing and prefix rule for the remote control adjustment, without the
            // streaming-related notifications.
            if (e.NewPosition == 0 && !String.IsNullOrEmpty(this.UserEnteredMulticastAddress))
            {
                this.UserEnteredMulticastAddress = String.Empty;
            }
            if (e.NewPosition > 0)
                this.SetAddressPrefix();
        }

        private void rcTypeAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The remote control type affects the special-feature composite and feeds the
            // manual-start warning.
            this.RaisePropertyChanged("RemoteControlSpecialFeatureViewModel");
            this.RaisePropertyChanged("ManualStartWithIncorrectFavoriteButtonConfiguration");
        }

        private void RemoteMicAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Remote mic and mini mobile changes affect only the attenuation rows and the syncing
            // flag.
            this.RaisePropertyChanged("PerMemoryStreamingAttenuationViewModels");
            this.RaisePropertyChanged("RemoteSyncingEnabled");
        }

        private void MiniMobileAdj_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged("PerMemoryStreamingAttenuationViewModels");
            this.RaisePropertyChanged("RemoteSyncingEnabled");
        }

        #endregion

        #region Optimized Streaming

        public bool OptimizedStreaming
        {
            get
            {
                // True only when the composite, its active adjustment and the selection are all
                // present and set; any missing link reads as false.
                return this.OptimizedStreamingEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        // ShowOptimized Streaming Text is only to show or not show the text block. In cases where the supportive streaming adjustment is not available. 
        public bool ShowOptimizedStreamingText
        {
            get
            {
                // Shows the text when optimized streaming is on but the current instrument
                // definition lacks AutoStreaming. In that same case
                // RefreshPerMemoryStreamingEnabled leaves out the auto-streaming memory row.
                return this.OptimizedStreaming && !this.GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming);

            }
        }
        
        #endregion

        #region ViewModels with IsEnabled from Instrument FittingData

        public bool ShowMobileMicStreamingOptions
        {
            get
            {
                // True when any accessory other than the remote control is selected. Audio
                // streaming alone does not count.
                return this.IsCPEDEnabled || this.IsRemoteMicEnabled || this.IsMiniMobileEnabled || this.IsLightningAdapterEnabled;
            }
        }

        private DelegateCommand _toggleOptimizedStreamingCommand;

        /// <summary>
        /// Command to toggle The Optimized/Auto streaming setting
        /// </summary>
        public DelegateCommand ToggleOptimizedStreamingCommand
        {
            get
            {
                if (this._toggleOptimizedStreamingCommand == null)
                {
                    // Created once, on first read. Executing it flips the current
                    // OptimizedStreaming value, and CanExecute is OptimizedStreamingAvailable, so
                    // CanExecuteChanged must be fired after the composite is rebuilt.
                    this._toggleOptimizedStreamingCommand = new DelegateCommand(obj => this.SetOptimizedStreaming(!this.OptimizedStreaming), obj => this.OptimizedStreamingAvailable);
                }

                return this._toggleOptimizedStreamingCommand;
            }
        }

        /// <summary>
        /// Unlike the accessory toggles, this shows the stream-boost warning whenever a linked
        /// auto-streaming memory exists, even if the value did not change. The cursor is set before
        /// the try, so the restore in finally always pairs with it.
        /// </summary>
        private void SetOptimizedStreaming(bool value)
        {
            // Lock Cursor
            ApplicationCursorManager.SetCursor(CursorType.LOADINGAPPLICATION);
            try
            {
                bool linked = this.IsStreamBoostMemoryLinkedOnAnySide();
                if (this.OptimizedStreamingEnabledViewModel != null && this.OptimizedStreamingEnabledViewModel.ActiveAdjustment != null)
                {
                    this.OptimizedStreamingEnabledViewModel.ActiveAdjustment.IsSelected = value;
                }

                this.RaisePropertyChanged("OptimizedStreaming");
                this.RaisePropertyChanged("ShowOptimizedStreamingText");
                if (linked)
                {
                    SimpleCustomWpfMessageBox.Show(
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING_WARNING),
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING),
                        MessageBoxButtons.OK,
                        CustomMessageBoxIcon.Warning);
                }
            }
            finally
            {
                // Restore Cursor
                ApplicationCursorManager.RestoreFromCursor(CursorType.LOADINGAPPLICATION);
            }
        }

        internal bool IsStreamBoostMemoryLinkedOnAnySide()
        {
            // True when, on some fitted side, the set of linked memories contains at least one
            // auto-streaming memory and more than one memory in total. For example, memories 1 and
            // 4 linked, with 4 auto-streaming, gives true; an auto-streaming memory linked to
            // nothing gives false.
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                var linkedMems = GetInstrument(side).Instrument.Memories.LinkedMemories;
                if (linkedMems.Count(mem => mem.IsAutoStreamingMemory) > 0
                    && linkedMems.Count() > 1)
                {
                    return true;
                }
            }

            return false;
        }

        public bool OptimizedStreamingAvailable
        {
            get
            {
                // True whenever the composite has an active adjustment, whether or not that
                // adjustment is selected or enabled. This property is the toggle command's
                // CanExecute.
                return this.OptimizedStreamingEnabledViewModel?.ActiveAdjustment != null;
            }
        }

        public bool OptimizedStreamingEnabled
        {
            get
            {
                return this.OptimizedStreamingEnabledViewModel?.ActiveAdjustment?.IsEnabled ?? false;
            }
        }

        public bool RemoteSyncingEnabled
        {
            get
            {
                // Any one accessory makes syncing available; audio streaming alone does not.
                return this.IsRemoteControlEnabled || this.IsCPEDEnabled || this.IsRemoteMicEnabled || this.IsMiniMobileEnabled || this.IsLightningAdapterEnabled;
            }
        }

        public bool StreamingPerMemoryEnabled
        {
            get
            {
                // Unlike the Is...Enabled properties, this reads the audio streaming composite
                // directly. It expects RefreshAudioStreamingProperties to have produced a
                // composite with an active adjustment.
                return (this.AudioStreamingEnabledViewModel.IsEnabled && this.AudioStreamingEnabledViewModel.ActiveAdjustment.IsSelected) || this.IsCPEDEnabled || this.IsRemoteMicEnabled || this.IsMiniMobileEnabled || this.IsLightningAdapterEnabled;
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _optimizedStreamingEnabledViewModel;

        public BinauralBooleanAdjustmentCompositeViewModel OptimizedStreamingEnabledViewModel
        {
            get
            {
                return this._optimizedStreamingEnabledViewModel;
            }

            private set
            {
                // SetProperty notifies only when the reference changes. OptimizedStreaming and its
                // related properties are raised separately by the refresh method.
                this.SetProperty(ref this._optimizedStreamingEnabledViewModel, value);
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _RemoteControlEnabledViewModel;

        /// <summary>
        /// Adjustment to enable the Remote Control feature.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel RemoteControlEnabledViewModel
        {
            get { return this._RemoteControlEnabledViewModel; }
            private set { this.SetProperty(ref this._RemoteControlEnabledViewModel, value); }
        }

        private BinauralOptionAdjustmentCompositeViewModel _RemoteControlOptionViewModel;

        /// <summary>
        /// Adjustment to enable the Remote Control feature.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RemoteControlOptionViewModel
        {
            get 
            { 
                return this._RemoteControlOptionViewModel; 
            }
            
            // Does not use SetProperty. The notifications fire only for a non-null composite, and
            // a null composite only clears RemoteOptions.
            private set
            {
                this._RemoteControlOptionViewModel = value;
                if (this._RemoteControlOptionViewModel != null)
                {
                    // A new wrapper is built on every assignment. The RemoteOptions setter moves
                    // the SelectionChanged subscription from the old wrapper to the new one.
                    this.RemoteOptions = new RemoteControlOptionsViewModel(this._RemoteControlOptionViewModel);
                
                    this.RaisePropertyChanged("RemoteControlOptionViewModel");
                    this.RaisePropertyChanged("IsRemoteControlEnabled");
                    this.RaisePropertyChanged("AnyStreamersEnabled");
                    this.RaisePropertyChanged("ConfigureDevicesText");
                    this.RaisePropertyChanged("FavoriteButtonAvailable");
                }
                else
                {
                    this.RemoteOptions = null;
                }
            }
        }

        private void RemoteOptions_SelectionChanged(object sender, EventArgs e)
        {
            // Only the current wrapper can trigger this, because the RemoteOptions setter detaches
            // older wrappers.
            this.RaisePropertyChanged("FavoriteButtonAvailable");
        }

        private RemoteControlOptionsViewModel _remoteOptions;

        public RemoteControlOptionsViewModel RemoteOptions
        {
            get
            { 
                return this._remoteOptions;
            }
            
            private set
            {
                // The old wrapper is unsubscribed first, so a discarded wrapper can no longer
                // raise FavoriteButtonAvailable on this view model.
                if (this._remoteOptions != null)
                {
                    this._remoteOptions.SelectionChanged -= RemoteOptions_SelectionChanged;
                }

                this._remoteOptions = value;
                if (this._remoteOptions != null)
                {
                    this._remoteOptions.SelectionChanged += RemoteOptions_SelectionChanged;
                }

                this.RaisePropertyChanged("RemoteOptions");
            }
        }

        public bool IsRemoteControlEnabled
        {
            get
            {
                // Reads the composite live, so every toggle must raise it explicitly.
                return this.RemoteControlEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        private DelegateCommand _toggleRemoteControlEnabledCommand;

        public DelegateCommand ToggleRemoteControlEnabledCommand
        {
            get
            {
                // Created once and stored through ??. It toggles the remote control selection and
                // re-raises the derived flags. Unlike the streaming and accessory toggles, it does
                // not check for the stream-boost warning.
                return this._toggleRemoteControlEnabledCommand ?? (this._toggleRemoteControlEnabledCommand = new DelegateCommand(obj =>
                {
                    try
                    {
                        ApplicationCursorManager.SetCursor(CursorType.LOADINGAPPLICATION);
                        if (this._RemoteControlEnabledViewModel != null && this._RemoteControlEnabledViewModel.ActiveAdjustment != null)
                        {
                            this._RemoteControlEnabledViewModel.ActiveAdjustment.IsSelected = !this._RemoteControlEnabledViewModel.ActiveAdjustment.IsSelected;
                            this.RaisePropertyChanged("IsRemoteControlEnabled");
                            this.RaisePropertyChanged("IsCPEDEnabled");
                            this.RaisePropertyChanged("AnyStreamersEnabled");
                            this.RaisePropertyChanged("ConfigureDevicesText");
                            this.RaisePropertyChanged("ShowMobileMicStreamingOptions");
                            this.RaisePropertyChanged("CPedRemoteMicStreamingHeader");
                            this.RaisePropertyChanged("FavoriteButtonAvailable");
                            // Calls Reset directly, so RemoteOptions must exist whenever the
                            // remote control composite has an active adjustment. That holds when
                            // RefreshRemoteControlOptionViewModel produced a non-null option
                            // composite.
                            this.RemoteOptions.Reset();
                            this.RefreshSyncingInstructionsState();
                        }
                    }
                    finally
                    {
                        ApplicationCursorManager.RestoreFromCursor(CursorType.LOADINGAPPLICATION);
                    }
                }));
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _CPEDEnabledViewModel;

        public BinauralBooleanAdjustmentCompositeViewModel CPEDEnabledViewModel
        {
            get
            {
                return this._CPEDEnabledViewModel;
            }

            private set
            {
                // SetProperty returns true only when the reference changes. IsCPEDEnabled is
                // therefore re-raised here only when the composite is replaced; selection changes
                // are raised by the commands and handlers.
                if (this.SetProperty(ref this._CPEDEnabledViewModel, value))
                {
                    this.RaisePropertyChanged("IsCPEDEnabled");
                }
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _RemoteMicEnabledViewModel;

        public BinauralBooleanAdjustmentCompositeViewModel RemoteMicEnabledViewModel
        {
            get
            {
                return this._RemoteMicEnabledViewModel;
            }

            private set
            {
                // Same rule: IsRemoteMicEnabled is raised here only when the composite itself is
                // replaced.
                if (this.SetProperty(ref this._RemoteMicEnabledViewModel, value))
                {
                    this.RaisePropertyChanged("IsRemoteMicEnabled");
                }
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _MiniMobileEnabledViewModel;

        public BinauralBooleanAdjustmentCompositeViewModel MiniMobileEnabledViewModel
        {
            get
            {
                return this._MiniMobileEnabledViewModel;
            }

            private set
            {
                // Same rule for IsMiniMobileEnabled.
                if (this.SetProperty(ref this._MiniMobileEnabledViewModel, value))
                {
                    this.RaisePropertyChanged("IsMiniMobileEnabled");
                }
            }
        }

        private BinauralBooleanAdjustmentCompositeViewModel _LightningAdapterEnabledViewModel;

        public BinauralBooleanAdjustmentCompositeViewModel LightningAdapterEnabledViewModel
        {
            get
            {
                return this._LightningAdapterEnabledViewModel;
            }

            private set
            {
                // Same rule for IsLightningAdapterEnabled.
                if (this.SetProperty(ref this._LightningAdapterEnabledViewModel, value))
                {
                    this.RaisePropertyChanged("IsLightningAdapterEnabled");
                }
            }
        }

        private DelegateCommand _toggleLightningAdapterEnabledCommand;

        public DelegateCommand ToggleLightningAdapterEnabledCommand
        {
            get
            {
                if (this._toggleLightningAdapterEnabledCommand == null)
                {
                    this._toggleLightningAdapterEnabledCommand = new DelegateCommand(obj => 
                    {
                        // Passes the lightning composite to the toggle it shares with CPED.
                        this.ToggleLightingAdapterOrCPED(this.LightningAdapterEnabledViewModel);
                    });
                }

                return this._toggleLightningAdapterEnabledCommand;
            }
        }

        /// <summary>
        /// The CPED and lightning commands share this method. It samples the linked state and
        /// OptimizedStreaming before the toggle, as the remote mic path does, so the warning
        /// appears only when this toggle changed OptimizedStreaming while a linked auto-streaming
        /// memory exists.
        /// </summary>
        private void ToggleLightingAdapterOrCPED(BinauralBooleanAdjustmentCompositeViewModel adjustmentEnabledViewModel)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.LOADINGAPPLICATION);

                bool linked = this.IsStreamBoostMemoryLinkedOnAnySide();
                bool initialOptimizedStreaming = this.OptimizedStreaming;

                if (adjustmentEnabledViewModel != null && adjustmentEnabledViewModel.ActiveAdjustment != null)
                {
                    adjustmentEnabledViewModel.ActiveAdjustment.IsSelected = !adjustmentEnabledViewModel.ActiveAdjustment.IsSelected;
                    this.RaisePropertyChanged("IsLightningAdapterEnabled");
                    this.RaisePropertyChanged("IsCPEDEnabled");
                    this.RaisePropertyChanged("IsRemoteControlEnabled");
                    this.RaisePropertyChanged("AnyStreamersEnabled");
                    this.RaisePropertyChanged("ConfigureDevicesText");
                    this.RaisePropertyChanged("CPedRemoteMicStreamingHeader");
                    this.RaisePropertyChanged("ShowMobileMicStreamingOptions");
                    this.RaisePropertyChanged("FavoriteButtonAvailable");
                    this.RefreshSyncingInstructionsState();
                }
                if (linked && initialOptimizedStreaming != this.OptimizedStreaming)
                {
                    SimpleCustomWpfMessageBox.Show(
                       UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING_WARNING),
                       UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING),
                       MessageBoxButtons.OK,
                       CustomMessageBoxIcon.Warning);
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.LOADINGAPPLICATION);
            }
        }

        public bool IsCPEDEnabled
        {
            get
            {
                return this.CPEDEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        private DelegateCommand _toggleCPEDEnabledCommand;
        public DelegateCommand ToggleCPEDEnabledEnabledCommand
        {
            get 
            {
                if (this._toggleCPEDEnabledCommand == null)
                {
                    this._toggleCPEDEnabledCommand = new DelegateCommand(obj =>
                    {
                        // Passes the CPED composite to the shared toggle.
                        this.ToggleLightingAdapterOrCPED(this.CPEDEnabledViewModel);
                    });
                }

                return this._toggleCPEDEnabledCommand; 
            }
        }

        private BinauralOptionAdjustmentCompositeViewModel _RemoteControlSpecialFeatureViewModel;

        /// <summary>
        /// This adjustment enables remote control to show and upon button push will load memory configured in this control
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RemoteControlSpecialFeatureViewModel
        {
            get { return this._RemoteControlSpecialFeatureViewModel; }
            private set
            {
                this.SetProperty(ref this._RemoteControlSpecialFeatureViewModel, value);
            }
        }

        #endregion

        #region Warnings

        public bool ManualStartWithIncorrectFavoriteButtonConfiguration
        {
            get
            {
                // Conditions to throw Warning.
                // 1: Audio Streaming start up mode is "manual"
                // 2: Accessories including Remote are enabled
                // 3: Remote Configuration is different than "Re-Supply" or "Act as CPED" 
                var SpecAccBluetoothPlusForTesting = this.AudioStreamingStartStopViewModel != null && this.AudioStreamingStartStopViewModel.ActiveAdjustment.IsEnabled;
                // Casts the taper of the selected start/stop choice to int; a value of 1 makes
                // isManual true. The composite's active adjustment must exist whenever the
                // composite does.
                var isManual = this.AudioStreamingStartStopViewModel != null && this.AudioStreamingStartStopViewModel.ActiveAdjustment.SelectedChoice != null && (int)this.AudioStreamingStartStopViewModel.ActiveAdjustment.SelectedChoice.Taper == 1;
                var RCisEnabled = this.RemoteControlEnabledViewModel != null && this.RemoteControlEnabledViewModel.ActiveAdjustment.IsSelected;
                // CPED and lightning count only when their composite is enabled as well as
                // selected. The remote control needs only its selection.
                var CPEDisEnabled = this.CPEDEnabledViewModel.IsEnabled && this.CPEDEnabledViewModel.ActiveAdjustment.IsSelected;
                var LAisEnabled = this.LightningAdapterEnabledViewModel.IsEnabled && this.LightningAdapterEnabledViewModel.ActiveAdjustment.IsSelected;
                var SpecialFeatureisSupported = this.RemoteControlSpecialFeatureViewModel.ActiveAdjustment.IsEnabled;
                // A special-feature taper of 2 marks the valid configuration. A null choice gives
                // a null taper, and the lifted == then yields false.
                var SpecialFeatureIsSwitchline = this.RemoteControlSpecialFeatureViewModel.ActiveAdjustment.SelectedChoice?.Taper == 2;
                var deviceEnabled = RCisEnabled || CPEDisEnabled || LAisEnabled;
                var validScenario = SpecialFeatureisSupported && SpecialFeatureIsSwitchline && deviceEnabled;
                // Example: start/stop enabled, taper 1, remote control selected and the special
                // feature enabled with taper 2 make validScenario true, so there is no warning.
                // The same setup with special-feature taper 0 returns true and raises the warning.
                return SpecAccBluetoothPlusForTesting && isManual && !validScenario;

            }
        }

        public bool AutomaticStartWithNoMediaStreamingMemories
        { 
            get
            {
                // Conditions to throw Warning.
                // 1: Audio Streaming start up mode is "Automatic"
                // 2: No Memories have Audio Streaming Enabled
                var inst = this.GetACurrentFittingInstrument().Instrument;
                // An instrument whose definition lacks StreamMusic never triggers this warning.
                if (inst != null && !inst.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamMusic))
                {
                    return false;
                }
                bool SpecAccBluetoothPlusForTesting = this.AudioStreamingStartStopViewModel != null && this.AudioStreamingStartStopViewModel.ActiveAdjustment.IsEnabled;
                // Same start/stop reads as the manual warning, except that a taper of 0 makes
                // isAutomatic true.
                bool isAutomatic = this.AudioStreamingStartStopViewModel != null && this.AudioStreamingStartStopViewModel.ActiveAdjustment.SelectedChoice != null && (int)this.AudioStreamingStartStopViewModel.ActiveAdjustment.SelectedChoice.Taper == 0;
                
                bool anythingIsSelected = false;
                // Only non-auto-streaming memories count. Each composite is looked up by
                // memory-index position among the dictionary keys, as in
                // RefreshPerMemoryStreamingEnabled. One selected memory is enough to suppress the
                // warning.
                foreach (var mem in inst.Memories)
                {
                    if (!mem.IsAutoStreamingMemory)
                    {
                        var curVM = this.PerMemoryStreamingEnabledViewModels != null && this.PerMemoryStreamingEnabledViewModels.Count > mem.MemoryIndex ? this.PerMemoryStreamingEnabledViewModels.Keys.ElementAt(mem.MemoryIndex) : null;
                        if (curVM?.ActiveAdjustment?.IsSelected ?? false)
                        {
                            anythingIsSelected = true;
                        }
                    }
                }

                // Example: start/stop enabled, taper 0 and no listed memory selected give true.
                return SpecAccBluetoothPlusForTesting && isAutomatic && !anythingIsSelected;
            }
        }

        #endregion


        #region Syncing Bindings

        public string MulticastAddress
        {
            get
            {
                try
                {
                    // Shows the current side's remote control address as uppercase hex. Any
                    // exception while reading it, including a null eligible instrument, yields an
                    // empty string.
                    return this.TranslateMulticastAddress(this.GetInstrumentBasedOnCurrentSide().InstrumentRemoteControlFeature.RemoteControlAddress);
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        private string _UserEnteredMulticastAddress;
        public string UserEnteredMulticastAddress
        {
            get
            {
                return this._UserEnteredMulticastAddress;
            }

            set
            {
                // Holds the raw text typed for pairing. Unpairing clears it, as does turning the
                // remote control, CPED or lightning adapter off.
                this.SetProperty(ref this._UserEnteredMulticastAddress, value);
            }
        }
        private IList<IAudiologyInstrument> _Instruments;
        private IList<IAudiologyInstrument> FittingInstruments
        {
            get
            {
                // Built on first use and then cached, so later instrument changes are not picked
                // up. It holds the left instrument and then the right one, each only if present,
                // supporting RemoteControl and not flagged
                // InstrumentCannotPairToAllMemoryRemoteControl. This order makes the left
                // instrument the default in GetInstrumentBasedOnCurrentSide.
                if (this._Instruments == null)
                {
                    this._Instruments = new List<IAudiologyInstrument>();
                    if (this._LeftFI.Instrument != null && this._LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl) && !(this._LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InstrumentCannotPairToAllMemoryRemoteControl)))
                    {
                        this._Instruments.Add(this._LeftFI.Instrument);
                    }

                    if (this._RightFI.Instrument != null && this._RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl) && !(this._RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InstrumentCannotPairToAllMemoryRemoteControl)))
                    {
                        this._Instruments.Add(this._RightFI.Instrument);
                    }
                }

                return this._Instruments;
            }
        }

        public bool IsPaired
        {
            get
            {
                try
                {
                    // A null at any step, or an exception while reading, counts as not paired.
                    return this.GetInstrumentBasedOnCurrentSide()?.InstrumentRemoteControlFeature?.IsPairedWithRemoteControl ?? false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool IsUnpaired 
        {
            get 
            {
                // Always the negation of IsPaired, and raised together with it.
                return !this.IsPaired;
            }
        }

        #endregion Bindings

        #region Audio Streaming

        private BinauralBooleanAdjustmentCompositeViewModel _AudioStreamingEnabledViewModel;

        /// <summary>
        /// Adjustment to enable the Audio Streaming feature.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel AudioStreamingEnabledViewModel
        {
            get { return this._AudioStreamingEnabledViewModel; }
            private set
            {
                // Same rule as the other composites: IsAudioStreamingEnabled is raised here only
                // when the reference changes.
                if (this.SetProperty(ref this._AudioStreamingEnabledViewModel, value))
                {
                    this.RaisePropertyChanged("IsAudioStreamingEnabled");
                }
            }
        }

        public bool IsAudioStreamingEnabled
        {
            get
            {
                return this.AudioStreamingEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        private DelegateCommand _toggleAudioStreamingCommand;

        public DelegateCommand ToggleAudioStreamingCommand
        {
            get
            {
                if (this._toggleAudioStreamingCommand == null)
                {
                    // Created once. It toggles only when the composite exists, is enabled and has
                    // an active adjustment. The linked state is sampled first, so the warning
                    // appears only when OptimizedStreaming actually changed.
                    this._toggleAudioStreamingCommand = new DelegateCommand(obj =>
                    {
                        try
                        {
                            ApplicationCursorManager.SetCursor(CursorType.LOADINGAPPLICATION);
                            bool linked = this.IsStreamBoostMemoryLinkedOnAnySide();
                            bool initialOptimizedStreaming = this.OptimizedStreaming;
                            if (this.AudioStreamingEnabledViewModel != null && this.AudioStreamingEnabledViewModel.IsEnabled && this.AudioStreamingEnabledViewModel.ActiveAdjustment != null)
                            {
                                this.AudioStreamingEnabledViewModel.ActiveAdjustment.IsSelected = !this.AudioStreamingEnabledViewModel.ActiveAdjustment.IsSelected;
                            }

                            this.RaisePropertyChanged("IsAudioStreamingEnabled");
                            if (linked && initialOptimizedStreaming != this.OptimizedStreaming)
                            {
                                SimpleCustomWpfMessageBox.Show(
                                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING_WARNING),
                                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMBOOSTWARNING),
                                    MessageBoxButtons.OK,
                                    CustomMessageBoxIcon.Warning);
                            }
                        }
                        finally
                        {
                            ApplicationCursorManager.RestoreFromCursor(CursorType.LOADINGAPPLICATION);
                        }
                    });
                }

                return this._toggleAudioStreamingCommand;
            }
        }

        private DelegateCommand _toggleRemoteMicCommand;

        public DelegateCommand ToggleRemoteMicEnabledCommand
        {
            get
            {
                if (this._toggleRemoteMicCommand == null)
                {
                    this._toggleRemoteMicCommand = new DelegateCommand(obj =>
                    {
                        // Passes the remote mic composite to the toggle it shares with mini
                        // mobile.
                        this.ToggleRemoteMicAccessoryEnabledAdjustment(this.RemoteMicEnabledViewModel);
                    });
                }

                return this._toggleRemoteMicCommand;
            }
        }

        private DelegateCommand _toggleMiniMobileEnabledCommand;

        public DelegateCommand ToggleMiniMobileEnabledCommand
        {
            get
            {
                if (this._toggleMiniMobileEnabledCommand == null)
                {
                    this._toggleMiniMobileEnabledCommand = new DelegateCommand(obj =>
                    {
                        // Passes the mini mobile composite to the same shared toggle.
                        this.ToggleRemoteMicAccessoryEnabledAdjustment(this.MiniMobileEnabledViewModel);        
                    });
                }

                return this._toggleMiniMobileEnabledCommand;
            }
        }

        private BinauralOptionAdjustmentCompositeViewModel _AudioStreamingStartStopViewModel;
        public BinauralOptionAdjustmentCompositeViewModel AudioStreamingStartStopViewModel
        {
            get 
            {
                return this._AudioStreamingStartStopViewModel;
            }
            
            private set 
            {
                // Notifies only for non-null values, so assigning null leaves bindings on the
                // previous composite until some other notification occurs.
                this._AudioStreamingStartStopViewModel = value;
                if (this._AudioStreamingStartStopViewModel != null)
                {
                    this.RaisePropertyChanged("AudioStreamingStartStopViewModel");
                }
            }
        }

        private Dictionary<BinauralBooleanAdjustmentCompositeViewModel, BinauralToolTip> _PerMemoryStreamingEnabledViewModels;
        
        public Dictionary<BinauralBooleanAdjustmentCompositeViewModel, BinauralToolTip> PerMemoryStreamingEnabledViewModels
        {
            get
            {
                return this._PerMemoryStreamingEnabledViewModels;
            }
            
            set
            {
                // Same rule: assigning null raises no change notification.
                this._PerMemoryStreamingEnabledViewModels = value;

                if (this._PerMemoryStreamingEnabledViewModels != null)
                {
                    this.RaisePropertyChanged("PerMemoryStreamingEnabledViewModels");
                }
            }
        }

        private BinauralOptionAdjustmentCompositeViewModel[] _PerMemoryStreamingAttenuationViewModels;
        
        public BinauralOptionAdjustmentCompositeViewModel[] PerMemoryStreamingAttenuationViewModels
        {
            get
            {
                return this._PerMemoryStreamingAttenuationViewModels;
            }
            
            set
            {
                // Same rule: assigning null raises no change notification.
                this._PerMemoryStreamingAttenuationViewModels = value;

                if (this._PerMemoryStreamingAttenuationViewModels != null)
                {
                    this.RaisePropertyChanged("PerMemoryStreamingAttenuationViewModels");
                }
            }
        }

        public String AccessoriesInstructionText
        {
            get
            {
                // Fills the translated instruction with the remote label as the first placeholder
                // and the mobile device label as the second.
                return String.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_SOUNDTOUCHLINEINSTRUCTION),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_REMOTELABEL),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_MOBILEDEVICELABEL));
            }
        }

        #region Streamers

        private bool _ShowBothStreamers;
        /// <summary>
        /// Gets a value to tell if Both Activator And SoundTouch Streamers should be shown in Accessories Control
        /// </summary>
        public bool ShowBothStreamers
        {
            // SetStreamerImages writes this and the other two streamer flags; SetProperty raises a
            // change only when the value differs.
            get { return this._ShowBothStreamers; }
            set { this.SetProperty(ref this._ShowBothStreamers , value ); }
        }
        private bool _ShowCPEDStreamer;
        /// <summary>
        /// Gets bool to show SoundTouch Line2 Streamer
        /// </summary>
        public bool ShowCPEDStreamer
        {
            get { return this._ShowCPEDStreamer; }
            set { this.SetProperty(ref this._ShowCPEDStreamer , value ); }
        }
        private bool _ShowAnyStreamers;
        /// <summary>
        /// Gets bool to show either SoundTouch Line2 Streamer or Pair to Activator Streamer
        /// </summary>
        public bool ShowAnyStreamers
        {
            get { return this._ShowAnyStreamers; }
            set { this.SetProperty(ref this._ShowAnyStreamers , value); }
        }
        public bool AnyStreamersEnabled
        {
            get
            {
                // The widest check: audio streaming alone counts here, unlike in
                // RemoteSyncingEnabled.
                return this.IsCPEDEnabled || this.IsRemoteControlEnabled || this.IsAudioStreamingEnabled || this.IsRemoteMicEnabled || this.IsMiniMobileEnabled || this.IsLightningAdapterEnabled;
            }
        }

        /// <summary>
        /// TranslateMulticastAddress compares RemoteAddressPrefix with this value to choose
        /// 0x3E0000 rather than 0x3D0000 as the address base.
        /// </summary>
        private const String REMOTECONTROLCOMMDEVICE_ADDRESS_PREFIX = "3E";
        /// <summary>
        /// SetAddressPrefix sets this from the selected accessory's IPairingAddressPrefix. It is
        /// null when that adjustment has no prefix, and pairing then uses the 0x3D0000 base.
        /// </summary>
        private string _RemoteAddressPrefix;
        public string RemoteAddressPrefix
        {
            get
            {
                return this._RemoteAddressPrefix;
            }
            set
            {
                this.SetProperty(ref this._RemoteAddressPrefix, value);
            }
        }

        private string _RemoteAddressImage;
        public string RemoteAddressImage
        {
            get
            {
                return this._RemoteAddressImage;
            }
            set
            {
                this.SetProperty(ref this._RemoteAddressImage, value);
            }
        }

        public String ManualStartWarningAlertText
        { 
            get 
            {
                // The lightning-adapter wording is chosen whenever the current instrument has the
                // lightning adapter adjustment at all, selected or not. A null instrument selects
                // the favorite-button text. The quoted option label fills the single placeholder.
                var resourceName = this.GetACurrentFittingInstrument().Instrument?.Adjustments[FittingInstrument.AdjustmentKeys.IsLightningAdapterEnabled] != null ? InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_LIGHTNINGADAPTERMANUALSTARTWARNING : InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_MANUALSTARTFAVORITEBUTTONWARNING;
                return String.Format(
                   CultureInfo.InvariantCulture,
                   UITranslator.GetString(resourceName),
                   "\"" + UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_FAVORITEBUTTONOPTION_SWITCHLINEREHABAPP) + "\"");
            }
        }
        public String AutomaticStreamingWarningAlertText
        {
            get
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_AUTOSTARTNOMEMORYWARNING);
            }
        }

        public String ConfigureDevicesText
        {
            get
            {
                // Remote control and mobile device are mutually exclusive here: the mobile device
                // label appears only when the remote control is off. Labels are translated and
                // joined with " + ". For example, remote control, remote mic and audio streaming
                // on give those three labels in that order, and nothing enabled gives an empty
                // string.
                var strings = new List<InspireStringEnums.InspireStringKeys>();
                if (this.IsRemoteControlEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.ACCESSORIES_REMOTELABEL);
                }
                else if (this.IsCPEDEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.ACCESSORIES_MOBILEDEVICELABEL);
                }

                if (this.IsLightningAdapterEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_LIGHTNINGADAPTERLABEL);
                }

                if (this.IsRemoteMicEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTEMICLABEL);
                }

                if (this.IsMiniMobileEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_MINIMOBILELABEL);
                }

                if (this.IsAudioStreamingEnabled)
                {
                    strings.Add(InspireStringEnums.InspireStringKeys.ACCESSORIES_AUDIOSTREAMINGLABEL);
                }

                return string.Join(" + ", strings.Select(UITranslator.GetString));
            }
        }

        public bool IsRemoteMicEnabled
        {
            get
            {
                return this.RemoteMicEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        public bool IsMiniMobileEnabled
        {
            get
            {
                return this.MiniMobileEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        public bool IsLightningAdapterEnabled
        {
            get
            {
                return this.LightningAdapterEnabledViewModel?.ActiveAdjustment?.IsSelected ?? false;
            }
        }

        public string CPedRemoteMicStreamingHeader
        {
            get
            {
                // Four outcomes: CPED or lightning together with remote mic or mini mobile, CPED
                // or lightning alone, remote mic or mini mobile alone, or an empty string when
                // none of these is on.
                if (this.IsCPEDEnabled || this.IsLightningAdapterEnabled)
                {
                    if (this.IsRemoteMicEnabled || this.IsMiniMobileEnabled)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_CPEDREMOTEMICMINIMOBILESTREAMINGHEADER);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_CPEDSTREAMINGHEADER);
                    }
                }
                else if (this.IsRemoteMicEnabled || this.IsMiniMobileEnabled)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTEMICMINIMOBILESTREAMINGHEADER);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        private bool _showInstructionsPopup = false;
        /// <summary>
        /// The command below sets this popup flag. The setter is public, so the view can set it
        /// back to false.
        /// </summary>
        public bool ShowInstructionsPopup
        {
            get
            {
                return this._showInstructionsPopup;
            }
            set
            {
                this.SetProperty(ref this._showInstructionsPopup, value);
            }
        }

        public bool BluetoothAccessoriesSupported
        {
            get 
            {
                // The pattern match also rejects a null instrument, which reads as unsupported.
                return this.GetACurrentFittingInstrument().Instrument is IAudiologyInstrument inst && inst.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothAccessories);
            }
        }

        private SyncingInstructionsViewModel _remoteControlInstructionsViewModel;

        /// <summary>
        /// BuildSyncingInstructions creates only one of this and the Bluetooth variant, so the
        /// other one stays null.
        /// </summary>
        public SyncingInstructionsViewModel RemoteControlInstructionsViewModel
        {
            get
            {
                return this._remoteControlInstructionsViewModel;
            }
            set
            {
                this.SetProperty(ref this._remoteControlInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _bluetoothRemoteControlInstructionsViewModel;

        public SyncingInstructionsViewModel BluetoothRemoteControlInstructionsViewModel
        {
            get
            {
                return this._bluetoothRemoteControlInstructionsViewModel;
            }
            set
            {
                this.SetProperty(ref this._bluetoothRemoteControlInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _remoteControlUnpairInstructionsViewModel;

        public SyncingInstructionsViewModel RemoteControlUnpairInstructionsViewModel
        {
            get
            {
                return this._remoteControlUnpairInstructionsViewModel;
            }
            set
            {
                this.SetProperty(ref this._remoteControlUnpairInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _cpedInstructionsViewModel;

        public SyncingInstructionsViewModel CpedInstructionsViewModel
        {
            get
            {
                return this._cpedInstructionsViewModel;
            }
            set
            {
                this.SetProperty(ref this._cpedInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _remoteMicInstructionsViewModel;

        public SyncingInstructionsViewModel RemoteMicInstructionsViewModel
        {
            get
            {
                return this._remoteMicInstructionsViewModel;
            }
            set
            {
                this.SetProperty(ref this._remoteMicInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _miniMobileInstructionsViewModel;

        public SyncingInstructionsViewModel MiniMobileInstructionsViewModel
        {
            get
            {
                return this._miniMobileInstructionsViewModel;
            }

            private set
            {
                this.SetProperty(ref this._miniMobileInstructionsViewModel, value);
            }
        }

        private SyncingInstructionsViewModel _lightningAdapterInstructionsViewModel;

        public SyncingInstructionsViewModel LightningAdapterInstructionsViewModel
        {
            get
            {
                return this._lightningAdapterInstructionsViewModel;
            }

            private set
            {
                this.SetProperty(ref this._lightningAdapterInstructionsViewModel, value);
            }
        }

        public string AccessoriesScreenHeaderText
        {
            get
            {
                // Uses the same Bluetooth-accessories test as the instruction view models to
                // choose the header.
                return this.BluetoothAccessoriesSupported ? 
                  UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_BLUETOOTHSTREAMINGHEADER) :
                  UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIESHEADER_ACCESSORIES);
            }
        }

        public string SyncingDevicesText
        {
            get
            {
                // Uses the same Bluetooth test to choose the syncing tooltip.
                return this.BluetoothAccessoriesSupported ?
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_SYNCINGTOOLTIP_BLUETOOTHDEVICES) :
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_SYNCINGTOOLTIP_DEVICES);
            }
        }

        public string DevicesText
        {
            get
            {
                // Uses the same Bluetooth test to choose the devices header.
                return this.BluetoothAccessoriesSupported ?
                 UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_DEVICES) :
                 UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_STREAMINGHEADER_ASISTEDDEVICES);
            }
        }

        public ICommand PairCommand
        {
            get
            {
                if (this._PairCommand == null)
                {
                    this._PairCommand = new DelegateCommand (o =>
                    {
                        try
                        {
                            // The address writes for both instruments run inside one undo
                            // transaction, so a single undo reverts both. UndoTransactionEnd sits
                            // in finally, so the transaction is closed even if a step throws.
                            UndoManager.UndoTransactionBegin(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FITTING_UNDO_PAIRINGSETTING), CurrentSide);
                            var tempAdjustment = this.TranslateMulticastAddress(this.UserEnteredMulticastAddress);
                            // TranslateMulticastAddress returns 0 for invalid input, so an invalid
                            // entry writes nothing but still opens and closes an empty
                            // transaction. Example: "00FF" with prefix "3E" gives 0x3E00FF, which
                            // is 4063487.
                            if (tempAdjustment > 0)
                            {
                                foreach (var inst in this.FittingInstruments)
                                {
                                    // Each instrument's write has its own catch, so a failure on
                                    // one side does not stop the other, and the failure is
                                    // discarded.
                                    try
                                    {
                                        inst.InstrumentRemoteControlFeature.RemoteControlAddress = tempAdjustment;
                                    }
                                    catch
                                    {
                                    }
                                }
                            } 
                        }
                        finally
                        {
                            UndoManager.UndoTransactionEnd();
                        }

                        // These notifications sit after the try/finally, so they are skipped if an
                        // exception escapes it.
                        this.RaisePropertyChanged("MulticastAddress");
                        this.RaisePropertyChanged("IsPaired");
                        this.RaisePropertyChanged("IsUnpaired");
                        this.RefreshSyncingInstructionsState();   
                    });
                }

                return this._PairCommand;
            }
        }

        public ICommand UnpairCommand
        {
            get
            {
                if (this._UnpairCommand == null)
                {
                    this._UnpairCommand = new DelegateCommand(o =>
                    {
                        // Unpairs every eligible instrument without an undo transaction. Unlike
                        // pairing, an exception here is not caught and stops the remaining steps.
                        foreach (var inst in this.FittingInstruments)
                        {
                            inst.InstrumentRemoteControlFeature.UnpairFromRemoteControl();
                        }

                        this.RaisePropertyChanged("MulticastAddress");
                        this.RaisePropertyChanged("IsPaired");
                        this.RaisePropertyChanged("IsUnpaired");
                        this.UserEnteredMulticastAddress = String.Empty;
                        this.RefreshSyncingInstructionsState();
                        // The informational dialog appears only when the mobile device is enabled
                        // and selected and dialogs are not suppressed.
                        if (this.CPEDEnabledViewModel.IsEnabled && this.CPEDEnabledViewModel.ActiveAdjustment.IsSelected && !this.SuppressDialogsForUnitTests)
                        {
                            SimpleCustomWpfMessageBox.Show(
                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTEMICUNPAIRINGWARNINGMESSAGE), 
                                String.Empty, 
                                MessageBoxButtons.OK,
                                CustomMessageBoxIcon.None);
                        }
                    });
                }

                return this._UnpairCommand;
            }
        }

        /// <summary>
        /// Set by tests to skip the unpair message box. The stream-boost warnings do not check it.
        /// </summary>
        public bool SuppressDialogsForUnitTests { get; set; }

        public ICommand ShowInstructionsPopupCommand
        {
            get
            {
                if (this._showInstrcutionsPopupCommand == null)
                {
                    this._showInstrcutionsPopupCommand = new DelegateCommand(o =>
                        {
                            // Only opens the popup; closing it is left to whatever sets
                            // ShowInstructionsPopup back.
                            this.ShowInstructionsPopup = true;
                        });
                }

                return this._showInstrcutionsPopupCommand;
            }
        }

        private String TranslateMulticastAddress(int multicastAddress)
        {
            // "{0:X}" gives uppercase hex without padding: 0x3E00FF becomes "3E00FF", and 0
            // becomes "0".
            return string.Format(CultureInfo.InvariantCulture, "{0:X}", multicastAddress);
        }

        private int TranslateMulticastAddress(string userEnteredMulticastAddress)
        {
            int enteredValue;
            // Accepts exactly four characters, parsed as hex in the invariant culture. HexNumber
            // also allows leading and trailing whitespace, so " FFF" parses as 0xFFF. Null, any
            // other length, or non-hex text returns 0.
            if (userEnteredMulticastAddress != null && userEnteredMulticastAddress.Length == 4
                && int.TryParse(userEnteredMulticastAddress, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out enteredValue))
            {
                // Example: "1A2B" with prefix "3E" gives 0x3E1A2B, and with any other or a null
                // prefix gives 0x3D1A2B. The entered value lies between 0x0000 and 0xFFFF, so the
                // sum stays inside the base's 65536-wide block and never overflows int.
                if (this.RemoteAddressPrefix == REMOTECONTROLCOMMDEVICE_ADDRESS_PREFIX)
                {
                    return (int)(0x3E0000 + enteredValue);
                }
                else
                {
                    return (int)(0x3D0000 + enteredValue);
                }
            }

            return 0;
        }

        /// <summary>
        /// This function retrieves the current instrument based on left, right the currentSide field.
        /// </summary>
        /// <returns>Current instrument.</returns>
        private IAudiologyInstrument GetInstrumentBasedOnCurrentSide()
        {
            // Binaural, None and Undefined fall back to the first eligible instrument, which is
            // the left one when both qualify. A specific side returns that side's instrument, or
            // null when that side is not eligible.
            if (this.CurrentSide == Side.Binaural || this.CurrentSide == Side.None || this.CurrentSide == Side.Undefined)
            {
                return this.FittingInstruments.FirstOrDefault();
            }
            else
            {
                return this.FittingInstruments.Where(fi => fi.Side == this.CurrentSide).FirstOrDefault();
            }
        }

        private void BuildSyncingInstructions()
        {
            // Called from the constructor. It creates either the Bluetooth or the classic
            // remote-control instructions, depending on BluetoothAccessoriesSupported, and always
            // creates the unpair, CPED, remote mic, mini mobile and lightning adapter
            // instructions. TextToBold is set only on the unpair and CPED instructions.
            if (this.BluetoothAccessoriesSupported)
            {
                this.BluetoothRemoteControlInstructionsViewModel = new SyncingInstructionsViewModel(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGSTEP_BLUETOOTHREMOTECONTROLSTEP),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_CLICKONBLUETOOTHDEVCIES));
            }
            else
            {
                this.RemoteControlInstructionsViewModel = new SyncingInstructionsViewModel(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_REMOTELABEL),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_REMOTECONTROL));
            }
           
            this.RemoteControlUnpairInstructionsViewModel = new SyncingInstructionsViewModel(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_REMOTELABEL),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_UNPAIR))
                {
                    TextToBold = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGSTEP_UNPAIRINGSTEP)
                };

            this.CpedInstructionsViewModel = new SyncingInstructionsViewModel(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.ACCESSORIES_MOBILEDEVICELABEL),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_CPED))
                {
                    TextToBold = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGSTEP_CONNECTSTEP)
                };

            this.RemoteMicInstructionsViewModel = new SyncingInstructionsViewModel(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_REMOTEMICLABEL),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_REMOTEMIC));

            this.MiniMobileInstructionsViewModel = new SyncingInstructionsViewModel(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_MINIMOBILELABEL),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_MINIMOBILE));

            this.LightningAdapterInstructionsViewModel = new SyncingInstructionsViewModel(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_LIGHTNINGADAPTERLABEL),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESSCONFIGURATION_ONBOARDINGINSTRUCTION_LIGHTNINGADAPTER));
        }

        #region commands
        /// <summary>
        /// The PairCommand, UnpairCommand and ShowInstructionsPopupCommand getters assign these
        /// fields lazily, on first read.
        /// </summary>
        private ICommand _PairCommand;
        private ICommand _UnpairCommand;
        private ICommand _showInstrcutionsPopupCommand;
        #endregion
        #endregion Syncing
        #endregion
    }
}
