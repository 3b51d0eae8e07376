/*
 * Keeps one shared, lazily created object for the fitting logic, holding the undo manager, an
 * expert assistant manager and the reserve gain preferences. Building the object creates the undo
 * manager, subscribes to reserve gain preference changes and loads the preference dataset into the
 * ReserveGainGridManager singleton. Each later preference change clears that grid and fills it
 * again from the same dataset. The undo helpers change the manager's tracked item list: adding an
 * instrument first drops a tracked item whose UndoItem is a BinauralInstrument, and removing finds
 * an item by reference and removes it by its counted position.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Data;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class GlobalFittingData
    {
        /// <summary>
        /// Kept as a field so the change handler can read the current ReserveGain dataset again
        /// after each change.
        /// </summary>
        Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReserveGainUserPreferencesFacade _reserveGainUserPrefs;

        /// <summary>
        /// Private, so objects are only created through the Instance getter. The handler is
        /// attached before the first refresh, and the first refresh fills the grid before anything
        /// can read it.
        /// </summary>
        private GlobalFittingData()
        {
            m_undoMgr = new UndoManager();

            // Load the user preferences
            _reserveGainUserPrefs = new Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReserveGainUserPreferencesFacade();
            _reserveGainUserPrefs.ReserveGainChanged +=new Zenrovio.Inspire.Framework.UserPreferencesLogicCore.CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(_reserveGainUserPrefs_ReserveGainChanged);
            // First load of the grid from the preferences as they stand when the object is built.
            RefreshReserveGainGridManagerFromDataSet(_reserveGainUserPrefs.ReserveGain);
        }

        /// <summary>
        /// Callers reach this through Instance, so a call causes the constructor to run and the
        /// grid to load, if that has not already happened.
        /// </summary>
        public void ForceInit()
        {
            // Do nothing.  Here only to force instantiation and class constructor initialization.
        }

        private static GlobalFittingData _Instance;
        public static GlobalFittingData Instance
        {
            get
            {
                // Built on the first read of Instance; every later read returns the same object.
                if (_Instance == null)
                {
                    _Instance = new GlobalFittingData();
                }
                return _Instance;
            }
        }

        private readonly UndoManager m_undoMgr;
        /// <summary>
        /// Gives callers the manager built in the constructor, typed as the interface.
        /// </summary>
        public IUndoManager UndoMgr
        {
            get
            {
                return m_undoMgr;
            }
        }

        public void AddInstrumentToTrackableUndoItems(BinauralInstrument binAi)
        {
            // Remove any pre-existing instruments from the undo list. They cause problems if they are not on the
            // fitting. Example would be if the doctor tangoed the patient, changed instruments after tango, and then 
            // undid a lot of things which caused the first instrument to try to be the currently fitting instrument.
            // Rather than go through the code and make sure nothing would happen if the instrument wasn't active, it 
            // should be easier to just find the instrument and remove it.
            foreach (UndoItemToTrack undoItem in this.m_undoMgr.UndoItemsToTrack)
            {
                // The loop stops at the first match, so each call removes at most one tracked
                // instrument. Leaving the loop right after Remove also means the loop does not go
                // on through a collection it has just changed.
                if (undoItem.UndoItem is BinauralInstrument)
                {
                    this.m_undoMgr.UndoItemsToTrack.Remove(undoItem);
                    break;
                }
            }

            // Track instrument's ability to be part of undo/redo history
            this.m_undoMgr.UndoItemsToTrack.Add(binAi);
        }

        private ExpertAssistantManager m_EA;
        public ExpertAssistantManager ExpertAssistantMgr
        {
            get
            {
                // Built on the first read and reused after that.
                if (m_EA == null)
                {
                    m_EA = new ExpertAssistantManager();
                }
                return m_EA;
            }
        }
        

        /// <summary>
        /// Raised by the preferences facade; runs the same full rebuild the constructor uses.
        /// </summary>
        private void _reserveGainUserPrefs_ReserveGainChanged()
        {
            RefreshReserveGainGridManagerFromDataSet(_reserveGainUserPrefs.ReserveGain);
        }

        /// <summary>
        /// Rebuilds the whole grid from the "ReserveGain" table. Each row's FittingFormula string
        /// picks one formula. For that formula, 14 values go into the grid, each keyed by a style
        /// and a true or false flag that the VC and NOVC column names line up with. Columns do not
        /// match style names one to one: ITC reads the CIC columns, ITE the ITC columns and ITS the
        /// ITE columns. RITE gets only a true value, OTE only a false value, and RIC_MICRO takes
        /// its true value from "RICT2". Because of InvariantCulture, a text value such as "12"
        /// becomes 12 whatever the machine's locale is.
        /// </summary>
        private void RefreshReserveGainGridManagerFromDataSet(DataSet dsReserveGain)
        {
            // Clear and all the Set calls sit between StartTransaction and EndTransaction.
            ReserveGainGridManager.Instance.StartTransaction();
            ReserveGainGridManager.Instance.Clear();

            // Repopulate the ReserveGainGridManger.
            foreach (DataRow row in dsReserveGain.Tables["ReserveGain"].Rows)
            {
                FittingFormula[] theFormulas;
                switch ((string)row["FittingFormula"])
                {
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_BERGER":
                        theFormulas = new FittingFormula[] { FittingFormula.Berger };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_WFA":
                        theFormulas = new FittingFormula[] { FittingFormula.WFA };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL2":
                        theFormulas = new FittingFormula[] { FittingFormula.NALNL2_HI };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL1":
                        theFormulas = new FittingFormula[] { FittingFormula.NALNL1_HI };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL1_Zenrovio":
                        theFormulas = new FittingFormula[] { FittingFormula.NALNL1_LO };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALR":
                        theFormulas = new FittingFormula[] { FittingFormula.NAL_R };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_DSLIO5":
                        theFormulas = new FittingFormula[] { FittingFormula.DSLv5Adult };
                        break;
                    case "PFS_UI_Shell_UserPreferencesXML_FittingFormula_Greener":
                        theFormulas = new FittingFormula[] { FittingFormula.Greener };
                        break;
                    // An unrecognised formula string gives an empty array, so the inner loop
                    // writes nothing for that row.
                    default:
                        theFormulas = new FittingFormula[0];
                        break;
                }

                foreach (FittingFormula thisFormula in theFormulas)
                {
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITC, true, thisFormula, Convert.ToInt32(row["CICVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITC, false, thisFormula, Convert.ToInt32(row["CICNOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITE, true, thisFormula, Convert.ToInt32(row["ITCVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITE, false, thisFormula, Convert.ToInt32(row["ITCNOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITS, true, thisFormula, Convert.ToInt32(row["ITEVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.ITS, false, thisFormula, Convert.ToInt32(row["ITENOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.BTE, true, thisFormula, Convert.ToInt32(row["BTE13VC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.BTE, false, thisFormula, Convert.ToInt32(row["BTE13NOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.BTE2, true, thisFormula, Convert.ToInt32(row["BTE312VC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.BTE2, false, thisFormula, Convert.ToInt32(row["BTE312NOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.RITE, true, thisFormula, Convert.ToInt32(row["BTE675VC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.OTE, false, thisFormula, Convert.ToInt32(row["OTENOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.RIC_MICRO, false, thisFormula, Convert.ToInt32(row["RICNOVC"], CultureInfo.InvariantCulture));
                    ReserveGainGridManager.Instance.SetReserveGainByDisplayStyle(Style.RIC_MICRO, true, thisFormula, Convert.ToInt32(row["RICT2"], CultureInfo.InvariantCulture));
                }
            }

            // Stop the transaction.
            ReserveGainGridManager.Instance.EndTransaction();
        }

        /// <summary>
        /// Does nothing when IgnoreAllTransactions is set or when the item is not tracked.
        /// </summary>
        public void RemoveUndoItem(IUndoItem undoItem)
        {
            //if the items haven't been flushed
            if (!(UndoMgr.IgnoreAllTransactions))
            {
                bool found = false;
                int indexToRemove = 0;
                foreach (object itemToTrack in UndoMgr.UndoItemsToTrack)
                {
                    // One operand is typed object, so this is a reference comparison: only the
                    // same instance matches, never an equal copy.
                    if (undoItem == itemToTrack)
                    {
                        found = true;
                        break;
                    }
                    indexToRemove++;
                }
                if (found)
                {
                    // Passes the position counted in the loop, which is the zero-based position of
                    // the first match.
                    UndoMgr.UndoItemsToTrack.Remove(indexToRemove);
                }
            }
        }
    }
}
