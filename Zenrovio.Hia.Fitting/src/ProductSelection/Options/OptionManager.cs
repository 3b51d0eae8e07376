/*
 * Holds the hearing-instrument option selection for each ear, plus a shared accessory slot at
 * Side.None, and enforces the catalog's relationship rules whenever a value changes. A
 * LoadOptionsPerSide overload, or LoadOptionsPerSide_Xano when UseXanoData has been set first,
 * fetches a DataSet of available options, limits, defaults and relationships. LoadStep0 to
 * LoadStep4 then build the groups and values, choose a vent, apply defaults or a preselection, and
 * repair selection counts. Later value changes arrive through ProcessRulesForValueChange, which
 * snapshots every group it touches on m_propertyStack so a failed or canceled change can be rolled
 * back. Derived texts (prefers, alerts, data errors) are rebuilt per side and announced by events.
 * Load parameters and selected IDs are kept in m_SerializableData so DeserializeData can replay
 * the loads.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;	// InvalidEnumArgumentException
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.ComponentModel;
using Zenrovio.Framework.Xml;
#endregion //Using Directives

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
	#region OptionManager Class
	/// <summary>
	/// Manages the option selection of the hearing instruments, per side.
	/// </summary>
	public class OptionManager : IXmlTextSerializable
	{
		#region Data Constants
		/// <summary>
		/// Interface name handed to AudiologyDataFactory.Create to get the catalog-item data
		/// object; the two option-data names below play the same role for the standard and
		/// UseXanoData paths.
		/// </summary>
		private const string CATALOG_ITEM_DATA_INTERFACE = "IAudiologyCatalogItemData";
		private const string OPTION_DATA_INTERFACE = "IAudiologyOptionSelectionData";
		private const string OPTION_DATA_INTERFACE_XANO = "IXanoOptionSelectionData";
		/// <summary>
		/// Compared with m_orderType. On repair orders, IncompatibleNewRemake relationships are
		/// neither reported nor thrown, the auto pick from 86 to 265 is skipped, and
		/// AdjustCanalLength returns without changing anything.
		/// </summary>
		private const int ORDERTYPE_REPAIR = 2;
		private const int ORDERTYPE_REMAKE = 3;
		/// <summary>
		/// Stamped into the ExtendedProperties of the SideOptionParameters and SelectedOptions
		/// tables. DeserializeData refuses data whose stored stamp is greater than this value, so
		/// saved sessions only load into code at least as new as the writer.
		/// </summary>
		private const int SERIALIZATION_VERSION = 1;
		private const string XML_ERROR = "The OptionManager object cannot be deserialized from the Xml provided.";
		/// <summary>
		/// Side codes used by the OptionSide column of available options and the
		/// SideDefaultAppliesTo column of defaults. Code 3 means the row applies to both ears;
		/// LoadStep0 and InsertDefaultForThisSideOrUpdateSideToBothSides widen rows to it.
		/// </summary>
		private const int SIDE_APPLIES_TO_RIGHT = 1;
		private const int SIDE_APPLIES_TO_LEFT = 2;
		private const int SIDE_APPLIES_TO_EITHER = 3;

		/// <summary>
		/// Translated label of the synthetic none value that each optional single-select group
		/// receives. Code also recognizes such values by comparing descriptions with this text, so
		/// it must stay the same for the life of the process.
		/// </summary>
		public static readonly string NONE_TEXT;
		#endregion //Data Constants


		#region Data Member
		/// <summary>
		/// The per-side arrays below are indexed by (int)Side. Each load replaces the Right or Left
		/// slot, and the Side.None slot holds accessory data shared by both ears. This array holds
		/// the "Alert: (...)" lines rebuilt by UpdateActiveAlertsText.
		/// </summary>
		private readonly StringCollection[] m_activeAlertsText;
		/// <summary>
		/// Per side, maps an option ID string to a StringCollection of alert messages, filled from
		/// the OptionAlerts table. Only options that are currently selected contribute lines to
		/// m_activeAlertsText.
		/// </summary>
		private readonly Hashtable[] m_allOptionAlerts;
		/// <summary>
		/// Per side, every OptionValue the rules may touch, keyed by its ID in invariant text. It
		/// includes synthetic none values under negative keys (group 31's none value is "-31"),
		/// accessory values shared with the Side.None slot and, on the UseXanoData path, the hidden
		/// circuit values. Relationship processing finds rule endpoints only through this
		/// dictionary.
		/// </summary>
		private readonly OptionValues[] m_allOptionValues;
		/// <summary>
		/// ID of the vent value that was selected when loading finished, or -1.
		/// ProcessRelationships_CommonRemoveCode selects this value instead of simply clearing a
		/// vent that a rule wants removed.
		/// </summary>
		private readonly int[] m_calculatedDefaultVentOptionIDPerSide;
		/// <summary>
		/// Per-side set of data-error messages. The message texts are the keys and the values are
		/// empty, so AddDataErrorTextIfNewItemAndRaiseEvent reports each distinct message once
		/// until the set is cleared or replaced.
		/// </summary>
		private readonly Hashtable[] m_dataErrors;
		/// <summary>
		/// Culture captured once at construction. It is part of the load cache key, so the manager
		/// keeps the culture it was created under.
		/// </summary>
		private readonly int m_localeID;
		/// <summary>
		/// Per side, the visible option groups keyed by translated group name.
		/// RestorePropertyValuesOnStack finds groups again by that name.
		/// </summary>
		private readonly OptionProperties[] m_optionProperties;
		/// <summary>
		/// Per side, the holder for the CircuitOptions group built by LoadOptionsPerSide_Xano.
		/// Keeping it out of m_optionProperties means it is not listed as a group, but
		/// RestorePropertyValuesOnStack falls back to it.
		/// </summary>
		private readonly OptionProperties[] m_optionProperties_HiddenCircuits;
		/// <summary>
		/// Per side, the relationship rules split by type (OnlyRequiredFor, OnlyIncompatibleWith,
		/// OnlyAutoPicks and so on). They are built after the side's values exist.
		/// </summary>
		private readonly OptionRelationships[] m_optionRelationships;
		/// <summary>
		/// Output, gain, style and product family of each ear's catalog item, all -1 before a load.
		/// The canal-length and volume-control code read them, and -1 values for the other ear make
		/// GetDefaultCanalLength return CLUnknown.
		/// </summary>
		private readonly int[] m_output;
		private readonly int[] m_gain;
		/// <summary>
		/// Per-side "prefers" messages built by UpdatePrefersText. When the text changes the
		/// collection is replaced, not edited, so references handed out earlier keep the old list.
		/// </summary>
		private readonly StringCollection[] m_prefersText;
		private readonly int[] m_productFamily;
		/// <summary>
		/// Persisted session data: SideOptionParameters rows written by each standard load,
		/// audiogram tables written by Audiogram.SerializeState, and the SelectedOptions table
		/// rebuilt by PrepareToSerialize.
		/// </summary>
		private readonly DataSet m_SerializableData;
		private readonly int[] m_style;

		/// <summary>
		/// Set by LoadStep3 when a preselected option belongs to group 24. While it is true,
		/// neither LoadStep3 nor LoadStep4 fills empty required groups. It keeps its value until
		/// the next LoadStep3 call, including across sides.
		/// </summary>
		private bool m_bSwitchSelected;

        /// <summary>
        /// Used by OptionManagerXLator whenever UseXanoData is true; SetUseXanoData requires it in
        /// that case.
        /// </summary>
        private System.Func<string, string> m_xanoStringTranslatorFunc;

        /// <summary>
        /// Together with m_lastInputXML, a one-entry cache of the last fetched option DataSet. The
        /// cached object is the same one later steps edit (LoadStep0 widens OptionSide, LoadStep2
        /// rewrites Defaults), so a cache hit sees those edits.
        /// </summary>
        private System.Data.DataSet m_lastOutputDataSet;

		/// <summary>
		/// Work order type of the most recent load, whichever side it was for. Rule processing
		/// compares it with ORDERTYPE_REPAIR.
		/// </summary>
		private int m_orderType;
		/// <summary>
		/// While true, no change events are raised. UpdateValuesGrayedOutState sets it for its
		/// trial flips.
		/// </summary>
		private bool m_suppressAllEvents;
		/// <summary>
		/// While true, ProcessRulesForValueChange returns at once, so values written during a reset
		/// or a rollback do not trigger rules.
		/// </summary>
		private bool m_suppressProcessingValueChangeRules;

		/// <summary>
		/// Undo log of StackItem snapshots. Every rule-driven change pushes its group before
		/// assigning a value, and an empty stack marks the next ProcessRulesForValueChange call as
		/// the outermost one. The 5 is only the initial capacity.
		/// </summary>
		private readonly Stack m_propertyStack = new Stack(5);
		/// <summary>
		/// Prefix for rule exception messages. SetupFirstPartOfExceptionMessage builds it at the
		/// start of the outermost change, and nested rule failures reuse it.
		/// </summary>
		private string m_exceptionMessageFirstPart = String.Empty;

		/// <summary>
		/// Cache key of the last fetch: the input text built from the load parameters. LoadStep2
		/// clears it to force the next load to fetch again.
		/// </summary>
		private string m_lastInputXML = String.Empty;

		private string m_rightProjectName = String.Empty;
		private string m_leftProjectName = String.Empty;

		private string m_rightStyleName = String.Empty;
		private string m_leftStyleName = String.Empty;

	    /// <summary>
	    /// Catalog edition, from GetCatalogID or the Catalog table's CATALOGEDITION.
	    /// ResetAllPropertiesPerSide skips canal-length adjustment when it is 10.
	    /// </summary>
	    private int m_catalogId = -1;
		#endregion //Data Member

		#region Event Declarations
		/// <summary>
		/// Raised once at the start of an outermost change. Setting Cancel throws
		/// OptionChangeUserCanceledException before any rule runs.
		/// </summary>
		public event OptionPropertiesStartingToChangeEventHandler OptionPropertiesStartingToChange;
		[Obsolete("This event is not raised and has not been raised since at least 8/29/2012.", true)]
		public event OptionCanalAcceptChangeEventHandler OptionCanalAcceptChange;
		/// <summary>
		/// Raised for every single-select change, including changes rules make during an outermost
		/// change. Setting Cancel aborts the whole change by exception, which rolls it back.
		/// </summary>
		public event OptionSingleSelectPropertyChangedEventHandler OptionSingleSelectPropertyChanged;
		/// <summary>
		/// Multi-select counterpart of OptionSingleSelectPropertyChanged, reporting the value added
		/// or removed.
		/// </summary>
		public event OptionMultiSelectPropertyChangedEventHandler OptionMultiSelectPropertyChanged;
		/// <summary>
		/// Raised after an outermost change has either committed or been rolled back. It says which
		/// happened and whether other values were changed indirectly.
		/// </summary>
		public event OptionPropertiesDoneChangingEventHandler OptionPropertiesDoneChanging;

		/// <summary>
		/// Raised when a rebuilt alert list differs from the previous one.
		/// </summary>
		public event OptionActiveAlertsTextChangedEventHandler OptionActiveAlertsTextChanged;

		/// <summary>
		/// Raised when a rebuilt prefers list differs from the previous one.
		/// </summary>
		public event OptionPrefersTextChangedEventHandler OptionPrefersTextChanged;

		/// <summary>
		/// Raised each time a new distinct data error is recorded, and once more after a load that
		/// ended with errors.
		/// </summary>
		public event OptionDataErrorTextChangedEventHandler OptionDataErrorTextChanged;

		/// <summary>
		/// Raised by ResetAllPropertiesPerSide after every group on the side has been reset.
		/// </summary>
		public event OptionPropertiesAllResetEventHandler OptionPropertiesAllReset;

		public event OptionPreviouslySelectedNotAvailableEventHandler OptionPreviouslySelectedNotAvailable;
		private void neverCalledButEliminatesAnEventNeverUsedWarning()
		{
			if (OptionPreviouslySelectedNotAvailable != null)
			{
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Resolves NONE_TEXT once, before any instance exists, so every synthetic none value and
		/// every comparison with it use the same text.
		/// </summary>
		static OptionManager()
		{
			NONE_TEXT = AudiologyTranslator.GetString(AudiologyStringKeys.AP_NONE_TEXT);
		}

		/// <summary>
		/// Allocates the per-side arrays, marks the catalog figures as -1 (not loaded) and creates
		/// empty accessory structures. Groups for Right and Left stay null until their first load.
		/// </summary>
		public OptionManager()
		{
			m_localeID = System.Globalization.CultureInfo.CurrentCulture.LCID;

			// Sized so that both (int)Side.Right and (int)Side.Left are valid indexes, whichever
			// order the enum gives them.
			int maxArrayLen = Math.Max((int)Side.Right, (int)Side.Left) + 1;

			m_optionProperties = new OptionProperties[maxArrayLen];
			m_optionProperties_HiddenCircuits = new OptionProperties[maxArrayLen];
			m_optionRelationships = new OptionRelationships[maxArrayLen];
			m_allOptionValues = new OptionValues[maxArrayLen];
			m_calculatedDefaultVentOptionIDPerSide = new int[maxArrayLen];
			m_style = new int[maxArrayLen];
			m_style[(int)Side.Left] = -1;
			m_style[(int)Side.Right] = -1;
			m_output = new int[maxArrayLen];
			m_output[(int)Side.Left] = -1;
			m_output[(int)Side.Right] = -1;
			m_gain = new int[maxArrayLen];
			m_gain[(int)Side.Left] = -1;
			m_gain[(int)Side.Right] = -1;
			m_productFamily = new int[maxArrayLen];
			m_productFamily[(int)Side.Left] = -1;
			m_productFamily[(int)Side.Right] = -1;
			m_prefersText = new StringCollection[maxArrayLen];
			m_prefersText[(int)Side.Left] = new StringCollection();
			m_prefersText[(int)Side.Right] = new StringCollection();
			m_activeAlertsText = new StringCollection[maxArrayLen];
			m_activeAlertsText[(int)Side.Left] = new StringCollection();
			m_activeAlertsText[(int)Side.Right] = new StringCollection();
			m_allOptionAlerts = new Hashtable[maxArrayLen];
			m_allOptionAlerts[(int)Side.Left] = new Hashtable(2);
			m_allOptionAlerts[(int)Side.Right] = new Hashtable(2);
			m_dataErrors = new Hashtable[maxArrayLen];
			m_dataErrors[(int)Side.Left] = new Hashtable(5);
			m_dataErrors[(int)Side.Right] = new Hashtable(5);
			m_SerializableData = new DataSet("SerializableData");
			// Invariant culture keeps persisted numbers and dates the same whatever the user's
			// culture.
			m_SerializableData.Locale = System.Globalization.CultureInfo.InvariantCulture;

			//Initializes the accessories structure to be used across product families.
			RefreshAccessoryArrays();
		}
		#endregion //Constructors

        #region Xano Properties
        public bool UseXanoData { get; private set; }

        // Call this before anything else is done here.

        public void SetUseXanoData(bool useXanaData, System.Func<string, string> xanoStringTranslatorFunc = null)
        {
            // On this path OptionManagerXLator calls the translator without a null check, so it is
            // required up front. The loaders and most lookups read UseXanoData to pick their data
            // source, and each loader refuses the wrong mode.
            if (useXanaData && xanoStringTranslatorFunc == null) throw new System.ArgumentNullException("xanoStringTranslatorFunc", "If useXanoData is true, you must provide the xanoStringTranslatorFunc argument.");

            UseXanoData = useXanaData;
            m_xanoStringTranslatorFunc = xanoStringTranslatorFunc;
        }
        #endregion //Xano Properties

        #region Project/Style Properties
        public string RightProjectName
		{
			get {return m_rightProjectName;}
			set {m_rightProjectName = value;}
		}
		public string LeftProjectName
		{
			get {return m_leftProjectName;}
			set {m_leftProjectName = value;}
		}
		public string RightStyleName
		{
			get {return m_rightStyleName;}
			set {m_rightStyleName = value;}
		}
		public string LeftStyleName
		{
			get {return m_leftStyleName;}
			set {m_leftStyleName = value;}
		}
		#endregion //Project/Style Properties

		#region Data Access
		/// <summary>
		/// Returns the live group collection for the side, or null for Right or Left before their
		/// first load.
		/// </summary>
		public OptionProperties OptionPropertiesPerSide(Side side)
		{
			return m_optionProperties[(int)side];
		}

		/// <summary>
		/// Returns the current collection instance. UpdatePrefersText swaps in a new instance when
		/// the text changes, so callers should fetch it again after OptionPrefersTextChanged.
		/// </summary>
		public StringCollection PrefersTextPerSide(Side side)
		{
			return m_prefersText[(int)side];
		}

		/// <summary>
		/// Swapped the same way as the prefers list, by UpdateActiveAlertsText.
		/// </summary>
		public StringCollection ActiveAlertsTextPerSide(Side side)
		{
			return m_activeAlertsText[(int)side];
		}

		/// <summary>
		/// The error messages are the keys of the side's error set.
		/// </summary>
		public ICollection DataErrorsPerSide(Side side)
		{
			return m_dataErrors[(int)side].Keys;
		}

		/// <summary>
		/// Finds a loaded value by abbreviation, ignoring case. An exact match returns the stored
		/// object and ends the scan. If the search text contains '-' and matches a value once its
		/// first character is dropped, a detached copy is built with a negative ID and a '-'
		/// prefix: "-CL3" against a stored CL3 with ID 57 gives a copy with ID -57 and abbreviation
		/// "-CL3". The scan then continues, so a later match can replace that copy. Returns null
		/// when nothing matches or the side is not loaded.
		/// </summary>
		public OptionValue FetchOptionValuePerAbbreviation(string abbreviation, Side side)
		{
			OptionValue optionValue = null;

			if (m_allOptionValues == null || m_allOptionValues[(int)side] == null)
			{
				return null;
			}

			foreach (OptionValue ov in m_allOptionValues[(int)side].Values)
			{
				// The Abbreviation needs to be exactly what we are looking for.
				if (ov.Abbreviation.Equals(abbreviation, StringComparison.OrdinalIgnoreCase))
				{
					optionValue = ov;
					break;
				}

				// include search of "-" even it is not selected
				if (abbreviation.Contains("-")
				 && ov.Abbreviation.Equals(abbreviation.Substring(1), StringComparison.OrdinalIgnoreCase))
				{
					// The copy takes the stored value's fields, then its abbreviation and ID are
					// rewritten into the '-'-prefixed, negative form.
					optionValue = new OptionValue();
					optionValue.ID = ov.ID;
					optionValue.Abbreviation = ov.Abbreviation;
					optionValue.Description = ov.Description;
					optionValue.DescriptionWithoutAbbreviation = ov.DescriptionWithoutAbbreviation;
					optionValue.ToolTipText = ov.ToolTipText;
					optionValue.GroupName = ov.GroupName;
					optionValue.UpgradeAllowed = ov.UpgradeAllowed;
					optionValue.ReportGroupingBitmask = ov.ReportGroupingBitmask;
					optionValue.SortOrder = ov.SortOrder;
					optionValue.OptionImage = ov.OptionImage;
					optionValue.OptionColor = ov.OptionColor;
					optionValue.GrayedOut = ov.GrayedOut;
					optionValue.ValueOverRide = ov.Value;
					optionValue.DefaultValueOverRide = ov.DefaultValue;
					optionValue.ParentOptionProperty = ov.ParentOptionProperty;
					// Instead of blindly prefixing the "-", we should be making sure it is
					// represented/displayed properly in the Summaries.
					optionValue.Abbreviation = "-" + optionValue.Abbreviation.TrimStart('-');
					optionValue.ID = -Math.Abs(optionValue.ID);
				}
			}
			return optionValue;
		}

		/// <summary>
		/// Linear scan of the side's values. Returns null when the side is not loaded or the ID is
		/// absent; negative IDs find synthetic none values.
		/// </summary>
		public OptionValue FetchOptionValuePerID(int optionID, Side side)
		{
			OptionValue optionValue = null;

			if (m_allOptionValues == null || m_allOptionValues[(int)side] == null)
			{
				return null;
			}

			foreach (OptionValue ov in m_allOptionValues[(int)side].Values)
			{
				if (ov.ID == optionID)
				{
					optionValue = ov;
					break;
				}
			}
			return optionValue;
		}

		/// <summary>
		/// Linear scan of the side's visible groups by group ID. The hidden CircuitOptions group is
		/// not searched.
		/// </summary>
		public OptionProperty FetchPropertyPerOptionGroupID(int optionGroupID, Side side)
		{
			OptionProperty opProperty = null;

			if (m_optionProperties[(int)side] != null)
			{
				foreach (OptionProperty op in m_optionProperties[(int)side].Values)
				{
					if (op.ID == optionGroupID)
					{
						opProperty = op;
						break;
					}
				}
			}

			return opProperty;
		}


		/// <summary>
		/// Builds the list that PrepareToSerialize persists and LoadStep3 accepts back. Selected
		/// values are listed, except a single-select group's synthetic none value. A multi-select
		/// default that is not selected is listed with a negative ID and a '-' prefix, so the
		/// removal of a default is recorded. For single-select groups that marker is added only
		/// when no real value is chosen and the none value is; for example, default CL3 (ID 57)
		/// replaced by none gives ID -57 and value "-CL3".
		/// </summary>
		public SelectedOptions SelectedOptionsPerSide(Side side)
		{
			SelectedOptions s = new SelectedOptions();

			if (m_optionProperties[(int)side] != null)
			{
				foreach (OptionProperty p in m_optionProperties[(int)side].Values)
				{
					SelectedOption hiddenDefault = null;
					bool bSelected = false;
					bool hiddenIsSelected = false;

					foreach (OptionValue v in p.PropertyValues.Values)
					{
						// Skips synthetic none values of single-select groups; in multi-select
						// groups every selected value counts.
						if (v.Value == true && !(p.PropertyType == PropertyType.SingleSelect && v.ID < 0))
						{
							SelectedOption entry = GenerateSelectedOptionObject(v);
							s.Add(entry);
							bSelected = true;
						}
						else if (p.PropertyType == PropertyType.MultiSelect
							&& v.DefaultValue == true
							&& v.Value == false)
						{
							// Added at once, since a multi-select group can hold several
							// deselected defaults.
							hiddenDefault = GenerateSelectedOptionObject(v);
							hiddenDefault.ID = -Math.Abs(hiddenDefault.ID);
							hiddenDefault.Value = "-" + hiddenDefault.Value.ToString().TrimStart('-');
							s.Add(hiddenDefault);
						}
						else if (p.PropertyType == PropertyType.SingleSelect && v.ID < 0)
						{
							hiddenIsSelected = true;
						}
						else if (p.PropertyType == PropertyType.SingleSelect
							&& v.DefaultValue == true
							&& v.Value == false)
						{
							// Held back until the loop ends, because whether it is reported
							// depends on the rest of the group.
							hiddenDefault = GenerateSelectedOptionObject(v);
							hiddenDefault.ID = -Math.Abs(hiddenDefault.ID);
							hiddenDefault.Value = "-" + hiddenDefault.Value.ToString().TrimStart('-');
						}
					}


					// Reported only when no real value was chosen and the none value is selected.
					// A group with no selection at all does not mark its default as removed.
					if(hiddenDefault != null && !bSelected)
					{
						if (p.PropertyType == PropertyType.SingleSelect)
						{
							if (hiddenIsSelected==true)
							{
								s.Add(hiddenDefault);
							}
						}
					}

				}
			}

			return s;
		}

		/// <summary>
		/// Selected accessories from the shared Side.None slot, in the same shape
		/// GenerateSelectedOptionObject builds. Unlike SelectedOptionsPerSide, deselected defaults
		/// are not reported here.
		/// </summary>
		public SelectedOptions SelectedAccessories
		{
			get
			{
				SelectedOptions s = new SelectedOptions();

				if (m_optionProperties[(int)Side.None] != null)
				{
					foreach (OptionProperty p in m_optionProperties[(int)Side.None].Values)
					{
						foreach (OptionValue v in p.PropertyValues.Values)
						{
							if (v.Value == true)
							{
								SelectedOption entry = new SelectedOption();
								entry.ID = v.ID;
								entry.Description = v.DescriptionWithoutAbbreviation;
								entry.Value = v.Abbreviation;
								entry.ExtendedProperties.Add("ReportGroupingBitmask", v.ReportGroupingBitmask);
								entry.ExtendedProperties.Add("GroupID", v.ParentOptionProperty.ID);
								entry.ExtendedProperties.Add("ToolTip", v.ToolTipText);
								entry.ExtendedProperties.Add("GroupName", v.GroupName);
								entry.ExtendedProperties.Add("UpgradeAllowed", v.UpgradeAllowed);
								s.Add(entry);
							}
						}
					}
				}
				return s;
			}
		}
		#endregion //Data Access

		#region Public Methods
		/// <summary>
		/// Gives the Side.None slot fresh, empty structures. LoadStep1 files accessory-category
		/// groups (category 206) here, and each side's load copies these values into its own
		/// dictionary before building groups. Calling this therefore drops accessories from later
		/// loads, while sides already loaded keep their shared values.
		/// </summary>
		public void RefreshAccessoryArrays()
		{
			m_optionProperties[(int)Side.None] = new OptionProperties();
			m_optionRelationships[(int)Side.None] = new OptionRelationships((DataTable)null, null, Side.None);
			m_allOptionValues[(int)Side.None] = new OptionValues();
			m_prefersText[(int)Side.None] = new StringCollection();
			m_dataErrors[(int)Side.None] = new Hashtable();
			m_allOptionAlerts[(int)Side.None] = new Hashtable();
			m_activeAlertsText[(int)Side.None] = new StringCollection();
		}

		/// <summary>
		/// Forwards with no preselected options and work order type 1.
		/// </summary>
		public void LoadOptionsPerSide(Side side, 
			Side maximumSidesWorkingWith, 
			int styleID, 
			int productLineID, 
			int productFamilyID, 
			int output, 
			int gain, 
			string slope, 
			bool includeInternalUseOptions, 
			Audiogram audiogram, 
			int designGroupID, 
			int otherSideProductFamily, 
			int otherSidestyleID, 
			int otherSideGain,
			DateTime createdDate)
		{
			LoadOptionsPerSide(side, 
				maximumSidesWorkingWith, 
				styleID, 
				productLineID, 
				productFamilyID, 
				output, 
				gain, 
				slope, 
				includeInternalUseOptions, 
				audiogram, 
				designGroupID, 
				otherSideProductFamily, 
				otherSidestyleID, 
				otherSideGain, 
				createdDate,
				null, 1);
		}

		/// <summary>
		/// Forwards with no preselected options.
		/// </summary>
		public void LoadOptionsPerSide(Side side, 
			Side maximumSidesWorkingWith, 
			int styleID, 
			int productLineID, 
			int productFamilyID, 
			int output, 
			int gain, 
			string slope, 
			bool includeInternalUseOptions, 
			Audiogram audiogram, 
			int designGroupID, 
			int otherSideProductFamily, 
			int otherSidestyleID, 
			int otherSideGain,
			DateTime createdDate,
			int workOrderType)
		{
			LoadOptionsPerSide(side, 
				maximumSidesWorkingWith, 
				styleID, 
				productLineID, 
				productFamilyID, 
				output, 
				gain, 
				slope, 
				includeInternalUseOptions, 
				audiogram, 
				designGroupID, 
				otherSideProductFamily, 
				otherSidestyleID, 
				otherSideGain, 
				createdDate,
				null, 
				workOrderType);
		}

        /// <summary>
        /// Forwards with work order type 1.
        /// </summary>
        public void LoadOptionsPerSide
            (
            Side side, 
            Side maximumSidesWorkingWith, 
            int styleID, 
            int productLineID, 
            int productFamilyID, 
            int output, 
            int gain, 
            string slope, 
            bool includeInternalUseOptions, 
            Audiogram audiogram, 
            int designGroupID, 
            int otherSideProductFamily, 
            int otherSidestyleID, 
            int otherSideGain,
            DateTime createdDate,
            SelectedOptions selectedOptions
            )
        {
            LoadOptionsPerSide(side, maximumSidesWorkingWith, styleID, productLineID, productFamilyID, output, gain, slope, includeInternalUseOptions, audiogram, designGroupID, otherSideProductFamily, otherSidestyleID, otherSideGain, createdDate, selectedOptions, 1);
        }


        /// <summary>
        /// Resolves the catalog item from product line, family, style, output, gain, slope and
        /// date, then loads by catalog item ID. m_catalogId is taken from the product line here;
        /// the catalog-item overload may replace it with the option data's CATALOGEDITION.
        /// </summary>
        public void LoadOptionsPerSide
            (
			Side side, 
			Side maximumSidesWorkingWith, 
			int styleID, 
			int productLineID, 
			int productFamilyID, 
			int output, 
			int gain, 
			string slope,
			bool includeInternalUseOptions,
			Audiogram audiogram,
			int designGroupID,
			int otherSideProductFamily,
			int otherSidestyleID,
			int otherSideGain,
			DateTime createdDate,
			SelectedOptions selectedOptions,
			int workOrderType
			)
		{

			AudiologyDataFactory adf = null;
			IAudiologyCatalogItemData iaid = null;

			int catalogItemID = -1;

			// Setup data transfer object
			adf = new AudiologyDataFactory();
			iaid = (IAudiologyCatalogItemData)adf.Create(CATALOG_ITEM_DATA_INTERFACE);
			
			DataSet dsCatalogItemData = iaid.GetCatalogItem(productLineID, productFamilyID, styleID, output, gain, slope, createdDate, workOrderType);

			// Anything other than exactly one row leaves catalogItemID at -1, and the load then
			// runs with -1.
			if (dsCatalogItemData.Tables["CatalogItem"].Rows.Count == 1)
			{
				catalogItemID = Convert.ToInt32(dsCatalogItemData.Tables["CatalogItem"].Rows[0]["CatalogItemID"], System.Globalization.CultureInfo.InvariantCulture);
			}


		    m_catalogId = GetCatalogID(productLineID);
			LoadOptionsPerSide(side, 
				maximumSidesWorkingWith, 
				catalogItemID, 
				includeInternalUseOptions, 
				audiogram, 
				designGroupID, 
				otherSideProductFamily, 
				otherSidestyleID, 
				otherSideGain,
				createdDate,
				selectedOptions,
				workOrderType);
		}

		/// <summary>
		/// Forwards with no preselected options to the catalog-item overload.
		/// </summary>
		public void LoadOptionsPerSide(Side side,
			Side maximumSidesWorkingWith,
			int catalogItemID,
			int otherSideCatalogItemID,
			bool includeInternalUseOptions,
			Audiogram audiogram,
			int designGroupID,
			int otherSideProductFamily,
			int otherSidestyleID,
			int otherSideGain,
			DateTime createdDate,
			int workOrderType)
		{
            LoadOptionsPerSide(side, maximumSidesWorkingWith, catalogItemID, includeInternalUseOptions, audiogram, designGroupID, otherSideProductFamily, otherSidestyleID, otherSideGain, createdDate, null, workOrderType);
        }

        // This method loads options and then gets Audiogram and Catalog information.
        // Options are Loaded here.
        public void LoadOptionsPerSide(
            Side side,
            Side maximumSidesWorkingWith,
            int catalogItemID,
            bool includeInternalUseOptions,
            Audiogram audiogram,
            int designGroupID,
            int otherSideProductFamily,
            int otherSidestyleID,
            int otherSideGain,
            DateTime createdDate,
            SelectedOptions selectedOptions,
            int workOrderType
            )
        {
            // The step order matters. Option rows are fetched or reused from the cache, then
            // LoadStep0 widens side restrictions for preselected options and accessory values are
            // shared in. LoadStep1 builds the groups, the vent is chosen, and LoadStep3 applies
            // defaults or the preselection. Relationships are built over the finished values, then
            // LoadStep4 repairs counts. Only after that are alerts, prefers text and the persisted
            // parameters updated.
            IProperty opVent = null;

            // The UseXanoData tables use different group IDs and columns, so each mode has its own
            // loader.
            if (UseXanoData) throw new InvalidOperationException("You cannot call LoadOptionsPerSide while UseXanoData is true.  Consider calling LoadOptionsPerSide_Xano or setting UseXanoData to false.");

            // Stored first because rule processing during the load reads it.
            m_orderType = workOrderType;

			if (side != Side.Right && side != Side.Left)
			{
				throw new InvalidEnumArgumentException("The side parameter can only be Right or Left for this method.");
			}

			// The side's groups, values and error set are replaced before any data is read, so
			// nothing from the previous load of this side survives. The other ear and the
			// accessories are untouched.
			OptionProperties optionProperties = new OptionProperties();
			m_optionProperties[(int)side] = optionProperties;
			OptionValues allOptionValues = new OptionValues();
			m_allOptionValues[(int)side] = allOptionValues;
			m_dataErrors[(int)side] = new Hashtable(2);

			// This text serves only as a cache key compared with m_lastInputXML. It does not name
			// the side, so loading the other ear with identical inputs reuses the DataSet fetched
			// for the first.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(1000);   // holds current input doc
			sb.Append("<DS><Input>");
			sb.Append("<LocaleID>").Append(XmlConvert.ToString(m_localeID)).Append("</LocaleID>");
			sb.Append("<CatalogItemID>").Append(XmlConvert.ToString(catalogItemID)).Append("</CatalogItemID>");
			sb.Append("<IncludeInternalUseOptions>").Append(XmlConvert.ToString(includeInternalUseOptions)).Append("</IncludeInternalUseOptions>");
			sb.Append("<designGroupID>").Append(XmlConvert.ToString(designGroupID)).Append("</designGroupID>");
			sb.Append("<WorkOrderType>").Append(XmlConvert.ToString(workOrderType)).Append("</WorkOrderType>");
			sb.Append("<Audiogram>").Append(RepresentAudiogramAsXml(audiogram)).Append("</Audiogram>");
			sb.Append("</Input></DS>");
			string currentInputXML = sb.ToString();

			AudiologyDataFactory adf = new AudiologyDataFactory();
			IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

			DataSet dsOptionSelectionData;
			// On a cache hit the same DataSet object is reused, including any edits earlier loads
			// made to its tables.
			if (m_lastInputXML == currentInputXML)
			{
				dsOptionSelectionData = m_lastOutputDataSet;
			}
			else
			{
				m_lastInputXML = currentInputXML;
				dsOptionSelectionData = iaod.GetOptionSelectionData(catalogItemID, designGroupID, createdDate, includeInternalUseOptions, workOrderType, 75);
				m_lastOutputDataSet = dsOptionSelectionData;
			}

			// Only a single Catalog row updates m_catalogId; otherwise the earlier value is kept.
			if (dsOptionSelectionData.Tables["Catalog"].Rows.Count == 1)
			{
				DataRow catalogRow = dsOptionSelectionData.Tables["Catalog"].Rows[0];
                m_catalogId = Convert.ToInt32(catalogRow["CATALOGEDITION"], System.Globalization.CultureInfo.InvariantCulture);
			}

			// The catalog figures stay 0 when CatalogOptionInfo does not have exactly one row, and
			// the vent and canal-length code then work with 0.
			int style = 0;
			int output = 0;
			int gain = 0;
			int productFamily = 0;
			if (dsOptionSelectionData.Tables["CatalogOptionInfo"].Rows.Count == 1)
			{
				DataRow infoRow = dsOptionSelectionData.Tables["CatalogOptionInfo"].Rows[0];
				productFamily = Convert.ToInt32(infoRow["PRODUCTFAMILY"], System.Globalization.CultureInfo.InvariantCulture);
				style = Convert.ToInt32(infoRow["STYLE"], System.Globalization.CultureInfo.InvariantCulture);
				output = Convert.ToInt32(infoRow["PEAKOUTPUT"], System.Globalization.CultureInfo.InvariantCulture);
				gain = Convert.ToInt32(infoRow["GAIN"], System.Globalization.CultureInfo.InvariantCulture);
			}

			m_style[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = style;
			m_output[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = output;
			m_gain[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = gain;
			m_productFamily[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = productFamily;

			// Preselected abbreviations are joined into a quoted list with single quotes doubled,
			// so CL3 and O'X give 'CL3','O''X'. The data layer returns their rows, which LoadStep0
			// matches to the available options by option ID.
			if (selectedOptions != null)
			{
				StringBuilder sb2 = new StringBuilder();

				foreach (SelectedOption so in selectedOptions)
				{
					sb2.Append("'");
					sb2.Append(Convert.ToString(so.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''"));
					sb2.Append("'");
					sb2.Append(",");
				}

				// Remove the extra comma
				string sortList = sb2.ToString().TrimEnd(',');

				DataTable sameSide = iaod.SortListOfOptions(sortList);

				LoadStep0_PopulateMissingOptions(dsOptionSelectionData.Tables["OptionsAvailable"], sameSide, side);
			}


			// Pre-populate Option Values with accessory options (accessories loaded prior to the side/catalogID). 
			foreach (OptionValue optVal in m_allOptionValues[(int)Side.None].Values)
			{
				allOptionValues.Add(optVal.ID.ToString(System.Globalization.CultureInfo.InvariantCulture), optVal);
			}

			// Builds groups and values from the available options. It drops monaural-only options
			// for binaural work, options excluded for the design group, and options restricted to
			// the other ear.
			LoadStep1_PopulateProperties(dsOptionSelectionData.Tables["OptionsAvailable"], dsOptionSelectionData.Tables["SelectionLimits"], dsOptionSelectionData.Tables["OptionExcludesBasedOnDesign"], optionProperties, allOptionValues, side, maximumSidesWorkingWith, includeInternalUseOptions);

			DataTable dtCatalogOptionInfo = dsOptionSelectionData.Tables["CatalogOptionInfo"];

            // The vent is computed only when the preselection has no option from group 31.
            // DoSelectedOptionsContainGroupOption asks the catalog for that group's options and
            // returns false for a null preselection.
            if (!DoSelectedOptionsContainGroupOption(selectedOptions, 31))
            {
                List<string> availVentOptions = GetAvailableVentOptions(dsOptionSelectionData.Tables["OptionsAvailable"]);

                // Ears without a valid audiogram are treated as flat at 40 across four frequencies
                // for the vent calculation.
                Audiogram work_Audiogram = GetVentAudiogram(audiogram, 40.0, side, maximumSidesWorkingWith);

			    // With a preselection, the computed vent is appended to the caller's
			    // SelectedOptions object, so LoadStep3 selects it along with the rest.
			    if (selectedOptions != null)
			    {
                    // if Chosen by the group in from selectedOptions
				    string defaultVentSizeCode = CommonFunctions.GetDefaultVentSizeCode(work_Audiogram, output, gain, style, side, maximumSidesWorkingWith, availVentOptions);

				    if (!string.IsNullOrEmpty(defaultVentSizeCode))
				    {
					    selectedOptions.Add(this.GetOptionByOptionAbbreviation(defaultVentSizeCode));
				    }

                }
                else if (dtCatalogOptionInfo.Rows.Count > 0)
                {
                    // not chosen by the group, only done if no preloaded selection exists.
		    
				    string autoSelectVent;
				    DataRow catInfoRow = dtCatalogOptionInfo.Rows[0];
				    autoSelectVent = (string)catInfoRow["AutoSelectVent"];
				    if (autoSelectVent.Equals("Y"))
				    {
					    LoadStep2_AdjustDefaultVentOption(optionProperties,
						    dsOptionSelectionData.Tables["Defaults"],
						    null,	// relationships
						    availVentOptions,
						    work_Audiogram,
						    output,
						    gain,
						    style,
						    side,
							maximumSidesWorkingWith
                            );

				    }
                }

			}

			// Either applies the Defaults rows for this side, or applies the preselection and then
			// fills empty required groups from the defaults.
			LoadStep3_ApplyDefaultsToValues(optionProperties, allOptionValues, dsOptionSelectionData.Tables["Defaults"], selectedOptions, side);

			// Rules are built after the values so that each rule endpoint can be matched to a
			// loaded value.
			m_optionRelationships[(int)side] = new OptionRelationships(dsOptionSelectionData.Tables["Relationships"], allOptionValues, side);

			// Repairs groups whose selection count breaks their limits and records errors about
			// each repair.
			LoadStep4_ValidateOptionsJustLoaded(optionProperties, side, includeInternalUseOptions);

			// Remembers which vent ended up selected so vent-removing rules can fall back to it.
			// It stays -1 when the group is absent or has no selection.
			m_calculatedDefaultVentOptionIDPerSide[(int)side] = -1;

			foreach (IProperty prop in m_optionProperties[(int)side].Values)
			{
				if (prop.ID == 31)
				{
					opVent = prop;
					break;
				}
			}

			if (opVent != null)
			{
				foreach (OptionValue ov in opVent.PropertyValues.Values)
				{
					if (ov.Value == true)
					{
						m_calculatedDefaultVentOptionIDPerSide[(int)side] = ov.ID;
						break;
					}
				}
			}

			// Alerts are rebuilt from this fetch; UpdateActiveAlertsText then turns only the
			// selected options' alerts into text.
			Hashtable allOptionAlerts = new Hashtable(2);
			m_allOptionAlerts[(int)side] = allOptionAlerts;

			PopulateAllPossibleAlerts(dsOptionSelectionData.Tables["OptionAlerts"], allOptionAlerts);

			// Each raises its changed event only if the resulting text differs from before.
			UpdatePrefersText(side);
			UpdateActiveAlertsText(side);

			// One more notification after the load, on top of those raised as each error was
			// added, so listeners see the final state.
			if (m_dataErrors[(int)side].Count > 0 && OptionDataErrorTextChanged != null)
			{
				OptionDataErrorTextChanged(this, new OptionDataErrorTextChangedEventArgs(side));
			}

			//SERIALIZING THIS CURRENT SESSION 

			#region Store Data
			if (!m_SerializableData.Tables.Contains("SideOptionParameters"))
			{
				DataTable optionParams = new DataTable("SideOptionParameters");
				optionParams.Locale = System.Globalization.CultureInfo.InvariantCulture;

				optionParams.Columns.Add("Side", typeof(string));
				optionParams.Columns.Add("MaxSidesWorkingWith", typeof(int));
				optionParams.Columns.Add("CatalogItemID", typeof(int));
				optionParams.Columns.Add("IncludeInternalUseOptions", typeof(bool));
				optionParams.Columns.Add("DesignGroupID", typeof(int));
				optionParams.Columns.Add("OtherSideProductFamily", typeof(int));
				optionParams.Columns.Add("OtherSideStyleID", typeof(int));
				optionParams.Columns.Add("otherSideGain", typeof(int));
				optionParams.Columns.Add("CreateDate", typeof(DateTime));


				optionParams.ExtendedProperties.Add("SerializationVersion", SERIALIZATION_VERSION);

				m_SerializableData.Tables.Add(optionParams);
			}

			// Keeps one parameter row per side: earlier rows for this side are deleted before the
			// new row is added.
			DataRow[] rows = m_SerializableData.Tables["SideOptionParameters"].Select("Side='" + side.ToString() + "'");

			if(rows.Length >= 1)
			{
				foreach(DataRow dr in rows)
					dr.Delete();
			}

			DataRow row = m_SerializableData.Tables["SideOptionParameters"].NewRow();

			row["Side"] = side.ToString();
			row["MaxSidesWorkingWith"] = (int)maximumSidesWorkingWith;
			row["CatalogItemID"] = catalogItemID;
			row["IncludeInternalUseOptions"] = includeInternalUseOptions;
			row["DesignGroupID"] = designGroupID;
			row["OtherSideProductFamily"] = otherSideProductFamily;
			row["OtherSideStyleID"] = otherSidestyleID;
			row["otherSideGain"] = otherSideGain;
			row["CreateDate"] = createdDate;
			m_SerializableData.Tables["SideOptionParameters"].Rows.Add(row);

			// A blank audiogram is persisted when none was given, so Audiogram.SerializeState
			// always writes state for the load.
			if (audiogram == null)
			{
				audiogram = new Audiogram();
			}

			audiogram.SerializeState(m_SerializableData);

			#endregion
		}


        /// <summary>
        /// This version of LoadOptionsPerSide is designed for Xano APIs.
        /// You must have the UseXanoData property set to true before calling this.
        /// (And you need to call this instead of the other one.)
        /// </summary>
        public void LoadOptionsPerSide_Xano(
            Side side,
            Side maximumSidesWorkingWith,
            int catalogId,
            int hearingAidConfigurationId,
            int output,
            int gain,
            int styleId,
            bool autoPickCanalLengthIfNotSelected,
            Audiogram audiogram,
            int otherSidestyleID,
            int otherSideGain,
            SelectedOptions selectedOptions,
            int workOrderType,
            List<int> circuitOptionIdsToIncludeForRelationships
            )
        {
            // Follows the same step order as the standard loader, with these differences. Style,
            // output and gain come from the arguments, and product family is stored as 0.
            // SelectionLimits is optional and there are no design exclusions. Internal-use options
            // are always included, and the vent is computed whenever the preselection lacks a
            // group 875 option. A hidden CircuitOptions group may be added, alerts stay empty, and
            // no SideOptionParameters row is written, only the audiogram.
            IProperty opVent = null;

            // The standard loader and this one read differently shaped tables, so each refuses the
            // other mode.
            if (!UseXanoData) throw new InvalidOperationException("You cannot call LoadOptionsPerSide_Xano unless UseXanoData is true.  Consider calling LoadOptionsPerSide or setting UseXanoData to true.");

            m_orderType = workOrderType;

            if (side != Side.Right && side != Side.Left)
            {
                throw new InvalidEnumArgumentException("The side parameter can only be Right or Left for this method.");
            }

            OptionProperties optionProperties = new OptionProperties();
            m_optionProperties[(int)side] = optionProperties;
            OptionValues allOptionValues = new OptionValues();
            m_allOptionValues[(int)side] = allOptionValues;
            m_dataErrors[(int)side] = new Hashtable(2);

            System.Text.StringBuilder sb = new System.Text.StringBuilder(1000);   // holds current input doc
            sb.Append("<DS><Input>");
            sb.Append("<LocaleID>").Append(XmlConvert.ToString(m_localeID)).Append("</LocaleID>");
            // Cache key for this path; like the standard key, it does not name the side.
            sb.Append("<catalogId>").Append(XmlConvert.ToString(catalogId)).Append("</catalogId>");
            sb.Append("<hearingAidConfigurationId>").Append(XmlConvert.ToString(hearingAidConfigurationId)).Append("</hearingAidConfigurationId>");
            sb.Append("<WorkOrderType>").Append(XmlConvert.ToString(workOrderType)).Append("</WorkOrderType>");
            sb.Append("<Audiogram>").Append(RepresentAudiogramAsXml(audiogram)).Append("</Audiogram>");
            sb.Append("</Input></DS>");
            string currentInputXML = sb.ToString();

            XanoDataFactory xdf = new XanoDataFactory();
            IXanoOptionSelectionData xaod = (IXanoOptionSelectionData)xdf.Create(OPTION_DATA_INTERFACE_XANO);

            DataSet dsOptionSelectionData;
            if (m_lastInputXML == currentInputXML)
            {
                dsOptionSelectionData = m_lastOutputDataSet;
            }
            else
            {
                m_lastInputXML = currentInputXML;
                dsOptionSelectionData = xaod.GetOptionSelectionData(catalogId, hearingAidConfigurationId);
                m_lastOutputDataSet = dsOptionSelectionData;
            }

            

            // No catalog info table is read on this path, so the caller's figures are stored for
            // the canal-length and volume-control code.
            m_style[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = styleId;
            m_output[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = output;
            m_gain[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = gain;
            m_productFamily[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)] = 0;

            if (selectedOptions != null)
            {
                StringBuilder sb2 = new StringBuilder();

                foreach (SelectedOption so in selectedOptions)
                {
                    sb2.Append("'");
                    sb2.Append(Convert.ToString(so.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''"));
                    sb2.Append("'");
                    sb2.Append(",");
                }

                // Remove the extra comma
                string sortList = sb2.ToString().TrimEnd(',');

                DataTable sameSide = xaod.SortListOfOptions(sortList);

                LoadStep0_PopulateMissingOptions(dsOptionSelectionData.Tables["OptionsAvailable"], sameSide, side);
            }

            // Pre-populate Option Values with accessory options (accessories loaded prior to the side/catalogID). 
            foreach (OptionValue optVal in m_allOptionValues[(int)Side.None].Values)
            {
                allOptionValues.Add(optVal.ID.ToString(System.Globalization.CultureInfo.InvariantCulture), optVal);
            }



            // Null limits leave each group's minimum and maximum as derived from the option rows
            // alone.
            DataTable dtSelectionLimits = null;
            if (dsOptionSelectionData.Tables.Contains("SelectionLimits"))
            {
                dtSelectionLimits = dsOptionSelectionData.Tables["SelectionLimits"];
            }

            LoadStep1_PopulateProperties(dsOptionSelectionData.Tables["OptionsAvailable"], dtSelectionLimits, null, optionProperties, allOptionValues, side, maximumSidesWorkingWith, true);

            // The vent group is 875 on this path. There is no AutoSelectVent check: without a
            // preselection the Defaults table is always rewritten. The relationships table is also
            // passed, so options of group 882 linked to the computed vent become defaults too.
            if (!DoSelectedOptionsContainGroupOption(selectedOptions, 875))
            {
                List<string> availVentOptions = GetAvailableVentOptions(dsOptionSelectionData.Tables["OptionsAvailable"]);

                var work_Audiogram = GetVentAudiogram(audiogram, 40.0, side, maximumSidesWorkingWith);

                // With a preselection, the computed vent is appended to the caller's collection
                // instead.
                if (selectedOptions != null)
                {
                    // if Chosen by the group in from selectedOptions
                    string defaultVentSizeCode = CommonFunctions.GetDefaultVentSizeCode(work_Audiogram, output, gain, styleId, side, maximumSidesWorkingWith, availVentOptions);

                    if (!string.IsNullOrEmpty(defaultVentSizeCode))
                    {
                        selectedOptions.Add(this.GetOptionByOptionAbbreviation(defaultVentSizeCode));
                    }
                }
                else
                {
                    // not chosen by the group
                    LoadStep2_AdjustDefaultVentOption(optionProperties,
                        dsOptionSelectionData.Tables["Defaults"],
                        dsOptionSelectionData.Tables["Relationships"],
                        availVentOptions,
                        work_Audiogram,
                        output,
                        gain,
                        styleId,
                        side,
                        maximumSidesWorkingWith
                        );
                }

            }

            LoadStep3_ApplyDefaultsToValues(optionProperties, allOptionValues, dsOptionSelectionData.Tables["Defaults"], selectedOptions, side);

            // Builds a hidden multi-select group whose values are the given circuit options, all
            // selected. Min and Max both equal their count, so none can be dropped, and ID
            // int.MaxValue keeps it apart from real group IDs. Its values join the side's
            // dictionary so relationship rules can reference circuit options, but the group itself
            // lives in m_optionProperties_HiddenCircuits and is not listed with the visible
            // groups.
            if (circuitOptionIdsToIncludeForRelationships != null)
            {
                var hiddenCircuitProperty = new OptionProperty();
                hiddenCircuitProperty.ID = int.MaxValue;
                hiddenCircuitProperty.Name = "CircuitOptions";
                hiddenCircuitProperty.PropertyType = PropertyType.MultiSelect;
                hiddenCircuitProperty.Required = true;
                hiddenCircuitProperty.Min = circuitOptionIdsToIncludeForRelationships.Count;
                hiddenCircuitProperty.Max = circuitOptionIdsToIncludeForRelationships.Count;
                hiddenCircuitProperty.ParentOptionManager = this;
                hiddenCircuitProperty.Side = side;

                m_optionProperties_HiddenCircuits[(int)side] = new OptionProperties();
                m_optionProperties_HiddenCircuits[(int)side].Add(hiddenCircuitProperty.Name, hiddenCircuitProperty);

                foreach (var circuitOption in circuitOptionIdsToIncludeForRelationships)
                {
                    // Each circuit ID is looked up in the catalog; GetOptionByID throws
                    // AudiologyException for an unknown ID.
                    var circuitOptionVal = GetOptionByID(circuitOption);
                    var ov = new OptionValue();
                    ov.ID = circuitOptionVal.ID;
                    ov.Abbreviation = circuitOptionVal.Value.ToString();
                    ov.Description = circuitOptionVal.Description + " (" + ov.Abbreviation + ")";
                    ov.Value = true;
                    ov.DefaultValueOverRide = true;

                    ov.ParentOptionProperty = hiddenCircuitProperty;

                    hiddenCircuitProperty.PropertyValues.Add(ov.Description, ov);
                    var optionIdAsString = ov.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    if (!m_allOptionValues[(int)side].ContainsKey(optionIdAsString)) // note that this can happen if a circuit option is one of the user's selected options (which are loaded before this is called)
                        m_allOptionValues[(int) side].Add(optionIdAsString, ov);
                }
            }

            // Built after the hidden circuit values are in the dictionary, so rules that end on
            // them resolve.
            m_optionRelationships[(int)side] = new OptionRelationships(dsOptionSelectionData.Tables["Relationships"], allOptionValues, side);

            // Internal-use options are always treated as included on this path.
            LoadStep4_ValidateOptionsJustLoaded(optionProperties, side, true);

            m_calculatedDefaultVentOptionIDPerSide[(int)side] = -1;

            foreach (IProperty prop in m_optionProperties[(int)side].Values)
            {
                if (prop.ID == 875)
                {
                    opVent = prop;
                    break;
                }
            }

            if (opVent != null)
            {
                foreach (OptionValue ov in opVent.PropertyValues.Values)
                {
                    if (ov.Value == true)
                    {
                        m_calculatedDefaultVentOptionIDPerSide[(int)side] = ov.ID;
                        break;
                    }
                }
            }

            // Alerts are not populated on this path, so the table stays empty and no alert text
            // appears.
            Hashtable allOptionAlerts = new Hashtable(2);
            m_allOptionAlerts[(int)side] = allOptionAlerts;

            UpdatePrefersText(side);
            UpdateActiveAlertsText(side);

            // If option 3879 is loaded, it is set false with its group detached, then set true
            // with the group restored. The final assignment is therefore made with the group
            // attached, as a change from false.
            if (m_allOptionValues[(int)side].ContainsKey(3879.ToString()))
            {
                    var styleProperty = (OptionValue) m_allOptionValues[(int) side][3879.ToString()];
                    var owningProperty = styleProperty.ParentOptionProperty; // can't unset this while doing anything else, so store it and set it back here
                    styleProperty.ParentOptionProperty = null;
                    styleProperty.Value = false; 
                    styleProperty.ParentOptionProperty = owningProperty;
                    styleProperty.Value = true;
            }

            if (m_dataErrors[(int)side].Count > 0 && OptionDataErrorTextChanged != null)
            {
                OptionDataErrorTextChanged(this, new OptionDataErrorTextChangedEventArgs(side));
            }

            //SERIALIZING THIS CURRENT SESSION 
			if (audiogram == null)
			{
				audiogram = new Audiogram();
			}

			// Only the audiogram is persisted here. Without a SideOptionParameters row,
			// DeserializeData has nothing to replay for this side.
			audiogram.SerializeState(m_SerializableData);
        }

        /// <summary>
        /// Produces plain text rather than XML: each ear's curve as "Right:" or "Left:" followed by
        /// frequency=level pairs rounded to whole numbers, skipping points without a level. For
        /// example, right 500 at 40.4 and 1000 with no level give "Right:500=40;". A null audiogram
        /// gives an empty string. The result only feeds the load cache key, so any level change
        /// forces a new fetch.
        /// </summary>
        private string RepresentAudiogramAsXml(Audiogram audiogram)
        {
            var auddoc = new StringBuilder();

            if (audiogram == null)
            {
                return auddoc.ToString();
            }

            // Add Right aud values to doc
            AudiogramCurve rightAud = audiogram.GetATLCurve(Side.Right);
            if (rightAud != null)
            {
                auddoc.Append("Right:");
                foreach (var point in rightAud)
                {
                    if (point.Value != null)
                    {
                        auddoc.Append(point.Key).Append("=").Append(point.Value.Value.ToString("0")).Append(";");
                    }
                }
            }

            rightAud = audiogram.GetATLCurve(Side.Left);
            if (rightAud != null)
            {
                auddoc.Append("Left:");
                foreach (var point in rightAud)
                {
                    if (point.Value != null)
                    {
                        auddoc.Append(point.Key).Append("=").Append(point.Value.Value.ToString("0")).Append(";");
                    }
                }
            }

            return auddoc.ToString();
        }

        /// <summary>
        /// Maps selected option IDs to circuit feature IDs, those to a single feature package, and
        /// then adjusts the package for product family, style and firmware. A null or empty array
        /// is rejected before any data access. Each step throws when UseXanoData is true.
        /// </summary>
        public int LookupCircuitFeaturePackageBasedOnOptions(int[] optionIDs, int productFamilyID, int styleID, Version firmwareVersion)
        {
            if (optionIDs == null) { throw new ArgumentNullException("optionIDs", "Argument optionIDs must not be null."); }

            if (optionIDs.Length < 1) { throw new ArgumentException("Must have at least one Option in the optionIDs array parameter."); }

            var optionIDsList = LookupCircuitFeatureIDsFromOptionIDs(optionIDs);

            var lookupCircuitFeaturePackage = LookupCircuitFeaturePackageFromCircuitFeatures(optionIDsList);

            lookupCircuitFeaturePackage = TranslateCircuitFeaturePackageFromOptionLookup(productFamilyID, styleID, lookupCircuitFeaturePackage, firmwareVersion);

            return lookupCircuitFeaturePackage;
        }
        /// <summary>
        /// IDs are joined as "12, 15, 40" in invariant form for the data layer, and the reader's
        /// first column is collected.
        /// </summary>
        private int[] LookupCircuitFeatureIDsFromOptionIDs(IEnumerable<int> optionIDs)
        {
            if (UseXanoData) throw new InvalidOperationException("You should not be calling the LookupCircuitFeatureIDsFromOptionIDs method when UseXanoData is true.  Xano provides Circuit Features in a different manner.  Talk to Pat.");

            // INPUT DATA
            StringBuilder optionIDStringBldr = new StringBuilder();
            foreach (var optionID in optionIDs)
            {
                if (optionIDStringBldr.Length > 0)
                    optionIDStringBldr.Append(", ");

                optionIDStringBldr.Append(optionID.ToString(CultureInfo.InvariantCulture));
            }



            // DATA FETCH
            AudiologyDataFactory adf = new AudiologyDataFactory();
            IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

            var optionList = new List<int>();

            using (var rdr = iaod.GetCircuitFeatureIDsFromOptionIDs(optionIDStringBldr.ToString()))
            {

                while (rdr.Read())
                {
                    optionList.Add(rdr.GetInt32(0));
                }
            }

            return optionList.ToArray();
        }

        /// <summary>
        /// Null or empty input returns UniqueCircumstance without a query. Zero rows returns 0;
        /// more than one row throws, naming the first two package IDs.
        /// </summary>
        public int LookupCircuitFeaturePackageFromCircuitFeatures(int[] circuitFeatureIDs)
        {
            if (UseXanoData) throw new InvalidOperationException("You should not be calling the LookupCircuitFeaturePackageFromCircuitFeatures method when UseXanoData is true.  Xano provides Circuit Features in a different manner.  Talk to Pat.");

            int returnResult = 0;

            if (circuitFeatureIDs == null || circuitFeatureIDs.GetLength(0) < 1) { return (int)CircuitFeaturePackageID.UniqueCircumstance; } 
            // DATA FETCH
            AudiologyDataFactory adf = new AudiologyDataFactory();
            IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

            using (var rdr = iaod.GetCircuitFeaturePackageIDFromCircuitFeatureIDs(circuitFeatureIDs))
            {

                bool firstRow = false;
                while (rdr.Read())
                {
                    if (firstRow == true) { throw new Exception("This combination of CircuitFeatures returned multiple CircuitFeaturePackages (" + returnResult + ", " + rdr.GetInt32(0) + ").  This should not happen."); }

                    returnResult = rdr.GetInt32(0);

                    firstRow = true;
                }
            }


            return returnResult;
        }

        /// <summary>
        /// When firmware is given, families 758 and 759 at 1.2 or later return the package
        /// unchanged without a query. For other families below 1.5, an ItePlus product that is
        /// custom, or standard below 1.2, has its switchless package remapped to the switched one.
        /// Every other case goes to the data layer, including null firmware and families 758/759
        /// below 1.2; for example, family 758 at 1.1 falls through to the data layer.
        /// </summary>
        public int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID, Version firmwareVersion)
        {
            if (UseXanoData) throw new InvalidOperationException("You should not be calling the TranslateCircuitFeaturePackageFromOptionLookup method when UseXanoData is true.  Xano provides Circuit Features in a different manner.  Talk to Pat.");

            if (firmwareVersion != null)
            {
                
            if (productFamilyID == 758 || productFamilyID == 759)
            {
                if (firmwareVersion.CompareTo(new Version("1.2")) >= 0)
                {
                    return mappedCircuitFeaturePackageID;
                }


            }
            else if (firmwareVersion < new Version(1, 5))
            {
                var producttype = ((Style)styleID).ConvertToProductType();
                var productFamilyGroup = ((ProductFamily) productFamilyID).GetProductFamilyGroup();

                if (productFamilyGroup == ProductFamilyGroup.ItePlus)
                {
                    if ((producttype == ProductType.Custom)
                        || (firmwareVersion.CompareTo(new Version(1, 2)) < 0 && producttype == ProductType.Standard))
                        return RemapSwitchLessToSwitchedPackage(mappedCircuitFeaturePackageID);
                }

            }
            }

            AudiologyDataFactory adf = new AudiologyDataFactory();
            IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

            return iaod.TranslateCircuitFeaturePackageFromOptionLookup(productFamilyID, styleID, mappedCircuitFeaturePackageID);
        }

        /// <summary>
        /// Pairs each switchless package with the switched package of the same memory count and
        /// microphone kind. Any other ID is returned unchanged.
        /// </summary>
        private static int RemapSwitchLessToSwitchedPackage(int mappedCircuitFeaturePackageID)
        {
            switch ((CircuitFeaturePackageID)mappedCircuitFeaturePackageID)
            {
                case CircuitFeaturePackageID.FourMemSwitchless:
                    return (int) CircuitFeaturePackageID.FourMemOmnidirectional;
                case CircuitFeaturePackageID.FourMemSwitchless_DirMic1:
                    return (int)CircuitFeaturePackageID.FourMemDirMic1;
                case CircuitFeaturePackageID.TwoMemSwitchless:
                    return (int)CircuitFeaturePackageID.TwoMemOmnidirectional;
                case CircuitFeaturePackageID.TwoMemSwitchless_DirMic1:
                    return (int)CircuitFeaturePackageID.TwoMemDirMic1;
                case CircuitFeaturePackageID.ThreeMemSwitchless:
                    return (int)CircuitFeaturePackageID.ThreeMemOmnidirectional;
                case CircuitFeaturePackageID.ThreeMemSwitchless_DirMic1:
                    return (int)CircuitFeaturePackageID.ThreeMemDirMic1;
                case CircuitFeaturePackageID.OneMemSwitchless:
                    return (int)CircuitFeaturePackageID.OneMemOmnidirectional;
                case CircuitFeaturePackageID.OneMemSwitchless_DirMic1:
                    return (int)CircuitFeaturePackageID.OneMemDirMic1;
            }
            return mappedCircuitFeaturePackageID;
        }

        /// <summary>
        /// Marked obsolete as an error, so new calls do not compile; it ignores the extra flag.
        /// </summary>
        [Obsolete("Shouldn't need to use the overload with the fourMemSwitchless param any more.  See Pat if you think you do.", true)]
        public void SelectOptionsBasedOnCircuitFeaturePackage(Side side, int circuitFeaturePackageID, bool fourMemSwitchless)
        {
            SelectOptionsBasedOnCircuitFeaturePackage(side, circuitFeaturePackageID);
        }
        /// <summary>
        /// Selects the options that make up a circuit feature package on one side. Feature IDs from
        /// the package set flags; features 10, 88 and 93 are read but change nothing. Then one main
        /// control is chosen in priority order (digital VC select, cap switch VC, touch VC,
        /// two-memory, three-memory), one memory-switching option (switchless, rocker, multi
        /// memory, auto phone, else group 8's none value), a multi-program option, and finally
        /// volume control. Each assignment runs the normal relationship rules, so a conflict can
        /// throw.
        /// </summary>
        public void SelectOptionsBasedOnCircuitFeaturePackage(Side side, int circuitFeaturePackageID)
        {
            if (UseXanoData) throw new InvalidOperationException("You should not be calling the SelectOptionsBasedOnCircuitFeaturePackage method when UseXanoData is true.  Xano provides Circuit Features in a different manner.  Talk to Pat.");

            // OPTIONS TO PICK FOR:
            bool bTwoMemSwitched = false;
            bool bThreeMemSwitched = false;
            bool bDigitalVCSelect = false;
            bool bCapSwitchVCSelect = false;
            bool bTouchVCSelect = false;
            bool bMultiProgram = false;
            bool bVolumeControl = false;
            bool bDigitalVolumeControl = false;
            bool bCapSwitchVolumeControl = false;
            bool bTouchVolumeControl = false;
            bool bTouchVCviaSingleCap = false;
            bool bTouchVCviaDualCap = false;
            bool bRockerSwitch = false;
            bool bMultiMemory = false;
            bool bAutoPhone = false;
            bool bSwitchless = false;
            bool bTouchVCSwitchless = false;
            bool bRockerSwitchVC = false;


            // Key Component, Main Type Selection

            AudiologyDataFactory adf = new AudiologyDataFactory();
            IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

            using (var rdr = iaod.GetCircuitFeaturesWithinCircuitFeaturePackage(circuitFeaturePackageID))
            {
                while (rdr.Read())
                {
                    int optID = rdr.GetInt32(0);

                    switch (optID)
                    {
                        case 8:
                            bDigitalVCSelect = true;
                            break;

                        case 9:
                            bCapSwitchVCSelect = true;
                            break;

                        case 11:
                            bTouchVCSelect = true;
                            break;

                        case 1:
                            bTwoMemSwitched = true;
                            break;

                        case 2:
                            bThreeMemSwitched = true;
                            break;


                        case 4:
                            bMultiProgram = true;
                            break;

                        case 3:
                            bVolumeControl = true;
                            break;

                        case 87:
                            bDigitalVolumeControl = true;
                            break;

                        case 89:
                            bCapSwitchVolumeControl = true;
                            break;

                        case 91:
                            bTouchVolumeControl = true;
                            break;

                        case 92:
                            bTouchVCviaSingleCap = true;
                            break;

                        case 94:
                            bTouchVCviaDualCap = true;
                            break;

                        case 5:
                            bRockerSwitch = true;
                            break;

                        case 7:
                            bMultiMemory = true;
                            break;

                        case 6:
                            bAutoPhone = true;
                            break;

                        case 12:
                            bSwitchless = true;
                            break;

                        case 90:
                            bTouchVCSwitchless = true;
                            break;

                        // Feature 95 sets both the rocker VC flag and the touch-VC-switchless
                        // flag.
                        case 95:
                            bRockerSwitchVC = true;
                            bTouchVCSwitchless = true;
                            break;

                        // Known features that need no option here.
                        case 10:
                            break;

                        case 88:
                            break;

                        case 93:
                            break;
                    }
                }
                rdr.Close();
            }


            if (bDigitalVCSelect == true)
            {
                // Each option is looked up by ID in this side's values and skipped when the
                // catalog item does not offer it.
                OptionValue digitalVC = (OptionValue)m_allOptionValues[(int)side][1607.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (digitalVC != null)
                {
                    digitalVC.Value = true;
                }
            }
            else if (bCapSwitchVCSelect == true)
            {
                OptionValue capSwitchVC = (OptionValue)m_allOptionValues[(int)side][1608.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (capSwitchVC != null)
                {
                    // The grayed state is refreshed by trial flips. If the option cannot currently
                    // be chosen, volume control is set up first, which may clear the conflict, and
                    // the option is selected afterwards either way.
                    capSwitchVC.ParentOptionProperty.UpdateValuesGrayedOutState();
                    if (capSwitchVC.GrayedOut)
                    {
                        SelectOptionBasedOnCircuitFeaturePackage_VC(side, bVolumeControl, bDigitalVolumeControl, bCapSwitchVolumeControl, bTouchVolumeControl, bTouchVCviaSingleCap, bTouchVCviaDualCap, bRockerSwitchVC);
                    }

                    capSwitchVC.Value = true;
                }
            }
            else if (bTouchVCSelect == true)
            {
                OptionValue touchVC = (OptionValue)m_allOptionValues[(int)side][1609.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (touchVC != null)
                {
                    touchVC.Value = true;

                    // A touch vc doesn't do anything if switchless is also selected => switchless must be turned off.
                    if (bTouchVCSwitchless)
                    {
                        // With switchless memory also in the package, option 3102 is selected
                        // after the same grayed-state check used for the cap switch VC.
                        OptionValue fourMemSwitchlessOption = (OptionValue)m_allOptionValues[(int)side][3102.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                        if (fourMemSwitchlessOption != null)
                        {
                            fourMemSwitchlessOption.ParentOptionProperty.UpdateValuesGrayedOutState();
                            if (fourMemSwitchlessOption.GrayedOut)
                            {
                                SelectOptionBasedOnCircuitFeaturePackage_VC(side, bVolumeControl, bDigitalVolumeControl, bCapSwitchVolumeControl, bTouchVolumeControl, bTouchVCviaSingleCap, bTouchVCviaDualCap, bRockerSwitchVC);
                            }

                            fourMemSwitchlessOption.Value = true;
                        }
                        else
                        {
                            // The style may not support that type of memory switching.
                            // We'll grab the default memory switched option and use that instead.
                            var fourMemSwitched = (m_style[(int)side] == (int)Style.Rice_Overation);
                            if (fourMemSwitched)
                            {
                                fourMemSwitchlessOption = (OptionValue)m_allOptionValues[(int)side][1606.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                            }
                            else
                            {
                                fourMemSwitchlessOption = (OptionValue)m_allOptionValues[(int)side][2082.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                            }

                            if (fourMemSwitchlessOption != null)
                            {
                                fourMemSwitchlessOption.Value = true;
                            }
                        }
                    }
                    else
                    {
                        // make sure multiple memory isn't selected
                        OptionProperty multipleMemory = this.FetchPropertyPerOptionGroupID(69, side);
                        // Every value of group 69, including its none value, is set false.
                        if (multipleMemory != null)
                        {
                            foreach (OptionValue ov in multipleMemory.PropertyValues.Values)
                            {
                                ov.Value = false;   // turn off this option
                            }
                        }
                    }
                }
            }
            else if (bTwoMemSwitched == true)
            {
                OptionValue twoMemSwitch = (OptionValue)m_allOptionValues[(int)side][356.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (twoMemSwitch != null)
                {
                    twoMemSwitch.Value = true;
                }
            }
            else if (bThreeMemSwitched == true)
            {
                OptionValue threeMemSwitch = (OptionValue)m_allOptionValues[(int)side][357.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (threeMemSwitch != null)
                {
                    threeMemSwitch.Value = true;
                }
            }

            // Tracks whether a memory-switching choice was made. If none was, the synthetic none
            // value of group 8 (ID -8, the negated group ID LoadStep1 gives none values) is
            // selected.
            bool bSetManualDefaults = false;
            if (bSwitchless == true)
            {
                OptionValue switchless = (OptionValue)m_allOptionValues[(int)side][1832.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (switchless != null)
                {
                    switchless.Value = true;
                }
                bSetManualDefaults = true;  // this is used later
            }
            else if (bRockerSwitch == true)
            {
                // Option 286 is preferred, with 1832 as the fallback.
                OptionValue rockerSwitch = ((OptionValue)m_allOptionValues[(int)side][286.ToString(System.Globalization.CultureInfo.InvariantCulture)] ?? (OptionValue)m_allOptionValues[(int)side][1832.ToString(System.Globalization.CultureInfo.InvariantCulture)]);
                if (rockerSwitch != null)
                {
                    rockerSwitch.Value = true;
                }

                bSetManualDefaults = true;  // this is used later
            }
            else if (bMultiMemory == true)
            {
                OptionValue switchless = (OptionValue)m_allOptionValues[(int)side][1507.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (switchless != null)
                {
                    switchless.Value = true;
                }
                bSetManualDefaults = true;  // this is used later
            }
            else if (bAutoPhone == true)
            {
                // Option 255 is preferred, with 256 as the fallback.
                OptionValue s = (OptionValue)m_allOptionValues[(int)side][255.ToString(System.Globalization.CultureInfo.InvariantCulture)] ?? (OptionValue)m_allOptionValues[(int)side][256.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                if (s != null)
                {
                    s.Value = true;
                }

                bSetManualDefaults = true;  // this is used later
            }

            if (bSetManualDefaults == false)
            {
                // Set to manual summary default
                var manualDefault = (OptionValue)m_allOptionValues[(int)side][Convert.ToString(-8, System.Globalization.CultureInfo.InvariantCulture)];
                if (manualDefault != null)
                {
                    manualDefault.Value = true;
                }
            }

            if (bMultiProgram == true)
            {
                // Group 23 gets option 842 when the package has two-memory switching, three-memory
                // with auto phone, or a digital or cap-switch VC select; 285 for three-memory with
                // rocker; otherwise 802, or failing that, the first non-none value the rules
                // accept.
                OptionProperty multiProgram = this.FetchPropertyPerOptionGroupID(23, side);
                if (multiProgram != null)
                {
                    if (bTwoMemSwitched == true || (bThreeMemSwitched == true && bAutoPhone == true) || bDigitalVCSelect == true || bCapSwitchVCSelect == true)
                    {
                        OptionValue opselect = (OptionValue)m_allOptionValues[(int)side][842.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                        if (opselect != null)
                        {
                            opselect.Value = true;
                        }
                    }
                    else if ((bThreeMemSwitched == true && bRockerSwitch == true))
                    {
                        OptionValue opselect = (OptionValue)m_allOptionValues[(int)side][285.ToString(System.Globalization.CultureInfo.InvariantCulture)];

                        if (opselect != null)
                        {
                            opselect.Value = true;
                        }
                    }
                    else
                    {
                        OptionValue opselect = (OptionValue)m_allOptionValues[(int)side][802.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                        if (opselect != null)
                        {
                            opselect.Value = true;
                        }
                        else
                        {
                            foreach (OptionValue subOp in multiProgram.PropertyValues.Values)
                            {
                                if (subOp.Description == NONE_TEXT)
                                {
                                    continue;
                                }
                                else
                                {
                                    // A value the rules reject throws; the exception is swallowed
                                    // and the next value is tried.
                                    try
                                    {
                                        subOp.Value = true;
                                        break;
                                    }
                                    catch
                                    {

                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Setup VC options
            SelectOptionBasedOnCircuitFeaturePackage_VC(side, bVolumeControl, bDigitalVolumeControl, bCapSwitchVolumeControl, bTouchVolumeControl, bTouchVCviaSingleCap, bTouchVCviaDualCap, bRockerSwitchVC);
        }

        /// <summary>
        /// Adjusts group 21 to match the package. With any VC feature, none value 191 is removed
        /// from the side and the group. If nothing is selected, or the selection's digital or
        /// analog kind disagrees with the package, a VC is chosen: for analog 89 (or 3049 for
        /// family 729 style 5, or the first analog value), for digital 3062 on BTE and 3060
        /// otherwise, 3136 for touch, and the first non-digital value for cap switch or rocker.
        /// Without VC features, 191 is selected and every other value is removed.
        /// </summary>
        private void SelectOptionBasedOnCircuitFeaturePackage_VC(Side side, bool bVolumeControl, bool bDigitalVolumeControl, bool bCapSwitchVolumeControl, bool bTouchVolumeControl, bool bTouchVCviaSingleCap, bool bTouchVCviaDualCap, bool bRockerSwitchVC)
        {

            OptionProperty optVolumeControl = this.FetchPropertyPerOptionGroupID(21, side);
            if (optVolumeControl != null)
            {
                if (bVolumeControl || bDigitalVolumeControl || bCapSwitchVolumeControl || bTouchVolumeControl || bTouchVCviaDualCap || bTouchVCviaSingleCap || bRockerSwitchVC)
                {

                    // remove none type
                    OptionValue noNeOption = (OptionValue)m_allOptionValues[(int)side][191.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                    // Removed by ID from the side and by description from the group, since the
                    // group keys its values by description.
                    m_allOptionValues[(int)side].Remove(191.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (noNeOption != null)
                    {
                        optVolumeControl.PropertyValues.Remove(noNeOption.Description);
                    }

                    // if properties are present but nothing selected OR selection doesn't make sense with selections,
                    if (optVolumeControl.PropertyValues.Values.Count > 0 &&
                        (((OptionValues)optVolumeControl.PropertyValues).GetNumSelected() == 0
                        || SelectedVCTypeMatchesDigitalCircuitType(optVolumeControl, bDigitalVolumeControl) == false
                        || SelectedVCTypeMatchesAnalogCircuitType(optVolumeControl, bVolumeControl) == false
                        ))
                    {
                        if (bVolumeControl == true)
                        {
                            OptionValue analogVCOption = (OptionValue)m_allOptionValues[(int)side][89.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                            if (analogVCOption != null)
                            {
                                analogVCOption.Value = true;
                            }
                            else
                            {
                                OptionValue analogVCOption2 = (OptionValue)m_allOptionValues[(int)side][3049.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                                // Option 3049 is used only for family 729 with style 5; otherwise
                                // the first analog value in the group is chosen.
                                if (analogVCOption2 != null && (m_productFamily[(int)side] == 729) && m_style[(int)side] == 5)
                                {
                                    analogVCOption2.Value = true;
                                }
                                else
                                {
                                    // Only the first analog option is chosen.
                                    foreach (OptionValue ov in optVolumeControl.PropertyValues.Values)
                                    {
                                        if (VCOptionIsAnalog(ov.ID))
                                        {
                                            ov.Value = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (bDigitalVolumeControl == true)
                        {
                            // For a digital VC, BTE style gets 3062 and every other style 3060.
                            if (m_style[(int)side] == (int)Style.Bte)
                            {
                                OptionValue digitalMicVCOption = (OptionValue)m_allOptionValues[(int)side][3062.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                                if (digitalMicVCOption != null)
                                {
                                    digitalMicVCOption.Value = true;
                                }
                            }
                            else
                            {
                                OptionValue digitalVCOption = (OptionValue)m_allOptionValues[(int)side][3060.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                                if (digitalVCOption != null)
                                {
                                    digitalVCOption.Value = true;
                                }
                            }
                        }
                        else if (bTouchVolumeControl == true || bTouchVCviaDualCap || bTouchVCviaSingleCap)
                        {
                            OptionValue optDefaultTouchVC = (OptionValue)m_allOptionValues[(int)side][3136.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                            if (optDefaultTouchVC != null)
                            {
                                optDefaultTouchVC.Value = true;
                            }
                        }
                        else if (bCapSwitchVolumeControl == true || bRockerSwitchVC)
                        {
                            // replace first "none" value with a non-digital volume control option
                            foreach (OptionValue ov in optVolumeControl.PropertyValues.Values)
                            {
                                if (VCOptionIsDigital(ov.ID) == false)
                                {
                                    ov.Value = true;
                                    break;
                                }
                            }
                        }

                    }

                }
                else
                {
                    OptionValue noNeOption = (OptionValue)m_allOptionValues[(int)side][191.ToString(System.Globalization.CultureInfo.InvariantCulture)];
                    if (noNeOption != null)
                    {
                        noNeOption.Value = true;
                    }

                    // The keys are copied first because values are removed from the group during
                    // the loop.
                    string[] keys = new string[optVolumeControl.PropertyValues.Keys.Count];
                    optVolumeControl.PropertyValues.Keys.CopyTo(keys, 0);
                    foreach (string key in keys)
                    {
                        OptionValue value = (OptionValue)optVolumeControl.PropertyValues[key];
                        if (value.ID != 191)
                        {
                            m_allOptionValues[(int)side].Remove(value.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            optVolumeControl.PropertyValues.Remove(key);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Looks only at the first selected value: true when its digital kind equals the package
        /// flag, false when nothing is selected.
        /// </summary>
        private bool SelectedVCTypeMatchesDigitalCircuitType(OptionProperty opVolumeControl, bool bDigitalVolumeControl)
        {
            foreach (OptionValue ov in opVolumeControl.PropertyValues.Values)
            {
                if (ov.Value == true)
                {
                    var selectedUsingDigitalMic = VCOptionIsDigital(ov.ID);

                    return (selectedUsingDigitalMic) == bDigitalVolumeControl;
                }
            }

            return false;
        }
        /// <summary>
        /// IDs treated as digital VC options.
        /// </summary>
        private static bool VCOptionIsDigital(int optionID)
        {
            return (optionID == 3060
                   || optionID == 3061
                   || optionID == 3062);
        }

        /// <summary>
        /// Same as the digital check, using the analog ID list.
        /// </summary>
        private bool SelectedVCTypeMatchesAnalogCircuitType(OptionProperty opVolumeControl, bool bVolumeControl)
        {
            foreach (OptionValue ov in opVolumeControl.PropertyValues.Values)
            {
                if (ov.Value == true)
                {
                    var selectedUsingAnalogMic = VCOptionIsAnalog(ov.ID);

                    return (selectedUsingAnalogMic) == bVolumeControl;
                }
            }

            return false;
        }
        private static bool VCOptionIsAnalog(int optionID)
        {
            return (optionID == 89
                    || optionID == 2081
                    || optionID == 3049
                    || optionID == 31
                    || optionID == 662);
        }
        
        /// <summary>
        /// Rebuilds the side's error set from scratch by checking every rule against the current
        /// selection. For each requirement whose end option is selected, a start missing from the
        /// side is an invalid-ID error. An unselected start is an error unless its single-select
        /// group has another selected value that is itself required for the same end. Then each
        /// incompatible pair with both options selected is an error, except IncompatibleNewRemake
        /// pairs on repair orders. Clearing raises no event; each new error raises one.
        /// </summary>
        public void RunCompatibilityAndRequirementRules(Side side)
		{
			m_dataErrors[(int)side].Clear();

			//check all OptionRelationships, ONLY_REQ_FOR
			foreach (OptionRelationship orel in m_optionRelationships[(int)side].OnlyRequiredFor)
			{
				OptionValue ov = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)];
				if (ov != null && ov.Value == true)
				{
					OptionValue ovA = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDStart.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ovA == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_INVALID_OPTIONID_TEXT), ov.Description, orel.OptionIDStart.ToString(System.Globalization.CultureInfo.InvariantCulture));
						AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
					}
					else if (ovA.Value == false)
					{
						// option A is required for option B, but option A isn't selected
						bool bFound = false;
						// Example: A1 and A2 sit in one single-select group and are both required
						// for B. With B and A2 selected, the rule for A1 is satisfied by A2 and no
						// error is recorded.
						if (ovA.ParentOptionProperty.PropertyType == PropertyType.SingleSelect)
						{
							// check & see if option A's property has another option selected
							foreach (OptionValue ovInPropertyVal in ovA.ParentOptionProperty.PropertyValues.Values)
							{
								if (ovInPropertyVal.Value == true)
								{
									foreach (OptionRelationship orel2 in m_optionRelationships[(int)side].OnlyRequiredFor)
									{
										if (orel2.OptionIDStart == ovInPropertyVal.ID && orel2.OptionIDEnd == ov.ID)
										{
											bFound = true;
											break;
										}
									}
									break;
								}
							}
						}
						if (bFound == false)
						{
							string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_REQUIRES_BUT_NOT_SELECTED_TEXT), ov.Description, ovA.Description);
							AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);

						}
					}
				}
			}


			//check all OptionRelationships, ONLY_INCOMPATIBLE
			foreach (OptionRelationship orel in m_optionRelationships[(int)side].OnlyIncompatibleWith)
			{
				//  Option A and B are incompatible.

				OptionValue ovB = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)];

				if (ovB != null && ovB.Value == true)
				{
					OptionValue ovA = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDStart.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ovA != null && ovA.Value == true)
					{
						// Both are selected.  Report it, unless it is a repair order
						// with a relationship that only applies to new and remake orders.
						if (m_orderType != ORDERTYPE_REPAIR || 
                            orel.OptionRelationshipType != OptionRelationshipType.IncompatibleNewRemake)
						{
							string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_INCOMPATIBLE_BUT_SELECTED_TEXT), ovA.Description, ovB.Description);
							AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
						}
					}
				}
			}
		}

		/// <summary>
		/// True when any Defaults row that applies to this side names the group.
		/// </summary>
		private static bool IsOptiongGroupDefaulted(DataTable dtDefaults, Side side, int groupIDToLookFor)
		{
			bool bGroupIsDefaulted = false;

			foreach (DataRow row in dtDefaults.Rows)
			{
				int sideAppliesTo = Convert.ToInt32(row["SideDefaultAppliesTo"], System.Globalization.CultureInfo.InvariantCulture);
				if (DefaultSideAppliesToCurrentSide(sideAppliesTo, side))
				{
					if (Convert.ToInt32(row["GroupID"], System.Globalization.CultureInfo.InvariantCulture) == groupIDToLookFor)
					{
						bGroupIsDefaulted = true;
					}
				}
			}

			return bGroupIsDefaulted;
		}

		/// <summary>
		/// Groups alert messages by option ID text. Rows whose message is DBNull or empty are
		/// skipped, since DBNull's text is empty; several rows for one option append to the same
		/// collection.
		/// </summary>
		private static void PopulateAllPossibleAlerts(DataTable dt, Hashtable hshAlerts)
		{
			if (dt != null)
			{
				foreach (DataRow row in dt.Rows)
				{
					if (row["Message"] != null && row["Message"].ToString().Length > 0)
					{
						StringCollection messages;

						if (!hshAlerts.ContainsKey(row["PRODUCTOPTION"].ToString()))
						{
							messages = new StringCollection();
							messages.Add(row["MESSAGE"].ToString());

							hshAlerts.Add(row["PRODUCTOPTION"].ToString(), messages);
						}
						else
						{
							messages = (StringCollection)hshAlerts[row["PRODUCTOPTION"].ToString()];
							messages.Add(row["MESSAGE"].ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps preselected options from being filtered out by side. Each preselected row is
		/// matched to an available row by option ID. If that row is restricted to a different side,
		/// its OptionSide becomes 3 (either) in the fetched DataSet, so LoadStep1 admits it;
		/// loading Left with a preselected option whose row says 1 turns it into 3. Preselected
		/// options the catalog item does not offer are recorded as data errors.
		/// </summary>
		private void LoadStep0_PopulateMissingOptions(DataTable dtOptionsAvailable, DataTable dtSelectedOptions, Side side)
		{
			int sameSide = (side == Side.Right ? SIDE_APPLIES_TO_RIGHT : SIDE_APPLIES_TO_LEFT);

			SortItem[] availableOptions = this.SortAvailableOptions(dtOptionsAvailable, true);
			SortItem[] selectedOptions = this.SortAvailableOptions(dtSelectedOptions, true);

			foreach (SortItem item in selectedOptions)
			{
				SortItem found = availableOptions.FirstOrDefault(si => si.OptionID == item.OptionID);
				if (found != null)
				{
					DataRow row = found.OriginalDataRow;

					if (Convert.ToInt32(row["OptionSide"]) != sameSide)
					{
						// AcceptChanges commits the edit in the shared, possibly cached, table.
						row.BeginEdit();
						row["OptionSide"] = SIDE_APPLIES_TO_EITHER;
						row.AcceptChanges();
					}
				}
				else
				{
					string msgAvail = String.Format(System.Globalization.CultureInfo.CurrentCulture,
					AudiologyTranslator.GetString(AudiologyStringKeys.AP_OPTION_NOT_AVAILABLE), item.OriginalDataRow["OptionAbbreviation"].ToString());

					AddDataErrorTextIfNewItemAndRaiseEvent(side, msgAvail);
				}
			}
		}
		/// <summary>
		/// Turns the sorted rows into groups and values. A row is skipped when it is monaural-only
		/// during binaural work, excluded for the design group, or restricted to the other side. A
		/// group is created the first time its name appears, with limits from that row, optionally
		/// overridden by SelectionLimits; accessory groups (category 206) go to the Side.None slot.
		/// Values are keyed in their group by the description "Name (ABBR)" and in allOptionValues
		/// by ID. An ID already present, such as a shared accessory, is not created again.
		/// </summary>
		private void LoadStep1_PopulateProperties(
			DataTable dtOptionsAvailable,
			DataTable dtSelectionLimits,
			DataTable dtOptionExcludesBasedOnDesign,
			IProperties optionProps,
			IPropertyValues allOptionValues,
			Side side,
			Side maximumSidesWorkingWith,
			bool includeInternalUseOptions = true)
		{
			OptionProperty currentProperty;
			OptionValue ov;

			// Design exclusions exist only on the standard path; the UseXanoData loader passes
			// null.
			int[] optionIDsToExcludePerDesign;
			if (dtOptionExcludesBasedOnDesign == null)
			{
				optionIDsToExcludePerDesign = new int[0];
			}
			else
			{
				optionIDsToExcludePerDesign = new int[dtOptionExcludesBasedOnDesign.Rows.Count];
				int index = 0;
				foreach (DataRow row in dtOptionExcludesBasedOnDesign.Rows)
				{
					optionIDsToExcludePerDesign[index] = Convert.ToInt32(row["PRODUCTOPTION"], System.Globalization.CultureInfo.InvariantCulture);
					index++;
				}
			}

			// Sort the available options by Category sort order, Property Sort Order,
			// Property Name, Option Name, OptionAbbreviation.
			// This sort is used to setup the OptionProperties and OptionValues - note that
			// DataSet/DataTable doesn't maintain the sort.
			SortItem[] sorted = this.SortAvailableOptions(dtOptionsAvailable, includeInternalUseOptions);

			foreach (SortItem tsi in sorted)
			{
				DataRow row = tsi.OriginalDataRow;

				// monaural only options are skipped when working with both sides
				bool monauralOnly = ((row["OptionMonauralOnly"] != DBNull.Value) && (row["OptionMonauralOnly"].ToString() == "Y"));
				// A row counts as monaural-only only when the column holds "Y".
				bool allow;
				if (monauralOnly && (maximumSidesWorkingWith == Side.Binaural))
				{
					allow = false;
				}
				else
				{
					allow = true;
				}

				if (allow)
				{
					//if "optionIDsToExcludePerDesign" contains this option, skip it
					foreach (int i in optionIDsToExcludePerDesign)
					{
						if (tsi.OptionID == i)
						{
							allow = false;
							break;
						}
					}
				}

				// Rows with side code 3 or DBNull pass; code 1 is dropped for Left and code 2 for
				// Right.
				if (allow && row["OptionSide"] != DBNull.Value)
				{
					int sideAppliesTo = Convert.ToInt32(row["OptionSide"], System.Globalization.CultureInfo.InvariantCulture);
					if (sideAppliesTo == SIDE_APPLIES_TO_RIGHT && side == Side.Left)
					{
						allow = false;
					}
					else if (sideAppliesTo == SIDE_APPLIES_TO_LEFT && side == Side.Right)
					{
						allow = false;
					}
				}

				if (allow)
				{
					// Accessory groups are looked up in the shared slot, so both sides build into
					// one group.
					if (tsi.CategoryID == 206)  // accessories category
					{
						currentProperty = (OptionProperty)m_optionProperties[(int)Side.None][tsi.GroupName];
					}
					else
					{
						currentProperty = (OptionProperty)optionProps[tsi.GroupName];
					}

					if (currentProperty == null)
					{
						currentProperty = new OptionProperty();
						currentProperty.ID = tsi.GroupID;
						currentProperty.Name = tsi.GroupName;

						// The category name is translated from a string key: a column on the
						// UseXanoData path, otherwise a key built from the category ID.
						string CategoryStringKeyToUse = this.UseXanoData
							? row["CategoryStringKey"].ToString()
							: ("PC_PRODUCTOPTIONCATEGORY_" + row["CategoryID"]);

						currentProperty.Category = OptionManagerXLator(CategoryStringKeyToUse);
						currentProperty.CategorySortOrder = tsi.CategorySortOrder;
						currentProperty.SortOrder = tsi.SortOrder;
						currentProperty.ToolTipText = (row["GroupDescription"] == DBNull.Value ? "" : row["GroupDescription"].ToString());
						currentProperty.Required = (row["GroupRequireSelection"] != DBNull.Value && row["GroupRequireSelection"].ToString() == "Y");
						currentProperty.PropertyType = (row["GroupAllowMultipleSelection"] != DBNull.Value && row["GroupAllowMultipleSelection"].ToString() == "Y" ? PropertyType.MultiSelect : PropertyType.SingleSelect);
						// Starting limits: optional single-select is 0..1, required single-select
						// 1..1, optional multi-select 0..Int32.MaxValue, and required multi-select
						// 1..Int32.MaxValue.
						currentProperty.Min = 0;
						currentProperty.Max = 1;

						if (currentProperty.Required)
						{
							currentProperty.Min = 1;
						}

						if(currentProperty.PropertyType == PropertyType.MultiSelect)
						{
							currentProperty.Max = Int32.MaxValue;
						}


						// A matching limits row overrides them. A minimum above 0 makes the group
						// required, 0 makes it optional, and a maximum of exactly 1 makes it
						// single-select. Limits are applied only when the group is created.
						if (dtSelectionLimits != null)
						{
							foreach (DataRow selectionLimitRow in dtSelectionLimits.Rows)
							{
								if (Convert.ToInt32(selectionLimitRow["OptionGroupID"], System.Globalization.CultureInfo.InvariantCulture) == currentProperty.ID)
								{
									if (selectionLimitRow["GroupMinSelectable"] != DBNull.Value)
									{
										currentProperty.Min = Convert.ToInt32(selectionLimitRow["GroupMinSelectable"], System.Globalization.CultureInfo.InvariantCulture);
										if (currentProperty.Min > 0)
										{
											currentProperty.Required = true;
										}
										if (currentProperty.Min == 0)
										{
											currentProperty.Required = false;
										}
									}
									if (selectionLimitRow["GroupMaxSelectable"] != DBNull.Value)
									{
										currentProperty.Max = Convert.ToInt32(selectionLimitRow["GroupMaxSelectable"], System.Globalization.CultureInfo.InvariantCulture);
										if (currentProperty.Max == 1)
										{
											currentProperty.PropertyType = PropertyType.SingleSelect;
										}
									}
								}
							}
						}

						// If we are using the settings that exclude internal use options from our selection,
						//  we should go ahead and force the settings to not require the "Internal Use" option.
						if (!includeInternalUseOptions && currentProperty.ID == 14)
						{
							currentProperty.Min = 0;
							currentProperty.Required = false;
						}

						currentProperty.ParentOptionManager = this;
						if (tsi.CategoryID == 206)  // accessories category
						{
							if (m_optionProperties[(int)Side.None][tsi.GroupName] == null)
							{
								currentProperty.Side = Side.None;
								m_optionProperties[(int)Side.None].Add(tsi.GroupName, currentProperty);
							}
							else
							{
								currentProperty = (OptionProperty)m_optionProperties[(int)Side.None][tsi.GroupName];
							}
						}
						else
						{
							currentProperty.Side = side;
							optionProps.Add(tsi.GroupName, currentProperty);
						}

						// Optional single select properties get a "none" value.
						if (!currentProperty.Required && currentProperty.PropertyType == PropertyType.SingleSelect)
						{
							// Optional single-select groups get a synthetic none value whose ID is
							// the negated group ID (group 31 gives -31). It is keyed in the group
							// by NONE_TEXT and in allOptionValues by that negative number;
							// SelectedOptionsPerSide and SelectOptionsBasedOnCircuitFeaturePackage
							// rely on this numbering.
							ov = new OptionValue();
							ov.ID = currentProperty.ID * -1;
							ov.Description = NONE_TEXT;
							ov.DescriptionWithoutAbbreviation = NONE_TEXT;

							// The none value takes the image of the row that created the group,
							// when an ImageData column exists.
							ov.OptionImage = row.Table.Columns.Contains("ImageData") ? Pictures.CovertDataToImage(row["ImageData"] == DBNull.Value ? null : (byte[])row["ImageData"]) : null;

							currentProperty.PropertyValues.Add(ov.Description, ov);
							ov.ParentOptionProperty = currentProperty;
							allOptionValues.Add(ov.ID.ToString(System.Globalization.CultureInfo.InvariantCulture), ov);
						}
					}

					// Create option values
					ov = (OptionValue)allOptionValues[tsi.OptionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					// Existing values, including accessories shared in earlier, are reused as they
					// are; only a new ID creates a value.
					if (ov == null)
					{
						ov = new OptionValue();
						ov.ID = tsi.OptionID;
						ov.Abbreviation = (string)row["OptionAbbreviation"];
						// The description with its abbreviation is the value's key within its
						// group, and the key stack snapshots use when restoring.
						ov.Description = tsi.OptionName + " (" + ov.Abbreviation + ")";
						ov.DescriptionWithoutAbbreviation = tsi.OptionName;

						ov.OptionImage = row.Table.Columns.Contains("ImageData") ? Pictures.CovertDataToImage(row["ImageData"] == DBNull.Value ? null : (byte[])row["ImageData"]) : null;

						ov.SortOrder = tsi.SortOrder;
						ov.ToolTipText = (row["OptionDescription"] == DBNull.Value ? "" : (string)row["OptionDescription"]);
						ov.GroupName = tsi.GroupName;
						if (row["OptionUpgradeAllowed"] != DBNull.Value) { ov.UpgradeAllowed = (row["OptionUpgradeAllowed"].ToString() == "Y"); }
						if (row["OptionReportGroupingBitmask"] != DBNull.Value)
						{
							ov.ReportGroupingBitmask = Convert.ToInt32(row["OptionReportGroupingBitmask"], System.Globalization.CultureInfo.InvariantCulture);
						}
						if (row["OptionColor"] != DBNull.Value)
						{
							ov.OptionColor = Color.FromArgb(Convert.ToInt32(row["OptionColor"], System.Globalization.CultureInfo.InvariantCulture));
						}

						// A base64 OptionImage column, when present, replaces the image taken from
						// ImageData.
						if (row["OptionImage"] != DBNull.Value)
						{
							string base64String = row["OptionImage"].ToString();
							byte[] imageBuffer = Convert.FromBase64String(base64String);
							MemoryStream ms = new MemoryStream(imageBuffer.Length);
							System.IO.BinaryWriter fs = new BinaryWriter(ms);
							fs.Write(imageBuffer);
							fs.Flush();
							ov.OptionImage = Image.FromStream(ms, true);
						}


						ov.ParentOptionProperty = currentProperty;

						currentProperty.PropertyValues.Add(ov.Description, ov);
						allOptionValues.Add(tsi.OptionID.ToString(System.Globalization.CultureInfo.InvariantCulture), ov);

						//also add it to the private structure for holding accessories
						if (tsi.CategoryID == 206)  // accessories category
						{
							// New accessory values are also filed in the shared slot so later side
							// loads pick them up.
							m_allOptionValues[(int)Side.None].Add(tsi.OptionID.ToString(System.Globalization.CultureInfo.InvariantCulture), ov);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sorts the available options, returning them as sort items.
		/// </summary>
		/// <param name="dtOptionsAvailable">The dt options available.</param>
		/// <returns></returns>
		private SortItem[] SortAvailableOptions(DataTable dtOptionsAvailable, bool includeInternalUseOptions = true)
		{
			// Wraps each row in a SortItem with translated group and option names, then orders by
			// category sort order (DBNull sorts last, as int.MaxValue), group sort order
			// (GroupSortOrder column, else SortOrder, else -1, which sorts first), group name,
			// option name and abbreviation. OrderBy is stable, so fully equal rows keep table
			// order. The returned array is the only ordered view; the DataTable itself is not
			// reordered.
			SortItem[] toSort = new SortItem[dtOptionsAvailable.Rows.Count];

			int idx = 0;

			foreach (DataRow row in dtOptionsAvailable.Rows)
			{
				SortItem tsi = new SortItem();

				int optionCategoryID = row["CategoryID"] == DBNull.Value ? 0 : Convert.ToInt32(row["CategoryID"], System.Globalization.CultureInfo.InvariantCulture);
				int optionGroupID = Convert.ToInt32(row["GroupID"], System.Globalization.CultureInfo.InvariantCulture);
				int optionID = Convert.ToInt32(row["OptionID"], System.Globalization.CultureInfo.InvariantCulture);

				tsi.CategoryID = optionCategoryID;
				tsi.GroupID = optionGroupID;
				tsi.OptionID = optionID;

				if (row.Table.Columns.Contains("GroupSortOrder"))
				{
					tsi.SortOrder = row["GroupSortOrder"] == DBNull.Value ? -1 : Convert.ToInt32(row["GroupSortOrder"], System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (row.Table.Columns.Contains("SortOrder"))
				{
					tsi.SortOrder = row["SortOrder"] == DBNull.Value ? -1 : Convert.ToInt32(row["SortOrder"], System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					tsi.SortOrder = -1;
				}

				tsi.OriginalDataRow = row;


				tsi.CategorySortOrder = row["CategorySortOrder"] == DBNull.Value ? int.MaxValue : Convert.ToInt32(row["CategorySortOrder"], System.Globalization.CultureInfo.InvariantCulture);

                string tmpGroupName;


                var groupKey = (this.UseXanoData
                    ? row["GroupStringKey"].ToString()
                    : "PC_PRODUCTOPTIONGROUP_" + optionGroupID.ToString(System.Globalization.CultureInfo.InvariantCulture));


                tmpGroupName = this.OptionManagerXLator(groupKey);

                tsi.GroupName = tmpGroupName;

				string tmpOptionName;

                var stringKey = (this.UseXanoData
                    ? row["OptionStringKey"].ToString()
                    : "PC_PRODUCTOPTION_" + optionID.ToString(System.Globalization.CultureInfo.InvariantCulture));

				tmpOptionName = OptionManagerXLator(stringKey);

				// With internal use excluded, option 3628 is shown under option 3131's name.
				if (tsi.OptionID == 3628 && !includeInternalUseOptions)
				{
					tsi.OptionName = OptionManagerXLator("PC_PRODUCTOPTION_" + 3131.ToString(System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					tsi.OptionName = tmpOptionName;

				}

				toSort[idx] = tsi;
				idx++;
			}

			SortItem[] sorted = toSort.OrderBy(i => i.CategorySortOrder)
				.ThenBy(i => i.SortOrder)
				.ThenBy(i => i.GroupName)
				.ThenBy(i => i.OptionName)
				.ThenBy(i => i.OriginalDataRow["OptionAbbreviation"])
				.ToArray();

			return sorted;
		}

		private void LoadStep2_AdjustDefaultVentOption(IProperties optionProps,
			DataTable dtDefaults,
			DataTable dtRelationships,
			List<string> vents,
			Audiogram audiogram,
			int output,
			int gain,
			int styleID,
			Side side,
			Side maximumSidesWorkingWith)
		{
			// Rewrites the fetched Defaults table so this side's vent default is the computed one.
			// Vent defaults that apply to this side are deleted, including both-sides rows.
			// Defaults of group 5 (882 on the UseXanoData path) are deleted too when the computed
			// code is "NV". The computed vent is then added as a default for this side, or an
			// existing row is widened to both sides. When relationships are given, options of
			// group 5/882 linked to it by type-4 relationships are added the same way. Nothing
			// happens if the vent group is absent.
			IProperty opVent = null;
			int groupId = this.UseXanoData ? 875 : 31;

			foreach (IProperty prop in optionProps.Values)
			{
				if (prop.ID == groupId)
				{
					opVent = prop;
					break;
				}
			}

			if (opVent != null)
			{
				// An empty code leaves the side with no vent default once the deletions are done.
				string defaultVentSizeCode = CommonFunctions.GetDefaultVentSizeCode(audiogram, output, gain, styleID, side, maximumSidesWorkingWith, vents);

				// Get rid of any vent defaults
				int ventDefaultWrinkleIDPlaceID = (this.UseXanoData ? 882 : 5);

				foreach (DataRow rowDefault in dtDefaults.Rows)
				{
					int sideAppliesTo = Convert.ToInt32(rowDefault["SideDefaultAppliesTo"], System.Globalization.CultureInfo.InvariantCulture);

					bool deleteThisRow = false;
					if (Convert.ToInt32(rowDefault["GroupID"]) == groupId
						&& DefaultSideAppliesToCurrentSide(sideAppliesTo, side))
					{
						deleteThisRow = true;
					}
					else if (Convert.ToInt32(rowDefault["GroupID"]) == ventDefaultWrinkleIDPlaceID
						&& defaultVentSizeCode == "NV"
						&& DefaultSideAppliesToCurrentSide(sideAppliesTo, side))
					{
						deleteThisRow = true;

						// Clearing the input XML forces the options to be reloaded the next time,
						// since the defaults of the cached data set have been changed.
						// If you don't clear this string, the options will not load for certain ITE/power combinations.
						m_lastInputXML = string.Empty;
					}

					if (deleteThisRow)
					{
						rowDefault.Delete();
					}
				}

				// Commits the deletions so later Select calls and LoadStep3 no longer see those
				// rows.
				dtDefaults.AcceptChanges();

				if (!String.IsNullOrEmpty(defaultVentSizeCode))
				{
					// The code is resolved to an option ID through a catalog lookup, which throws
					// if the abbreviation is unknown.
					SelectedOption s = GetOptionByOptionAbbreviation(defaultVentSizeCode);

					int optionIdChosenByVentAlgorythm = s.ID;

					InsertDefaultForThisSideOrUpdateSideToBothSides(dtDefaults, side, groupId, optionIdChosenByVentAlgorythm);

					if (dtRelationships != null)
					{
						OptionValues allOptionValues = m_allOptionValues[(int)side];

						// Relationship rows of type 4 that start at the chosen vent; only their
						// targets in group 5/882 become defaults.
						DataRow[] rows = dtRelationships.Select("OptionID1 = " + optionIdChosenByVentAlgorythm + " AND OptionRelationshipType = " + 4);

						foreach (DataRow row in rows)
						{
							var targetOptionId = Convert.ToInt32(row["OptionID2"]);
							var associatedOption = allOptionValues[targetOptionId.ToString()];
							OptionProperty associatedOptionsProperty = ((OptionValue)associatedOption).ParentOptionProperty;
							if (associatedOptionsProperty.ID == ventDefaultWrinkleIDPlaceID)
								InsertDefaultForThisSideOrUpdateSideToBothSides(dtDefaults, side, ventDefaultWrinkleIDPlaceID, targetOptionId);
						}
					}
				}
			}
		}


		/// <summary>
		/// Makes the option a default for this side. If a row with the same option ID exists and
		/// does not already apply here, the first such row is widened to both sides (3); if no row
		/// exists, a new row for this side alone is added. Because the cache key omits the side,
		/// the second ear often reuses the DataSet the first ear rewrote: Right adds option 700
		/// with code 1, then Left finds that row and changes it to 3.
		/// </summary>
		private static void InsertDefaultForThisSideOrUpdateSideToBothSides(DataTable dtDefaults, Side side, int groupId, int optionID)
		{
			DataRow[] sameOptionIdRows = dtDefaults.Select("OptionID = " + optionID);

			if (sameOptionIdRows.Length != 0)
			{
				int sideAppliesTo = Convert.ToInt32(sameOptionIdRows[0]["SideDefaultAppliesTo"], System.Globalization.CultureInfo.InvariantCulture);
				if (!DefaultSideAppliesToCurrentSide(sideAppliesTo, side))
				{
					sameOptionIdRows[0].BeginEdit();
					sameOptionIdRows[0]["SideDefaultAppliesTo"] = SIDE_APPLIES_TO_EITHER;
					sameOptionIdRows[0].AcceptChanges();
				}
			}
			else
			{
				DataRow dr = dtDefaults.NewRow();
				dtDefaults.Rows.Add(dr);
				dr["OptionID"] = optionID;
				dr["GroupID"] = groupId;
				dr["SideDefaultAppliesTo"] = (side == Side.Right ? SIDE_APPLIES_TO_RIGHT : SIDE_APPLIES_TO_LEFT);
				dtDefaults.AcceptChanges();
			}
		}

		/// <summary>
		/// Code 3 matches either ear, 1 matches Right and 2 matches Left; any other code matches
		/// neither.
		/// </summary>
		private static bool DefaultSideAppliesToCurrentSide(int sideAppliesTo, Side currentSide)
		{
			return (sideAppliesTo == SIDE_APPLIES_TO_EITHER
				 || (sideAppliesTo == SIDE_APPLIES_TO_RIGHT && currentSide == Side.Right)
				 || (sideAppliesTo == SIDE_APPLIES_TO_LEFT && currentSide == Side.Left));
		}

		// In this routine we are removing the "current" canal length and then selecting the default canal length
		// for the passed in parameters.  This is necessary whenever the audiogram is changed.
		private void LoadStep2_AdjustDefaultCanalLengthOption(DataTable dtDefaults,
			int gain,
			int styleID,
			int productFamilyID,
			Side side,
			int otherSideProductFamily,
			int otherSideStyleID,
			int otherSideGain)
		{
			// Computes default canal lengths for both ears from gain, style and family. When the
			// other ear's length is known, each ear is moved up toward the other by
			// CanalLengthAdjustment. The other ear's group, unless it holds a manual CL4 or CL5,
			// gets its length as both default and selection. This ear's group then gets its own
			// length the same way, unless that length is CLUnknown. Existing selection and default
			// flags are cleared first through the override setters.
			OptionProperty opCanalLength = null;
			OptionValue selectedOpValue = null;
			OptionValue defaultOpValue = null;

			int groupId = (this.UseXanoData ? 879 : 40);

			opCanalLength = this.FetchPropertyPerOptionGroupID(groupId, side);
			if (opCanalLength != null)
			{
				CanalLength canalLengthToSet;
				CanalLength otherSideCanalLength;

				canalLengthToSet = GetDefaultCanalLength(gain, styleID, productFamilyID);
				otherSideCanalLength = GetDefaultCanalLength(otherSideGain, otherSideStyleID, otherSideProductFamily);

				CanalLength defaultCanalLengthDeviceToSetOrLeave = canalLengthToSet;
				CanalLength defaultCanalLengthOtherSideDeviceToSetOrLeave = otherSideCanalLength;

				if (otherSideCanalLength != CanalLength.CLUnknown)
				{
					OptionValue ovSetDefaultCanalLengthOtherSide = null;
					OptionValue ovClearDefaultCanalLengthOtherSide = null;

					Side sideOtherSide = Side.Right;

					// Calculate this side's canal length based on what the other's is.
					// Nothing gets set at all if the calculated canal length
					//  for the device configuration is CLUnknown.
					canalLengthToSet = (CanalLength)((int)canalLengthToSet + CanalLengthAdjustment(canalLengthToSet, otherSideCanalLength, styleID));

					defaultCanalLengthDeviceToSetOrLeave = canalLengthToSet;

					// The other ear is adjusted against this ear's already adjusted length. Once
					// this ear has caught up the gap is 0, so the other ear stays where it was.
					otherSideCanalLength = (CanalLength)((int)(otherSideCanalLength) + CanalLengthAdjustment(otherSideCanalLength, canalLengthToSet, otherSideStyleID));

					defaultCanalLengthOtherSideDeviceToSetOrLeave = otherSideCanalLength;

					// Set the DEFAULT of the OTHER SIDE.
					if (side == Side.Right)
					{
						sideOtherSide = Side.Left;
					}

					OptionProperty propOtherSideCL = this.FetchPropertyPerOptionGroupID(groupId, sideOtherSide);

					// Do not adjust the default or set the choice if the property is in override
					if (propOtherSideCL != null && !this.IsCanalLengthManualSelect(propOtherSideCL))
					{
						selectedOpValue = GetSelectedOptionValue(propOtherSideCL);

                        if (selectedOpValue != null) { selectedOpValue.ValueOverRide = false; }

                        defaultOpValue = GetDefaultOptionValue(propOtherSideCL);

                        if (defaultOpValue != null) { defaultOpValue.DefaultValueOverRide = false; }


                        // A length maps to an option by using the enum name as the abbreviation:
                        // CL3 looks up "CL3". An unknown name throws.
                        SelectedOption soCL = GetOptionByOptionAbbreviation(otherSideCanalLength.ToString());
                        ovClearDefaultCanalLengthOtherSide = GetOptionValueByID(propOtherSideCL, soCL.ID);
                        if (ovClearDefaultCanalLengthOtherSide != null) { ovClearDefaultCanalLengthOtherSide.DefaultValueOverRide = true; }

                        SelectedOption soModCL = GetOptionByOptionAbbreviation(defaultCanalLengthOtherSideDeviceToSetOrLeave.ToString());
                        ovSetDefaultCanalLengthOtherSide = GetOptionValueByID(propOtherSideCL, soModCL.ID);
                        if (ovSetDefaultCanalLengthOtherSide != null) { ovSetDefaultCanalLengthOtherSide.ValueOverRide = true; }
                    }
                }

                // SET THIS PROPERTIES DEFAULT, REGARDLESS!!
                if (canalLengthToSet != CanalLength.CLUnknown)
                {
                    OptionValue ovSetDefaultCanalLength = null;

                    selectedOpValue = GetSelectedOptionValue(opCanalLength);

                    if (selectedOpValue != null) { selectedOpValue.ValueOverRide = false; }

                    defaultOpValue = GetDefaultOptionValue(opCanalLength);

                    if (defaultOpValue != null) { defaultOpValue.DefaultValueOverRide = false; }

                    // modify it to its new default value
                    SelectedOption soModCL = GetOptionByOptionAbbreviation(canalLengthToSet.ToString());
                    int optionID = soModCL.ID;
                    ovSetDefaultCanalLength = GetOptionValueByID(opCanalLength, optionID);
                    if (ovSetDefaultCanalLength != null) { ovSetDefaultCanalLength.DefaultValueOverRide = true; }

                    // change it as well
                    defaultOpValue = GetOptionValueByID(opCanalLength, optionID);
                    if (defaultOpValue != null) { defaultOpValue.ValueOverRide = true; }
                }
			}
		}

		private void LoadStep3_ApplyDefaultsToValues(IProperties optionProps,
			IPropertyValues allOptionValues,
			DataTable dtDefaults,
			SelectedOptions selectedOptions,
			Side side)
		{
			// Applies the starting selection. Without a preselection, every Defaults row for this
			// side is selected. With one, negative IDs mark removed defaults and positive IDs are
			// selected. Any required group still empty is then given its Defaults rows, with a
			// data error saying it was defaulted; group 36 is skipped, as are all groups when a
			// group 24 option was preselected.
			m_bSwitchSelected = false;

			if (selectedOptions == null)
			{
				// set defaults if there are no preselections made
				foreach (DataRow dr in dtDefaults.Rows)
				{
					int sideDefaultAppliesTo = Convert.ToInt32(dr["SideDefaultAppliesTo"], System.Globalization.CultureInfo.InvariantCulture);
					if (DefaultSideAppliesToCurrentSide(sideDefaultAppliesTo, side))
					{
						var ov = (OptionValue)allOptionValues[dr["OptionID"].ToString()];
						if (ov != null)
						{
							var op = ov.ParentOptionProperty;
							ov.ParentOptionProperty = null;  // required per normal PC Flags N Profiles Rules
							ov.Value = true;
							ov.ParentOptionProperty = op;
						}
					}
				}
			}
			else
			{
				// chose the user's pre-selected options
				foreach (SelectedOption so in selectedOptions)
				{
					// A negative ID is a default the user removed, in the form
					// SelectedOptionsPerSide records. If its group may be empty and the option is
					// still in a Defaults row, DefaultValueOverRide is set on it without selecting
					// it.
					if (so.ID < 0)
					{
						int id = -so.ID;
						var ov = (OptionValue)allOptionValues[id.ToString(System.Globalization.CultureInfo.InvariantCulture)];
						if (ov != null)
						{
							if (ov.ParentOptionProperty.Min == 0)
							{
								foreach (DataRow dr in dtDefaults.Rows)
								{
									if (dr["OptionID"] != DBNull.Value && id == Convert.ToInt32(dr["OptionID"], System.Globalization.CultureInfo.InvariantCulture))
									{
										ov.DefaultValueOverRide = true;
										break;
									}
								}
							}
						}
					}
					else
					{
						var ov = (OptionValue)allOptionValues[so.ID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
						if (ov != null)
						{
						    var op = ov.ParentOptionProperty;
							ov.ParentOptionProperty = null;  // required per normal PC Flags N Profiles Rules
							ov.Value = true;
							ov.ParentOptionProperty = op;
							// A preselected option from group 24 is remembered; it stops empty
							// required groups from being defaulted below and in LoadStep4.
							if (ov.ParentOptionProperty.ID == 24)
							{
								m_bSwitchSelected = true;
							}
						}
					}
				}

				foreach (OptionProperty op in optionProps.Values)
				{
					if (op.Required == true)
					{
						bool bSelected = false;
						foreach (OptionValue ov in op.PropertyValues.Values)
						{
							if (ov.Value == true)
							{
								bSelected = true;
								break;
							}
						}

						if (bSelected == false)
						{
							// This pass matches defaults by group only, without the side test used
							// when there is no preselection.
							foreach (DataRow dr in dtDefaults.Rows)
							{
								if (op.ID == Convert.ToInt32(dr["GroupID"], System.Globalization.CultureInfo.InvariantCulture)
									&& op.ID != 36
									&& m_bSwitchSelected == false)
								{
									var ov = (OptionValue)allOptionValues[dr["OptionID"].ToString()];
									// A default row whose option the side does not offer still
									// produces a message, naming the option as read from the
									// catalog.
									if (ov == null)
									{
										// no default option was found

										string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NO_SELECTION_MADE_EVENTUALLY_DEFAULTED_TEXT),
											op.Name, FetchOptionNamePerID(Convert.ToInt32(dr["OptionID"], System.Globalization.CultureInfo.InvariantCulture)));

										AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
									}
									else
									{
										OptionProperty loadingOptionProperty = ov.ParentOptionProperty;
										ov.ParentOptionProperty = null;  // required per normal PC Flags N Profiles Rules
										ov.Value = true;
										ov.ParentOptionProperty = loadingOptionProperty;

										string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NO_SELECTION_MADE_EVENTUALLY_DEFAULTED_TEXT),
											op.Name, ov.Description);

										AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);

									}
								}
							}
						}
					}
				}
			}
		}

		private void LoadStep4_ValidateOptionsJustLoaded(IProperties optionProps, Side side, bool includeInternalUseOptions = true)
		{
			// Enforces each group's count after defaults. An empty required group gets the first
			// value its collection enumerates, except group 36 or after a group 24 preselection;
			// an error is recorded only when there was more than one value to choose from. A
			// multi-select group over its maximum loses its first surplus selections: with Max 2
			// and 4 selected, the first two enumerated selections are cleared. A single-select
			// group with several selections keeps the first. Each repair records an error.
			foreach (OptionProperty op in optionProps.Values)
			{
				int countSelected = 0;
				foreach (OptionValue oop in op.PropertyValues.Values)
				{
					if (oop.Value == true)
					{
						countSelected++;
					}
				}

				if (op.Required == true && countSelected == 0
					&& op.ID != 36
					&& m_bSwitchSelected == false)
				{
					// if an option was required and none ended-up being selected (defaults weren't set for this option)
					// we go ahead and select the first option
					foreach (OptionValue ovTemp in op.PropertyValues.Values)
					{
						var oldP = ovTemp.ParentOptionProperty;
						ovTemp.ParentOptionProperty = null;  // required per normal PC Flags N Profiles Rules
						ovTemp.Value = true;
						ovTemp.ParentOptionProperty = oldP;

						break;
					}

					if (op.PropertyValues.Values.Count > 1)
					{
						// This is a situation that shouldn't occur unless the database info is incorrect.
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NO_SELECTION_MADE_REQUIRED_TEXT),
							op.Name);
						AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
					}
				}

				// The message lists the cleared values; countSelected is the count from before
				// clearing.
				if (op.PropertyType == PropertyType.MultiSelect && op.Max < countSelected)
				{
					string countSelectable = "";
					int setCount = 0;

					foreach (OptionValue ovTemp in op.PropertyValues.Values)
					{
						if (ovTemp.Value == true)
						{
							if ((countSelected - op.Max) > setCount)
							{
								setCount++;
								var oldP = ovTemp.ParentOptionProperty;
								ovTemp.ParentOptionProperty = null; // required per normal PC Flags N Profiles Rules
								ovTemp.Value = false;
								ovTemp.ParentOptionProperty = oldP;
								if (countSelectable.Length > 0) { countSelectable += ", "; }

								countSelectable += ovTemp.Description;
							}
						}
					}

					string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_TOO_MANY_OPTIONS_SELECTED_TEXT),
						op.Name, countSelected, op.Max, countSelectable);

					AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
				}

				if (op.PropertyType == PropertyType.SingleSelect && countSelected > 1)
				{
					bool bOneSelected = false;
					string msg = "";

					foreach (OptionValue ovTemp in op.PropertyValues.Values)
					{
						if (ovTemp.Value == true)
						{
							if (bOneSelected == false)
							{
								bOneSelected = true;
							}
							else
							{
								var oldP = ovTemp.ParentOptionProperty;
								ovTemp.ParentOptionProperty = null;  // required per normal PC Flags N Profiles Rules
								ovTemp.Value = false;
								ovTemp.ParentOptionProperty = oldP;
								if (msg.Length > 0)
								{
									msg += ", ";
								}
								msg += ovTemp.Description;
							}
						}
					}

					string msg2 = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_TOO_MANY_SINGLE_OPTIONS_SELECTED_TEXT),
						op.Name);
					AddDataErrorTextIfNewItemAndRaiseEvent(side, msg2);
				}


				// If we are using the settings that exclude internal use options from our selection,
				//  only one of the two listening options may remain.
				if (!includeInternalUseOptions && op.ID == 33)
				{
					// When internal use is excluded, options 3131 and 3628 cannot both stay in
					// group 33. The one not selected is removed from the side and the group, and
					// 3628 wins if both are selected. If neither is selected, both stay.
					if (m_allOptionValues[(int)side].ContainsKey(3131.ToString(System.Globalization.CultureInfo.InvariantCulture))
						&& m_allOptionValues[(int)side].ContainsKey(3628.ToString(System.Globalization.CultureInfo.InvariantCulture)))
					{
						var ov = (OptionValue)m_allOptionValues[(int)side][3131.ToString(System.Globalization.CultureInfo.InvariantCulture)];
						var ov2 = (OptionValue)m_allOptionValues[(int)side][3628.ToString(System.Globalization.CultureInfo.InvariantCulture)];

						if (ov2.Value == true)
						{
							m_allOptionValues[(int)side].Remove(ov.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
							op.PropertyValues.Remove(ov.Description.ToString(System.Globalization.CultureInfo.InvariantCulture));
						}
						else if (ov.Value == true)
						{
							m_allOptionValues[(int)side].Remove(ov2.ID.ToString(System.Globalization.CultureInfo.InvariantCulture));
							op.PropertyValues.Remove(ov2.Description.ToString(System.Globalization.CultureInfo.InvariantCulture));
						}
					}
				}
			}
		}


		/// <summary>
		/// Builds a readable "Name (ABBR)" with its group name for messages, reading the option
		/// from the catalog of the current mode. An unknown ID gives the cannot-find text, and any
		/// exception gives a generic identifier. The reader is closed either way.
		/// </summary>
		private string FetchOptionNamePerID(int optionID)
		{
			IDataReader rdr = null;
			try
			{
			    if (this.UseXanoData)
			    {
			        XanoDataFactory adf = new XanoDataFactory();
			        IXanoOptionSelectionData iaod = (IXanoOptionSelectionData)adf.Create("IXanoOptionSelectionData");
			        rdr = iaod.GetSingleOption(optionID);
			    }
                else
                {
                    AudiologyDataFactory adf = new AudiologyDataFactory();
                    IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create("IAudiologyOptionSelectionData");
                    rdr = iaod.GetSingleOption(optionID);
                }

				if (!rdr.Read())
				{
					return string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_CANNOT_FIND_OPTIONID), optionID);
				}
				else
				{
				    int groupId = rdr.GetInt32(rdr.GetOrdinal("GroupID"));

                    string abbrev = rdr.GetString(rdr.GetOrdinal("OptionAbbreviation"));

                    string groupName =
                        (this.UseXanoData
                            ? rdr.GetString(rdr.GetOrdinal("GroupStringKey"))
                            : "PC_PRODUCTOPTIONGROUP_" + groupId.ToString(System.Globalization.CultureInfo.InvariantCulture)
                            );

					string stypedGroupName = OptionManagerXLator(groupName);

                    string optionName = (this.UseXanoData ? rdr.GetString(rdr.GetOrdinal("OptionStringKey")) : "PC_PRODUCTOPTION_" + optionID.ToString(System.Globalization.CultureInfo.InvariantCulture));
				    string sclassName = OptionManagerXLator(optionName);

					return string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_OPTION_IDENTIFIER), sclassName + " (" + abbrev + ")", stypedGroupName);
				}
			}
			catch
			{
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_GENERAL_OPTION_IDENTIFIER), optionID);
			}
			finally
			{
				if (rdr != null) rdr.Close();
			}
		}

		/// <summary>
		/// Empties only the side's groups and values. Its relationships, alerts, error set and
		/// catalog figures stay as they were.
		/// </summary>
		public void DeleteOptionsPerSide(Side side)
		{
			m_optionProperties[(int)side] = new OptionProperties();
			m_allOptionValues[(int)side] = new OptionValues();
		}

		/// <summary>
		/// Resets every group of the side with change rules suppressed. Unless the catalog edition
		/// is 10, it then recomputes canal length, which can push snapshots; the stack is cleared
		/// afterwards so those changes are kept rather than treated as part of a pending change.
		/// Text is refreshed last. A side never loaded returns at once.
		/// </summary>
		public void ResetAllPropertiesPerSide(Side side)
		{
			if (m_optionProperties[(int)side] == null)
			{
				return;
			}

			m_suppressProcessingValueChangeRules = true;
			try
			{
				foreach (OptionProperty op in m_optionProperties[(int)side].Values)
				{
					op.Reset();
				}

				if (OptionPropertiesAllReset != null)
					OptionPropertiesAllReset(this, new OptionPropertiesAllResetEventArgs(side));

				int catalogIdToUse = m_catalogId;
				if (catalogIdToUse != 10)
				{
					AdjustCanalLength(side);
				}

				m_propertyStack.Clear();

				UpdateActiveAlertsText(side);
				UpdatePrefersText(side);

			}
			finally
			{
				m_suppressProcessingValueChangeRules = false;
			}
		}

		/// <summary>
		/// Loads and decodes the option's base64 image from the catalog. Returns null when there is
		/// no reader or anything fails.
		/// </summary>
		public Image GetOptionImage(int optionID)
		{
			if (this.UseXanoData) throw new InvalidOperationException("You should not be calling the GetOptionImage method when UseXanoData is true.  Xano provides Images in a different manner.  Talk to Pat.");

			AudiologyDataFactory adf = null;
			IAudiologyOptionSelectionData iaod = null;
			IDataReader rd = null;
			string base64String = string.Empty;

			try
			{
				adf = new AudiologyDataFactory();
				iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);
				rd = iaod.GetOptionBase64Image(optionID);

				if (rd == null)
				{
					return null;
				}
				else
				{
					rd.Read();
					base64String = rd["IMAGE"].ToString();
					byte[] imageBuffer = Convert.FromBase64String(base64String);
					MemoryStream ms = new MemoryStream(imageBuffer.Length);
					BinaryWriter fs = new BinaryWriter(ms);
					fs.Write(imageBuffer);
					fs.Flush();
					Image img = Image.FromStream(ms);
					Image oRD = new Bitmap(img, img.Width, img.Width);
					return oRD;
				}
			}
			catch
			{
				return null;
			}
			finally
			{
				if (rd != null)
				{
					rd.Close();
				}
			}
		}

		/// <summary>
		/// Passes the ID list through to the data layer unchanged.
		/// </summary>
		public DataTable GetOptionPropertyImages(string optionValueIDs)
		{
		    if (this.UseXanoData) throw new InvalidOperationException("You should not be calling the GetOptionPropertyImages method when UseXanoData is true.  Xano provides Images in a different manner.  Talk to Pat.");

			AudiologyDataFactory adf = null;
			IAudiologyOptionSelectionData iaod = null;
			DataTable dtOption = null;

			// Setup data transfer object
			adf = new AudiologyDataFactory();
			iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

			dtOption = iaod.GetOptionPropertyImages(optionValueIDs);

			return dtOption;

		}

		/// <summary>
		/// Entry point for every value change an OptionProperty reports. The outermost call is the
		/// one that finds the undo stack empty. It builds the message prefix, raises the starting
		/// event (Cancel throws), runs the rules and, on success, raises the done event and
		/// refreshes the texts. Rules push a snapshot before assigning another value, so the nested
		/// calls those assignments trigger see a non-empty stack and only raise their own change
		/// event and run their rules. On any exception the outermost call rolls back every
		/// snapshot, reports the change as not committed and rethrows.
		/// </summary>
		internal void ProcessRulesForValueChange(OptionProperty propertyAffected, int oldValueID, string oldValueDescription, int newValueID, string newValueDescription)
		{
			bool bStackWasEmptyWhenValueChangeMethodWasFired = false;

			if (m_suppressProcessingValueChangeRules == true)
				return;


			try
			{
				if (m_propertyStack.Count == 0)
				{
					bStackWasEmptyWhenValueChangeMethodWasFired = true;
					SetupFirstPartOfExceptionMessage(propertyAffected, oldValueDescription, newValueDescription);
					OnOptionPropertiesStartingToChange(propertyAffected.Side);
				}

				RaiseMultiSinglePropertyChangedEvent(propertyAffected, oldValueDescription, newValueDescription, bStackWasEmptyWhenValueChangeMethodWasFired);

				ProcessRelationshipRules(propertyAffected, oldValueID, oldValueDescription, newValueID, newValueDescription);

				if (bStackWasEmptyWhenValueChangeMethodWasFired)
				{
					OnOptionPropertiesDoneChanging(propertyAffected.Side, true, m_propertyStack.Count > 0);
					UpdatePrefersText(propertyAffected.Side);
					UpdateActiveAlertsText(propertyAffected.Side);
				}

			}

			catch
			{
				if (bStackWasEmptyWhenValueChangeMethodWasFired)
				{
					// Read before the rollback empties the stack.
					bool valuesWereIndirectlyChanged = m_propertyStack.Count > 0;
					RestorePropertyValuesOnStack(propertyAffected.Side);
					OnOptionPropertiesDoneChanging(propertyAffected.Side, false, valuesWereIndirectlyChanged);
				}

				throw;
			}
			finally
			{
				// Only the outermost call clears the stack, which ends the change.
				if (bStackWasEmptyWhenValueChangeMethodWasFired)
				{
					m_propertyStack.Clear();
				}
			}

		} // End of ProcessRulesForValueChange

		/// <summary>
		/// Single-select changes go to Alg1. On a multi-select group, a null new description means
		/// a value was removed (Alg2); otherwise one was added (Alg3). For single-select,
		/// newValueID Int32.MinValue with a null description means the group was cleared.
		/// </summary>
		private void ProcessRelationshipRules(OptionProperty propertyAffected, int oldValueID, string oldValueDescription, int newValueID, string newValueDescription)
		{
			if (propertyAffected.PropertyType == PropertyType.SingleSelect)
			{
				ProcessRelationships_Alg1(propertyAffected, oldValueID, oldValueDescription, newValueID, newValueDescription);
			}
			else if (newValueDescription == null)
			{
				ProcessRelationships_Alg2(propertyAffected, oldValueID, oldValueDescription);
			}
			else
			{
				ProcessRelationships_Alg3(propertyAffected, newValueID, newValueDescription);
			}
		}

		/// <summary>
		/// Applies the rules for a single-select change from oldValueID to newValueID. Loops 1 and
		/// 2 handle options that required the old value, loops 3 and 4 options the new value
		/// requires, and loops 5 and 6 options incompatible with it. The new value's auto-pick and
		/// auto-remove rules follow, and the old value's when-removed rules if the group was
		/// cleared. Each loop considers only rules whose single/multi flags match it, and every
		/// change is pushed first so a later throw undoes it.
		/// </summary>
		private void ProcessRelationships_Alg1(OptionProperty propertyAffected, int oldValueID, string oldValueDescription, int newValueID, string newValueDescription)
		{
			// LOOP 1
			int optionID;
			OptionValue ov;
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// (dir mic requires dir mic 1)
				if (orel.OptionIDStart == oldValueID
					&& (orel.MultiSelectStart == false && orel.MultiSelectEnd == false))
				{
					// Loop 1: an end option that is still selected depends on the value being
					// replaced. Deselecting it is allowed when the new value auto-removes it or is
					// itself required for it.
					optionID = orel.OptionIDEnd;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov != null && ov.Value == true)
					{
						// The deselected option is required by a selected option,
						// therefore, we have to warn the user unless a rule resolves it.
						bool allowDeselection = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyAutoRemoves)
						{
							// DIRMIC4 autoremoves DIRMIC2
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								System.Diagnostics.Trace.WriteLine("E1 --" + orel2);
								allowDeselection = true;
								break;
							}
						}
						if (allowDeselection == true)
						{
							System.Diagnostics.Trace.WriteLine("C1 " + orel);
							PushPropertyOntoStack(ov.ParentOptionProperty);
							ov.Value = false;
						}
						else
						{
							{
								//Check for additional rule special cases
								foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
								{
									if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
									{
										System.Diagnostics.Trace.WriteLine("AdditionalC1 --" + orel2);
										allowDeselection = true;
										break;
									}
								}
							}


							if (allowDeselection == false)
							{
								// See if you can resolve the problem without having to explicitly
								// give up and say there's an error.  Do it without
								// pushing anything to the stack.
								bool bRequirementSatisfiedWithGoodResult = false;
								// Otherwise a default-to/auto-pick rule of the new value may
								// select a different value in the end option's group, displacing
								// it. A second candidate only records a data error; the first pick
								// stays.
								foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
								{
									if (orel2.OptionIDStart == newValueID
										&& (orel2.MultiSelectStart == false && orel2.MultiSelectEnd == false))
									{
										optionID = orel2.OptionIDEnd;
										OptionValue ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
										if (ov2 != null
											&& ov2.ParentOptionProperty == ov.ParentOptionProperty
											&& ov2 != ov)
										{
											if (bRequirementSatisfiedWithGoodResult)
											{
												string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_MULTIPLE_OPTIONS_CHOSEN_TEXT),
													newValueDescription, ov2.ParentOptionProperty.Name);
												AddDataErrorTextIfNewItemAndRaiseEvent(
													propertyAffected.Side,
													msg);
											}
											else
											{
												PushPropertyOntoStack(ov2.ParentOptionProperty);
												ov2.Value = true;
												bRequirementSatisfiedWithGoodResult = true;
												System.Diagnostics.Trace.WriteLine("B1 --" + orel2);
											}
										}
									}
								}



								if (bRequirementSatisfiedWithGoodResult == false)
								{
									// When the group is being cleared, the old value's
									// when-removed picks are applied first, but the unmet
									// requirement is still thrown in both branches; the outermost
									// handler then undoes those picks.
									if (newValueID == Int32.MinValue && newValueDescription == null)
									{
										bool bRequirementSatisfiedWithQuietFix = false;
										foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyWhenRemovedPicks)
										{
											// DIRMIC2 -WhenRemoved Picks Success-> DIRMIC4
											if (orel2.OptionIDStart == oldValueID
												&& (orel2.MultiSelectStart == false && orel2.MultiSelectEnd == false))
											{
												optionID = orel2.OptionIDEnd;
												OptionValue ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
												if (ov2 != null
													&& ov2.ParentOptionProperty == ov.ParentOptionProperty
													&& ov2 != ov)
												{
													if (bRequirementSatisfiedWithQuietFix)
													{
														string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_MULTIPLE_OPTIONS_CHOSEN_WHEN_REMOVED_TEXT),
															newValueDescription, ov2.ParentOptionProperty.Name);
														AddDataErrorTextIfNewItemAndRaiseEvent(
															propertyAffected.Side,
															msg);
													}
													else
													{
														PushPropertyOntoStack(ov2.ParentOptionProperty);
														ov2.Value = true;
														bRequirementSatisfiedWithQuietFix = true;
														System.Diagnostics.Trace.WriteLine("F1 --" + orel2);
													}
												}
											}
										}
										throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_OPTION_WILL_BEC_OMITTED_TEXT),
											m_exceptionMessageFirstPart, oldValueDescription, ov.Description));
									}
									else
									{
										throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_OPTION_WILL_BEC_OMITTED_TEXT),
											m_exceptionMessageFirstPart, oldValueDescription, ov.Description));
									}
								}
							}


						}
					}
				}
			}

			// LOOP 2
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// (dir mic requires dir mic 1)
				if (orel.OptionIDStart == oldValueID
					&& (orel.MultiSelectStart == false && orel.MultiSelectEnd == true))
				{
					// Loop 2: a selected multi-select option that required the old value is
					// deselected, unless the new value is also required for it, in which case it
					// stays. If the new value auto-removes it, it is deselected as well.
					optionID = orel.OptionIDEnd;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov != null && ov.Value == true)
					{
						bool autoremoveCase = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyAutoRemoves)
						{
							// DIRMIC4 autoremoves DIRMIC2
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								System.Diagnostics.Trace.WriteLine("E2 --" + orel2);
								autoremoveCase = true;
								break;
							}
						}
						if (autoremoveCase == true)
						{
							PushPropertyOntoStack(ov.ParentOptionProperty);
							ov.Value = false;
						}
						else
						{
							bool bFoundMatch = false;
							{
								//Check for additional rule special cases
								foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
								{
									if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
									{
										System.Diagnostics.Trace.WriteLine("AdditionalC1 --" + orel2);
										bFoundMatch = true;
										break;
									}
								}
							}

							if (bFoundMatch == false)
							{
								PushPropertyOntoStack(ov.ParentOptionProperty);
								ov.Value = false;
							}
						}
					}
				}
			}

			// LOOP 3
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// Loop 3: the new value needs a single-select start option. A start unknown to the
				// side is recorded as an error and thrown. If the start is unselected, a
				// default-to/auto-pick rule of the new value selects it. Failing that, the
				// requirement counts as met when another selected value in its group is also
				// required for the new value. Otherwise the group's alternatives required for the
				// new value are listed as "'A' OR 'B'" and thrown, unless one of them is also a
				// default-to target of the new value.
				if (orel.OptionIDEnd == newValueID
					&& (orel.MultiSelectStart == false && orel.MultiSelectEnd == false))
				{
					optionID = orel.OptionIDStart;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NEW_SELECTION_INCOMPAT_WITH_UNCHOSEN_OPTION_TEXT),
							m_exceptionMessageFirstPart, FetchOptionNamePerID(orel.OptionIDStart), newValueDescription);
						AddDataErrorTextIfNewItemAndRaiseEvent(propertyAffected.Side, msg);
						throw new OptionChangeRequirementNotMetException(msg);
					}

					if (ov.Value == false)
					{
						bool bFound = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
						{
							// example: (CIC requires CL4) AND (CIC DEFAULTS TO CL3)
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								PushPropertyOntoStack(ov.ParentOptionProperty);
								ov.Value = true;
								bFound = true;

								System.Diagnostics.Trace.WriteLine("B1 --" + orel2);
								break;
							}
						}

						if (bFound == false)
						{
							OptionValue someOtherSelectedValue = null;
							foreach (OptionValue ov3 in ov.ParentOptionProperty.PropertyValues.Values)
							{
								if (ov3.Value == true) { someOtherSelectedValue = ov3; break; }
							}
							// At least one satisfied, in a way that wouldn't satisfy "ov"
							bool bHigherLevelSatisfiedTheTwoNeededInternalGroupParts = false;
							if (someOtherSelectedValue != null)
							{
								foreach (OptionRelationship orel3 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
								{
									if (orel3.OptionIDStart == someOtherSelectedValue.ID && orel3.OptionIDEnd == newValueID)
									{
										bHigherLevelSatisfiedTheTwoNeededInternalGroupParts = true;
										System.Diagnostics.Trace.WriteLine("AdditionalC1 --" + orel3);
										break;
									}
								}
							}


							if (bHigherLevelSatisfiedTheTwoNeededInternalGroupParts == false)
							{
								bool bFoundMatch = false;
								string defaultingOptionList = "";
								foreach (OptionValue ov3 in ov.ParentOptionProperty.PropertyValues.Values)
								{
									foreach (OptionRelationship orel3 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
									{
										// If CL3 required CIC, and you added CIC, then the other things in the CL group are out
										if (orel3.OptionIDStart == ov3.ID && orel3.OptionIDEnd == newValueID)
										{

											foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
											{
												// example: (CIC requires CL4) AND (CIC DEFAULTS TO CL3)
												if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov3.ID)
												{
													System.Diagnostics.Trace.WriteLine("PairB1 --" + orel2);
													bFoundMatch = true;
													break;
												}
											}

											if (defaultingOptionList.Length > 0) { defaultingOptionList += " OR "; }
											defaultingOptionList += "'" + ov3.Description + "'";
											break;
										} // end if found
									} //next rel match
									if (bFoundMatch == true) { break; }
								}

								if (bFoundMatch == false)
								{
									throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_REQUIRED_OPTION_NOT_CHOSEN_TEXT),
										m_exceptionMessageFirstPart, defaultingOptionList, newValueDescription));
								}

							} // bHigherLevelSatisfiedTheTwoNeededInternalGroupParts
						}
					}
				}
			}

			// LOOP 4
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// Loop 4: a multi-select start option required by the new value is simply
				// selected.
				if (orel.OptionIDEnd == newValueID
					&& (orel.MultiSelectStart == true && orel.MultiSelectEnd == false))
				{
					optionID = orel.OptionIDStart;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NEW_SELECTION_INCOMPAT_WITH_UNCHOSEN_OPTION_TEXT),
							m_exceptionMessageFirstPart, FetchOptionNamePerID(orel.OptionIDStart), newValueDescription);
						AddDataErrorTextIfNewItemAndRaiseEvent(propertyAffected.Side, msg);
						throw new OptionChangeRequirementNotMetException(msg);
					}
					if (ov.Value == false)
					{
						PushPropertyOntoStack(ov.ParentOptionProperty);
						ov.Value = true;
					}
				}
			}

			// LOOP 5
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyIncompatibleWith)
			{
				// Loop 5: single-select options incompatible with the new value, in either rule
				// direction. A selected one is deselected if an auto-remove rule says so.
				// Otherwise the new value's default-to/auto-pick rules may select a replacement in
				// its group. Otherwise the change throws, except for IncompatibleNewRemake rules
				// on repair orders, where the conflict is left in place.
				string lookForSame = "";

				if (orel.MultiSelectStart == false && orel.MultiSelectEnd == false)
				{
					if (orel.OptionIDStart == newValueID)
					{
						optionID = orel.OptionIDEnd;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else if (orel.OptionIDEnd == newValueID)
					{
						optionID = orel.OptionIDStart;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}

				if (lookForSame.Length > 0)
				{

					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][lookForSame];
					if (ov != null && ov.Value == true)
					{
						bool autoremoveCase = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyAutoRemoves)
						{
							// DIRMIC4 autoremoves DIRMIC2
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								autoremoveCase = true;
								System.Diagnostics.Trace.WriteLine("E1 --" + orel2);
								break;
							}
						}
						if (autoremoveCase == true)
						{
							PushPropertyOntoStack(ov.ParentOptionProperty);
							ov.Value = false;
						}
						else
						{
							bool bFound = false;
							foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
							{
								// DIRMIC4 -NEW-> DIRMIC2 -AutoPick-> DIRMIC3
								if (orel2.OptionIDStart == newValueID
									&& (orel2.MultiSelectStart == false && orel2.MultiSelectEnd == false))
								{
									optionID = orel2.OptionIDEnd;
									OptionValue ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
									if (ov2 != null
										&& ov2.ParentOptionProperty == ov.ParentOptionProperty
										&& ov2 != ov)
									{
										if (bFound == true)
										{
											// This is a situation where PC provides no automated means to resolve the issue
											string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_MULTIPLE_OPTIONS_CHOSEN_TEXT),
												newValueDescription, ov2.ParentOptionProperty.Name);
											AddDataErrorTextIfNewItemAndRaiseEvent(
												propertyAffected.Side,
												msg);
										}
										else
										{
											PushPropertyOntoStack(ov2.ParentOptionProperty);
											ov2.Value = true;
											bFound = true;
											System.Diagnostics.Trace.WriteLine("B1 --" + orel2);
										}
									}
								}
							}

							if (bFound == false)
							{
								if (m_orderType != ORDERTYPE_REPAIR || orel.OptionRelationshipType != OptionRelationshipType.IncompatibleNewRemake)
								{
									throw new OptionChangeIncompatibilityFoundException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_INCOMPAT_NO_RESOLUTION_TEXT),
										m_exceptionMessageFirstPart, newValueDescription, ov.Description));
								}
							}
						}
					}

				}

			}

			// LOOP 6
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyIncompatibleWith)
			{
				// Loop 6: options in multi-select groups that are incompatible with the new
				// single-select value are deselected without any check.
				string lookForSame = "";
				if (orel.OptionIDStart == newValueID)
				{
					if (orel.MultiSelectStart == false && orel.MultiSelectEnd == true)
					{
						optionID = orel.OptionIDEnd;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				else if (orel.OptionIDEnd == newValueID
					&& orel.MultiSelectStart == true && orel.MultiSelectEnd == false)
				{
					optionID = orel.OptionIDStart;
					lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}

				if (lookForSame.Length > 0)
				{
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][lookForSame];
					if (ov != null && ov.Value == true)
					{
						PushPropertyOntoStack(ov.ParentOptionProperty);
						ov.Value = false;

					}

				}

			}

			// Finished doing incompatibility remove rules.
			ProcessRelationships_CheckAutoPicks(propertyAffected.Side, newValueID, newValueDescription);
			ProcessRelationships_CheckAutoRemoves(propertyAffected.Side, newValueID, newValueDescription);
			// The group was cleared, so the old value's when-removed picks and removes run as
			// well.
			if (newValueID == Int32.MinValue && newValueDescription == null)
			{
				ProcessRelationships_CheckWhenRemovedPicks(propertyAffected.Side, oldValueID, oldValueDescription);
			}

			if (newValueID == Int32.MinValue && newValueDescription == null)
			{
				ProcessRelationships_CheckWhenRemovedRemoves(propertyAffected.Side, oldValueID, oldValueDescription);
			}
		}

		/// <summary>
		/// Applies the rules when a value is removed from a multi-select group. Removing option
		/// 1478 first trims group 223 to its first selected value, throwing if an incompatibility
		/// rule links 1478 with a value about to be trimmed. Loop 1 throws if a selected
		/// single-select option required the removed value, unless a when-removed-removes rule
		/// takes it away too. Loop 2 deselects multi-select options that required it. When-removed
		/// picks and removes follow.
		/// </summary>
		private void ProcessRelationships_Alg2(OptionProperty propertyAffected, int oldValueID, string oldValueDescription)
		{
			if (oldValueID == 1478)
			{
				// Removing this option might cause the deselection of other options.
				IProperty opT = null;
				opT = FetchPropertyPerOptionGroupID(223, propertyAffected.Side);
				if (opT != null)
				{
					bool bSelected = false;
					foreach (OptionValue ov in opT.PropertyValues.Values)
					{
						if (ov.Value == true)
						{
							if (bSelected == true)
							{
								int optionID;
								foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyIncompatibleWith)
								{
									string lookForMatch = "";
									if (orel.OptionIDStart == oldValueID)
									{
										if (orel.MultiSelectStart == true && orel.MultiSelectEnd == false)
										{
											optionID = orel.OptionIDEnd;
											lookForMatch = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
										}
									}
									else if (orel.OptionIDEnd == oldValueID
										&& orel.MultiSelectStart == false && orel.MultiSelectEnd == true)
									{
										optionID = orel.OptionIDStart;
										lookForMatch = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
									}

									if (lookForMatch.Length > 0)
									{
										optionID = ov.ID;
										if (optionID.ToString(System.Globalization.CultureInfo.InvariantCulture) == lookForMatch)
										{
											throw new OptionChangeIncompatibilityFoundException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_INCOMPAT_NO_RESOLUTION_TEXT),
												m_exceptionMessageFirstPart, oldValueDescription, ov.Description));
										}
									}
								}


								// Pushed once per trimmed value; restoring in reverse order
								// returns the group to its state before the first trim.
								PushPropertyOntoStack(opT);
								ov.Value = false;
							}
							else
							{
								bSelected = true;
							}
						}
					}
				}
			}

			// LOOP 1
			int optionID2;
			OptionValue ov2;
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// (dir mic requires dir mic 1)
				if (orel.OptionIDStart == oldValueID
					&& (orel.MultiSelectStart == true && orel.MultiSelectEnd == false))
				{
					optionID2 = orel.OptionIDEnd;
					ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID2.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov2 != null && ov2.Value == true)
					{
						bool allowDeSelection = false;

						//G3 Special One-Way Autoremove
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyWhenRemovedRemoves)
						{
							if (orel2.OptionIDStart == oldValueID && orel2.OptionIDEnd == ov2.ID)
							{
								allowDeSelection = true;
								System.Diagnostics.Trace.WriteLine("G3 --" + orel2);
								break;
							}
						}

						if (allowDeSelection == true)
						{
							PushPropertyOntoStack(ov2.ParentOptionProperty);
							ov2.Value = false;
						}
						else
						{
							throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_REQUIRED_OPTION_NOT_CHOSEN_TEXT),
								m_exceptionMessageFirstPart, oldValueDescription, ov2.Description));
						}
					}
				}
			}

			// LOOP 2
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				// (dir mic requires dir mic 1)
				if (orel.OptionIDStart == oldValueID
					&& (orel.MultiSelectStart == true && orel.MultiSelectEnd == true))
				{
					optionID2 = orel.OptionIDEnd;
					ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID2.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov2 != null && ov2.Value == true)
					{
						PushPropertyOntoStack(ov2.ParentOptionProperty);
						ov2.Value = false;
					}
				}

			}

			ProcessRelationships_CheckWhenRemovedPicks(propertyAffected.Side, oldValueID, oldValueDescription);
			ProcessRelationships_CheckWhenRemovedRemoves(propertyAffected.Side, oldValueID, oldValueDescription);
		}

		/// <summary>
		/// Applies the rules when a value is added to a multi-select group. Loop 3 handles
		/// single-select starts required by the new value the same way Alg1's loop 3 does. Loop 4
		/// selects required multi-select starts through a default-to/auto-pick rule, or throws.
		/// Loop 5 resolves single-select options incompatible with the new value by auto-remove or
		/// a replacement pick, else throws, with no repair-order exception here. Loop 6 deselects
		/// incompatible multi-select options. The new value's auto-picks and auto-removes follow.
		/// </summary>
		private void ProcessRelationships_Alg3(OptionProperty propertyAffected, int newValueID, string newValueDescription)
		{
			// LOOP 3
			int optionID;
			OptionValue ov;
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				if (orel.OptionIDEnd == newValueID
					&& (orel.MultiSelectStart == false && orel.MultiSelectEnd == true))
				{
					optionID = orel.OptionIDStart;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NEW_SELECTION_INCOMPAT_WITH_UNCHOSEN_OPTION_TEXT),
							m_exceptionMessageFirstPart, FetchOptionNamePerID(orel.OptionIDStart), newValueDescription);
						AddDataErrorTextIfNewItemAndRaiseEvent(propertyAffected.Side, msg);
						throw new OptionChangeRequirementNotMetException(msg);
					}
					if (ov.Value == false)
					{
						bool bFound = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
						{
							// example: (CIC requires CL4) AND (CIC DEFAULTS TO CL3)
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								PushPropertyOntoStack(ov.ParentOptionProperty);
								ov.Value = true;
								bFound = true;

								System.Diagnostics.Trace.WriteLine("B3 --" + orel2);
								break;
							}
						}

						if (bFound == false)
						{
							OptionValue someOtherSelectedValue = null;
							foreach (OptionValue ov3 in ov.ParentOptionProperty.PropertyValues.Values)
							{
								if (ov3.Value == true) { someOtherSelectedValue = ov3; break; }
							}
							// At least one satisfied, in a way that wouldn't satisfy "ov"
							bool bHigherLevelSatisfiedTheTwoNeededInternalGroupParts = false;
							if (someOtherSelectedValue != null)
							{
								foreach (OptionRelationship orel3 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
								{
									if (orel3.OptionIDStart == someOtherSelectedValue.ID && orel3.OptionIDEnd == newValueID)
									{
										bHigherLevelSatisfiedTheTwoNeededInternalGroupParts = true;
										System.Diagnostics.Trace.WriteLine("AdditionalC2 --" + orel3);
										break;
									}
								}
							}


							if (bHigherLevelSatisfiedTheTwoNeededInternalGroupParts == false)
							{
								bool bFoundMatch = false;
								string defaultingOptionList = "";
								foreach (OptionValue ov3 in ov.ParentOptionProperty.PropertyValues.Values)
								{
									foreach (OptionRelationship orel3 in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
									{
										// If CL3 required CIC, and you added CIC, then the other things in the CL group are out
										if (orel3.OptionIDStart == ov3.ID && orel3.OptionIDEnd == newValueID)
										{

											foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
											{
												// example: (CIC requires CL4) AND (CIC DEFAULTS TO CL3)
												if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov3.ID)
												{
													System.Diagnostics.Trace.WriteLine("PairB2 --" + orel2);
													bFoundMatch = true;
													break;
												}
											}

											if (defaultingOptionList.Length > 0) { defaultingOptionList += " OR "; }
											defaultingOptionList += "'" + ov3.Description + "'";
											break;
										} //end if found
									} // Next rel
									if (bFoundMatch == true) { break; }
								}

								if (bFoundMatch == false)
								{
									throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_REQUIRED_OPTION_NOT_CHOSEN_TEXT),
										m_exceptionMessageFirstPart, defaultingOptionList, newValueDescription));
								}

							} // bHigherLevelSatisfiedTheTwoNeededInternalGroupParts
						}
					}
				}
			}

			// LOOP 4
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyRequiredFor)
			{
				if (orel.OptionIDEnd == newValueID
					&& (orel.MultiSelectStart == true && orel.MultiSelectEnd == true))
				{
					optionID = orel.OptionIDStart;
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_NEW_SELECTION_INCOMPAT_WITH_UNCHOSEN_OPTION_TEXT),
							m_exceptionMessageFirstPart, FetchOptionNamePerID(orel.OptionIDStart), newValueDescription);
						AddDataErrorTextIfNewItemAndRaiseEvent(propertyAffected.Side, msg);
						throw new OptionChangeRequirementNotMetException(msg);
					}
					if (ov.Value == false)
					{
						bool bFound = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
						{
							// example: (CIC requires CL4) AND (CIC DEFAULTS TO CL3)
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								PushPropertyOntoStack(ov.ParentOptionProperty);
								ov.Value = true;
								bFound = true;

								System.Diagnostics.Trace.WriteLine("B4 --" + orel2);
								break;
							}
						}

						if (bFound == false)
						{
							throw new OptionChangeRequirementNotMetException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_REQUIRED_OPTION_NOT_CHOSEN_TEXT),
								m_exceptionMessageFirstPart, ov.Description, newValueDescription));
						}
					}
				}
			}

			// LOOP 5
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyIncompatibleWith)
			{
				string lookForSame = "";

				if (orel.OptionIDStart == newValueID)
				{
					if (orel.MultiSelectStart == true && orel.MultiSelectEnd == false)
					{
						optionID = orel.OptionIDEnd;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				else if (orel.OptionIDEnd == newValueID
					&& orel.MultiSelectStart == false && orel.MultiSelectEnd == true)
				{
					optionID = orel.OptionIDStart;
					lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}

				if (lookForSame.Length > 0)
				{

					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][lookForSame];
					if (ov != null && ov.Value == true)
					{
						bool autoremoveCase = false;
						foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyAutoRemoves)
						{
							// DIRMIC4 autoremoves DIRMIC2
							if (orel2.OptionIDStart == newValueID && orel2.OptionIDEnd == ov.ID)
							{
								autoremoveCase = true;
								System.Diagnostics.Trace.WriteLine("E3 --" + orel2);
								break;
							}
						}
						if (autoremoveCase == true)
						{
							PushPropertyOntoStack(ov.ParentOptionProperty);
							ov.Value = false;
						}
						else
						{
							bool bFound = false;
							foreach (OptionRelationship orel2 in m_optionRelationships[(int)propertyAffected.Side].OnlyDefaultsToAndAutoPicks)
							{
								// DIRMIC4 -NEW-> DIRMIC2 -AutoPick-> DIRMIC3
								if (orel2.OptionIDStart == newValueID
									&& (orel2.MultiSelectStart == true && orel2.MultiSelectEnd == false))
								{
									optionID = orel2.OptionIDEnd;
									OptionValue ov2 = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][optionID.ToString(System.Globalization.CultureInfo.InvariantCulture)];
									if (ov2 != null
										&& ov2.ParentOptionProperty == ov.ParentOptionProperty
										&& ov2 != ov)
									{
										if (bFound == true)
										{
											// This is a situation where PC provides no automated means to resolve the issue
											string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_MULTIPLE_OPTIONS_CHOSEN_TEXT),
												newValueDescription, ov2.ParentOptionProperty.Name);
											AddDataErrorTextIfNewItemAndRaiseEvent(
												propertyAffected.Side,
												msg);
										}
										else
										{
											PushPropertyOntoStack(ov2.ParentOptionProperty);
											ov2.Value = true;
											bFound = true;
											System.Diagnostics.Trace.WriteLine("B3 --" + orel2);
										}
									}
								}
							}

							if (bFound == false)
							{
								throw new OptionChangeIncompatibilityFoundException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_INCOMPAT_NO_RESOLUTION_TEXT),
									m_exceptionMessageFirstPart, newValueDescription, ov.Description));
							}
						}
					}

				}
			}

			// LOOP 6
			foreach (OptionRelationship orel in m_optionRelationships[(int)propertyAffected.Side].OnlyIncompatibleWith)
			{
				string lookForSame = "";

				if (orel.MultiSelectStart == true && orel.MultiSelectEnd == true)
				{
					if (orel.OptionIDStart == newValueID)
					{
						optionID = orel.OptionIDEnd;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else if (orel.OptionIDEnd == newValueID)
					{
						optionID = orel.OptionIDStart;
						lookForSame = optionID.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				}

				if (lookForSame.Length > 0)
				{
					ov = (OptionValue)m_allOptionValues[(int)propertyAffected.Side][lookForSame];
					if (ov != null && ov.Value == true)
					{
						PushPropertyOntoStack(ov.ParentOptionProperty);
						ov.Value = false;

					}

				}

			}

			// Finished doing incompatibility remove rules.

			ProcessRelationships_CheckAutoPicks(propertyAffected.Side, newValueID, newValueDescription);
			ProcessRelationships_CheckAutoRemoves(propertyAffected.Side, newValueID, newValueDescription);
		}

		/// <summary>
		/// Builds the message prefix for the outermost change. For multi-select, the wording
		/// depends on whether a value was added or removed. For single-select, the group name is
		/// given with both values quoted, and a missing or none value is shown as NONE_TEXT without
		/// quotes; group Vent going from none to Open gives ("Vent", NONE_TEXT, "'Open'").
		/// </summary>
		private void SetupFirstPartOfExceptionMessage(IProperty propertyAffected, string oldValueDescription, string newValueDescription)
		{
			if (propertyAffected.PropertyType == Zenrovio.Hia.Fitting.ComponentModel.PropertyType.MultiSelect)
			{
				if (newValueDescription == null)
				{
					// DELETING AN OPTION (INTERIOR, WITH IN A MULTIPLE SELECT) - You have to make sure
					//	the remainder of the options you have selected still make sense.
					m_exceptionMessageFirstPart = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_DESELECTING_OPTION_GENERATED_ERROR_TEXT), oldValueDescription) + " ";
				}
				else
				{
					m_exceptionMessageFirstPart = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTING_OPTION_GENERATED_ERROR_TEXT), newValueDescription) + " ";
				}
			}
			else
			{
				if (oldValueDescription == null || oldValueDescription == NONE_TEXT)
				{
					oldValueDescription = NONE_TEXT;
				}
				else
				{
					oldValueDescription = "'" + oldValueDescription + "'";
				}

				if (newValueDescription == null || newValueDescription == NONE_TEXT)
				{
					newValueDescription = NONE_TEXT;
				}
				else
				{
					newValueDescription = "'" + newValueDescription + "'";
				}

				m_exceptionMessageFirstPart = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_CHANGING_OPTION_GENERATED_ERROR_TEXT), propertyAffected.Name, oldValueDescription, newValueDescription) + " ";
			}
		}

		/// <summary>
		/// Marks each value of a group as grayed out when toggling it would make the rules throw.
		/// Each trial pushes the group and flips the value; because the stack is then non-empty,
		/// the flip runs as a nested change, and the finally block restores the snapshot whatever
		/// happened. Events are off throughout. The restore empties the whole stack, so calling
		/// this during a change would also undo that change's snapshots. The selected value of a
		/// required single-select group is marked selectable without a trial, except in group 223.
		/// </summary>
		internal void UpdateValuesGrayedOutState(OptionProperty propertyToProcess)
		{
			// Events are suppressed while each value is tried out.
			m_suppressAllEvents = true;
			try
			{
				foreach (OptionValue ov in propertyToProcess.PropertyValues.Values)
				{
					// For this group the current selection is tried out as well.
					bool custRule = (propertyToProcess.ID == 223);
					if (propertyToProcess.Required == true
						&& propertyToProcess.PropertyType == PropertyType.SingleSelect
						&& ov.Value == true && !custRule)
					{
						// The current selection - do not allow it to be set to false here
						ov.GrayedOut = false;   // Technically Redunant
						continue;
					}

					try
					{
						PushPropertyOntoStack(propertyToProcess);

						// Flip the value to see whether the rules allow it.
						ov.Value = !ov.Value;

						// You succeeded in flip flopping without generating an error, thus making it selectable in the GUI.
						ov.GrayedOut = false;
					}
					catch
					{
						// If you fail in flip flopping, e.g. issuing an exception, you are grayed out and not selectable in the GUI.
						ov.GrayedOut = true;
					}
					finally
					{
						RestorePropertyValuesOnStack(propertyToProcess.Side);
					}
				}

			}
			finally
			{
				m_suppressAllEvents = false;
			}
		}

		/// <summary>
		/// Auto-pick rules that start at the new value select their end options.
		/// </summary>
		private void ProcessRelationships_CheckAutoPicks(Side side, int newValueID, string newValueDescription)
		{
			ProcessRelationships_CommonPickCode(m_optionRelationships[(int)side].OnlyAutoPicks, true, side, newValueID, newValueDescription);
		}

		/// <summary>
		/// When-removed-pick rules that start at the removed value select their end options.
		/// </summary>
		private void ProcessRelationships_CheckWhenRemovedPicks(Side side, int removedValueID, string removedValueDescription)
		{
			ProcessRelationships_CommonPickCode(m_optionRelationships[(int)side].OnlyWhenRemovedPicks, false, side, removedValueID, removedValueDescription);
		}

		/// <summary>
		/// Selects each unselected end option of the rules starting at idToLookFor. On repair
		/// orders the rule from 86 to 265 is skipped, although its group is still pushed, which
		/// only adds a snapshot of unchanged values.
		/// </summary>
		private void ProcessRelationships_CommonPickCode(OptionRelationships collectionOfRulesToUse, bool calledFromAutoPick,
			Side side, int idToLookFor, string descriptionForMessage)
		{
			foreach (OptionRelationship orel in collectionOfRulesToUse)
			{
				if (orel.OptionIDStart == idToLookFor)
				{
					OptionValue ov2 = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov2 != null && ov2.Value == false)
					{
						PushPropertyOntoStack(ov2.ParentOptionProperty);
						if (idToLookFor == 86 && orel.OptionIDEnd == 265 && m_orderType == ORDERTYPE_REPAIR)
						{
							// Do nothing. This option is not auto picked on repair orders.
						}
						else
						{
							ov2.Value = true;
						}
					}
				}
			}
		}

		private void ProcessRelationships_CheckAutoRemoves(Side side, int newValueID, string newValueDescription)
		{
			ProcessRelationships_CommonRemoveCode(m_optionRelationships[(int)side].OnlyAutoRemoves, true, side, newValueID, newValueDescription);
		}
		private void ProcessRelationships_CheckWhenRemovedRemoves(Side side, int removedValueID, string removedValueDescription)
		{
			ProcessRelationships_CommonRemoveCode(m_optionRelationships[(int)side].OnlyWhenRemovedRemoves, false, side, removedValueID, removedValueDescription);
		}

		/// <summary>
		/// Removes the selected end options of the rules starting at idToLookFor. A vent is not
		/// cleared but replaced by the vent recorded at load time, when there is one. An option in
		/// a required single-select group cannot be cleared by removal, so an error message is
		/// recorded and the option stays. Anything else is deselected after a snapshot.
		/// </summary>
		private void ProcessRelationships_CommonRemoveCode(OptionRelationships collectionOfRulesToUse, bool calledFromAutoRemoves,
			Side side, int idToLookFor, string descriptionForMessage)
		{
            int groupId = this.UseXanoData ? 875 : 31;

            foreach (OptionRelationship orel in collectionOfRulesToUse)
			{
				if (orel.OptionIDStart == idToLookFor)
				{
					OptionValue ov2 = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov2 != null && ov2.Value == true)
					{
						if (ov2.ParentOptionProperty.ID == groupId
							&& (m_calculatedDefaultVentOptionIDPerSide[(int)side] != -1))
						{
							// The vent gets replaced by the calculated default vent instead of being removed.
							OptionValue ov3 = (OptionValue)m_allOptionValues[(int)side][m_calculatedDefaultVentOptionIDPerSide[(int)side].ToString(System.Globalization.CultureInfo.InvariantCulture)];
							if (ov3.Value == false)
							{
								PushPropertyOntoStack(ov3.ParentOptionProperty);
								ov3.Value = true;
							}
						}
						else
							if (ov2.ParentOptionProperty.PropertyType == PropertyType.SingleSelect
								&& ov2.ParentOptionProperty.Required == true)
							{
								// failed to remove
								string msg = calledFromAutoRemoves ?
									String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_AUTOREMOVE_DISALLOWED_TEXT),
									descriptionForMessage, ov2.Description, ov2.ParentOptionProperty.Name) :
									String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_WHENREMOVED_DISALLOWED_TEXT),
									descriptionForMessage, ov2.Description, ov2.ParentOptionProperty.Name);
								AddDataErrorTextIfNewItemAndRaiseEvent(
									side,
									msg);
							}
							else
							{
								PushPropertyOntoStack(ov2.ParentOptionProperty);
								ov2.Value = false;
							}
					}
				}
			}
		}

		/// <summary>
		/// Raises the per-group change event unless events are suppressed. Multi-select listeners
		/// get the value added or removed and whether it was added; single-select listeners get the
		/// old and new values with NONE_TEXT turned into null. Both get a flag saying a rule caused
		/// the change. Setting Cancel throws OptionChangeUserCanceledException, worded according to
		/// whether this was the user's own change or a rule's.
		/// </summary>
		private void RaiseMultiSinglePropertyChangedEvent(OptionProperty propertyAffected, string oldValueDescription, string newValueDescription, bool stackWasEmptyWhenValueChangeMethodWasFired)
		{
			if (m_suppressAllEvents == false)
			{
				if (propertyAffected.PropertyType == PropertyType.MultiSelect)
				{
					if (OptionMultiSelectPropertyChanged != null)
					{
						bool nonNull;
						string newValue;
						if (newValueDescription == null)
						{
							newValue = oldValueDescription;
							nonNull = false;
						}
						else
						{
							newValue = newValueDescription;
							nonNull = true;
						}

						OptionMultiSelectPropertyChangedEventArgs e =
							new OptionMultiSelectPropertyChangedEventArgs(propertyAffected.Side,
								propertyAffected.Name,
								propertyAffected.ID,
								newValue,
								nonNull,
								(!stackWasEmptyWhenValueChangeMethodWasFired));

						OptionMultiSelectPropertyChanged(this, e);

						if (e.Cancel == true)
						{
							if (stackWasEmptyWhenValueChangeMethodWasFired == true)
							{
								throw new OptionChangeUserCanceledException(String.Format(
									System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_CANCELED_NO_MESSAGE_TEXT), m_exceptionMessageFirstPart));
							}
							else
							{
								if (nonNull)
								{
									throw new OptionChangeUserCanceledException(String.Format(
										System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_CANCELED_TEXT), m_exceptionMessageFirstPart, newValue));
								}
								else
								{
									throw new OptionChangeUserCanceledException(String.Format(
										System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_DESELECTION_OF_CANCELED_TEXT), m_exceptionMessageFirstPart, newValue));
								}
							}
						}
					}
				}
				else if (OptionSingleSelectPropertyChanged != null)
				{
					// None values are passed as null so listeners need not know NONE_TEXT.
					string safeNewValue = (newValueDescription == NONE_TEXT ? null : newValueDescription);
					string safeOldValue = (oldValueDescription == NONE_TEXT ? null : oldValueDescription);

					OptionSingleSelectPropertyChangedEventArgs e =
						new OptionSingleSelectPropertyChangedEventArgs(propertyAffected.Side,
							propertyAffected.Name,
							propertyAffected.ID,
							safeOldValue,
							safeNewValue,
							(!stackWasEmptyWhenValueChangeMethodWasFired));

					OptionSingleSelectPropertyChanged(this, e);

					if (e.Cancel == true)
					{
						if (stackWasEmptyWhenValueChangeMethodWasFired == true)
						{
							throw new OptionChangeUserCanceledException(
								String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_SELECTION_CANCELED_NO_MESSAGE_TEXT), m_exceptionMessageFirstPart));
						}
						else
						{
							if (safeNewValue == null)
							{
								safeNewValue = NONE_TEXT;
							}
							else
							{
								safeNewValue = "'" + newValueDescription + "'";
							}

							if (safeOldValue == null)
							{
								safeOldValue = NONE_TEXT;
							}
							else
							{
								safeOldValue = "'" + oldValueDescription + "'";
							}

							throw new OptionChangeUserCanceledException(String.Format(
								System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_CANCELED_PROPERTY_SELECTION_OF_TEXT),
								m_exceptionMessageFirstPart, propertyAffected.Name, safeOldValue, safeNewValue));
						}
					}
				}
			}
		}

		/// <summary>
		/// A Cancel here stops the change before any rule has run.
		/// </summary>
		private void OnOptionPropertiesStartingToChange(Side side)
		{
			if (m_suppressAllEvents == false)
			{
				if (OptionPropertiesStartingToChange != null)
				{
					OptionPropertiesStartingToChangeEventArgs e = new OptionPropertiesStartingToChangeEventArgs(side);

					OptionPropertiesStartingToChange(this, e);

					if (e.Cancel == true)
					{
						throw new OptionChangeUserCanceledException(String.Format(
							System.Globalization.CultureInfo.CurrentCulture,
							AudiologyTranslator.GetString(AudiologyStringKeys.AP_CANCELED_THIS_MESSAGE_TEXT), m_exceptionMessageFirstPart));
					}
				}
			}
		}

		private void OnOptionPropertiesDoneChanging(Side side, bool changesWereCommitted, bool valuesWereIndirectlyChanged)
		{
			if (m_suppressAllEvents == false)
			{
				if (OptionPropertiesDoneChanging != null)
				{
					OptionPropertiesDoneChangingEventArgs e = new OptionPropertiesDoneChangingEventArgs(side, changesWereCommitted, valuesWereIndirectlyChanged);

					OptionPropertiesDoneChanging(this, e);
				}
			}
		}

		/// <summary>
		/// Default canal length from product family, style and gain. Families 706 and 1350 give
		/// CLUnknown; families 29, 28, 681, 260 and 461 always give CL2. For BTE and
		/// AdaptationHigherPower, gain up to 45 is CL1, below 60 is CL2, otherwise CL3. ITE, ITC
		/// and CIC use 40 and 60 as the limits, and Rice_Overation is CL2 up to 50, else CL3. Other
		/// styles, including -1 for an unloaded side, give CLUnknown. For example, ITC at gain 60
		/// gives CL3, since 60 is not below 60.
		/// </summary>
		private static CanalLength GetDefaultCanalLength(int gain, int styleID, int productFamilyID)
		{
			CanalLength canalLength = CanalLength.CLUnknown;

			if (productFamilyID == 706
				|| productFamilyID == 1350)
			{
				// no canal length
				return canalLength;
			}

			if ((productFamilyID == 29)
				|| (productFamilyID == 28)
				|| (productFamilyID == 681)
				|| (productFamilyID == 260)
				|| (productFamilyID == 461))
			{
				// No adjust canal lengths
				return CanalLength.CL2;
			}

			if (styleID == (int)Style.Bte
				|| styleID == (int)Style.AdaptationHigherPower)
			{
				if (gain <= 45)
				{
					canalLength = CanalLength.CL1;
				}
				else if (gain > 45 && gain < 60)
				{
					canalLength = CanalLength.CL2;
				}
				else
				{
					canalLength = CanalLength.CL3;
				}
			}
			else if (styleID == (int)Style.ITE
				|| styleID == (int)Style.ITC
				|| styleID == (int)Style.CIC)
			{
				if (gain <= 40)
				{
					canalLength = CanalLength.CL1;
				}
				else if (gain > 40 && gain < 60)
				{
					canalLength = CanalLength.CL2;
				}
				else
				{
					canalLength = CanalLength.CL3;
				}
			}
			else if (styleID == (int)Style.Rice_Overation)
			{
				canalLength = (gain <= 50 ? CanalLength.CL2 : CanalLength.CL3);
			}
			else
			{
				canalLength = CanalLength.CLUnknown;
			}

			return canalLength;
		}

		/// <summary>
		/// How far to raise this ear toward the other, computed on the enum's integer values. Both
		/// values must be above 0, this ear must be below its style's maximum, the other must be
		/// below 5, and the other must be 1 or 2 above this ear; otherwise the result is 0. With
		/// this ear at 1, the other at 3 and a style maximum of 3, the result is +2. With this ear
		/// at 1 and the other at 4, the gap is 3 and the result is 0.
		/// </summary>
		private static int CanalLengthAdjustment(CanalLength thisSideCanalLengthID, CanalLength otherSideCanalLengthID, int thisSideStyleID)
		{
			int adjustThisSide = 0;

			// Convert the enums to ints before doing math on them.
			int tsCL = 0;
			int osCL = 0;
			tsCL = (int)(thisSideCanalLengthID);
			osCL = (int)(otherSideCanalLengthID);

			if (tsCL > 0 && osCL > 0 && tsCL < GetMaxCLForStyle((Style)thisSideStyleID) && osCL < 5 && (osCL - tsCL <= 2 && osCL - tsCL > 0))
			{
				adjustThisSide = (osCL - tsCL);
			}

			return adjustThisSide;
		}

		/// <summary>
		/// Recomputes canal length for one ear. It does nothing if the family is 29, the order is a
		/// repair, the group is absent, nothing is selected, or CL4 or CL5 was chosen by hand. The
		/// group is fetched again before the main step.
		/// </summary>
		private void AdjustCanalLength(Side side)
		{
			if (DontAdjustForThisProductFamily(side) == true) { return; }

			if (m_orderType == ORDERTYPE_REPAIR)
			{
				return;
			}
            int groupId = (this.UseXanoData ? 879 : 40);

			OptionProperty opc = FetchPropertyPerOptionGroupID(groupId, side);

			if (opc != null)
			{
				// Manual choices are left alone.
				OptionValue sv = GetSelectedOptionValue(opc);
				if (sv != null)
				{
					SelectedOption soCL4 = GetOptionByOptionAbbreviation("CL4");
					SelectedOption soCL5 = GetOptionByOptionAbbreviation("CL5");
					if (sv.ID == soCL5.ID || sv.ID == soCL4.ID)
					{
						return;
					}
				}
			}

			// Fetch the option property once more for the main point of this method.
			opc = FetchPropertyPerOptionGroupID(groupId, side);

			if (opc != null)
			{
				OptionValue sv = GetSelectedOptionValue(opc);
				if (sv != null)
				{
					CalculateAndSelectCanalLength(opc, side);

				}

			}
		}

		/// <summary>
		/// Uses the stored figures of both ears. An unloaded other ear has -1 figures and so
		/// CLUnknown, which leaves this ear at its own default. Only this ear's group is changed,
		/// unlike in LoadStep2_AdjustDefaultCanalLengthOption.
		/// </summary>
		private void CalculateAndSelectCanalLength(IProperty prop, Side side)
		{
			CanalLength thisSideCanalLength = CanalLength.CLUnknown;
			CanalLength otherSideCanalLength = CanalLength.CLUnknown;

			CanalLength phoneyCanalLength = CanalLength.CLUnknown;

			Side sideOtherSide = Side.Right;
			if (Side.Right == side) { sideOtherSide = Side.Left; }

			thisSideCanalLength = GetDefaultCanalLength(m_gain[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)], m_style[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)], m_productFamily[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)]);

			otherSideCanalLength = GetDefaultCanalLength(m_gain[Convert.ToInt32(sideOtherSide, System.Globalization.CultureInfo.InvariantCulture)], m_style[Convert.ToInt32(sideOtherSide, System.Globalization.CultureInfo.InvariantCulture)], m_productFamily[Convert.ToInt32(sideOtherSide, System.Globalization.CultureInfo.InvariantCulture)]);

			phoneyCanalLength = thisSideCanalLength;

			if (otherSideCanalLength != CanalLength.CLUnknown)
			{
				phoneyCanalLength = (CanalLength)((int)(phoneyCanalLength) + CanalLengthAdjustment(thisSideCanalLength, otherSideCanalLength, m_style[Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture)]));
			}

			// set the visible property to DEFAULT
			SetCanalLengthOption(prop, phoneyCanalLength);
		}

		/// <summary>
		/// Family 29 keeps whatever canal length it has.
		/// </summary>
		private bool DontAdjustForThisProductFamily(Side side)
		{
			int sideInt = Convert.ToInt32(side, System.Globalization.CultureInfo.InvariantCulture);
			if (m_productFamily[sideInt] == 29)
			{
				return true;
			}

			return false;
		}


		// Just having the matching entry in selected options isn't enough, we also need to make sure
		// thier value matches the intended value
		private bool CallAdjustDefaultCanalLengthOption(SelectedOptions selectedOptions)
		{
			// True when the preselection is null or contains none of the canal-length group's
			// catalog options, matched by ID. The group's options are read from the catalog, not
			// from the loaded side.
			bool callAdjustDefaultCanalLengthOption = true;

			if (selectedOptions != null)
			{
				int groupId = (this.UseXanoData ? 879 : 40);
				SelectedOptions availableCanalLengths = this.GetOptionsForGroup(groupId, false);

				foreach (SelectedOption canal in availableCanalLengths)
				{
					if (selectedOptions.Find(canal.ID) != null)
					{
						callAdjustDefaultCanalLengthOption = false;

						break;
					}
				}
			}

			return callAdjustDefaultCanalLengthOption;
		}

		/// <summary>
		/// The same check for any group: false for a null preselection, true when any catalog
		/// option of the group appears in it by ID. A negative ID for a removed default does not
		/// match.
		/// </summary>
		private bool DoSelectedOptionsContainGroupOption(SelectedOptions selectedOptions, int group)
		{
			bool contained = false;

			if (selectedOptions != null)
			{
				SelectedOptions availableOption = this.GetOptionsForGroup(group, false);

				foreach (SelectedOption option in availableOption)
				{
					if (selectedOptions.Find(option.ID) != null)
					{
						contained = true;

						break;
					}
				}
			}

			return contained;
		}
		/// <summary>
		/// A selected CL4 or CL5 counts as a manual choice; both abbreviations are looked up in the
		/// catalog on every call.
		/// </summary>
		private bool IsCanalLengthManualSelect(IProperty canalLength)
		{
			bool isManualSet = false;

			OptionValue sv = null;
			sv = GetSelectedOptionValue(canalLength);
			if (sv != null)
			{
				SelectedOption soCL4 = GetOptionByOptionAbbreviation("CL4");
				SelectedOption soCL5 = GetOptionByOptionAbbreviation("CL5");
				if (sv.ID == soCL5.ID || sv.ID == soCL4.ID)
				{
					isManualSet = true;
				}
			}

			return isManualSet;
		}

		/// <summary>
		/// Highest canal length, as an integer, from which CanalLengthAdjustment may still raise an
		/// ear: 3 for the listed styles and 4 for all others.
		/// </summary>
		private static int GetMaxCLForStyle(Style style)
		{
			int maxCL = 0;   // start with an unknown type of thing

			switch (style)
			{
				case Style.Bte:
				case Style.AdaptationHigherPower:
					maxCL = 3;

					break;

				case Style.ITE:
				case Style.ITC:
				case Style.CIC:
					maxCL = 3;

					break;

				case Style.Rice_Overation:
					maxCL = 3;

					break;
				default:
					maxCL = 4;
					break;
			}

			return maxCL;
		}

		/// <summary>
		/// This helper and the next two return the first matching value the group enumerates, or
		/// null.
		/// </summary>
		private static OptionValue GetOptionValueByID(IProperty opProperty, int OptionID)
		{
			OptionValue displayOp = null;

			OptionValues values = null;
			values = (OptionValues)(opProperty.PropertyValues);

			foreach (OptionValue op in values.Values)
			{
				if (op.ID == OptionID)
				{
					displayOp = op;

					break;
				}
			}

			return displayOp;
		}

		private static OptionValue GetDefaultOptionValue(IProperty opProperty)
		{
			OptionValue defaultVal = null;

			OptionValues dVals = null;
			dVals = (OptionValues)(opProperty.PropertyValues);

			foreach (OptionValue op in dVals.Values)
			{
				if (op.DefaultValue)
				{
					defaultVal = op;

					break;
				}
			}

			return defaultVal;
		}

		private static OptionValue GetSelectedOptionValue(IProperty opProperty)
		{
			OptionValue selectedVal = null;
			OptionValues selVals = null;
			selVals = (OptionValues)(opProperty.PropertyValues);

			foreach (OptionValue op in selVals.Values)
			{
				if (op.Value)
				{
					selectedVal = op;

					break;
				}
			}

			return selectedVal;
		}

		/// <summary>
		/// Selects the option in this group whose abbreviation is the length's enum name, pushing a
		/// snapshot first. Nothing happens if the option is absent or already selected.
		/// ResetAllPropertiesPerSide clears the stack afterwards so these snapshots are not taken
		/// for a pending change.
		/// </summary>
		private void SetCanalLengthOption(IProperty opProperty, CanalLength canalLength)
		{
			OptionValues setVals = null;
			setVals = (OptionValues)(opProperty.PropertyValues);
			SelectedOption soCanalLength = GetOptionByOptionAbbreviation(canalLength.ToString());
			int id = soCanalLength.ID;

			foreach (OptionValue sop in setVals.Values)
			{
				if (sop.ID == id)
				{
					if (sop.Value == false)
					{
						PushPropertyOntoStack(sop.ParentOptionProperty);
						sop.Value = true;
					}

					break;
				}
			}
		}

		/// <summary>
		/// Collects a message for each default-to rule whose start is selected and whose end is
		/// offered but not chosen, for example CIC selected while its default CL3 is not. An end
		/// the side does not offer becomes a data error instead. The new list replaces the stored
		/// one, and raises the event, only if it differs in count or in any entry, position by
		/// position.
		/// </summary>
		private void UpdatePrefersText(Side side)
		{
			StringCollection preferc = new StringCollection();
			foreach (OptionRelationship orel in m_optionRelationships[(int)side].OnlyDefaultsTo)
			{
				// For instance, CIC Defaults to CL3 (no error condition)
				OptionValue ov = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDStart.ToString(System.Globalization.CultureInfo.InvariantCulture)];
				if (ov != null && ov.Value == true)
				{
					OptionValue ov2 = (OptionValue)m_allOptionValues[(int)side][orel.OptionIDEnd.ToString(System.Globalization.CultureInfo.InvariantCulture)];
					if (ov2 == null)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_MISSING_OPTION_FOR_PREFERE_TEXT),
							FetchOptionNamePerID(orel.OptionIDEnd), ov.Description);
						AddDataErrorTextIfNewItemAndRaiseEvent(side, msg);
					}
					else if (ov2.Value == false)
					{
						string msg = String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AP_PREFERED_CHOICE_MSG_TEXT),
							ov.Description, ov2.Description);

						preferc.Add(msg);
					}


				}
			}

			bool changed = false;
			if (m_prefersText[(int)side].Count != preferc.Count)
			{
				changed = true;
			}
			else
			{
				for (int i = 0; i < preferc.Count; i++)
				{
					if (m_prefersText[(int)side][i] != preferc[i])
					{
						changed = true;
						break;
					}
				}
			}

			if (changed == true)
			{
				m_prefersText[(int)side] = preferc;
				if (OptionPrefersTextChanged != null)
				{
					OptionPrefersTextChanged(this, new OptionPrefersTextChangedEventArgs(
									side, preferc));
				}
			}

		}


		/// <summary>
		/// Updates the active alerts text.
		/// </summary>
		/// <param name="side">The side.</param>
		private void UpdateActiveAlertsText(Side side)
		{
			// For every option with alerts that is currently selected, adds one "Alert: (ABBR)
			// message" line per message. The selection is rebuilt through SelectedOptionsPerSide
			// for each alert key, and the negative markers for removed defaults never match the
			// positive keys. Change detection compares count and order, as for the prefers text.
			string optionID;

			StringCollection aText = new StringCollection();


			IDictionaryEnumerator enumerator = m_allOptionAlerts[(int)side].GetEnumerator();

			while (enumerator.MoveNext())
			{
				optionID = enumerator.Key.ToString();

				SelectedOptions options = this.SelectedOptionsPerSide(side);

				foreach (SelectedOption opt in options)
				{
					if (opt.ID.ToString(System.Globalization.CultureInfo.InvariantCulture) == optionID.ToString(System.Globalization.CultureInfo.InvariantCulture))
					{
						string alertPrefix = "Alert: (";
						alertPrefix += opt.Value.ToString();
						alertPrefix += ") ";

						StringCollection messages = (StringCollection)enumerator.Value;

						foreach (string message in messages)
						{
							string alertText = alertPrefix + message;

							aText.Add(alertText);
						}
					}
				}
			}

			bool changed = false;
			if (m_activeAlertsText[(int)side].Count != aText.Count)
			{
				changed = true;
			}
			else
			{
				for (int i = 0; i < aText.Count; i++)
				{
					if (m_activeAlertsText[(int)side][i] != aText[i])
					{
						changed = true;
						break;
					}
				}
			}

			if (changed == true)
			{
				m_activeAlertsText[(int)side] = aText;
				if (OptionActiveAlertsTextChanged != null)
				{
					OptionActiveAlertsTextChanged(this, new OptionActiveAlertsTextChangedEventArgs(
									side, aText));
				}
			}
		}


		/// <summary>
		/// The message text is its own key, so a message already recorded is neither added nor
		/// announced again.
		/// </summary>
		private void AddDataErrorTextIfNewItemAndRaiseEvent(Side side, string text)
		{
			if (!m_dataErrors[(int)side].ContainsKey(text))
			{
				m_dataErrors[(int)side].Add(text, "");
				if (OptionDataErrorTextChanged != null)
				{
					OptionDataErrorTextChanged(this, new OptionDataErrorTextChangedEventArgs(side));
				}
			}
		}


		/// <summary>
		/// Snapshot of one group: its name, used to find the group again on restore, and each
		/// value's selection state keyed by description.
		/// </summary>
		private struct StackItem
		{
			public string PropertyName;
			// Values keyed by the text description of the option value
			public System.Collections.DictionaryEntry[] Values;
		} // End of private struct expressed StackItem

		/// <summary>
		/// Records the current state of every value in the group before a rule changes any of them,
		/// so one push covers several values changing.
		/// </summary>
		private void PushPropertyOntoStack(IProperty propertyYoureGoingToChange)
		{
			StackItem si;
			si.PropertyName = propertyYoureGoingToChange.Name;
			si.Values = new System.Collections.DictionaryEntry[propertyYoureGoingToChange.PropertyValues.Values.Count];
			int valuesIdx = 0;
			foreach (OptionValue ov in propertyYoureGoingToChange.PropertyValues.Values)
			{
				si.Values[valuesIdx].Key = ov.Description;
				si.Values[valuesIdx].Value = ov.Value;
				valuesIdx++;
			}
			m_propertyStack.Push(si);
		}

		/// <summary>
		/// Pops every snapshot and writes the saved states back, with rule processing suppressed at
		/// both manager and group level. Popping in reverse order means a group pushed several
		/// times ends at its earliest snapshot, its state before the change. Groups are found by
		/// name among the visible groups first, then in the hidden circuit group.
		/// </summary>
		private void RestorePropertyValuesOnStack(Side side)
		{
			m_suppressProcessingValueChangeRules = true;
			try
			{
				while (m_propertyStack.Count > 0)
				{
					StackItem si = (StackItem)m_propertyStack.Pop();
					OptionProperty op = (OptionProperty)m_optionProperties[(int)side][si.PropertyName];
					if (op == null)
					{
						op = (OptionProperty)m_optionProperties_HiddenCircuits[(int)side][si.PropertyName];
					}

					foreach (System.Collections.DictionaryEntry de in si.Values)
					{
						var ov = (OptionValue)op.PropertyValues[(string)de.Key];
						op.SuppressProcessingValueChangeRules = true;
						try
						{
							ov.Value = (bool)de.Value;
						}
						finally
						{
							op.SuppressProcessingValueChangeRules = false;
						}
					}
				}
			}
			finally
			{
				m_suppressProcessingValueChangeRules = false;
			}
		}  // End of RestorePropertyValuesOnStack

		/// <summary>
		/// Refreshes the SelectedOptions table, then writes the whole DataSet with its schema. The
		/// caller's stream is returned for chaining.
		/// </summary>
		public Stream SerializeState(Stream ioStream)
		{
			this.PrepareToSerialize();

			m_SerializableData.WriteXml(ioStream, XmlWriteMode.WriteSchema);

			return ioStream;
		}

		public void SerializeState(string fileName)
		{
			this.PrepareToSerialize();

			m_SerializableData.WriteXml(fileName, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// Rewrites SelectedOptions from the live selection of every loaded slot, accessories
		/// included, one row per SelectedOption with side name and ID; removed defaults appear with
		/// negative IDs. Any failure surfaces as a plain Exception with a fixed message.
		/// </summary>
		private void PrepareToSerialize()
		{
			try
			{
				DataTable selectedOptions = null;

				//**************** Selected options *****************
				if (m_SerializableData.Tables.Contains("SelectedOptions"))
				{
					m_SerializableData.Tables["SelectedOptions"].Clear();
					selectedOptions = m_SerializableData.Tables["SelectedOptions"];
				}
				else
				{
					selectedOptions = new DataTable("SelectedOptions");
					selectedOptions.Locale = System.Globalization.CultureInfo.InvariantCulture;
					selectedOptions.Columns.Add("Side", typeof(string));
					selectedOptions.Columns.Add("ID", typeof(int));

					selectedOptions.ExtendedProperties.Add("SerializationVersion", SERIALIZATION_VERSION);

					m_SerializableData.Tables.Add(selectedOptions);
				}
				for (int idx = 0; idx < m_optionProperties.Length; idx++)
				{
					Side side = (Side)idx;
					if (m_optionProperties[idx] != null)
					{
						foreach (SelectedOption so in SelectedOptionsPerSide(side))
						{
							DataRow lrow = selectedOptions.NewRow();
							lrow["Side"] = side.ToString();
							lrow["ID"] = so.ID;
							selectedOptions.Rows.Add(lrow);
						}
					}
				}

			}
			catch
			{
				throw new Exception("Error preparing Option Selection for Serialization.");
			}
		}

		/// <summary>
		/// Reads a DataSet with its schema and replays it into a new manager; this instance is left
		/// unchanged.
		/// </summary>
		public OptionManager DeserializeState(Stream ioStream)
		{
			DataSet serializedData = new DataSet();
			serializedData.Locale = System.Globalization.CultureInfo.InvariantCulture;

			serializedData.ReadXml(ioStream, XmlReadMode.ReadSchema);

			return DeserializeData(serializedData);
		}

		private OptionManager DeserializeData(DataSet dsSerializedData)
		{
			return DeserializeData(new OptionManager(), dsSerializedData);
		}


		// Reconstructs the options of each side from the serialized data.
		private OptionManager DeserializeData(OptionManager optManager, DataSet dsSerializedData)
		{
		    // Replays each Right or Left parameter row. The other ear's family, style and gain are
		    // looked up from its saved catalog item, staying -1 without one. The creation date
		    // falls back to now, the side's saved option IDs become the preselection, and the
		    // standard loader runs with order type 1. Rows for other sides are ignored. The mode
		    // check reads this instance, while a fresh target manager starts with UseXanoData
		    // false.
		    if (UseXanoData) throw new InvalidOperationException("The GetOptionPropertyImages method has not been converted to work with Xano.  Talk to Pat.");

			if (optManager == null)
			{
				optManager = new OptionManager();
			}

			if (dsSerializedData.Tables.Contains("SideOptionParameters"))
			{
				// Tables whose stored version is above SERIALIZATION_VERSION are rejected.
				if (Convert.ToInt32(dsSerializedData.Tables["SideOptionParameters"].ExtendedProperties["SerializationVersion"], System.Globalization.CultureInfo.InvariantCulture) > SERIALIZATION_VERSION)
				{
					throw new Exception("This session of Option Selection was saved using a newer version of code than what you have installed.  You must upgrade your software to load this session. " + SERIALIZATION_VERSION);
				}

				foreach (DataRow rowOption in dsSerializedData.Tables["SideOptionParameters"].Rows)
				{
					// only support side in
					Side currentSide = (Side)Enum.Parse(typeof(Side), rowOption["Side"].ToString(), true);

					if (currentSide == Side.Right || currentSide == Side.Left)
					{
						Side otherSide = (currentSide == Side.Right ? Side.Left : Side.Right);

						Side maxSidesWorkingWith = (Side)rowOption["MaxSidesWorkingWith"];

						int catalogItemID = Convert.ToInt32(rowOption["CatalogItemID"], System.Globalization.CultureInfo.InvariantCulture);

						bool includeInternalUseOptions = (bool)rowOption["IncludeInternalUseOptions"];

						Audiogram audiogram = new Audiogram();

						int iDesignGroupID = Convert.ToInt32(rowOption["DesignGroupID"], System.Globalization.CultureInfo.InvariantCulture);

						int iOtherSideProductFamily = -1;
						int iOtherSideStyleID = -1;
						int iOtherSideGain = -1;
						int iOtherSideCatalogItemID = -1;
						DataRow[] rowsOther = dsSerializedData.Tables["SideOptionParameters"].Select(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Side = '{0}'", otherSide.ToString()));
						if (rowsOther != null && rowsOther.Length > 0)
						{
							iOtherSideCatalogItemID = Convert.ToInt32(rowsOther[0]["CatalogItemID"], System.Globalization.CultureInfo.InvariantCulture);
						}
						// Setup data transfer object
						AudiologyDataFactory adf = new AudiologyDataFactory();
						IAudiologyCatalogItemData iaid = (IAudiologyCatalogItemData)adf.Create(CATALOG_ITEM_DATA_INTERFACE);

						DataSet dsCatalogItemData = iaid.GetCatalogItemData(iOtherSideCatalogItemID);

						if (dsCatalogItemData.Tables["CatalogItemData"].Rows.Count == 1)
						{
							iOtherSideProductFamily = Convert.ToInt32(dsCatalogItemData.Tables["CatalogItemData"].Rows[0]["PRODUCTFAMILY"], System.Globalization.CultureInfo.InvariantCulture);
							iOtherSideStyleID = Convert.ToInt32(dsCatalogItemData.Tables["CatalogItemData"].Rows[0]["STYLE"], System.Globalization.CultureInfo.InvariantCulture);
							iOtherSideGain = Convert.ToInt32(dsCatalogItemData.Tables["CatalogItemData"].Rows[0]["GAIN"], System.Globalization.CultureInfo.InvariantCulture);
						}

						DateTime createdDate;
						if (rowOption.Table.Columns.Contains("CreateDate"))
						{
							createdDate = (DateTime)rowOption["CreateDate"];
						}
						else
						{
							createdDate = System.DateTime.Now;
						}

						SelectedOptions selectedOptions = null;
						if (dsSerializedData.Tables.Contains("SelectedOptions"))
						{
							if (Convert.ToInt32(dsSerializedData.Tables["SelectedOptions"].ExtendedProperties["SerializationVersion"], System.Globalization.CultureInfo.InvariantCulture) > SERIALIZATION_VERSION)
							{
								throw new Exception("This session of Option Selection was saved using a newer version of code than what you have installed.  You must upgrade your software to load this session. " + SERIALIZATION_VERSION);
							}


							DataRow[] rowsSelectedOptions = dsSerializedData.Tables["SelectedOptions"].Select("side='" + currentSide + "'");
							if (rowsSelectedOptions.Length >= 1)
							{
								selectedOptions = new SelectedOptions();

								foreach (DataRow rowSelectedOption in rowsSelectedOptions)
								{
									SelectedOption newOption = new SelectedOption();
									newOption.ID = Convert.ToInt32(rowSelectedOption["ID"], System.Globalization.CultureInfo.InvariantCulture);
									selectedOptions.Add(newOption);

									// Consumed rows are marked deleted, and Select skips deleted
									// rows, so a second parameter row for the same side would find
									// no selections.
									rowSelectedOption.Delete();
								}
							}
						}

						if (dsSerializedData.Tables.Contains("Audiogram"))
						{
							audiogram = Audiogram.DeserializeState(dsSerializedData, "Audiogram");
						}

						optManager.LoadOptionsPerSide(currentSide, maxSidesWorkingWith, catalogItemID, includeInternalUseOptions, audiogram, iDesignGroupID, iOtherSideProductFamily, iOtherSideStyleID, iOtherSideGain, createdDate, selectedOptions, 1);
					}
				}
			}

			return optManager;
		}

		/// <summary>
		/// Same as the stream overload, reading from a file.
		/// </summary>
		public OptionManager DeserializeState(string fileName)
		{
			DataSet serializedData = new DataSet();
			serializedData.Locale = System.Globalization.CultureInfo.InvariantCulture;

			serializedData.ReadXml(fileName, XmlReadMode.ReadSchema);

			return DeserializeData(serializedData);
		}

		/// <summary>
		/// Converts a loaded value. Its parent group supplies the group ID, so the value must
		/// belong to a group.
		/// </summary>
		public static SelectedOption GenerateSelectedOptionObject(OptionValue ov)
		{
			return GenerateSelectedOptionObject(
								ov.ID,
								ov.DescriptionWithoutAbbreviation,
								ov.Abbreviation,
								ov.ParentOptionProperty.ID,
								ov.ReportGroupingBitmask,
								ov.ToolTipText,
								ov.GroupName,
								ov.UpgradeAllowed
								);
		}

		/// <summary>
		/// Reads the first matching option from the active data source and throws
		/// AudiologyException when there is none. The reader is always closed.
		/// </summary>
		public SelectedOption GetOptionByOptionAbbreviation(string optionAbbreviation)
		{
			IDataReader rdr;
		    if (UseXanoData)
		    {
		        var xdf = new XanoDataFactory();
		        var xaod = (IXanoOptionSelectionData) xdf.Create("IXanoOptionSelectionData");

		        rdr = xaod.GetOptionByOptionAbbreviation(optionAbbreviation);
		    }
			else
            {
                var adf = new AudiologyDataFactory();
            var iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

            rdr = iaod.GetOptionByOptionAbbreviation(optionAbbreviation);
            }

			try
			{
				if (rdr.Read())
				{
					return this.GenerateSelectedOptionObject(rdr);
				}
				else
				{
					throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AUDIOLOGY_CATALOG_NO_OPTION_FOUND_ABBREVIATION), optionAbbreviation));
				}
			}
			finally
			{
				rdr.Close();
			}
		}

		/// <summary>
		/// A negative ID is looked up as positive and the result is marked as a removed default:
		/// asking for -57, where 57 is CL3, returns ID -57 with value "-CL3", the same form
		/// SelectedOptionsPerSide uses. Throws when the option is unknown.
		/// </summary>
		public SelectedOption GetOptionByID(int id)
		{
			var needsToBeReversed = false;
			if (id < 0)
			{
				id = -id;
				needsToBeReversed = true;
			}

		    IDataReader rdr;
            if (UseXanoData)
            {
                XanoDataFactory adf = new XanoDataFactory();
                IXanoOptionSelectionData iaod = (IXanoOptionSelectionData)adf.Create("IXanoOptionSelectionData");
                rdr = iaod.GetSingleOption(id);
            }
            else
            {
            
			    AudiologyDataFactory adf = new AudiologyDataFactory();
			    IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

			    rdr = iaod.GetSingleOption(id);
            }
			try
			{
				if (rdr.Read())
				{
					var result = this.GenerateSelectedOptionObject(rdr);
					if (needsToBeReversed)
					{
						result.ID = -result.ID;
						result.Value = "-" + result.Value.ToString();
					}

					return result;
				}
				else
				{
					throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AUDIOLOGY_CATALOG_NO_OPTION_FOUND_ABBREVIATION), id));
				}
			}
			finally
			{
				rdr.Close();
			}
		}

		/// <summary>
		/// Every catalog option; an empty catalog throws.
		/// </summary>
		public SelectedOptions GetAllOptions()
		{
			SelectedOptions pProperties = new SelectedOptions();

		    IDataReader rdr;
            if (UseXanoData)
            {
                XanoDataFactory adf = new XanoDataFactory();
                IXanoOptionSelectionData iaod = (IXanoOptionSelectionData)adf.Create("IXanoOptionSelectionData");

                rdr = iaod.GetAllOptions();
            }
            else
            {
			    AudiologyDataFactory adf = new AudiologyDataFactory();
			    IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

			    rdr = iaod.GetAllOptions();
            }
			try
			{
				while (rdr.Read())
				{
					pProperties.Add(this.GenerateSelectedOptionObject(rdr));
				}
			}
			finally
			{
				rdr.Close();
			}

			if (pProperties.Count == 0)
			{
				throw new AudiologyException("No Options found in Product Catalog when trying to get all of them.");
			}

			return pProperties;
		}

        /// <summary>
        /// Options of one group from the active data source. An empty result throws unless
        /// throwExceptionIfNoneFound is false.
        /// </summary>
        public SelectedOptions GetOptionsForGroup(int groupID, bool throwExceptionIfNoneFound = true)
		{
			SelectedOptions options = new SelectedOptions();

            var rdr = this.UseXanoData
                ? ((IXanoOptionSelectionData)(new XanoDataFactory().Create(OPTION_DATA_INTERFACE_XANO))).GetOptionsForGroup(groupID)
                : ((IAudiologyOptionSelectionData)(new AudiologyDataFactory().Create(OPTION_DATA_INTERFACE))).GetOptionsForGroup(groupID);

			try
			{
				while (rdr.Read())
				{
					options.Add(this.GenerateSelectedOptionObject(rdr));
				}
			}
			finally
			{
				rdr.Close();
			}

			if (options.Count == 0 & throwExceptionIfNoneFound)
			{
				throw new AudiologyException(String.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AUDIOLOGY_CATALOG_NO_OPTIONS_FOUND_GROUPID), groupID.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			}
			return options;
		}

		/// <summary>
		/// Abbreviations of the vent group's rows in table order; these are the candidates
		/// CommonFunctions.GetDefaultVentSizeCode chooses from.
		/// </summary>
		private List<string> GetAvailableVentOptions(DataTable dtAvailableOptions)
		{
			List<string> vents = new List<string>();

			var ventOptionGroupId = UseXanoData ? 875 : 31;

			foreach (DataRow row in dtAvailableOptions.Rows)
			{
				if (Convert.ToInt32(row["GroupID"]) == ventOptionGroupId)
				{
					vents.Add(row["OptionAbbreviation"].ToString());
				}
			}
			return vents;
		}

		/// <summary>
		/// Builds the audiogram used for the vent calculation. This ear gets its own curve if it is
		/// valid for BinetonsTablesHatPlus, otherwise a flat curve at value for 500, 1000, 2000 and
		/// 4000; the other ear is treated the same way, but only for binaural work. For example, an
		/// invalid left curve with value 40 becomes 40 at each of the four frequencies.
		/// </summary>
		private static Audiogram GetVentAudiogram(Audiogram audiogram, double value, Side side, Side maximumSidesWorkingWith)
		{
			Audiogram a = new Audiogram();
			AudiogramCurve ac = new AudiogramCurve();
			int[] bynetonsFrequencies = new int[] { 500, 1000, 2000, 4000 };
			foreach (int bFreq in bynetonsFrequencies)
			{
				ac.Add(bFreq, new AudiogramPoint(value));
			}

			if (audiogram.Valid(side, FittingFormula.BinetonsTablesHatPlus))
			{
				a.SetATLCurve(side, audiogram.GetATLCurve(side));
			}
			else
			{
				a.SetATLCurve(side, ac);
			}

			if (maximumSidesWorkingWith == Side.Binaural)
			{
				Side otherSide = (side == Side.Right ? Side.Left : Side.Right);

				if (audiogram.Valid(otherSide, FittingFormula.BinetonsTablesHatPlus))
				{
					a.SetATLCurve(otherSide, audiogram.GetATLCurve(otherSide));
				}
				else
				{
					a.SetATLCurve(otherSide, ac);
				}
			}

			return a;
		}

		/// <summary>
		/// Reads one catalog row into a SelectedOption. Numeric columns are read as int when the
		/// provider names the type "int", and otherwise as decimal and converted; DBNull gives 0 or
		/// an empty string. UpgradeAllowed is true when the column is DBNull or "Y". Names are
		/// translated from keys: string-key columns on the UseXanoData path, keys built from the
		/// IDs otherwise. The OptionDescription column becomes the tool tip.
		/// </summary>
		private SelectedOption GenerateSelectedOptionObject(IDataRecord rdr)
		{
			bool upgradeAllowed;

			int structureOrdinalID = rdr.GetOrdinal("OptionID");
			int optionID = rdr.IsDBNull(structureOrdinalID) ? 0 : (rdr.GetDataTypeName(structureOrdinalID) == "int" ? rdr.GetInt32(structureOrdinalID) : (Convert.ToInt32(rdr.GetDecimal(structureOrdinalID))));

			structureOrdinalID = rdr.GetOrdinal("OptionAbbreviation");
			string optionAbbreviation = rdr.IsDBNull(structureOrdinalID) ? "" : rdr.GetString(structureOrdinalID);

			structureOrdinalID = rdr.GetOrdinal("OptionReportGroupingBitmask");
			int optionReportingBitmask = rdr.IsDBNull(structureOrdinalID) ? 0 : (rdr.GetDataTypeName(structureOrdinalID) == "int" ? rdr.GetInt32(structureOrdinalID) : (Convert.ToInt32(rdr.GetDecimal(structureOrdinalID))));

			structureOrdinalID = rdr.GetOrdinal("GroupID");
			int groupID = rdr.IsDBNull(structureOrdinalID) ? 0 : (rdr.GetDataTypeName(structureOrdinalID) == "int" ? rdr.GetInt32(structureOrdinalID) : (Convert.ToInt32(rdr.GetDecimal(structureOrdinalID))));

			structureOrdinalID = rdr.GetOrdinal("OptionDescription");
			string optionDescription = rdr.IsDBNull(structureOrdinalID) ? "" : rdr.GetString(structureOrdinalID);

			structureOrdinalID = rdr.GetOrdinal("OptionUpgradeAllowed");
			upgradeAllowed = rdr.IsDBNull(structureOrdinalID) || rdr.GetString(structureOrdinalID) == "Y";

		    string groupName;
		    string optionName;
            if (this.UseXanoData)
            {
                structureOrdinalID = rdr.GetOrdinal("OptionStringKey");
		        var optionKey = rdr.IsDBNull(structureOrdinalID) ? "(Not Translated)" : rdr.GetString(structureOrdinalID);

                structureOrdinalID = rdr.GetOrdinal("GroupStringKey");
                var groupKey = rdr.IsDBNull(structureOrdinalID) ? "(Not Translated)" : rdr.GetString(structureOrdinalID);

                optionName = OptionManagerXLator(optionKey);
                groupName = OptionManagerXLator(groupKey);
            }
            else
            {
                optionName = OptionManagerXLator("PC_PRODUCTOPTION_" + optionID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                groupName = OptionManagerXLator("PC_PRODUCTOPTIONGROUP_" + groupID.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

		    return GenerateSelectedOptionObject(optionID, optionName, optionAbbreviation, groupID, optionReportingBitmask, optionDescription, groupName, upgradeAllowed);
		}

		/// <summary>
		/// Common shape of a SelectedOption: Description is the name without abbreviation, Value is
		/// the abbreviation, and five extended properties such as GroupID are read by key
		/// elsewhere, for instance by LookupPartNumberForStandardProduct.
		/// </summary>
		private static SelectedOption GenerateSelectedOptionObject(
			int id,
			string descriptionWithoutAbbreviation,
			string abbreviation,
			int groupID,
			int reportGroupingBitmask,
			string toolTipText,
			string groupName,
			bool upgradeAllowed)
		{
			SelectedOption entry = new SelectedOption();
			entry.ID = id;
			entry.Description = descriptionWithoutAbbreviation;
			entry.Value = abbreviation;
			entry.ExtendedProperties.Add("ReportGroupingBitmask", reportGroupingBitmask);
			entry.ExtendedProperties.Add("GroupID", groupID);
			entry.ExtendedProperties.Add("ToolTip", toolTipText);
			entry.ExtendedProperties.Add("GroupName", groupName);
			entry.ExtendedProperties.Add("UpgradeAllowed", upgradeAllowed);

			return entry;
		}

		/// <summary>
		/// Returns the abbreviations in catalog display order, using the same ordering as option
		/// loading. Blank entries are dropped and single quotes doubled for the query. The input
		/// list itself is returned when it has no non-blank entries, when the catalog returns no
		/// rows, or when anything throws. Otherwise the result holds only the abbreviations the
		/// catalog returned.
		/// </summary>
		public List<string> SortListOfOptions(List<string> abbreviationList)
		{
			List<string> NewList = null;

			StringBuilder sb = new StringBuilder(100);
			try
			{
				foreach (object tempstr in abbreviationList)
				{
					string abbreviation = tempstr.ToString().Trim();
					if (abbreviation != string.Empty)
					{
						sb.Append("'").Append(abbreviation.Replace("'", "''")).Append("',");
					}
				}

				if (sb.Length > 0)
				{
					sb.Remove(sb.Length - 1, 1);

                    DataTable dtSorted;
                    if (UseXanoData)
                    {
                        XanoDataFactory adf = new XanoDataFactory();
                        IXanoOptionSelectionData iaod = (IXanoOptionSelectionData)adf.Create("IXanoOptionSelectionData");
                        dtSorted = iaod.SortListOfOptions(sb.ToString());
                    }
                    else
                    {
                        AudiologyDataFactory adf = new AudiologyDataFactory();
                        IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);
                        dtSorted = iaod.SortListOfOptions(sb.ToString());
                    }

					if (dtSorted.Rows.Count == 0)
					{
						NewList = abbreviationList;
					}
					else
					{
						SortItem[] sorted = this.SortAvailableOptions(dtSorted, true);
						NewList = new List<string>(sorted.Length);
						foreach (SortItem tsi in sorted)
						{
							NewList.Add(tsi.OriginalDataRow["OptionAbbreviation"].ToString());
						}
					}
				}
				else
				{
					NewList = abbreviationList;
				}
			}

			catch (Exception)
			{
				NewList = abbreviationList;
			}
			return NewList;

		}

		/// <summary>
		/// The ID of the first preselected option in group 78 is passed, with the configuration, to
		/// the part-number query. Without such an option the result is an empty string.
		/// </summary>
		public string LookupPartNumberForStandardProduct(AudiologyInstrumentConfig config, SelectedOptions selectedOptions)
		{
		    if (UseXanoData) throw new InvalidOperationException("The LookupPartNumberForStandardProduct method has not been converted to work with Xano.  Talk to Pat.");

			string sReturnResult = String.Empty;

			int level = 0;
			foreach (SelectedOption so in selectedOptions)
			{
				int iGroupID = Convert.ToInt32(so.ExtendedProperties["GroupID"], System.Globalization.CultureInfo.InvariantCulture);
				if (iGroupID == 78)
				{
					level = so.ID;
					break;
				}
			}

			if (level != 0)
			{
				AudiologyDataFactory adf = new AudiologyDataFactory();
				IAudiologyOptionSelectionData iaod = (IAudiologyOptionSelectionData)adf.Create(OPTION_DATA_INTERFACE);

				sReturnResult = iaod.GetPartNumber(config, level);
			}

			return sReturnResult;
		}

		/// <summary>
		/// Maps a receiver-length option to its counterpart for the other ear by an offset of 7:
		/// 2744 gives 2751 and 2751 gives 2744. IDs outside 2742 to 2755 give 0.
		/// </summary>
		public static int GetReceiverLengthOptionOppositeSide(int optionID)
		{
			// These numbers were extracted from the DB, this should move or become a database maintained list of pairs
			if (optionID >= 2742 && optionID <= 2748)
			{
				// Left side IDs + Rs
				return optionID + 7;
			}
			else if (optionID >= 2749 && optionID <= 2755)
			{
				// Right side IDs + Rs
				return optionID - 7;
			}

			return 0;
		}

		/// <summary>
		/// Writes the same content as SerializeState.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			this.PrepareToSerialize();

			m_SerializableData.WriteXml(writer, XmlWriteMode.WriteSchema);
		}

		/// <summary>
		/// Requires the reader to be on an element named with this type's full name. It steps past
		/// that element, reads the DataSet, then replays the saved loads into this instance.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			DataSet serializedData = new DataSet();
			serializedData.Locale = System.Globalization.CultureInfo.InvariantCulture;

			if (reader.Name != this.GetType().FullName)
			{
				throw new SerializationException(XML_ERROR);
			}

			reader.Read();

			serializedData.ReadXml(reader, XmlReadMode.ReadSchema);
			this.DeserializeData(this, serializedData);
		}


        #region Private Helpers

        /// <summary>
        /// Translates a key with the delegate on the UseXanoData path, or with PCTranslator
        /// otherwise. A null translation falls back to defaultStr, and then to "Not Translated".
        /// </summary>
        private string OptionManagerXLator(string keyStr, string defaultStr = null)
        {
            if (this.UseXanoData) return this.m_xanoStringTranslatorFunc(keyStr) ?? defaultStr ?? "Not Translated";
            return PCTranslator.GetString(keyStr) ?? defaultStr ?? "Not Translated";
        }

        /// <summary>
        /// Catalog edition for a product line, read from the general data interface.
        /// </summary>
        private static int GetCatalogID(int productLineID)
        {
            AudiologyDataFactory adf = new AudiologyDataFactory();
            IAudiologyGeneralData iagd = (IAudiologyGeneralData)adf.Create("IAudiologyGeneralData");
            return iagd.GetCatalogEditionFromProductLineInclude(productLineID);
        }
        #endregion Private Helpers
        #endregion //Public Methods
    }
    #endregion //OptionManager Class




}
