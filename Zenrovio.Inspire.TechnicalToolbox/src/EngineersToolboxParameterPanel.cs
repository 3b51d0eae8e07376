/*
 * Shows an instrument's engineering parameters in two read-only grids, one per side, each with its
 * own memory-type combo, text filter, changes-only checkbox, refresh button and save button.
 * Construction fills each combo from the firmware parameter map. For a live device the list is
 * narrowed by the content flags it reported. Selecting an entry reads that memory type into a new
 * filtered list bound to the side's grid. Finished adjustment sequences, the refresh buttons and
 * the pass-through checkboxes all reread through one path. That path moves to the UI thread, can
 * keep only rows whose digital value moved since the previous read, then stores this read as the
 * new baseline and reapplies the side's text filter. Save writes the selected memory type, or the
 * whole instrument for the "All" entry, to an XML file, optionally with per-channel minimum and
 * maximum values added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Two-sided panel (right in the first split pane, left in the second) that lists an
    /// instrument's engineering parameters per memory type. Each side is handled only while its
    /// fitting context is valid, and every handler repeats that check.
    /// </summary>
    public sealed class EngineersToolboxParameterPanel : UserControl
    {
        /// <summary>
        /// Source of both side contexts. Most paths ask it for IsValidContext before touching a
        /// side's instrument, and Dispose repeats the constructor's checks to unsubscribe the same
        /// handlers.
        /// </summary>
        private readonly FittingModel _Fitting;

        #region Member Variables
        /// <summary>
        /// Full parameter list from the most recent read for this side. The text filter and the row
        /// tooltips both work on this list.
        /// </summary>
        private FilteredBindingList<DisplayParametersFromMultiMemorys> leftFilteredDisplayParameterList;
        /// <summary>
        /// Right-side counterpart. A new instance is created on each read, so
        /// ApplyRightParameterFilter and the right tooltip handler work on the latest read rather
        /// than on an earlier one.
        /// </summary>
        private FilteredBindingList<DisplayParametersFromMultiMemorys> rightFilteredDisplayParameterList;

        /// <summary>
        /// List from the previous display of this side. GetChangedParameters compares against it,
        /// so it must still hold the old data when a new read is compared.
        /// </summary>
        private FilteredBindingList<DisplayParametersFromMultiMemorys> _leftFilteredDisplayParameterList;
        /// <summary>
        /// Right-side baseline. During a read it briefly holds what the grid is bound to, either
        /// the changed rows or the full list. At the end of the read it is replaced with a separate
        /// list over the full read.
        /// </summary>
        private FilteredBindingList<DisplayParametersFromMultiMemorys> _rightFilteredDisplayParameterList;

        /// <summary>
        /// Last text typed into each side's filter box. It is kept apart from the lists so it can
        /// be put on each freshly built list after every read. An empty string means no filter.
        /// </summary>
        private string _RightParameterFilter = string.Empty;
        private string _LeftParameterFilter = string.Empty;

        /// <summary>
        /// Designer text of the changes-only checkbox, captured before Load appends the firmware
        /// configuration, so the suffix is rebuilt from the same base each time and never stacks.
        /// </summary>
        private readonly string _displayRightParameterChangesOnly;
        /// <summary>
        /// Left counterpart, captured in the constructor for the same reason as the right one.
        /// </summary>
        private readonly string _displayLeftParameterChangesOnly;
        #endregion //Member Variables

        #region Properties
        /// <summary>
        /// Gives access to the communications manager. Filling the combos uses it to look up the
        /// connected instrument, the blocks it read and its firmware definition support.
        /// </summary>
        public ICommunicationsServiceProvider _commServices;
        #endregion //Properties

        #region Construction/Destruction
        /// <summary>
        /// Expects a fitting whose two contexts can be asked for validity. A side whose context is
        /// invalid gets no event subscription and an empty combo, and Load later disables its
        /// controls.
        /// </summary>
        public EngineersToolboxParameterPanel(FittingModel Fitting, 
            ICommunicationsServiceProvider commServices)
        {
            _Fitting = Fitting;
            this._commServices = commServices;

            this.Dock = System.Windows.Forms.DockStyle.Fill;

            this.InitializeComponent();

            //Subscribe to position changed events for each side's instrument
            if (_Fitting.LeftContext.IsValidContext)
            {
                // Subscribed only for valid contexts, so a missing side never raises a refresh.
                // The handlers are removed in Dispose.
                _Fitting.LeftContext.Instrument.AdjustmentPositionChangeSequenceFinished +=
                    LeftInstrument_AdjustmentPositionChangeSequenceFinished;
            }

            if (_Fitting.RightContext.IsValidContext)
            {
                _Fitting.RightContext.Instrument.AdjustmentPositionChangeSequenceFinished +=
                    RightInstrument_AdjustmentPositionChangeSequenceFinished;
            }           

            // Right is filled first, so the right side's initial read finishes before the left
            // side's combo is built and read.
            this.PopulateMemoryTypeComboBox(Side.Right, this.cboRightMemoryType);
            this.PopulateMemoryTypeComboBox(Side.Left, this.cboLeftMemoryType);

            // Read here, before Load changes the checkbox text in
            // DisplayInstrumentFirmwareConfiguration.
            this._displayRightParameterChangesOnly = this.chkRightDisplayOnlyChanges.Text;
            this._displayLeftParameterChangesOnly = this.chkLeftDisplayOnlyChanges.Text;

            // Runs after the initial reads, so those reads used the pass-through checkboxes'
            // designer state, unchecked, and no pass-through handler existed yet to trigger
            // another refresh.
            InitializeAdaptiveExpansionCheckboxes();
        }
        #endregion //Construction/Destruction

        #region Event Handlers
        private void LeftInstrument_AdjustmentPositionChangeSequenceFinished(object sender, EventArgs e)
        {
            // false keeps the changes-only setting, so a finished adjustment can be shown as a
            // diff against the previous read.
            this.DisplayParameterDataInGrid(false, Side.Left);
        }

        /// <summary>
        /// Right-side counterpart. The rows moved by the adjustment are shown against the right
        /// side's previous read when changes-only is checked.
        /// </summary>
        private void RightInstrument_AdjustmentPositionChangeSequenceFinished(object sender, EventArgs e)
        {
            this.DisplayParameterDataInGrid(false, Side.Right);
        }
        #endregion //Event Handlers

        #region Methods
        /// <summary>
        /// Fills one side's combo with memory type names, sorted, adds the "All" entry last and
        /// selects a default. The combo is left untouched when that side's context is invalid.
        /// Example: content flags that map to RAM_SystemPublic and two other types with mapped
        /// parameters give three sorted names plus "All", with RAM_SystemPublic selected.
        /// </summary>
        private void PopulateMemoryTypeComboBox(Side side, ComboBox comboBox)
        {
            IAudiologyInstrument instrument = null;

            if (side == Side.Right && _Fitting.RightContext.IsValidContext)
            {
                instrument = _Fitting.RightContext.Instrument;
            }
            else if (side == Side.Left && _Fitting.LeftContext.IsValidContext)
            {
                instrument = _Fitting.LeftContext.Instrument;
            }

            // With no instrument there is nothing to list, so no selection is made and no read
            // happens for this side.
            if (instrument == null)
            {
                return;
            }

            // Assumes every valid instrument is an HIAInstrument. Any other type throws
            // InvalidCastException here.
            EngineeringInstrument engineeringInstrument = ((HIAInstrument)instrument).EngineeringInstrument;

            // When the setting parses as true, live devices also take the full-map branch below
            // instead of the content-flag branch.
            bool showAditionalBlocks = false;
            // TryParse leaves the flag false when the setting is missing or not a boolean, so
            // content-flag filtering stays on by default.
            bool.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("ShowAllMemoryBlocksForLiveDevicesInTechToolbox"), out showAditionalBlocks);
            // Names are collected here first so they can be sorted before any reaches the combo.
            List<string> memoryTypeStrings = new List<string>();

            // Only needed for the live-device path below. The content flags decide which memory
            // types are offered when a connected instrument reported any read blocks.
            ConnectedInstrument connectedInstrument = _commServices.GetCommMgr().GetInstrument(side);
            // we only get memory types based on what blocks were read unless the InLiveDisconnected setting / feature is allowing discontinued devices to be connected
            // if blocks were not read, make sure that we still populate the memory type list
            if (this._Fitting.GetContextInitializeCondition(side) == FittingInstrumentSource.Live &&
                !connectedInstrument.InLiveDisconnectedMode &&
                connectedInstrument.BlocksRead != null &&
                connectedInstrument.BlocksRead.ContentFlags.Cast<bool>().Any(bit => bit) &&
                !showAditionalBlocks)
            {
                // Each set bit at index i selects the i-th value returned by Enum.GetValues for
                // InstrumentContentIdentifiers, which lists values in ascending order. The flag
                // order must therefore match that order, and the flag count must not exceed the
                // number of values. Example: flags false, true, true select the second and third
                // values.
                BitArray instrumentContentFlags = connectedInstrument.BlocksRead.ContentFlags;

                for (int i = 0; i < instrumentContentFlags.Count; i++)
                {
                    if (instrumentContentFlags[i])
                    {
                        InstrumentContentTypes instrumentContentType =
                            new InstrumentContentTypes((InstrumentContentIdentifiers)Enum.GetValues(typeof(InstrumentContentIdentifiers)).GetValue(i));
                        
                        // One content type can map to several memory type IDs. Each of them is
                        // checked against the ignore list and the firmware parameter map below.
                        var memoryTypeIds = ((Zenrovio.Hia.Audiology.CommunicationsBase.Hia.HIAFirmwareDefinitionSupport)_commServices.GetCommMgr().Agent.GetInstrument(side).FirmwareDefinitionSupport).MapInstrumentContentTypeToMemoryTypes(instrumentContentType);

                        for (int j = 0; j < memoryTypeIds.Length; j++)
                        {
                            MemoryTypeID memoryTypeId = memoryTypeIds[j];

                            if (IsIgnoredMemoryType(memoryTypeId))
                            {
                                continue;
                            }

                            // The "G" format gives the enum member name. GetParameterCollection
                            // and the save handlers later parse this name back into the value.
                            string memoryTypeString = Enum.Format(typeof(MemoryTypeID), memoryTypeId, "G");

                            // A type is offered only when the firmware data actually maps
                            // parameters to it, so types with empty grids are not listed.
                            if (!comboBox.Items.Contains(memoryTypeString) &&
                                engineeringInstrument.FirmwareData.MemoryParamMap.Any(param => param.MemoryType == memoryTypeId))
                            {
                                memoryTypeStrings.Add(memoryTypeString);
                            }
                        }                        
                    }
                }
            }
            else
            {
                // Without usable content flags, every memory type in the firmware map is offered.
                foreach (IParamMap param in engineeringInstrument.FirmwareData.MemoryParamMap)
                {
                    if (IsIgnoredMemoryType(param.MemoryType))
                    {
                        continue;
                    }

                    // This branch also runs for file-based contexts and for live devices in
                    // disconnected mode, whatever their content flags say.
                    memoryTypeStrings.Add(Enum.Format(typeof(MemoryTypeID), param.MemoryType, "G"));
                }
            }

            // Sorted by name so both sides list the types in the same order, whichever branch
            // built the list.
            memoryTypeStrings.Sort();

            foreach (string memoryTypeString in memoryTypeStrings)
            {
                comboBox.Items.Add(memoryTypeString);
            }

            //Add the "All" in last to allow for backwards compatibility
            if (comboBox.Items.Count > 0)
            {
                // Added only when at least one real type was listed. With no types the combo stays
                // empty.
                comboBox.Items.Add(Enum.Format(typeof(MemoryTypeID), MemoryTypeID.GenericEngineeringInstrument, "G"));
            }

            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                // Preferred default selection. Setting SelectedIndex raises SelectedIndexChanged,
                // which fills the grid, so the grid is populated during construction.
                if (comboBox.Items[i].ToString() == "RAM_SystemPublic")
                {
                    comboBox.SelectedIndex = i;
                    break;
                }
            }

            // If the RAM_SystemPublic memory type was not found, default to the first memory type
            if (comboBox.SelectedIndex == -1 && comboBox.Items.Count > 0)
            {
                // Falls back when no item has that name. An empty combo keeps index -1, so no
                // selection event fires and the grid stays unbound.
                comboBox.SelectedIndex = 0;
            }
        }
        
        // Some memory types we know we don't want to display - they are more confusing than helpful.
        private bool IsIgnoredMemoryType(MemoryTypeID memoryTypeId)
        {
            // Types returned here are excluded from both the content-flag path and the full-map
            // path.
            return memoryTypeId == MemoryTypeID.DoNotStoreSoftwareCodesAndVersion;
        }


        /// <summary>
        /// Instrument events can be raised off the UI thread. Invoke marshals the refresh onto the
        /// control's thread and blocks until the refresh has finished.
        /// </summary>
        private delegate void DisplayParameterDataInGridCallback(bool memoryTypeChanging, Side side);
        /// <summary>
        /// memoryTypeChanging is true only from the combo handlers. The adjustment handlers and
        /// refresh buttons pass false, so they honour the changes-only checkbox.
        /// </summary>
        private void DisplayParameterDataInGrid(bool memoryTypeChanging, Side side)
        {
            if (this.InvokeRequired)
            {
                // The delegate targets this same method, so when it re-enters on the UI thread it
                // takes the else branch.
                DisplayParameterDataInGridCallback d = DisplayParameterDataInGrid;
                this.Invoke(d, new object[] { memoryTypeChanging, side });

            }
            else
            {
                DisplayParameterDataInGridImpl(memoryTypeChanging, side);
            }

        }

        /// <summary>
        /// Reads one side's parameters, binds its grid, then resets the baseline and reapplies the
        /// filter. It returns early without touching the grid when the side's context is invalid.
        /// Example with changes-only on: previous read A=3, B=5 and new read A=3, B=6 give a grid
        /// showing only B, and the baseline becomes A=3, B=6.
        /// </summary>
        private void DisplayParameterDataInGridImpl(bool memoryTypeChanging, Side side)
        {
            // Stays false for a memory type change, so the grid gets the whole list.
            bool displayParametersChanges = false;

            // Starts empty, so when the combo needs invoking or its text is empty the grid is
            // bound to an empty list instead of null.
            List<DisplayParametersFromMultiMemorys> displayableParameters = new List<DisplayParametersFromMultiMemorys>();
            IAudiologyInstrument instrument = null;

            if (side == Side.Right)
            {
                if (_Fitting.RightContext.IsValidContext)
                {
                    instrument = _Fitting.RightContext.Instrument;
                }

                if (instrument == null)
                {
                    return;
                }

                EngineeringInstrument engineeringInstrument = ((HIAInstrument)instrument).EngineeringInstrument;

                // A memory type change always shows the full list. The callers also clear the
                // checkbox, because the old values belong to a different memory type and comparing
                // against them is meaningless.
                if (!memoryTypeChanging)
                {
                    displayParametersChanges = this.chkRightDisplayOnlyChanges.Checked;
                }

                // When the combo needs invoking, no read happens and the grid is bound to an empty
                // list.
                if (!cboRightMemoryType.InvokeRequired)
                {
                    // The "All" entry's text equals the enum's ToString name because the combo
                    // items were built with the "G" format.
                    if (this.cboRightMemoryType.Text == MemoryTypeID.GenericEngineeringInstrument.ToString())
                    {
                        // The "All" entry stands for every other listed memory type, so all of
                        // them are read together instead of parsing the "All" name itself.
                        var memoryTypes = this.cboRightMemoryType.Items.Cast<string>()
                            .Where(item => item != MemoryTypeID.GenericEngineeringInstrument.ToString());
                        // The pass-through checkbox is read at each read, so toggling it affects
                        // the next read of this side.
                        this.GetParameterCollection(engineeringInstrument, out displayableParameters, memoryTypes, chkRightEnableExpansionPassthrough.Checked);
                    }
                    else
                    {
                        // Passed by ref so an empty combo text leaves the empty starting list in
                        // place.
                        this.GetParameterCollection(engineeringInstrument, ref displayableParameters, this.cboRightMemoryType.Text, chkRightEnableExpansionPassthrough.Checked);
                    }
                }
            }
            else
            {
                if (side == Side.Left && _Fitting.LeftContext.IsValidContext)
                {
                    instrument = _Fitting.LeftContext.Instrument;
                }

                if (instrument == null)
                {
                    return;
                }

                // Same steps as the right branch, using the left-side controls.
                EngineeringInstrument engineeringLeftInstrument = ((HIAInstrument)instrument).EngineeringInstrument;

                if (!memoryTypeChanging)
                {
                    displayParametersChanges = this.chkLeftDisplayOnlyChanges.Checked;
                }

                if (!cboLeftMemoryType.InvokeRequired)
                {
                    if (this.cboLeftMemoryType.Text == MemoryTypeID.GenericEngineeringInstrument.ToString())
                    {
                        var memoryTypes = this.cboLeftMemoryType.Items.Cast<string>()
                            .Where(item => item != MemoryTypeID.GenericEngineeringInstrument.ToString());
                        this.GetParameterCollection(engineeringLeftInstrument, out displayableParameters, memoryTypes, chkLeftEnableExpansionPassthrough.Checked);
                    }
                    else
                    {
                        this.GetParameterCollection(engineeringLeftInstrument, ref displayableParameters, this.cboLeftMemoryType.Text, chkLeftEnableExpansionPassthrough.Checked);
                    }
                }
            }


            if (side == Side.Right)
            {
                // A new list is built on every read, so any filter set on the previous instance
                // must be reapplied (see ApplyRightParameterFilter below).
                this.rightFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(displayableParameters);
            }
            else
            {
                this.leftFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(displayableParameters);
            }

            // Stays empty unless changes-only is on. In that case it is filled by comparing the
            // new read with the baseline.
            List<DisplayParametersFromMultiMemorys> changedParameters = new List<DisplayParametersFromMultiMemorys>();

            if (displayParametersChanges)
            {
                // Runs between the two assignments. The full list already holds the new read,
                // while the baseline still holds the previous one. If it ran after the baseline
                // reset below, the read would be compared with itself and nothing would ever count
                // as changed.
                this.GetChangedParameters(out changedParameters, side);
            }

            if (side == Side.Right)
            {
                if (displayParametersChanges)
                {
                    // The grid gets only the changed rows. The full list still holds every row of
                    // this read.
                    this._rightFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(changedParameters);
                }
                else
                {
                    // Without changes-only, the grid and the full list share one instance, so a
                    // filter set on the full list shows up in the grid.
                    this._rightFilteredDisplayParameterList = this.rightFilteredDisplayParameterList;
                }
                // Marshalled separately because the grid can need invoking even when the panel
                // itself does not.
                SetDataSource(dgRightEngineeringParameters, this._rightFilteredDisplayParameterList);
            }
            else
            {
                if (displayParametersChanges)
                {
                    this._leftFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(changedParameters);
                }
                else
                {
                    this._leftFilteredDisplayParameterList = this.leftFilteredDisplayParameterList;
                }
                SetDataSource(dgLeftEngineeringParameters, this._leftFilteredDisplayParameterList);
            }

            // The baseline for the next changes-only comparison is reset to this read, so each
            // refresh shows only what changed since the previous refresh.
            if (side == Side.Left)
            {
                this._leftFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(displayableParameters);
                // The stored filter text is put on the fresh full list. The call does nothing when
                // the left context is invalid.
                this.ApplyLeftParameterFilter();
            }
            else if (side == Side.Right)
            {
                this._rightFilteredDisplayParameterList = new FilteredBindingList<DisplayParametersFromMultiMemorys>(displayableParameters);
                this.ApplyRightParameterFilter();
            }

        }

        /// <summary>
        /// Matches SetDataSource's parameters so Invoke can pass the grid and the data source back
        /// unchanged.
        /// </summary>
        private delegate void SetDataSourceCallback(DataGridView dataGridView, object dataSource);
        /// <summary>
        /// Static so it can be passed as its own Invoke target. It re-enters itself on the grid's
        /// thread.
        /// </summary>
        private static void SetDataSource(DataGridView dataGridView, object dataSource)
        {
            // Checked on the grid itself, so binding works whichever thread the caller is on.
            if (dataGridView.InvokeRequired)
            {
                SetDataSourceCallback d = SetDataSource;
                dataGridView.Invoke(d, new object[] { dataGridView, dataSource });
            }
            else
            {
                dataGridView.DataSource = dataSource;
            }
        }

        /// <summary>
        /// Compares the new full list with the baseline on DigitalValue only, so changes in other
        /// columns are not reported. The result has no rows when every paired value matches or when
        /// the baseline has no rows.
        /// </summary>
        private void GetChangedParameters(out List<DisplayParametersFromMultiMemorys> changedParameters, Side side)
        {
            changedParameters = new List<DisplayParametersFromMultiMemorys>();
            
            // grab left or right collections
            var sideDisplayParameterList = side == Side.Right ? this.rightFilteredDisplayParameterList : this.leftFilteredDisplayParameterList;
            // Still the list from the previous display at this point, because the full list for
            // this side was just rebuilt above and the baseline is only replaced afterwards.
            var sideFilteredDisplayParameterList = side == Side.Right ? this._rightFilteredDisplayParameterList : this._leftFilteredDisplayParameterList;

            for (int i = 0; i < sideDisplayParameterList.Count; i++)
            {
                // Rows are paired by position, not by identifier. Rows beyond the shorter list are
                // ignored; for example, 120 new rows against 118 old ones compares only the first
                // 118.
                if (i < sideFilteredDisplayParameterList.Count &&
                    sideDisplayParameterList[i].DigitalValue != sideFilteredDisplayParameterList[i].DigitalValue)
                {
                    // The row from the new read is kept, so the grid shows the current value, not
                    // the old one.
                    changedParameters.Add(sideDisplayParameterList[i]);
                }
            }
        }

        /// <summary>
        /// Reads a single memory type. Empty text, as from a combo with nothing selected, leaves
        /// the caller's list unchanged.
        /// </summary>
        private void GetParameterCollection(EngineeringInstrument engineeringInstrument, 
            ref List<DisplayParametersFromMultiMemorys> listToPopulate, string memoryTypeString, bool enableExpansionPassthrough)
        {
            if (!String.IsNullOrEmpty(memoryTypeString))
            {
                // The combo items come from Enum.Format with "G", so each name parses back to the
                // same value. Any other string makes Enum.Parse throw.
                MemoryTypeID memoryType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memoryTypeString);

                // Replaces the caller's list. If the string is empty, the caller's list is left as
                // passed.
                listToPopulate = EngineeringSupportMethods.GetEngineeringParameterData(engineeringInstrument, memoryType, enableExpansionPassthrough);
            }
        }
        /// <summary>
        /// Reads several memory types together for the "All" entry. Unlike the single-type overload
        /// it always assigns a new list, hence out rather than ref.
        /// </summary>
        private void GetParameterCollection(EngineeringInstrument engineeringInstrument,
            out List<DisplayParametersFromMultiMemorys> listToPopulate, IEnumerable<string> memoryTypes, bool enableExpansionPassthrough)
        {
            // Enumerated lazily, so parsing happens inside GetEngineeringParameterData, and one
            // unparseable item fails the whole read.
            var memoryTypeIds = memoryTypes.Select(type => (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), type));
            listToPopulate = EngineeringSupportMethods.GetEngineeringParameterData(engineeringInstrument, memoryTypeIds, enableExpansionPassthrough);
        }
        #endregion //Methods

        #region Events
        private void txtRightParameterFilter_TextChanged(object sender, EventArgs e)
        {
            // Typing a filter drops the changes-only view. That checkbox has no CheckedChanged
            // handler, so unchecking it does not trigger a reread.
            this.chkRightDisplayOnlyChanges.Checked = false;

            // The cast relies on this handler being wired only to the right filter box.
            TextBox textBox = (TextBox)sender;

            // Stored before it is applied, so the next read can put the same filter on its new
            // list.
            this._RightParameterFilter = textBox.Text;

            ApplyRightParameterFilter();
        }

        /// <summary>
        /// Puts the stored text on the current right full list as a filter expression. Examples:
        /// "GTK" gives ParameterIdentifier % 'GTK', "^GTK" gives ParameterIdentifier ^ 'GTK', "=ER"
        /// gives ParameterIdentifier = 'ER', and "`DigitalValue&lt;=9" passes DigitalValue&lt;=9 on
        /// as written.
        /// </summary>
        private void ApplyRightParameterFilter()
        {
            if (_Fitting.RightContext.IsValidContext && this.dgRightEngineeringParameters != null)
            {
                // Filter syntax, as documented in the tooltip: a leading backtick passes the rest
                // as a raw filter expression, '=' matches exactly, '^' matches a prefix, and
                // anything else is a contains match (%). The prefix character is stripped before
                // formatting.
                if (_RightParameterFilter.Length > 0)
                {
                    if (_RightParameterFilter[0] == '`')
                    {
                        // Everything after the backtick is passed on as typed, so the user writes
                        // the whole expression, column names included.
                        this.rightFilteredDisplayParameterList.Filter = _RightParameterFilter.Substring(1);
                    }
                    else if (_RightParameterFilter[0] == '=')
                    {
                        // Invariant culture keeps the built expression the same whatever the
                        // user's locale.
                        this.rightFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier = '{0}'", 
                            _RightParameterFilter.Substring(1));
                    }
                    else if (_RightParameterFilter[0] == '^')
                    {
                        this.rightFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier ^ '{0}'", 
                            _RightParameterFilter.Substring(1));
                    }
                    else
                    {
                        this.rightFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier % '{0}'", 
                            _RightParameterFilter);
                    }
                }
                else
                {
                    // An empty box shows every row again.
                    this.rightFilteredDisplayParameterList.RemoveFilter();
                }
            }
        }

        /// <summary>
        /// Left counterpart of the right filter handler. It likewise clears changes-only and stores
        /// the text before applying it.
        /// </summary>
        private void txtLeftParameterFilter_TextChanged(object sender, EventArgs e)
        {
            chkLeftDisplayOnlyChanges.Checked = false;

            TextBox textBox = (TextBox)sender;

            this._LeftParameterFilter = textBox.Text;

            ApplyLeftParameterFilter();
        }

        /// <summary>
        /// Mirrors ApplyRightParameterFilter for the left side. A change to the filter syntax has
        /// to be made in both.
        /// </summary>
        private void ApplyLeftParameterFilter()
        {
            if (_Fitting.LeftContext.IsValidContext && this.dgLeftEngineeringParameters != null)
            {
                if (_LeftParameterFilter.Length > 0)
                {
                    if (_LeftParameterFilter[0] == '`')
                    {
                        this.leftFilteredDisplayParameterList.Filter = _LeftParameterFilter.Substring(1);
                    }
                    else if (_LeftParameterFilter[0] == '=')
                    {
                        this.leftFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier = '{0}'", 
                            _LeftParameterFilter.Substring(1));
                    }
                    else if (_LeftParameterFilter[0] == '^')
                    {
                        this.leftFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier ^ '{0}'", 
                            _LeftParameterFilter.Substring(1));
                    }
                    else
                    {
                        this.leftFilteredDisplayParameterList.Filter = string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, 
                            "ParameterIdentifier % '{0}'", 
                            _LeftParameterFilter);
                    }
                }
                else
                {
                    this.leftFilteredDisplayParameterList.RemoveFilter();
                }
            }
        }

        private void cboLeftMemoryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs when the constructor sets the default selection, so the grid must exist by
            // then. InitializeComponent runs first for this reason.
            if ((sender is ComboBox) && _Fitting.LeftContext.IsValidContext && this.dgLeftEngineeringParameters != null)
            {
                // Cleared before the read, so a later refresh or adjustment does not switch to a
                // diff until the user checks the box again.
                this.chkLeftDisplayOnlyChanges.Checked = false;

                this.DisplayParameterDataInGrid(true, Side.Left);
            }
        }

        /// <summary>
        /// Right-side counterpart of the left combo handler. Its guards are the same, with the
        /// right context and the right grid.
        /// </summary>
        private void cboRightMemoryType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender is ComboBox) && _Fitting.RightContext.IsValidContext && this.dgRightEngineeringParameters != null)
            {
                this.chkRightDisplayOnlyChanges.Checked = false;

                this.DisplayParameterDataInGrid(true, Side.Right);
            }
        }

        /// <summary>
        /// Writes one instrument, or one of its memory types, to a user-chosen XML file. side only
        /// shapes the dialog title. With saveExtendedInformation set, each parameter element gains
        /// MinValue and MaxValue attributes from the firmware data before the text is written.
        /// </summary>
        private void SerializeEI(string side, IAudiologyInstrument ai, MemoryTypeID memType, bool saveExtendedInformation = false)
        {
            if (ai == null)
            {
                return;
            }

            // Nothing is written when the user cancels the dialog. The file is opened only after
            // OK, and choosing an existing file overwrites it.
            SaveFileDialog saveFile = new SaveFileDialog();
            // For example, side "Right" gives the title "Save Right Engineering Instrument".
            saveFile.Title = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Save {0} Engineering Instrument", side);
            saveFile.Filter = "Engineering Instrument XML Files (*.xml)|*.xml";
            if (saveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                EngineeringInstrument engineeringInstrument = ((HIAInstrument)ai).EngineeringInstrument;

                // The writer uses StreamWriter's default UTF-8 encoding and is closed even when
                // serialization or the XML step inside throws.
                using (System.IO.StreamWriter outputStream = new System.IO.StreamWriter(saveFile.FileName))
                {
                    // GenericEngineeringInstrument (the "All" entry) saves the whole instrument.
                    // Any other type saves only that memory type's parameters.
                    string serializedInstrumentData = memType == MemoryTypeID.GenericEngineeringInstrument ?
                        engineeringInstrument.SerializeInstrument() :
                        engineeringInstrument.SerializeParametersByMemoryType(memType);
                    if (saveExtendedInformation)
                    {
                        // The serialized text is round-tripped through XDocument so attributes can
                        // be added. This expects EngineeringInstrument/ParameterSettings/Memory
                        // elements, where every Memory has a Type and every child has an ID and a
                        // Channel; if any of these is missing or unparseable, the save throws.
                        XDocument document = XDocument.Load(new System.IO.MemoryStream(Encoding.UTF8.GetBytes(serializedInstrumentData)));
                        
                        // Only Memory elements under this exact path get limits. Any other element
                        // in the document is written back unchanged.
                        foreach (XElement elem in document.Elements("EngineeringInstrument").Elements("ParameterSettings").Elements("Memory"))
                        {
                            MemoryTypeID elemMemType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), elem.Attribute("Type").Value);

                            // Every child of a Memory element is treated as a parameter, so each
                            // child needs the ID and Channel attributes read below.
                            foreach (XElement param in elem.Elements())
                            {
                                // Enum.Parse accepts either a ParamIdentifier member name or its
                                // numeric value as text.
                                ParamIdentifier paramId = (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), param.Attribute("ID").Value);
                                int channel = int.Parse(param.Attribute("Channel").Value, System.Globalization.CultureInfo.InvariantCulture);

                                // Limits are looked up per memory type, parameter and channel, so
                                // a parameter stored on several channels gets limits for each
                                // channel.
                                param.SetAttributeValue("MinValue", engineeringInstrument.FirmwareData.GetMinValue(elemMemType, paramId, channel));
                                param.SetAttributeValue("MaxValue", engineeringInstrument.FirmwareData.GetMaxValue(elemMemType, paramId, channel));
                            }
                        }

                        // XDocument.ToString drops any XML declaration the serializer produced.
                        serializedInstrumentData = document.ToString();
                    }
                    // Writes either the serializer's raw text or the annotated document, depending
                    // on the checkbox.
                    outputStream.Write(serializedInstrumentData);
                }
            }
        }


        /// <summary>
        /// Saves whatever the right combo currently selects. The "All" entry parses to
        /// GenericEngineeringInstrument, which SerializeEI turns into a whole-instrument save.
        /// </summary>
        private void btnRightSave_Click(object sender, EventArgs e)
        {
            MemoryTypeID memType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), this.cboRightMemoryType.SelectedItem.ToString());
            // The instrument is passed without a context check. SerializeEI returns before showing
            // any dialog when it is null.
            this.SerializeEI("Right", this._Fitting.RightContext.Instrument, memType, chkRightSaveExtendedParameterInformation.Checked);

        }


        /// <summary>
        /// Rereads the right side with the changes-only setting kept. Pressed after an adjustment,
        /// it shows what moved since the last read. The pass-through checkbox also reaches this
        /// method through PerformClick.
        /// </summary>
        private void btnRightRefresh_Click(object sender, EventArgs e)
        {
            // The wait cursor is restored in finally, so a failed read does not leave it stuck.
            CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
            try
            {
                this.DisplayParameterDataInGrid(false, Side.Right);
            }
            finally
            {
                CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
            }
        }

        private void btnLeftSave_Click(object sender, EventArgs e)
        {
            // The selection holds a MemoryTypeID name, so the save uses the same memory type as
            // the grid.
            MemoryTypeID memType = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), this.cboLeftMemoryType.SelectedItem.ToString());
            // The left extended-information checkbox decides whether limits are added to the saved
            // file.
            this.SerializeEI("Left", this._Fitting.LeftContext.Instrument, memType, chkLeftSaveExtendedParameterInformation.Checked);

        }


        /// <summary>
        /// Left counterpart of the right refresh, with the same cursor handling.
        /// </summary>
        private void btnLeftRefresh_Click(object sender, EventArgs e)
        {
            CursorManager.Instance.SetCursor(Cursors.WaitCursor, this);
            try
            {
                this.DisplayParameterDataInGrid(false, Side.Left);
            }
            finally
            {
                CursorManager.Instance.RestoreCursor(Cursors.WaitCursor, Cursors.Default, this);
            }

        }


        /// <summary>
        /// UpdateControls runs first so an invalid side is disabled before its label is changed.
        /// </summary>
        private void EngineersToolboxParameterPanel_Load(object sender, EventArgs e)
        {
            this.UpdateControls();
            this.DisplayInstrumentFirmwareConfiguration();
        }

        /// <summary>
        /// Adds each valid side's firmware configuration string after its changes-only checkbox
        /// label. An invalid side keeps the designer text.
        /// </summary>
        private void DisplayInstrumentFirmwareConfiguration()
        {
            if (_Fitting.RightContext.IsValidContext)
            {
                EngineeringInstrument engineeringInstrument = ((HIAInstrument)_Fitting.RightContext.Instrument).EngineeringInstrument;
                // Appended to the captured base text, so repeated loads do not add the suffix
                // twice.
                this.chkRightDisplayOnlyChanges.Text = this._displayRightParameterChangesOnly + "        Firmware Configuration: " + CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);
            }

            if (_Fitting.LeftContext.IsValidContext)
            {
                EngineeringInstrument engineeringInstrument = ((HIAInstrument)_Fitting.LeftContext.Instrument).EngineeringInstrument;
                this.chkLeftDisplayOnlyChanges.Text = this._displayLeftParameterChangesOnly + "         Firmware Configuration: " + CommonAdjustmentFunctions.GetFWConfigString(engineeringInstrument);
            }
        }

        /// <summary>
        /// Enables or disables each side's inputs from its own context. The extended-information
        /// and pass-through checkboxes are not touched here; pass-through visibility is decided
        /// during construction.
        /// </summary>
        private void UpdateControls()
        {
            // Each side's controls follow only its own context, so a single instrument can still
            // be used.
            bool leftValidContext = _Fitting.LeftContext.IsValidContext;
            bool rightValidContext = _Fitting.RightContext.IsValidContext;

            //Update Left side controls
            this.txtLeftParameterFilter.Enabled = leftValidContext;
            this.dgLeftEngineeringParameters.Enabled = leftValidContext;
            this.btnLeftRefresh.Enabled = leftValidContext;
            this.btnLeftSave.Enabled = leftValidContext;
            this.cboLeftMemoryType.Enabled = leftValidContext;
            this.chkLeftDisplayOnlyChanges.Enabled = leftValidContext;

            //Update Right side controls
            this.txtRightParameterFilter.Enabled = rightValidContext;
            this.dgRightEngineeringParameters.Enabled = rightValidContext;
            this.btnRightRefresh.Enabled = rightValidContext;
            this.btnRightSave.Enabled = rightValidContext;
            this.cboRightMemoryType.Enabled = rightValidContext;
            this.chkRightDisplayOnlyChanges.Enabled = rightValidContext;
        }

        /// <summary>
        /// Sets each cell's tooltip to its row's parameter description, looked up by row index in
        /// the right full list. It runs for every cell the grid formats, including while scrolling.
        /// </summary>
        private void dgRightEngineeringParameters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The index guard skips rows that the current list does not have.
            if (rightFilteredDisplayParameterList.Count > e.RowIndex)
            {
                string description = rightFilteredDisplayParameterList[e.RowIndex].ParameterDescription;
                dgRightEngineeringParameters.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = description;
            }
        }

        /// <summary>
        /// Left counterpart of the tooltip handler, using the left full list and the left grid.
        /// </summary>
        private void dgLeftEngineeringParameters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (leftFilteredDisplayParameterList.Count > e.RowIndex)
            {
                string description = leftFilteredDisplayParameterList[e.RowIndex].ParameterDescription;
                dgLeftEngineeringParameters.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = description;
            }
        }

        /// <summary>
        /// Shows a side's pass-through checkbox only when the app setting is true and that side's
        /// instrument supports adaptive expansion. Otherwise the checkbox stays hidden, unchecked
        /// and unwired, so every read for that side passes false.
        /// </summary>
        private void InitializeAdaptiveExpansionCheckboxes()
        {
            // A null setting (missing) counts as disabled, so the pass-through checkboxes stay
            // hidden.
            bool? appSettingBool = SDKAppSettings.GetAppSettingBool("EnableAdaptiveExpansionPassthroughInTechToolbox");
            if (appSettingBool.HasValue && appSettingBool.Value)
            {
                if (_Fitting.RightContext.IsValidContext && _Fitting.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansion))
                {
                    this.chkRightEnableExpansionPassthrough.Visible = true;
                    // Unchecked before the handler is attached, so initializing the checkbox does
                    // not trigger a refresh.
                    this.chkRightEnableExpansionPassthrough.Checked = false;
                    this.chkRightEnableExpansionPassthrough.CheckedChanged += chkRightEnableExpansionPassthrough_CheckedChanged;
                }

                if (_Fitting.LeftContext.IsValidContext && _Fitting.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansion))
                {
                    this.chkLeftEnableExpansionPassthrough.Visible = true;
                    this.chkLeftEnableExpansionPassthrough.Checked = false;
                    this.chkLeftEnableExpansionPassthrough.CheckedChanged += chkLeftEnableExpansionPassthrough_CheckedChanged;
                }
            }
        }

        private void chkRightEnableExpansionPassthrough_CheckedChanged(object sender, EventArgs e)
        {
            // Reuses the refresh path so the wait cursor and the reread behave the same as a
            // manual refresh, now with the new pass-through state.
            this.btnRightRefresh.PerformClick();
        }

        /// <summary>
        /// Left counterpart. PerformClick does nothing while the refresh button is disabled, and
        /// UpdateControls sets that from the left context.
        /// </summary>
        private void chkLeftEnableExpansionPassthrough_CheckedChanged(object sender, EventArgs e)
        {
            this.btnLeftRefresh.PerformClick();
        }
        #endregion //Events

        #region Cleanup
        /// <summary>
        /// Removes the handlers added in the constructor, so the instruments stop calling into a
        /// disposed panel, then disposes the designer container and the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_Fitting.LeftContext.IsValidContext)
                {
                    _Fitting.LeftContext.Instrument.AdjustmentPositionChangeSequenceFinished -=
                        LeftInstrument_AdjustmentPositionChangeSequenceFinished;
                }

                if (_Fitting.RightContext.IsValidContext)
                {
                    _Fitting.RightContext.Instrument.AdjustmentPositionChangeSequenceFinished -=
                        RightInstrument_AdjustmentPositionChangeSequenceFinished;
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer container. InitializeComponent never assigns it, so it stays null and the
        /// Dispose check skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblRightParameterFilter;
        private System.Windows.Forms.ComboBox cboRightMemoryType;
        private System.Windows.Forms.Label lblRightMemoryType;
        private System.Windows.Forms.TextBox txtRightParameterFilter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridView dgRightEngineeringParameters;
        private System.Windows.Forms.CheckBox chkRightDisplayOnlyChanges;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Button btnRightRefresh;
        private System.Windows.Forms.Button btnRightSave;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.DataGridView dgLeftEngineeringParameters;
        private System.Windows.Forms.CheckBox chkLeftDisplayOnlyChanges;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.ComboBox cboLeftMemoryType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtLeftParameterFilter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button btnLeftRefresh;
        private System.Windows.Forms.Button btnLeftSave;
        private System.Windows.Forms.CheckBox chkRightSaveExtendedParameterInformation;
        private System.Windows.Forms.CheckBox chkLeftSaveExtendedParameterInformation;
        private System.Windows.Forms.CheckBox chkRightEnableExpansionPassthrough;
        private System.Windows.Forms.CheckBox chkLeftEnableExpansionPassthrough;

        /// <summary>
        /// Builds both halves with the same layout. A top table holds the memory type combo and
        /// filter box, a filling table holds the pass-through checkbox, the changes-only checkbox
        /// and the grid, and a bottom table holds save, refresh and the extended-information
        /// checkbox. It wires the event handlers and gives each filter box a tooltip that describes
        /// the filter syntax. The grids are read-only and take their columns from the bound list.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.chkRightEnableExpansionPassthrough = new System.Windows.Forms.CheckBox();
            this.dgRightEngineeringParameters = new System.Windows.Forms.DataGridView();
            this.chkRightDisplayOnlyChanges = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblRightParameterFilter = new System.Windows.Forms.Label();
            this.cboRightMemoryType = new System.Windows.Forms.ComboBox();
            this.lblRightMemoryType = new System.Windows.Forms.Label();
            this.txtRightParameterFilter = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.chkRightSaveExtendedParameterInformation = new System.Windows.Forms.CheckBox();
            this.btnRightRefresh = new System.Windows.Forms.Button();
            this.btnRightSave = new System.Windows.Forms.Button();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.chkLeftEnableExpansionPassthrough = new System.Windows.Forms.CheckBox();
            this.dgLeftEngineeringParameters = new System.Windows.Forms.DataGridView();
            this.chkLeftDisplayOnlyChanges = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.cboLeftMemoryType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtLeftParameterFilter = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.chkLeftSaveExtendedParameterInformation = new System.Windows.Forms.CheckBox();
            this.btnLeftRefresh = new System.Windows.Forms.Button();
            this.btnLeftSave = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRightEngineeringParameters)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgLeftEngineeringParameters)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(255, 227, 230);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel2);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel3);
            this.splitContainer1.Panel2.BackColor = System.Drawing.Color.FromArgb(225, 225, 253);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel6);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel5);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel4);
            this.splitContainer1.Size = new System.Drawing.Size(955, 837);
            this.splitContainer1.SplitterDistance = 456;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.chkRightEnableExpansionPassthrough, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.dgRightEngineeringParameters, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.chkRightDisplayOnlyChanges, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 54);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(456, 752);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // chkRightEnableExpansionPassthrough
            // 
            this.chkRightEnableExpansionPassthrough.AutoSize = true;
            this.chkRightEnableExpansionPassthrough.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkRightEnableExpansionPassthrough.Location = new System.Drawing.Point(3, 3);
            this.chkRightEnableExpansionPassthrough.Name = "chkRightEnableExpansionPassthrough";
            this.chkRightEnableExpansionPassthrough.Size = new System.Drawing.Size(450, 17);
            this.chkRightEnableExpansionPassthrough.TabIndex = 0;
            this.chkRightEnableExpansionPassthrough.Text = "Adaptive Expansion Pass-through";
            this.chkRightEnableExpansionPassthrough.UseVisualStyleBackColor = true;
            this.chkRightEnableExpansionPassthrough.Visible = false;
            // 
            // dgRightEngineeringParameters
            // 
            this.dgRightEngineeringParameters.AllowUserToAddRows = false;
            this.dgRightEngineeringParameters.AllowUserToDeleteRows = false;
            this.dgRightEngineeringParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgRightEngineeringParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgRightEngineeringParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRightEngineeringParameters.Location = new System.Drawing.Point(3, 49);
            this.dgRightEngineeringParameters.Name = "dgRightEngineeringParameters";
            this.dgRightEngineeringParameters.ReadOnly = true;
            this.dgRightEngineeringParameters.RowHeadersVisible = false;
            this.dgRightEngineeringParameters.Size = new System.Drawing.Size(450, 700);
            this.dgRightEngineeringParameters.TabIndex = 2;
            this.dgRightEngineeringParameters.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgRightEngineeringParameters_CellFormatting);
            // 
            // chkRightDisplayOnlyChanges
            // 
            this.chkRightDisplayOnlyChanges.AutoSize = true;
            this.chkRightDisplayOnlyChanges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkRightDisplayOnlyChanges.Location = new System.Drawing.Point(3, 26);
            this.chkRightDisplayOnlyChanges.Name = "chkRightDisplayOnlyChanges";
            this.chkRightDisplayOnlyChanges.Size = new System.Drawing.Size(450, 17);
            this.chkRightDisplayOnlyChanges.TabIndex = 1;
            this.chkRightDisplayOnlyChanges.Text = "Display Only Parameter Changes";
            this.chkRightDisplayOnlyChanges.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 256F));
            this.tableLayoutPanel1.Controls.Add(this.lblRightParameterFilter, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cboRightMemoryType, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblRightMemoryType, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtRightParameterFilter, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(456, 54);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblRightParameterFilter
            // 
            this.lblRightParameterFilter.AutoSize = true;
            this.lblRightParameterFilter.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblRightParameterFilter.Location = new System.Drawing.Point(114, 27);
            this.lblRightParameterFilter.Name = "lblRightParameterFilter";
            this.lblRightParameterFilter.Size = new System.Drawing.Size(83, 27);
            this.lblRightParameterFilter.TabIndex = 2;
            this.lblRightParameterFilter.Text = "Parameter Filter:";
            // 
            // cboRightMemoryType
            // 
            this.cboRightMemoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboRightMemoryType.FormattingEnabled = true;
            this.cboRightMemoryType.Location = new System.Drawing.Point(203, 3);
            this.cboRightMemoryType.Name = "cboRightMemoryType";
            this.cboRightMemoryType.Size = new System.Drawing.Size(250, 21);
            this.cboRightMemoryType.TabIndex = 1;
            this.cboRightMemoryType.SelectedIndexChanged += new System.EventHandler(this.cboRightMemoryType_SelectedIndexChanged);
            // 
            // lblRightMemoryType
            // 
            this.lblRightMemoryType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRightMemoryType.AutoSize = true;
            this.lblRightMemoryType.Location = new System.Drawing.Point(123, 0);
            this.lblRightMemoryType.Name = "lblRightMemoryType";
            this.lblRightMemoryType.Size = new System.Drawing.Size(74, 13);
            this.lblRightMemoryType.TabIndex = 0;
            this.lblRightMemoryType.Text = "Memory Type:";
            // 
            // txtRightParameterFilter
            // 
            this.txtRightParameterFilter.Location = new System.Drawing.Point(203, 30);
            this.txtRightParameterFilter.Name = "txtRightParameterFilter";
            this.txtRightParameterFilter.Size = new System.Drawing.Size(250, 20);
            this.txtRightParameterFilter.TabIndex = 3;
            this.txtRightParameterFilter.TextChanged += new System.EventHandler(this.txtRightParameterFilter_TextChanged);
            System.Windows.Forms.ToolTip rightFilterToolTip = new System.Windows.Forms.ToolTip() { AutomaticDelay = 5000, AutoPopDelay = 50000, InitialDelay = 100, ReshowDelay = 500 };
            string rightFilterHelp = "GTK -- match contains GTK anywhere" + System.Environment.NewLine + "^GTK -- match starts with GTK" + System.Environment.NewLine + "=ER -- match exactly" + System.Environment.NewLine + "GTK AND DigitalValue<=9 -- conjunction";
            rightFilterToolTip.SetToolTip(this.txtRightParameterFilter, rightFilterHelp);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 294F));
            this.tableLayoutPanel3.Controls.Add(this.chkRightSaveExtendedParameterInformation, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnRightRefresh, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnRightSave, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 806);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(456, 31);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // chkRightSaveExtendedParameterInformation
            // 
            this.chkRightSaveExtendedParameterInformation.AutoSize = true;
            this.chkRightSaveExtendedParameterInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkRightSaveExtendedParameterInformation.Location = new System.Drawing.Point(165, 3);
            this.chkRightSaveExtendedParameterInformation.Name = "chkRightSaveExtendedParameterInformation";
            this.chkRightSaveExtendedParameterInformation.Size = new System.Drawing.Size(288, 25);
            this.chkRightSaveExtendedParameterInformation.TabIndex = 2;
            this.chkRightSaveExtendedParameterInformation.Text = "Save extended parameter information";
            this.chkRightSaveExtendedParameterInformation.UseVisualStyleBackColor = true;
            // 
            // btnRightRefresh
            // 
            this.btnRightRefresh.Location = new System.Drawing.Point(84, 3);
            this.btnRightRefresh.Name = "btnRightRefresh";
            this.btnRightRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRightRefresh.TabIndex = 1;
            this.btnRightRefresh.Text = "Refresh";
            this.btnRightRefresh.UseVisualStyleBackColor = true;
            this.btnRightRefresh.Click += new System.EventHandler(this.btnRightRefresh_Click);
            // 
            // btnRightSave
            // 
            this.btnRightSave.Location = new System.Drawing.Point(3, 3);
            this.btnRightSave.Name = "btnRightSave";
            this.btnRightSave.Size = new System.Drawing.Size(75, 23);
            this.btnRightSave.TabIndex = 0;
            this.btnRightSave.Text = "Save";
            this.btnRightSave.UseVisualStyleBackColor = true;
            this.btnRightSave.Click += new System.EventHandler(this.btnRightSave_Click);
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel6.Controls.Add(this.chkLeftEnableExpansionPassthrough, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.dgLeftEngineeringParameters, 0, 2);
            this.tableLayoutPanel6.Controls.Add(this.chkLeftDisplayOnlyChanges, 0, 1);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(0, 54);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 3;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(494, 752);
            this.tableLayoutPanel6.TabIndex = 1;
            // 
            // chkLeftEnableExpansionPassthrough
            // 
            this.chkLeftEnableExpansionPassthrough.AutoSize = true;
            this.chkLeftEnableExpansionPassthrough.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkLeftEnableExpansionPassthrough.Location = new System.Drawing.Point(3, 3);
            this.chkLeftEnableExpansionPassthrough.Name = "chkLeftEnableExpansionPassthrough";
            this.chkLeftEnableExpansionPassthrough.Size = new System.Drawing.Size(488, 17);
            this.chkLeftEnableExpansionPassthrough.TabIndex = 0;
            this.chkLeftEnableExpansionPassthrough.Text = "Adaptive Expansion Pass-through";
            this.chkLeftEnableExpansionPassthrough.UseVisualStyleBackColor = true;
            this.chkLeftEnableExpansionPassthrough.Visible = false;
            // 
            // dgLeftEngineeringParameters
            // 
            this.dgLeftEngineeringParameters.AllowUserToAddRows = false;
            this.dgLeftEngineeringParameters.AllowUserToDeleteRows = false;
            this.dgLeftEngineeringParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgLeftEngineeringParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgLeftEngineeringParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgLeftEngineeringParameters.Location = new System.Drawing.Point(3, 49);
            this.dgLeftEngineeringParameters.Name = "dgLeftEngineeringParameters";
            this.dgLeftEngineeringParameters.ReadOnly = true;
            this.dgLeftEngineeringParameters.RowHeadersVisible = false;
            this.dgLeftEngineeringParameters.Size = new System.Drawing.Size(488, 700);
            this.dgLeftEngineeringParameters.TabIndex = 2;
            this.dgLeftEngineeringParameters.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgLeftEngineeringParameters_CellFormatting);
            // 
            // chkLeftDisplayOnlyChanges
            // 
            this.chkLeftDisplayOnlyChanges.AutoSize = true;
            this.chkLeftDisplayOnlyChanges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkLeftDisplayOnlyChanges.Location = new System.Drawing.Point(3, 26);
            this.chkLeftDisplayOnlyChanges.Name = "chkLeftDisplayOnlyChanges";
            this.chkLeftDisplayOnlyChanges.Size = new System.Drawing.Size(488, 17);
            this.chkLeftDisplayOnlyChanges.TabIndex = 1;
            this.chkLeftDisplayOnlyChanges.Text = "Display Only Parameter Changes";
            this.chkLeftDisplayOnlyChanges.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 256F));
            this.tableLayoutPanel5.Controls.Add(this.cboLeftMemoryType, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.txtLeftParameterFilter, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(494, 54);
            this.tableLayoutPanel5.TabIndex = 0;
            // 
            // cboLeftMemoryType
            // 
            this.cboLeftMemoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLeftMemoryType.FormattingEnabled = true;
            this.cboLeftMemoryType.Location = new System.Drawing.Point(241, 3);
            this.cboLeftMemoryType.Name = "cboLeftMemoryType";
            this.cboLeftMemoryType.Size = new System.Drawing.Size(250, 21);
            this.cboLeftMemoryType.TabIndex = 1;
            this.cboLeftMemoryType.SelectedIndexChanged += new System.EventHandler(this.cboLeftMemoryType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(161, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Memory Type:";
            // 
            // txtLeftParameterFilter
            // 
            this.txtLeftParameterFilter.Location = new System.Drawing.Point(241, 30);
            this.txtLeftParameterFilter.Name = "txtLeftParameterFilter";
            this.txtLeftParameterFilter.Size = new System.Drawing.Size(250, 20);
            this.txtLeftParameterFilter.TabIndex = 3;
            this.txtLeftParameterFilter.TextChanged += new System.EventHandler(this.txtLeftParameterFilter_TextChanged);
            System.Windows.Forms.ToolTip leftFilterToolTip = new System.Windows.Forms.ToolTip() { AutomaticDelay = 5000, AutoPopDelay = 50000, InitialDelay = 100, ReshowDelay = 500 };
            string leftFilterHelp = "GTK -- match contains GTK anywhere" + System.Environment.NewLine + "^GTK -- match starts with GTK" + System.Environment.NewLine + "=ER -- match exactly" + System.Environment.NewLine + "GTK AND DigitalValue<=9 -- conjunction";
            leftFilterToolTip.SetToolTip(this.txtLeftParameterFilter, leftFilterHelp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(152, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 27);
            this.label1.TabIndex = 2;
            this.label1.Text = "Parameter Filter:";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 332F));
            this.tableLayoutPanel4.Controls.Add(this.chkLeftSaveExtendedParameterInformation, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnLeftRefresh, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnLeftSave, 0, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 806);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(494, 31);
            this.tableLayoutPanel4.TabIndex = 2;
            // 
            // chkLeftSaveExtendedParameterInformation
            // 
            this.chkLeftSaveExtendedParameterInformation.AutoSize = true;
            this.chkLeftSaveExtendedParameterInformation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkLeftSaveExtendedParameterInformation.Location = new System.Drawing.Point(165, 3);
            this.chkLeftSaveExtendedParameterInformation.Name = "chkLeftSaveExtendedParameterInformation";
            this.chkLeftSaveExtendedParameterInformation.Size = new System.Drawing.Size(326, 25);
            this.chkLeftSaveExtendedParameterInformation.TabIndex = 2;
            this.chkLeftSaveExtendedParameterInformation.Text = "Save extended parameter information";
            this.chkLeftSaveExtendedParameterInformation.UseVisualStyleBackColor = true;
            // 
            // btnLeftRefresh
            // 
            this.btnLeftRefresh.Location = new System.Drawing.Point(84, 3);
            this.btnLeftRefresh.Name = "btnLeftRefresh";
            this.btnLeftRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnLeftRefresh.TabIndex = 1;
            this.btnLeftRefresh.Text = "Refresh";
            this.btnLeftRefresh.UseVisualStyleBackColor = true;
            this.btnLeftRefresh.Click += new System.EventHandler(this.btnLeftRefresh_Click);
            // 
            // btnLeftSave
            // 
            this.btnLeftSave.Location = new System.Drawing.Point(3, 3);
            this.btnLeftSave.Name = "btnLeftSave";
            this.btnLeftSave.Size = new System.Drawing.Size(75, 23);
            this.btnLeftSave.TabIndex = 0;
            this.btnLeftSave.Text = "Save";
            this.btnLeftSave.UseVisualStyleBackColor = true;
            this.btnLeftSave.Click += new System.EventHandler(this.btnLeftSave_Click);
            // 
            // EngineersToolboxParameterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "EngineersToolboxParameterPanel";
            this.Size = new System.Drawing.Size(955, 837);
            this.Load += new System.EventHandler(this.EngineersToolboxParameterPanel_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRightEngineeringParameters)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgLeftEngineeringParameters)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
