/*
 * Backs a memory-link toggle button tied to one ear. Its command links or unlinks every memory on
 * the eligible ears inside one named transaction. When one-way linking is enabled in user
 * preferences, the command also switches the instruments' active linking style between Binaural
 * and ChannelOrientedGroup. While active, it listens to that preference and to the linked-memories
 * collection of each selected ear, turning those events into notifications for IsMemoryLinked,
 * MemoryLinkingStyle and MemoryLinkButtonShouldBeChecked, which are computed on every read.
 * Whether the command can run depends on CurrentSide, so CanExecute is queried again when
 * CurrentSide changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;

using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LinkedMemoryButtonViewModel : AdjustmentFittingViewModel
    {
        #region Private members

        /// <summary>
        /// Gives EnableOneWayMemoryLinking and its change event; each view model creates its own.
        /// </summary>
        private GeneralTabUserPreferencesFacade _generalTabFacade;
        /// <summary>
        /// The ear this button belongs to; the command is enabled, and IsMemoryLinked looks, only
        /// where it overlaps CurrentSide.
        /// </summary>
        private Side _AssociatedSide;
        /// <summary>
        /// Created on the first read of LinkMemoryCommand, so it can still be null when
        /// OnPropertyChanged runs.
        /// </summary>
        private DelegateCommand _LinkMemoryCommand;
        /// <summary>
        /// Limits which ears the command edits; the default Binaural allows both.
        /// </summary>
        private Side _linkingExplicitlyEnabledSide = Side.Binaural;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// associatedSide is supplied by the composition container, just like the context.
        /// </summary>
        [ImportingConstructor]
        public LinkedMemoryButtonViewModel(Side associatedSide, IFittingViewModelContext context)
            : base(context)
        {
            _AssociatedSide = associatedSide;
            this._generalTabFacade = new GeneralTabUserPreferencesFacade();
        }

        #endregion Constructors

        #region MVC overrides

        /// <summary>
        /// Subscribes to the linked-memories events of each single ear in CurrentSide as it is at
        /// activation.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            this._generalTabFacade.EnableOneWayMemoryLinkingChanged += GeneralUserPreferences_EnableOneWayMemoryLinkingChanged;
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                this.GetInstrument(side).Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;
                this.GetInstrument(side).Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged += LinkedMemories_ActiveMemoryLinkingStyleChanged;
            }
        }

        /// <summary>
        /// Base deactivation runs first, then the same handlers are detached for each single ear of
        /// CurrentSide.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            this._generalTabFacade.EnableOneWayMemoryLinkingChanged -= GeneralUserPreferences_EnableOneWayMemoryLinkingChanged;
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                this.GetInstrument(side).Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;
                this.GetInstrument(side).Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged -= LinkedMemories_ActiveMemoryLinkingStyleChanged;
            }
        }

        /// <summary>
        /// The two computed properties are raised again because their values depend on the data
        /// just refreshed.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            this.OnPropertyChanged("IsMemoryLinked");
            this.OnPropertyChanged("MemoryLinkButtonShouldBeChecked");
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName); //always let the base class handle its business first

            // CanExecuteLinkMemory depends on CurrentSide, so a side change must make WPF query it
            // again.
            if(propertyName == "CurrentSide" && _LinkMemoryCommand != null)
            {
                _LinkMemoryCommand.FireCanExecuteChanged();
            }
        }

        #endregion MVC overrides

        #region Commands

        private bool CanExecuteLinkMemory(object parameter)
        {
            // Example: associated Left with CurrentSide Binaural overlaps, so the result is true;
            // with CurrentSide Right it is false.
            return new SideHelper(this.CurrentSide).DoesSideIntersect(this._AssociatedSide);
        }

        internal Side LinkingExplicitlyEnabledSide
        {
            get
            {
                return _linkingExplicitlyEnabledSide;
            }
            set
            {
                // Raises a notification on every assignment, even when the value is unchanged.
                _linkingExplicitlyEnabledSide = value;
                OnPropertyChanged("LinkingExplicitlyEnabledSide");
            }
        }

        private void ExcuteLinkMemory(object parameter)
        {
            // Checks again because Execute can be invoked without a prior CanExecute.
            if (!CanExecuteLinkMemory(parameter))
            {
                return;
            }

            try
            {
                // The finally block resets the wait cursor, even when linking throws.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                bool initialMemoryLinkStatus = this.IsMemoryLinked;
                bool enableOrEliminate = false;

                string TransactionName = this.MemoryLinkingStyleFromPreferences == MemoryLinkingStyle.ChannelOrientedGroup ?
                            Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.TRANSACTIONNAME_LinkingGroup) :
                                Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.TRANSACTIONNAME_LinkingBinaural);

                // A single ear uses that instrument's event transaction; two ears use one binaural
                // transaction, so changes to both ears are grouped under one name.
                using (this.CurrentSide.IsSingleSide() ? this.GetInstrument(this.CurrentSide).CreateEventTransaction(TransactionName) : BinauralTransactionManager.CreateBinauralFittingDataTransaction(TransactionName))
                {
                    // In one-way mode: linked with Group switches to Binaural and unlinks; linked
                    // with Binaural switches to Group and links; unlinked with Binaural switches
                    // to Group and links; unlinked with Group changes no style and leaves
                    // enableOrEliminate false, so memories are removed.
                    if (this._generalTabFacade.EnableOneWayMemoryLinking)
                    {
                        if (initialMemoryLinkStatus && this.MemoryLinkingStyle == MemoryLinkingStyle.ChannelOrientedGroup)
                        {
                            this.SetInstrumentLinkingStyle(MemoryLinkingStyle.Binaural);
                            enableOrEliminate = false;
                        }
                        else if (initialMemoryLinkStatus && this.MemoryLinkingStyle == MemoryLinkingStyle.Binaural)
                        {
                            this.SetInstrumentLinkingStyle(MemoryLinkingStyle.ChannelOrientedGroup);
                            enableOrEliminate = true;
                        }
                        else if (!initialMemoryLinkStatus && this.MemoryLinkingStyle == MemoryLinkingStyle.Binaural)
                        {
                            this.SetInstrumentLinkingStyle(MemoryLinkingStyle.ChannelOrientedGroup);
                            enableOrEliminate = true;
                        }
                    }
                    else
                    {
                        // Without one-way mode this is a plain toggle: linked becomes unlinked,
                        // and the other way round.
                        enableOrEliminate = !initialMemoryLinkStatus;
                    }

                    // In one-way mode every supported ear is edited, whatever the selection;
                    // otherwise only the ears in CurrentSide are. Either way
                    // LinkingExplicitlyEnabledSide filters them further.
                    Side sideUsedForLinkButton = !this._generalTabFacade.EnableOneWayMemoryLinking ? this.CurrentSide : this.SupportedSide;
                    foreach (Side side in sideUsedForLinkButton.GetSingleSideIterator())
                    {
                        if (new SideHelper(side).DoesSideIntersect(this.LinkingExplicitlyEnabledSide))
                        {
                            Zenrovio.Hia.Audiology.Instrument.Memories currentInstrumentMemories = this.GetInstrument(side).Instrument.Memories;
                            foreach (IMemory currentMemory in currentInstrumentMemories)
                            {
                                if (enableOrEliminate)
                                {
                                    // Every memory of the ear is added or removed, so linking is
                                    // all or nothing per ear.
                                    currentInstrumentMemories.LinkedMemories.Add(currentMemory);
                                }
                                else
                                {
                                    currentInstrumentMemories.LinkedMemories.Remove(currentMemory);
                                }
                            }
                        }
                    }

                    // IsMemoryLinked is read after the changes, so the tracking call records the
                    // resulting state, not the initial one.
                    if (this.IsMemoryLinked)
                    {
                        bool isChannelGroup = this.MemoryLinkingStyle == MemoryLinkingStyle.ChannelOrientedGroup;
                        Zenrovio.DataTracking.TrackData.TrackMemoryLinked("All", isChannelGroup);
                    }
                    else
                    {
                        bool isChannelGroup = this.MemoryLinkingStyle == MemoryLinkingStyle.ChannelOrientedGroup;
                        Zenrovio.DataTracking.TrackData.TrackMemoryUnlinked("All", isChannelGroup);
                    }
                }
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        private void SetInstrumentLinkingStyle(MemoryLinkingStyle style)
        {
            // Always sets both ears, whatever CurrentSide is, skipping an ear without an
            // Instrument, so both ears share one style.
            foreach(Side side in Side.Binaural.GetSingleSideIterator())
            {
                var instrument = this.GetInstrument(side).Instrument;
                if (instrument != null)
                {
                    instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle = style;
                }
            }

            // The checked state depends on the style; MemoryLinkingStyle itself is raised by the
            // instruments' style-changed event handler.
            this.OnPropertyChanged("MemoryLinkButtonShouldBeChecked");
        }

        #endregion Commands

        #region Event Handlers

        #region Model Events

        #region Linked Memory changes

        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            // Both properties are computed from the linked-memories collections, so each change
            // raises them again.
            this.OnPropertyChanged("IsMemoryLinked");
            this.OnPropertyChanged("MemoryLinkButtonShouldBeChecked");
        }

        private void LinkedMemories_ActiveMemoryLinkingStyleChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged<MemoryLinkingStyle>(() => this.MemoryLinkingStyle);
        }

        #endregion Linked Memory changes

        #region UserPreferences changes

        private void GeneralUserPreferences_EnableOneWayMemoryLinkingChanged()
        {
            // The preference decides both the style from preferences and how the checked state is
            // computed.
            this.OnPropertyChanged("MemoryLinkingStyleFromPreferences");
            this.OnPropertyChanged("MemoryLinkButtonShouldBeChecked");
        }

        #endregion UserPreferences changes

        #endregion Model Events

        #endregion Event Handlers

        #region Properties

        public ICommand LinkMemoryCommand
        {
            get
            {
                if (this._LinkMemoryCommand == null)
                {
                    // The command's CanExecute comes from CurrentSide and the associated ear, and
                    // its Execute from the toggle logic above.
                    this._LinkMemoryCommand = new DelegateCommand(ExcuteLinkMemory, CanExecuteLinkMemory);
                }

                return this._LinkMemoryCommand;
            }
        }

        public bool IsMemoryLinked
        {
            get
            {
                // An empty intersection gives no ears to check, so the result is false.
                Side side = new SideHelper(this._AssociatedSide).GetIntersection(this.CurrentSide);
                
                foreach (Side singleSide in side.GetSingleSideIterator())
                {   
                    // Determine if any memories are linked
                    if (this.GetInstrument(singleSide).Instrument.Memories.LinkedMemories.Count > 0)
                    {
                        // Returns true as soon as any ear has at least one linked memory; for
                        // example, if the left ear has one and the right has none, the result is
                        // true.
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// This property returns the memory linking style on the instrument
        /// </summary>
        public MemoryLinkingStyle MemoryLinkingStyle
        {
            get
            {
                // Reads only one current fitting instrument, relying on SetInstrumentLinkingStyle
                // writing the same style to both ears.
                return this.GetACurrentFittingInstrument().Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle;
            }
        }

        /// <summary>
        /// This property will return the Memory Linking style enabled in the preferences tab.  Default is Binaural.
        /// </summary>
        public MemoryLinkingStyle MemoryLinkingStyleFromPreferences
        {
            get
            {
                return this._generalTabFacade.EnableOneWayMemoryLinking ? MemoryLinkingStyle.ChannelOrientedGroup : MemoryLinkingStyle.Binaural;
            }
        }

        public bool MemoryLinkButtonShouldBeChecked
        {
            get
            {
                // In one-way mode "checked" means the style is ChannelOrientedGroup, even when no
                // memory is linked.
                if (this.MemoryLinkingStyleFromPreferences == MemoryLinkingStyle.ChannelOrientedGroup) //linking can be onewayORbinaural
                {
                    if (this.MemoryLinkingStyle == MemoryLinkingStyle.ChannelOrientedGroup)
                    {
                        return true;
                    }
                    return false;
                }
                else //linking can be binaural or not at all (inactive)
                {
                    // Otherwise "checked" simply follows IsMemoryLinked.
                    return this.IsMemoryLinked ? true : false; //if memory-linking is active, return true; if it's inactive, return false
                }
            }
        }
        #endregion Properties
    }
}
