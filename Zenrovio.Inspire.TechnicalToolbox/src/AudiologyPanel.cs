/*
 * Builds, for each valid side (right and left) of a fitting model, a grid of every adjustment on
 * that side's instrument and a timestamped log of changes to them. PopulatePage fills each side's
 * table combo, sets up the grid columns and binding sources, and subscribes to the instrument's
 * change-sequence events. It then builds that instrument's parameter tables once through
 * GetDataSetForInstrumentAdjustments, which also wraps each adjustment so its change events reach
 * the per-side log handlers. LoadDataGrid picks the selected table, optionally keeps only changed
 * rows, applies the filter box text and binds the result. Sequence-started events clear the change
 * flags and sequence-finished events redraw a changes-only grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public partial class AudiologyPanel : UserControl
    {
        /// <summary>
        /// Source of both side contexts; IsValidContext on each decides whether that side is
        /// filled, subscribed and loaded at all.
        /// </summary>
        FittingModel _Fitting;
        /// <summary>
        /// Background for the read-only grid columns; the editable Position column keeps the
        /// default cell colour, so grey marks what cannot be typed into.
        /// </summary>
        Color DISABLED_COLOR = Color.FromArgb(240, 240, 240);

        /// <summary>
        /// Cache per instrument of its parameter tables, each keyed by table name
        /// ("InstrumentAdjustments", "Memories", "Channels"); GetDataSetForInstrumentAdjustments
        /// builds an instrument's entry once and returns the same dictionary on later calls.
        /// </summary>
        IDictionary<IAudiologyInstrument, Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>>> m_aidsAdjustments =
            new Dictionary<IAudiologyInstrument, Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>>>();

        /// <summary>
        /// Per instrument, every wrapper created for its adjustments, keyed by a running counter
        /// from 1; holding them here keeps the wrappers, and the log handlers attached to them,
        /// referenced for the life of the panel.
        /// </summary>
        IDictionary<IAudiologyInstrument, Hashtable> _DataBoundAdjustments = new Dictionary<IAudiologyInstrument, Hashtable>();

        /// <summary>
        /// Gets or sets the _R right side data. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The _R right side data.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>> _rightSideData = null;

        /// <summary>
        /// Gets or sets the _L left side data. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The _L left side data.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>> _leftSideData = null;

        /// <summary>
        /// Gets or sets the right binding source. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The right binding source.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private BindingSource _rightBindingSource = null;

        /// <summary>
        /// Gets or sets the left binding source. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The left binding source.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private BindingSource _leftBindingSource = null;

        /// <summary>
        /// Gets or sets the _right all parameter list. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The _right all parameter list.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private AudiologyFilteredBindingList<AudiologyDisplayParameter> _rightAllParamList = null;

        /// <summary>
        /// Gets or sets the _left all parameter list. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <value>
        /// The _left all parameter list.
        /// </value>
        /// <seealso cref="BTX38956"/>
        private AudiologyFilteredBindingList<AudiologyDisplayParameter> _leftAllParamList = null;

        /// <summary>
        /// The fitting model is stored before InitializeComponent and PopulatePage because
        /// PopulatePage reads both of its contexts.
        /// </summary>
        public AudiologyPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;

            Dock = DockStyle.Fill;
            InitializeComponent();
            // Replaces the designer's fixed red and blue split-container colours with the theme's
            // side colours, which InitializeDataGrids also uses for the column headers.
            scRightLog.BackColor = ColorTheme.GetColor(ThemeColor.RightSideColor);
            scLeftLog.BackColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);

            // Runs last so that every designer control exists before items, columns and data are
            // added.
            PopulatePage();
        }

        /// <summary>
        /// Order matters here: combo items and SelectedIndex 0 are set before SelectedIndexChanged
        /// is hooked, so setting the index does not call LoadDataGrid before binding sources and
        /// side data exist; InitializeDataGrids then creates the binding sources that LoadDataGrid
        /// writes to. A side whose context is invalid gets an empty combo, no event subscriptions
        /// and null side data, and LoadDataGrid returns early for it.
        /// </summary>
        private void PopulatePage()
        {
            if (_Fitting.RightContext.IsValidContext)
            {
                foreach (object o in GetAdjustmentChoices(_Fitting.RightContext.Instrument))
                    cboRight.Items.Add(o);

                // Index 0 is the "All" choice, the first one GetAdjustmentChoices adds, so each
                // grid opens with every table merged.
                cboRight.SelectedIndex = 0;
            }
            cboRight.SelectedIndexChanged += cboRight_SelectedIndexChanged;

            if (_Fitting.LeftContext.IsValidContext)
            {
                foreach (object o in GetAdjustmentChoices(_Fitting.LeftContext.Instrument))
                    cboLeft.Items.Add(o);

                cboLeft.SelectedIndex = 0;
            }
            cboLeft.SelectedIndexChanged += cboLeft_SelectedIndexChanged;

            InitializeDataGrids();

            if (_Fitting.RightContext.IsValidContext)
            {
                // The finished and started events are subscribed only for a valid context, which
                // is also the only case where _rightSideData is assigned, so these handlers do not
                // see it null.
                _Fitting.RightContext.Instrument.AdjustmentPositionChangeSequenceFinished += Instrument_RightAdjustmentPositionChangeSequenceFinished;
                _Fitting.RightContext.Instrument.AdjustmentPositionChangeSequenceStarted += Instrument_RightAdjustmentPositionChangeSequenceStarted;
                // Builds or fetches the cached tables and wires each adjustment's wrapper to the
                // right-side log handlers; this must precede LoadDataGrid, which reads
                // _rightSideData.
                _rightSideData = GetDataSetForInstrumentAdjustments(_Fitting.RightContext.Instrument, Side.Right);
                LoadDataGrid(Side.Right);
                // Column 0 is the Name column, the only one left sortable, so rows open in
                // ascending name order.
                dgvRightGrid.Sort(dgvRightGrid.Columns[0], ListSortDirection.Ascending);
            }
            if (_Fitting.LeftContext.IsValidContext)
            {
                _Fitting.LeftContext.Instrument.AdjustmentPositionChangeSequenceFinished += Instrument_LeftAdjustmentPositionChangeSequenceFinished;
                _Fitting.LeftContext.Instrument.AdjustmentPositionChangeSequenceStarted += Instrument_LeftAdjustmentPositionChangeSequenceStarted;
                // Same sequence as the right side, using the left handlers, data and grid.
                _leftSideData = GetDataSetForInstrumentAdjustments(_Fitting.LeftContext.Instrument, Side.Left);
                LoadDataGrid(Side.Left);
                dgvLeftGrid.Sort(dgvLeftGrid.Columns[0], ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Reloads the left grid from the newly selected table; hooked in PopulatePage only after
        /// the initial selection.
        /// </summary>
        private void cboLeft_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadDataGrid(Side.Left);
        }

        private void cboRight_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadDataGrid(Side.Right);
        }

        /// <summary>
        /// Clears the change flag of every right-side parameter in every table when the instrument
        /// starts a change sequence, so Changed later reflects only the sequence in progress; "Show
        /// Only Changes" then lists just those rows.
        /// </summary>
        private void Instrument_RightAdjustmentPositionChangeSequenceStarted(object sender, EventArgs e)
        {
            foreach (AudiologyFilteredBindingList<AudiologyDisplayParameter> displayParamList in _rightSideData.Values)
            {
                foreach (AudiologyDisplayParameter param in displayParamList)
                {
                    param.ResetChangeFlag();
                }
            }
        }

        /// <summary>
        /// Reacts only when the sequence changed at least one adjustment: it writes a marker line
        /// that also scrolls the log to its end. It rebuilds the grid only in changes-only mode,
        /// the one mode whose row set depends on the flags.
        /// </summary>
        private void Instrument_RightAdjustmentPositionChangeSequenceFinished(object sender, AdjustmentPositionChangeSequenceFinishedEventArgs e)
        {
            if (e.AnyAdjustmentActuallyChanged)
            {
                WriteLogBoxMessage(Side.Right, "~~~ Adjustments Finished ~~~", true);

                if (chkRightShowChanges.Checked)
                {
                    LoadDataGrid(Side.Right);
                }
            }
        }

        /// <summary>
        /// Left-side counterpart of the right started handler, over _leftSideData.
        /// </summary>
        private void Instrument_LeftAdjustmentPositionChangeSequenceStarted(object sender, EventArgs e)
        {
            foreach (AudiologyFilteredBindingList<AudiologyDisplayParameter> displayParamList in _leftSideData.Values)
            {
                foreach (AudiologyDisplayParameter param in displayParamList)
                {
                    param.ResetChangeFlag();
                }
            }
        }

        /// <summary>
        /// Left-side counterpart of the right finished handler, checking chkLeftShowChanges.
        /// </summary>
        private void Instrument_LeftAdjustmentPositionChangeSequenceFinished(object sender, AdjustmentPositionChangeSequenceFinishedEventArgs e)
        {
            if (e.AnyAdjustmentActuallyChanged)
            {
                WriteLogBoxMessage(Side.Left, "~~~ Adjustments Finished ~~~", true);

                if (chkLeftShowChanges.Checked)
                {
                    LoadDataGrid(Side.Left);
                }
            }
        }

        /// <summary>
        /// Gets the performance string from the adjustment without throwing. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <param name="adj"></param>
        /// <returns></returns>
        /// <seealso cref="BTX38956"/>
        private string GetSafePerformanceStringFromAdjustment(IAdjustment adj)
        {
            // Any exception from reading PerformanceString is logged at minor-exception level and
            // swallowed, and the caller gets "N/A", so building a table or a log message does not
            // fail on one adjustment.
            try
            {
                return adj.PerformanceString;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
            }

            // Reached only after an exception was caught.
            return "N/A";
        }

        /// <summary>
        /// Gets the taper count from the adjustment without throwing. BTX38956 - log discrepancies between tatraHelper positions and GUI positions
        /// </summary>
        /// <param name="adj"></param>
        /// <returns></returns>
        /// <seealso cref="BTX38956"/>
        private string GetSafeTaperCountFromAdjustment(IAdjustment adj)
        {
            // A null Taper gives "N/A"; otherwise the count in invariant culture, e.g. a taper of
            // 16 entries gives "16".
            return adj.Taper?.Count.ToString(CultureInfo.InvariantCulture) ?? "N/A";
        }

        /// <summary>
        /// Returns the cached table dictionary for ai if present; otherwise it builds three lists
        /// in one pass and caches them, so a second call for the same instrument, even for another
        /// side, returns the first build with its handlers unchanged. Each parameter copies the
        /// adjustment's name, performance string, position, taper count, enabled flag, taper values
        /// and enabled states at build time; a null taper yields count 0 and null arrays.
        /// </summary>
        private Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>> GetDataSetForInstrumentAdjustments(IAudiologyInstrument ai, Side side)
        {
            // Running key for the wrapper hashtable; it is pre-incremented, so the first wrapper
            // gets key 1 and keys stay unique across instrument, memory, multi-adjustment and
            // channel entries.
            int adjCount = 0;
            Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>> dict = null;
            if (m_aidsAdjustments.ContainsKey(ai))
            {
                dict = m_aidsAdjustments[ai];
            }
            else
            {
                dict = new Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>>();
                // Cached before the lists are filled; the cached object is the same dictionary
                // filled below, so the entry ends complete.
                m_aidsAdjustments[ai] = dict;

                // Initial capacity only; the table grows to hold one wrapper per adjustment.
                Hashtable hash = new Hashtable(10);
                _DataBoundAdjustments[ai] = hash;

                AudiologyFilteredBindingList<AudiologyDisplayParameter> allAdjustments = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                // This key must match the table name the "Instrument" combo choice carries, since
                // LoadDataGrid looks the selection up by name.
                dict.Add("InstrumentAdjustments", allAdjustments);

                // Instrument-level adjustments have no memory or channel index, so their names are
                // used as they are and the wrapper gets no index.
                foreach (IAdjustment adj in ai.Adjustments.Values)
                {
                    AudiologyDisplayParameter param = new AudiologyDisplayParameter(adj.Name
                        , GetSafePerformanceStringFromAdjustment(adj)
                        , adj.Position
                        , adj.Taper != null ? adj.Taper.Count : 0
                        , adj.Enabled
                        , adj.Taper != null ? adj.Taper.ToArray() : null
                        , adj.Taper?.EnabledStates);

                    // The wrapper links the live adjustment to its display parameter; its
                    // DataBoundAdjustmentChanged event is what feeds the per-side log.
                    DataBoundAdjustmentWrapper wrapper = new DataBoundAdjustmentWrapper(adj, param);
                    hash.Add(++adjCount, wrapper);

                    if (side == Side.Right)
                    {
                        wrapper.DataBoundAdjustmentChanged += wrapper_RightInstrumentAdjustmentChanged;
                    }
                    else
                    {
                        wrapper.DataBoundAdjustmentChanged += wrapper_LeftInstrumentAdjustmentChanged;
                    }
                    allAdjustments.Add(param);
                }

                AudiologyFilteredBindingList<AudiologyDisplayParameter> memoryAdjustments = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                dict.Add("Memories", memoryAdjustments);

                AudiologyFilteredBindingList<AudiologyDisplayParameter> channelAdjustments = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                dict.Add("Channels", channelAdjustments);

                foreach (IMemory memory in ai.GetAllMemories())
                {
                    foreach (IAdjustment adj in memory.Adjustments.Values)
                    {
                        // Memory adjustments are named with the memory index in brackets, e.g.
                        // memory index 2 and an adjustment named Gain give "[2] Gain".
                        AudiologyDisplayParameter param = new AudiologyDisplayParameter(string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", memory.MemoryIndex, adj.Name)
                            , GetSafePerformanceStringFromAdjustment(adj)
                            , adj.Position
                            , adj.Taper != null ? adj.Taper.Count : 0
                            , adj.Enabled
                            , adj.Taper != null ? adj.Taper.ToArray() : null
                            , adj.Taper?.EnabledStates);

                        // The memory index stored on the wrapper lets the memory handlers put it
                        // in the log message.
                        DataBoundAdjustmentWrapper wrapper = new DataBoundAdjustmentWrapper(adj, param, memory.MemoryIndex);
                        hash.Add(++adjCount, wrapper);
                        if (side == Side.Right)
                        {
                            wrapper.DataBoundAdjustmentChanged += wrapper_RightMemoryAdjustmentChanged;
                        }
                        else
                        {
                            wrapper.DataBoundAdjustmentChanged += wrapper_LeftMemoryAdjustmentChanged;
                        }

                        memoryAdjustments.Add(param);

                    }

                    // Multi-adjustments get a placeholder row: fixed performance text, position 0,
                    // no taper and disabled. Their wrapper is stored, but no log handler is
                    // attached, so they write nothing to the log.
                    foreach (IMultiAdjustment multiAdjust in memory.MultiAdjustments.Values)
                    {
                        AudiologyDisplayParameter param = new AudiologyDisplayParameter(string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", memory.MemoryIndex, multiAdjust.Name)
                            , "N/A - MultiAdjustment"
                            , 0
                            , 0
                            , false
                            , (double[])null
                            , (bool[])null);
                        hash.Add(++adjCount, new DataBoundMultiAdjustmentWrapper(multiAdjust, param));

                        memoryAdjustments.Add(param);
                    }

                    // Channel adjustments sit under each memory and go to the "Channels" table,
                    // named with both indices, e.g. memory 1, channel 3 and Gain give "[1][3]
                    // Gain".
                    foreach (IChannel channel in memory.Channels)
                    {
                        foreach (IAdjustment adj in channel.Adjustments.Values)
                        {
                            AudiologyDisplayParameter param = new AudiologyDisplayParameter(string.Format(CultureInfo.InvariantCulture, "[{0}][{1}] {2}", memory.MemoryIndex, channel.ChannelIndex, adj.Name)
                                , GetSafePerformanceStringFromAdjustment(adj)
                                , adj.Position
                                , adj.Taper != null ? adj.Taper.Count : 0
                                , adj.Enabled
                                , adj.Taper != null ? adj.Taper.ToArray() : null
                                , adj.Taper?.EnabledStates);
                            DataBoundAdjustmentWrapper wrapper = new DataBoundAdjustmentWrapper(adj, param, memory.MemoryIndex, channel.ChannelIndex);
                            hash.Add(++adjCount, wrapper);
                            if (side == Side.Right)
                            {
                                wrapper.DataBoundAdjustmentChanged += wrapper_RightChannelAdjustmentChanged;
                            }
                            else
                            {
                                wrapper.DataBoundAdjustmentChanged += wrapper_LeftChannelAdjustmentChanged;
                            }

                            channelAdjustments.Add(param);
                        }
                    }
                }
            }
            // Either the cached dictionary or the one just built; never null.
            return dict;
        }

        /// <summary>
        /// The sender is cast directly, so this handler must be attached only to
        /// DataBoundAdjustmentWrapper instances, as GetDataSetForInstrumentAdjustments does.
        /// </summary>
        void wrapper_RightInstrumentAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            WriteLogBoxMessage(Side.Right, GetInstrumentAdjustmentChangeMessage(((DataBoundAdjustmentWrapper)sender).Adjustment, e), false);
        }

        void wrapper_LeftInstrumentAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            WriteLogBoxMessage(Side.Left, GetInstrumentAdjustmentChangeMessage(((DataBoundAdjustmentWrapper)sender).Adjustment, e), false);
        }

        /// <summary>
        /// Uses the wrapper's memory index for the message; a sender of any other type is ignored
        /// rather than throwing.
        /// </summary>
        void wrapper_RightMemoryAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            DataBoundAdjustmentWrapper wrapper = sender as DataBoundAdjustmentWrapper;
            if (wrapper != null)
            {
                WriteLogBoxMessage(Side.Right, GetMemoryAdjustmentChangeMessage(wrapper.Adjustment, wrapper.MemoryIndex, e), false);
            }
        }

        void wrapper_LeftMemoryAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            DataBoundAdjustmentWrapper wrapper = sender as DataBoundAdjustmentWrapper;
            if (wrapper != null)
            {
                WriteLogBoxMessage(Side.Left, GetMemoryAdjustmentChangeMessage(wrapper.Adjustment, wrapper.MemoryIndex, e), false);
            }
        }
        
        /// <summary>
        /// Passes both stored indices so the message can show the memory and the channel.
        /// </summary>
        void wrapper_RightChannelAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            DataBoundAdjustmentWrapper wrapper = sender as DataBoundAdjustmentWrapper;
            if (wrapper != null)
            {
                WriteLogBoxMessage(Side.Right, GetChannelAdjustmentChangeMessage(wrapper.Adjustment, wrapper.MemoryIndex, wrapper.ChannelIndex, e), false);
            }
        }

        void wrapper_LeftChannelAdjustmentChanged(object sender, DataBoundAdjustmentChangedEventArgs e)
        {
            DataBoundAdjustmentWrapper wrapper = sender as DataBoundAdjustmentWrapper;
            if (wrapper != null)
            {
                WriteLogBoxMessage(Side.Left, GetChannelAdjustmentChangeMessage(wrapper.Adjustment, wrapper.MemoryIndex, wrapper.ChannelIndex, e), false);
            }
        }

        /// <summary>
        /// Builds one log line per change type. Position shows the old, attempted and new
        /// positions, so a move that did not land where asked is visible when Attempted differs
        /// from New. Performance string and taper count go through the safe readers, so a failing
        /// property shows "N/A" instead of throwing inside the event.
        /// </summary>
        string GetInstrumentAdjustmentChangeMessage(IAdjustment adj, DataBoundAdjustmentChangedEventArgs e)
        {
            string msg = string.Empty;
            switch (e.AdjustmentChangeType)
            {
                case AdjustmentChangeType.Position:
                    msg = string.Format(CultureInfo.InvariantCulture, "{0}, Old = {1}, Attempted = {2}, New = {3}", adj.Name, e.AdjustmentPositionChangeAttemptedArgs.OldPosition, e.AdjustmentPositionChangeAttemptedArgs.AttemptedPosition, e.AdjustmentPositionChangeAttemptedArgs.NewPosition);
                    break;
                case AdjustmentChangeType.PerformanceString:
                    msg = string.Format(CultureInfo.InvariantCulture, "{0}, Performance String = {1}", adj.Name, GetSafePerformanceStringFromAdjustment(adj));
                    break;
                case AdjustmentChangeType.Enabled:
                    msg = string.Format(CultureInfo.InvariantCulture, "{0}, Enabled = {1}", adj.Name, adj.Enabled);
                    break;
                case AdjustmentChangeType.Taper:
                    msg = string.Format(CultureInfo.InvariantCulture, "{0}, Taper Count = {1}", adj.Name, GetSafeTaperCountFromAdjustment(adj));
                    break;
                default:
                    // Unlisted change types still produce a line that names the type.
                    msg = string.Format(CultureInfo.InvariantCulture, "{0} Unknown adjustment change {1}", adj.Name, e.AdjustmentChangeType);
                    break;
            }

            return msg;
        }

        /// <summary>
        /// Same lines as the instrument version, with the memory shown one-based: memory index 0
        /// prints as "[1]".
        /// </summary>
        string GetMemoryAdjustmentChangeMessage(IAdjustment adj, int memoryIndex, DataBoundAdjustmentChangedEventArgs e)
        {
            string msg = string.Empty;
            switch (e.AdjustmentChangeType)
            {
                case AdjustmentChangeType.Position:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}, Old = {2}, Attempted = {3}, New = {4}", memoryIndex + 1, adj.Name, e.AdjustmentPositionChangeAttemptedArgs.OldPosition, e.AdjustmentPositionChangeAttemptedArgs.AttemptedPosition, e.AdjustmentPositionChangeAttemptedArgs.NewPosition);
                    break;
                case AdjustmentChangeType.PerformanceString:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}, Performance String = {2}", memoryIndex + 1, adj.Name, GetSafePerformanceStringFromAdjustment(adj));
                    break;
                case AdjustmentChangeType.Enabled:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}, Enabled = {2}", memoryIndex + 1, adj.Name, adj.Enabled);
                    break;
                case AdjustmentChangeType.Taper:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}, Taper Count = {2}", memoryIndex + 1, adj.Name, GetSafeTaperCountFromAdjustment(adj));
                    break;
                default:
                    // The default line omits the memory index.
                    msg = string.Format(CultureInfo.InvariantCulture, "{0} Unknown adjustment change {1}", adj.Name, e.AdjustmentChangeType);
                    break;
            }
            
            return msg;
        }

        /// <summary>
        /// Shows memory and channel one-based, e.g. memory index 1 and channel index 2 give "[2][3]
        /// Gain, Old = ...".
        /// </summary>
        string GetChannelAdjustmentChangeMessage(IAdjustment adj, int memoryIndex, int channelIndex, DataBoundAdjustmentChangedEventArgs e)
        {
            string msg = string.Empty;
            switch (e.AdjustmentChangeType)
            {
                case AdjustmentChangeType.Position:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}][{1}] {2}, Old = {3}, Attempted = {4}, New = {5}", memoryIndex + 1, channelIndex + 1, adj.Name, e.AdjustmentPositionChangeAttemptedArgs.OldPosition, e.AdjustmentPositionChangeAttemptedArgs.AttemptedPosition, e.AdjustmentPositionChangeAttemptedArgs.NewPosition);
                    break;
                case AdjustmentChangeType.PerformanceString:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}][{1}] {2}, Performance String = {3}", memoryIndex + 1, channelIndex + 1, adj.Name, GetSafePerformanceStringFromAdjustment(adj));
                    break;
                case AdjustmentChangeType.Enabled:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}][{1}] {2}, Enabled = {3}", memoryIndex + 1, channelIndex + 1, adj.Name, adj.Enabled);
                    break;
                case AdjustmentChangeType.Taper:
                    msg = string.Format(CultureInfo.InvariantCulture, "[{0}][{1}] {2}, Taper Count = {3}", memoryIndex + 1, channelIndex + 1, adj.Name, GetSafeTaperCountFromAdjustment(adj));
                    break;
                default:
                    msg = string.Format(CultureInfo.InvariantCulture, "{0} Unknown adjustment change {1}", adj.Name, e.AdjustmentChangeType);
                    break;
            }

            return msg;
        }

        /// <summary>
        /// Does nothing when the side's "Enable Position Logging" box is unchecked, so changes made
        /// while logging is off are not kept anywhere; otherwise it appends "timestamp - message"
        /// and a CRLF line break to that side's log box.
        /// </summary>
        private void WriteLogBoxMessage(Side side, string message, bool scrollToEnd)
        {
            if ((side == Side.Right && !cbEnableLogRight.Checked) || (side == Side.Left && !cbEnableLogLeft.Checked))
            {
                return;
            }

            TextBox textBox = null;
            if (side == Side.Right)
            {
                textBox = txtRightLogBox;
            }
            else
            {
                textBox = txtLeftLogBox;
            }

            // Replaces the whole Text with the old text plus the new line; the timestamp uses
            // invariant culture, so its format does not follow the user's regional settings.
            textBox.Text += string.Format(CultureInfo.InvariantCulture, "{0} - {1}\r\n", DateTime.Now.ToString(CultureInfo.InvariantCulture), message);

            // Only the sequence-finished markers pass true; per-adjustment lines leave the caret
            // and scroll position where they were.
            if (scrollToEnd)
            {
                textBox.SelectionStart = textBox.Text.Length;
                textBox.ScrollToCaret();
            }
        }

        /// <summary>
        /// Rebuilds what one side's grid shows from the current combo selection, the changes-only
        /// box and the filter box. It returns without touching the grid when the side's context is
        /// invalid or its combo has no items; otherwise it binds a freshly built list, so the rows
        /// reflect the parameters' current Changed flags.
        /// </summary>
        private void LoadDataGrid(Side side)
        {
            ComboBox cbo = null;
            Dictionary<string, AudiologyFilteredBindingList<AudiologyDisplayParameter>> dict = null;
            BindingSource bindingSource = null;
            CheckBox chkShowChanges = null;
            TextBox txtFilter = null;
            AudiologyFilteredBindingList<AudiologyDisplayParameter> _allParamList = null;
            if (side == Side.Right)
            {
                if (!_Fitting.RightContext.IsValidContext)
                {
                    return;
                }
                cbo = cboRight;
                dict = _rightSideData;
                bindingSource = _rightBindingSource;
                chkShowChanges = chkRightShowChanges;
                txtFilter = txtRightFilter;
                // A tooltip on the filter box lists the filter forms that ApplyFilter builds
                // expressions for; it is set up here on each load.
                ToolTip toolTip = new ToolTip() { AutomaticDelay = 5000, AutoPopDelay = 50000, InitialDelay = 100, ReshowDelay = 500 };
                string tooltipText = "E2E -- match contains E2E anywhere" + Environment.NewLine +
                                     "^E2E -- match starts with E2E" + Environment.NewLine +
                                     "=E2EMusicAdaptationEnabled -- match exactly" + Environment.NewLine +
                                     "Memory AND Position<2 -- conjunction";
                toolTip.SetToolTip(txtFilter, tooltipText);
                // Starting point for the merged "All" list; when this is null, the merged list is
                // built below from every table of the side.
                _allParamList = _rightAllParamList;
            }
            else
            {
                if (!_Fitting.LeftContext.IsValidContext)
                {
                    return;
                }
                cbo = cboLeft;
                dict = _leftSideData;
                bindingSource = _leftBindingSource;
                chkShowChanges = chkLeftShowChanges;
                txtFilter = txtLeftFilter;
                ToolTip toolTip = new ToolTip() { AutomaticDelay = 5000, AutoPopDelay = 50000, InitialDelay = 100, ReshowDelay = 500 };
                string tooltipText = "E2E -- match contains E2E anywhere" + Environment.NewLine +
                                     "^E2E -- match starts with E2E" + Environment.NewLine +
                                     "=E2EMusicAdaptationEnabled -- match exactly" + Environment.NewLine +
                                     "Memory AND Position<2 -- conjunction";
                toolTip.SetToolTip(txtFilter, tooltipText);
                _allParamList = _leftAllParamList;
            }

            if (cbo != null)
            {
                AudiologyFilteredBindingList<AudiologyDisplayParameter> tableParameters = null;
                if (cbo.Items == null || cbo.Items.Count == 0)
                {
                    return;
                }
                // The selected item's TableName picks the table; any name other than "All" must be
                // one of the keys GetDataSetForInstrumentAdjustments added, or the dictionary
                // lookup throws.
                string tableName = ((AdjustmentChoice)cbo.Items[cbo.SelectedIndex]).TableName;
                if (tableName.Equals("All"))
                {
                    if (_allParamList == null)
                    {
                        // Merges every table into one list; each parameter object is shared with
                        // its source table, so positions and change flags are the same objects in
                        // both views.
                        foreach (AudiologyFilteredBindingList<AudiologyDisplayParameter> bl in dict.Values)
                        {
                            foreach (AudiologyDisplayParameter parm in bl)
                            {
                                if (_allParamList == null)
                                {
                                    _allParamList = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                                }
                                _allParamList.Add(parm);
                            }
                        }
                    }
                    tableParameters = _allParamList;
                }
                else
                {
                    tableParameters = dict[tableName];
                }

                // A new list on each load holds only the rows to show, while the parameter objects
                // themselves stay shared with the cached tables.
                AudiologyFilteredBindingList<AudiologyDisplayParameter> filteredList = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                foreach (AudiologyDisplayParameter parm in tableParameters)
                {
                    if (filteredList == null)
                    {
                        filteredList = new AudiologyFilteredBindingList<AudiologyDisplayParameter>();
                    }
                    // In changes-only mode only parameters whose Changed flag is set are kept; the
                    // flags are cleared at the start of each change sequence.
                    if (chkShowChanges.Checked)
                    {
                        if (parm.Changed)
                        {
                            filteredList.Add(parm);
                        }
                    }
                    else
                    {
                        filteredList.Add(parm);
                    }
                }

                // apply the filter
                ApplyFilter(txtFilter.Text, filteredList);

                // Binding the new list replaces the grid's rows; because the list is new, the
                // filter had to be applied to it first rather than relying on the earlier list's
                // filter.
                bindingSource.DataSource = filteredList;
            }
        }

        /// <summary>
        /// Turns the filter box text into a filter expression on the list, with the first character
        /// picking the form. For example, "^E2E" becomes "Name ^ 'E2E'", "=Gain" becomes "Name =
        /// 'Gain'" and "Gain" becomes "Name % 'Gain'". A leading backtick passes the rest on
        /// unchanged as the expression.
        /// </summary>
        private void ApplyFilter(string filter, AudiologyFilteredBindingList<AudiologyDisplayParameter> parameters)
        {
            if (filter.Length > 0)
            {
                if (filter[0] == '`')
                {
                    // pure filter
                    parameters.Filter = filter.Substring(1);
                }
                else if (filter[0] == '=')
                {
                    // The text after the prefix is inserted between single quotes exactly as
                    // typed.
                    parameters.Filter = string.Format(CultureInfo.InvariantCulture, "Name = '{0}'", filter.Substring(1));
                }
                else if (filter[0] == '^')
                {
                    parameters.Filter = string.Format(CultureInfo.InvariantCulture, "Name ^ '{0}'", filter.Substring(1));
                }
                else
                {
                    parameters.Filter = string.Format(CultureInfo.InvariantCulture, "Name % '{0}'", filter);
                }
            }
            else
            {
                // Empty text clears any filter, so every row of the list shows.
                parameters.RemoveFilter();
            }
        }

        /// <summary>
        /// Returns the same four choices for every instrument; the second argument of each matches
        /// a table key from GetDataSetForInstrumentAdjustments, except "All", which LoadDataGrid
        /// treats as the merge of all tables. Any exception while building is logged and swallowed,
        /// and the list built so far is returned.
        /// </summary>
        private List<AdjustmentChoice> GetAdjustmentChoices(IAudiologyInstrument ai)
        {
            List<AdjustmentChoice> choices = new List<AdjustmentChoice>();

            try
            {
                // Must stay first: PopulatePage selects index 0 as the opening choice.
                choices.Add(new AdjustmentChoice("All", "All"));
                choices.Add(new AdjustmentChoice("Instrument", "InstrumentAdjustments"));
                choices.Add(new AdjustmentChoice("Memories", "Memories"));
                choices.Add(new AdjustmentChoice("Channels", "Channels"));
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(ExceptionVerbosityLevel.MinorException, "");
            }

            return choices;
        }

        /// <summary>
        /// Clears only the displayed text; logging stays on or off as the checkbox says.
        /// </summary>
        private void btnRightClearLogWindow_Click(object sender, EventArgs e)
        {
            txtRightLogBox.Text = string.Empty;
        }

        private void btnLeftClearLogWindow_Click(object sender, EventArgs e)
        {
            txtLeftLogBox.Text = string.Empty;
        }

        /// <summary>
        /// Switching changes-only mode rebuilds the list, since the row set changes and not just
        /// the filter.
        /// </summary>
        private void chkRightShowChanges_CheckedChanged(object sender, EventArgs e)
        {
            LoadDataGrid(Side.Right);
        }

        private void chkLeftShowChanges_CheckedChanged(object sender, EventArgs e)
        {
            LoadDataGrid(Side.Left);
        }

        /// <summary>
        /// Sets up both grids with the same five bound columns and creates the binding sources that
        /// LoadDataGrid and the filter handlers write to, so it must run before either is called.
        /// With AutoGenerateColumns off, only these columns show, each bound by DataPropertyName to
        /// a property of AudiologyDisplayParameter.
        /// </summary>
        private void InitializeDataGrids()
        {
            #region Right Instrument
            dgvRightGrid.AutoGenerateColumns = false;

            DataGridViewTextBoxColumn dgvPanelName = new DataGridViewTextBoxColumn();
            dgvPanelName.Name = "Name";
            dgvPanelName.HeaderText = "Adjustment Name";
            dgvPanelName.DataPropertyName = "Name";
            dgvPanelName.ReadOnly = true;
            dgvPanelName.Width = 200;
            dgvPanelName.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvRightGrid.Columns.Add(dgvPanelName);

            DataGridViewTextBoxColumn dgvPanelPerformanceString = new DataGridViewTextBoxColumn();
            dgvPanelPerformanceString.Name = "PerformanceString";
            dgvPanelPerformanceString.HeaderText = "Performance String";
            dgvPanelPerformanceString.DataPropertyName = "PerformanceString";
            dgvPanelPerformanceString.ReadOnly = true;
            dgvPanelPerformanceString.Width = 125;
            dgvPanelPerformanceString.DefaultCellStyle.BackColor = DISABLED_COLOR;
            // Only Name keeps the default sort mode, so clicking a header sorts by name alone.
            dgvPanelPerformanceString.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvRightGrid.Columns.Add(dgvPanelPerformanceString);

            DataGridViewTextBoxColumn dgvPanelPosition = new DataGridViewTextBoxColumn();
            dgvPanelPosition.Name = "Position";
            dgvPanelPosition.HeaderText = "Position";
            dgvPanelPosition.DataPropertyName = "Position";
            // Position is the only editable column; edits go to the bound parameter's Position
            // property.
            dgvPanelPosition.ReadOnly = false;
            dgvPanelPosition.Width = 90;
            dgvPanelPosition.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvRightGrid.Columns.Add(dgvPanelPosition);

            DataGridViewTextBoxColumn dgvPanelTaperCount = new DataGridViewTextBoxColumn();
            // ShowTaperAndEnabledStates checks for this column name, "TaperCount", before opening
            // the taper dialog.
            dgvPanelTaperCount.Name = "TaperCount";
            dgvPanelTaperCount.HeaderText = "Taper Count";
            dgvPanelTaperCount.DataPropertyName = "TaperCount";
            dgvPanelTaperCount.ReadOnly = true;
            dgvPanelTaperCount.Width = 90;
            dgvPanelTaperCount.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvPanelTaperCount.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvRightGrid.Columns.Add(dgvPanelTaperCount);

            DataGridViewCheckBoxColumn dgvPanelIsEnabled = new DataGridViewCheckBoxColumn();
            dgvPanelIsEnabled.Name = "Enabled";
            dgvPanelIsEnabled.HeaderText = "Enabled";
            dgvPanelIsEnabled.DataPropertyName = "Enabled";
            dgvPanelIsEnabled.ReadOnly = true;
            dgvPanelIsEnabled.Width = 75;
            dgvPanelIsEnabled.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvPanelIsEnabled.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvRightGrid.Columns.Add(dgvPanelIsEnabled);
            dgvRightGrid.EnableHeadersVisualStyles = false;
            dgvRightGrid.ColumnHeadersDefaultCellStyle.BackColor = ColorTheme.GetColor(ThemeColor.RightSideColor);
            dgvRightGrid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvRightGrid.BackgroundColor = Color.FromArgb(224, 224, 224);
            dgvRightGrid.RowHeadersVisible = false;
            // Created once per grid; LoadDataGrid later swaps only its DataSource, so the columns
            // and the grid's binding stay in place.
            _rightBindingSource = new BindingSource();
            dgvRightGrid.DataSource = _rightBindingSource;
            #endregion

            #region Left Instrument
            // Mirror of the right grid, with the left theme colour in the headers.
            dgvLeftGrid.AutoGenerateColumns = false;

            DataGridViewTextBoxColumn dgvPanelName2 = new DataGridViewTextBoxColumn();
            dgvPanelName2.Name = "Name";
            dgvPanelName2.HeaderText = "Adjustment Name";
            dgvPanelName2.DataPropertyName = "Name";
            dgvPanelName2.ReadOnly = true;
            dgvPanelName2.Width = 200;
            dgvPanelName2.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvLeftGrid.Columns.Add(dgvPanelName2);

            DataGridViewTextBoxColumn dgvPanelPerformanceString2 = new DataGridViewTextBoxColumn();
            dgvPanelPerformanceString2.Name = "PerformanceString";
            dgvPanelPerformanceString2.HeaderText = "Performance String";
            dgvPanelPerformanceString2.DataPropertyName = "PerformanceString";
            dgvPanelPerformanceString2.ReadOnly = true;
            dgvPanelPerformanceString2.Width = 125;
            dgvPanelPerformanceString2.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvPanelPerformanceString2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvLeftGrid.Columns.Add(dgvPanelPerformanceString2);

            DataGridViewTextBoxColumn dgvPanelPosition2 = new DataGridViewTextBoxColumn();
            dgvPanelPosition2.Name = "Position";
            dgvPanelPosition2.HeaderText = "Position";
            dgvPanelPosition2.DataPropertyName = "Position";
            dgvPanelPosition2.ReadOnly = false;
            dgvPanelPosition2.Width = 90;
            dgvPanelPosition2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvLeftGrid.Columns.Add(dgvPanelPosition2);

            DataGridViewTextBoxColumn dgvPanelTaperCount2 = new DataGridViewTextBoxColumn();
            dgvPanelTaperCount2.Name = "TaperCount";
            dgvPanelTaperCount2.HeaderText = "Taper Count";
            dgvPanelTaperCount2.DataPropertyName = "TaperCount";
            dgvPanelTaperCount2.ReadOnly = true;
            dgvPanelTaperCount2.Width = 90;
            dgvPanelTaperCount2.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvPanelTaperCount2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvLeftGrid.Columns.Add(dgvPanelTaperCount2);

            DataGridViewCheckBoxColumn dgvPanelIsEnabled2 = new DataGridViewCheckBoxColumn();
            dgvPanelIsEnabled2.Name = "Enabled";
            dgvPanelIsEnabled2.HeaderText = "Enabled";
            dgvPanelIsEnabled2.DataPropertyName = "Enabled";
            dgvPanelIsEnabled2.ReadOnly = true;
            dgvPanelIsEnabled2.Width = 75;
            dgvPanelIsEnabled2.DefaultCellStyle.BackColor = DISABLED_COLOR;
            dgvPanelIsEnabled2.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvLeftGrid.Columns.Add(dgvPanelIsEnabled2);
            dgvLeftGrid.EnableHeadersVisualStyles = false;
            dgvLeftGrid.ColumnHeadersDefaultCellStyle.BackColor = ColorTheme.GetColor(ThemeColor.LeftSideColor);
            dgvLeftGrid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvLeftGrid.BackgroundColor = Color.FromArgb(224, 224, 224);
            dgvLeftGrid.RowHeadersVisible = false;
            _leftBindingSource = new BindingSource();
            dgvLeftGrid.DataSource = _leftBindingSource;
            #endregion
        }

        /// <summary>
        /// Refilters the list already bound, in place, without rebuilding it or rereading change
        /// flags; before the first LoadDataGrid the DataSource is not such a list, and nothing
        /// happens.
        /// </summary>
        private void txtRightFilter_TextChanged(object sender, EventArgs e)
        {
            AudiologyFilteredBindingList<AudiologyDisplayParameter> filteredParameters = _rightBindingSource.DataSource as AudiologyFilteredBindingList<AudiologyDisplayParameter>;
            if (filteredParameters != null)
            {
                ApplyFilter(txtRightFilter.Text, filteredParameters);
            }
        }

        private void txtLeftFilter_TextChanged(object sender, EventArgs e)
        {
            AudiologyFilteredBindingList<AudiologyDisplayParameter> filteredParameters = _leftBindingSource.DataSource as AudiologyFilteredBindingList<AudiologyDisplayParameter>;
            if (filteredParameters != null)
            {
                ApplyFilter(txtLeftFilter.Text, filteredParameters);
            }
        }

        /// <summary>
        /// Both grids share one handler, which works out the grid from the sender.
        /// </summary>
        private void dgvRightGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ShowTaperAndEnabledStates(sender, e);
        }

        private void dgvLeftGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            ShowTaperAndEnabledStates(sender, e);
        }

        /// <summary>
        /// Opens a text table of the clicked row's taper values and enabled states on a right-click
        /// over a data cell while the current cell is in the TaperCount column. Rows with no taper,
        /// such as multi-adjustment placeholders, or with null enabled states show nothing.
        /// </summary>
        private void ShowTaperAndEnabledStates(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0 && dgv.CurrentCell != null && dgv.Columns[dgv.CurrentCell.ColumnIndex].Name == "TaperCount")
            {
                dgv.ClearSelection();
                // Moves the current cell to the clicked cell, so the binding source's Current is
                // the clicked row's parameter.
                dgv.CurrentCell = dgv[e.ColumnIndex, e.RowIndex];
                AudiologyDisplayParameter dp = (AudiologyDisplayParameter)((BindingSource)dgv.DataSource).Current;
                if (dp.Taper != null && dp.EnabledStates != null)
                {
                    int taperLen = 0;
                    // Finds the widest taper value as text to size the column; e.g. values 0.5,
                    // -12.25 and 3 give widths 3, 6 and 1, so taperLen is 6 and becomes 11 after
                    // padding.
                    for (int i = 0; i < dp.Taper.Length; i++)
                    {
                        if (dp.Taper[i].ToString(CultureInfo.InvariantCulture).Length > taperLen) taperLen = dp.Taper[i].ToString(CultureInfo.InvariantCulture).Length;
                    }
                    taperLen = taperLen + 5;
                    // With taperLen 11 this yields "{0,-10}{1,-11}   {2,-13}": the index
                    // left-aligned in 10 characters, the taper value in 11, three spaces, then the
                    // enabled state in 13.
                    string format = "{0,-10}{1,-" + taperLen.ToString(CultureInfo.InvariantCulture) + "}   {2,-13}";
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(dp.Name + ":");
                    sb.AppendLine(" ");
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, "Index", "Taper", "Enabled State"));
                    string dash = "";
                    // A dash run as wide as the taper column underlines its header.
                    for (int i = 0; i < taperLen; i++)
                    {
                        dash = dash + "-";
                    }
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, "-----", dash, "-------------"));
                    for (int i = 0; i < dp.Taper.Length; i++)
                    {
                        // EnabledStates is read at the taper's index, so it must be at least as
                        // long as Taper or this throws.
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, format, "[" + i.ToString(CultureInfo.InvariantCulture) + "]", dp.Taper[i].ToString(CultureInfo.InvariantCulture), dp.EnabledStates[i].ToString(CultureInfo.InvariantCulture)));
                    }
                    if (sb.Length > 0)
                    {
                        formTaperAndEnabledStates form = new formTaperAndEnabledStates(sb.ToString());
                        // ShowDialog blocks until the user closes the window.
                        form.ShowDialog();
                    }
                }
            }
        }
    }
}
