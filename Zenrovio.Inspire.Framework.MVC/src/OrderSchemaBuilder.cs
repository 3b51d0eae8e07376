namespace Zenrovio.Inspire.Framework.MVC
{
    using System;
    using System.Text;
    using System.Data;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Reflection;
    using System.IO;
    using System.Collections;
    using System.Configuration;
    using System.Globalization;
    using System.Collections.Generic;
    using Zenrovio.Framework.Xml;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Fitting.ProductSelection;
    using Zenrovio.Hia.Fitting.ProductSelection.Options;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Shared.OrderSchema;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Translation;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferences;

    /// <summary>
    /// Order schema builder class.
    /// </summary>
    internal class OrderSchemaBuilder : IOrderSchemaBuilder
    {
        #region Private constants

        // Order Xml constants
        private const string NAMESPACE = "http://Zenrovio.Shared.OrderSchema";
        private const string NS = "ns";

        // XML Element constants - used by GetCurve and PopulateSpeech only
        private const string EP = "EP";
        private const string BIN = "Bin";
        private const string LEFT = "Left";
        private const string RIGHT = "Right";
        private const string ATL_CURVE = "ATLCurve";
        private const string BCL_CURVE = "BoneThresholdCurve";
        private const string UCL_CURVE = "UCLCurve";
        private const string KEY = "Key";
        private const string VALUE = "Value";
        private const string AUDIOGRAM_POINT_TYPE = "AudiogramPointType";
        private const string NO_RESPONSE = "NoResponse";
        private const string TARGET_AUDIENCE = "TargetAudience";
        private const string SRT = "SRT";
        private const string MCL = "MCL";
        private const string UCL = "UCL";
        private const string NAME = "Name";
        #endregion

        #region Private data members
        private string M_Matrix = string.Empty;
        private string M_PowerRating = string.Empty;

        /// <summary>
        /// The version provider
        /// </summary>
        private VersionNumberProvider _versionNumberProvider;

        /// <summary>
        /// The current product selection manager
        /// </summary>
        private ProductSelectionManager _ProductSelectionManager;

        private bool M_ForceBinauralSelectionToSeperatePages;

        private bool M_EarMoldHasElectronicImpression;
        #endregion

        #region Public Methods

        #region CreateOrderHeaderAudiogram
        /// <summary>
        /// Create an order header object for test data passed to the helper class,
        /// using IHeaderByGraphTest methods and properties.
        /// </summary>
        /// <param name="audiogram">Audiogram Item.</param>
        /// <returns>OrderHeader object.</returns>
        public OrderHeaderAudiogram CreateOrderHeaderAudiogram(IOfficeSystemAudiogram audiogram)
        {
            ArrayList points;
            XmlDocument ogDoc = audiogram.AudiogramXml;
            OrderHeaderAudiogram ogOrderHeader = new OrderHeaderAudiogram();

            // Without audiogram XML, the header is returned with PureTone and Speech left unset.
            if (ogDoc == null)
            {
                return ogOrderHeader;
            }

            points = new ArrayList();

            // get ATL points
            AddCurve(points, ogDoc, LEFT, ATL_CURVE, OrderHeaderAudiogramPureToneSide.Left, OrderHeaderAudiogramPureToneType.AirConduction);
            AddCurve(points, ogDoc, RIGHT, ATL_CURVE, OrderHeaderAudiogramPureToneSide.Right, OrderHeaderAudiogramPureToneType.AirConduction);

            // get BCT points
            AddCurve(points, ogDoc, LEFT, BCL_CURVE, OrderHeaderAudiogramPureToneSide.Left, OrderHeaderAudiogramPureToneType.BoneConduction);
            AddCurve(points, ogDoc, RIGHT, BCL_CURVE, OrderHeaderAudiogramPureToneSide.Right, OrderHeaderAudiogramPureToneType.BoneConduction);

            // get UCL points
            AddCurve(points, ogDoc, LEFT, UCL_CURVE, OrderHeaderAudiogramPureToneSide.Left, OrderHeaderAudiogramPureToneType.UncomfortableLoudness);
            AddCurve(points, ogDoc, RIGHT, UCL_CURVE, OrderHeaderAudiogramPureToneSide.Right, OrderHeaderAudiogramPureToneType.UncomfortableLoudness);

            // Points come out grouped by curve: air, then bone, then UCL, with left before right
            // in each group. Within a group they follow document order.
            ogOrderHeader.PureTone = (OrderHeaderAudiogramPureTone[])points.ToArray(new OrderHeaderAudiogramPureTone().GetType());
            ogOrderHeader.Speech = this.DefaultAudiogramSpeech(ogDoc);

            return ogOrderHeader;
        }
        #endregion

        #region CreateOrderHeader

        /// <summary>
        /// Create an empty order header object.
        /// </summary>
        /// <returns>OrderHeader object.</returns>
        public OrderHeader CreateOrderHeader(IOfficeSystemOrder order)
        {
            // The client can be null, for example on a stock order. Patient fields and the
            // audiogram are guarded on this.
            IOfficeSystemClient client = OfficeSystemManager.CurrentRoot.CurrentClient;
            IOfficeSystemAudiogram audiogram = null;
            OrderHeader orderHeader = new OrderHeader();

            // ShippingAccess is a per-user table.
            ShippingAccessUserPreferencesFacade ship = new ShippingTabUserPreferencesFacade();

            //we could potentially fail creating the shipping section, make sure we provide defaults in those case.
            orderHeader.BillingAccountNumber = string.Empty;
            orderHeader.Contact = string.Empty;
            orderHeader.ShippingAddress = string.Empty;
            orderHeader.ShippingAccountNumber = string.Empty;
            orderHeader.PONumber = string.Empty;
            orderHeader.Service = string.Empty;
            orderHeader.Shipping = string.Empty;
            orderHeader.LanguageBooklet = string.Empty;
            orderHeader.SpecialInstructions = string.Empty;

            orderHeader.Facility = EP;
            orderHeader.CustomerCatalogID = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
            orderHeader.CreateDate = order.CreateDate;
            orderHeader.SoftwareVersion = this.VersionNumberProvider.PFSVersionDisplay;
            orderHeader.TargetAudience = ConfigurationManager.AppSettings[TARGET_AUDIENCE];
            orderHeader.Manufacturer = this.GetOrderHeaderManufacturer(ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
            orderHeader.FittingSystemID = ManufacturerInfos.Instance.InspireManufacturerInfo.ModuleID;

            if(client != null)
            {
                orderHeader.PatientBirthDate = client.BirthDate;
                orderHeader.PatientFirstName = client.FirstName;
                orderHeader.PatientLastName = client.LastName;
            }            
            // With no client, PatientBirthDate stays DateTime.MinValue. The flag is then false,
            // and XmlSerializer omits the birth date element.
            orderHeader.PatientBirthDateSpecified = orderHeader.PatientBirthDate != DateTime.MinValue;

            orderHeader.PONumber = ship.PurchaseOrderNumber;
            orderHeader.BillingAccountNumber = ship.BillToAccountNumber;
            orderHeader.Contact = ship.Contact;
            orderHeader.ShippingAccountNumber = ship.ShipToAccountNumber;

            // Only ShipToType 1 maps to O3; every other value, including unknown ones, maps to O1.
            if (ship.ShipToType == 1)
            {
                orderHeader.ShippingToType = OrderHeaderShippingToType.O3;
            }
            else
            {
                orderHeader.ShippingToType = OrderHeaderShippingToType.O1;
            }

            // GetPreference compares each row's Value cell with this string using Equals. The cell
            // must hold a string with the same text; an int cell never matches, and the result is
            // then an empty string.
            orderHeader.Service = this.GetPreference(ship.ServiceTypeOptions, ship.ServiceType.ToString(CultureInfo.InvariantCulture));
            orderHeader.Shipping = this.GetPreference(ship.ShippingTypeOptions, ship.ShippingType.ToString(CultureInfo.InvariantCulture));
            orderHeader.LanguageBooklet = this.GetPreference(ship.LanguageBookletOptions, ship.LanguageBooklet.ToString(CultureInfo.InvariantCulture));

            // The raw booklet number is cast to the enum without a range check, so an undefined
            // value passes through as a plain number.
            orderHeader.LanguageBookletID = (OrderHeaderLanguageBookletID)ship.LanguageBooklet;

            if (client != null)
            {
                audiogram = client.Audiogram;
            }

            if (audiogram != null)
            {
                // if needed fetch audiogram information to ensure it is available
                if (audiogram.NeedsFetch)
                {
                    try
                    {
                        audiogram.Fetch();

                        orderHeader.Audiogram = this.CreateOrderHeaderAudiogram(audiogram);
                    }
                    catch (OfficeSystemException)
                    {
                        // if page is not saved then audiogram may not exist
                        orderHeader.Audiogram = new OrderHeaderAudiogram();
                    }
                }
                else
                {
                    orderHeader.Audiogram = this.CreateOrderHeaderAudiogram(audiogram);
                }
            }
            else
            {
                orderHeader.Audiogram = new OrderHeaderAudiogram();
            }

            return orderHeader;
        }
        #endregion

        #region CreateOrderItem

        /// <summary>
        /// Adds data from the Office System Order Item to the Order XML Item.
        /// </summary>
        /// <param name="selection">The office system selection item.</param>
        /// <param name="treatAsPrintedOrder">If true, generate an order item as if it were an order, but do not add the xml only order information.</param>
        /// <returns>
        /// An OrderItem object that represents the supplied selection.
        /// </returns>
        public OrderItem CreateOrderItem(IOfficeSystemSelection selection, bool treatAsPrintedOrder)
        {
            // Only hearing aids produce order items; any other selection returns null, and
            // CreateOrder skips it.
            if (selection is IOfficeSystemHearingAid)
            {
                return this.CreateOrderItem((IOfficeSystemHearingAid)selection);
            }

            return null;
        }

        /// <summary>
        /// Adds data from the Office System Order Item to the Order XML Item.
        /// </summary>
        /// <param name="selection">The office system selection item.</param>
        /// <returns>
        /// An OrderItem object that represents the supplied selection.
        /// </returns>
        public OrderItem CreateOrderItem(IOfficeSystemSelection selection)
        {
            if (selection is IOfficeSystemHearingAid)
            {
                return this.CreateOrderItem((IOfficeSystemHearingAid)selection);
            }

            return null;
        }
        #endregion

        #region GenerateOptionSummaryFilteredForAP
        /// <summary>
        /// Generates the option section of the order summary.  Filters out bad options for noah.
        /// </summary>
        /// <param name="side">The side of the instument to generate for.</param>
        /// <param name="optionManager">The Option Manager instance to pull data from.</param>
        /// <param name="config">The selected Hearing Aid config.</param>
        /// <param name="maxWorkingSide">Maximum working side for building option collection.</param>
        /// <returns>Returns a full OrderItem.OptionSummary object.</returns>
        private OptionSummaryOptions[] GenerateOptionSummaryFilteredForAP(Side side, OptionManager optionManager, AudiologyEarmoldConfig config, Side maxWorkingSide)
        {
            // Options with these two IDs are never listed in the summary; they only set the matrix
            // and power-rating fields below.
            int[] assistanceSupportOptions = { 3092, 3093 };     // Bluetooth Mode, and Bluetooth cable
            int emOption = 3094;                         //String option

            List<OptionSummaryOptions> optionSummaryOptions = new List<OptionSummaryOptions>();

            OptionManager currentOptionManager = new OptionManager();
            currentOptionManager.LoadOptionsPerSide(side, maxWorkingSide, config.StyleID, config.ProductLineIncludeID, config.ProductFamilyID, 0, 0, null, true, null, -1, -1, -1, -1, DateTime.Today);
            SelectedOptions allOptions = currentOptionManager.SelectedOptionsPerSide(side);

            // add any options that only AP supports
            if ((this.M_EarMoldHasElectronicImpression))
            {
                OptionSummaryOptions optionSummaryOption = new OptionSummaryOptions();
                OptionSummaryOptionsGroup optionSummaryOptionsGroup = new OptionSummaryOptionsGroup();
                OptionSummaryOptionsOption optionSummaryOptionsOption = new OptionSummaryOptionsOption();
                int petFudgeFactor = 1562;

                optionSummaryOptionsOption.ID = petFudgeFactor;
                optionSummaryOptionsOption.Description = new OptionManager().GetOptionByID(petFudgeFactor).Description;
                optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", petFudgeFactor);
                optionSummaryOptionsOption.IsDefaultValue = false;

                optionSummaryOptionsGroup.ID = 76;
                optionSummaryOptionsGroup.Description = "Shell Options";
                optionSummaryOptionsGroup.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroup.ID);


                optionSummaryOption.Group = optionSummaryOptionsGroup;
                optionSummaryOption.Option = optionSummaryOptionsOption;

                optionSummaryOptions.Add(optionSummaryOption);
            }
			
            // Loop each option added by the user (from the state passed to teh helper).
            foreach (SelectedOption option in optionManager.SelectedOptionsPerSide(side))
            {
                // add new loop at end of routine to add custome data for the options that are numeric
                if (option.ID == emOption)
                {
                    int ecomod = 3082;
                    int right = 728;
                    int left = 729;

                    OptionSummaryOptions optionSummaryOptionP = new OptionSummaryOptions();
                    OptionSummaryOptionsGroup optionSummaryOptionsGroupP = new OptionSummaryOptionsGroup();
                    OptionSummaryOptionsOption optionSummaryOptionsOptionP = new OptionSummaryOptionsOption();

                    optionSummaryOptionsOptionP.ID = ecomod;
                    optionSummaryOptionsOptionP.Description = new OptionManager().GetOptionByID(ecomod).Description;
                    optionSummaryOptionsOptionP.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", ecomod);
                    optionSummaryOptionsOptionP.IsDefaultValue = false;

                    optionSummaryOptionsGroupP.ID = 529;
                    OptionProperty propP = optionManager.FetchPropertyPerOptionGroupID(optionSummaryOptionsGroupP.ID, side);
                    optionSummaryOptionsGroupP.Description = propP.Name;
                    optionSummaryOptionsGroupP.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroupP.ID);

                    optionSummaryOptionP.Group = optionSummaryOptionsGroupP;
                    optionSummaryOptionP.Option = optionSummaryOptionsOptionP;


                    optionSummaryOptions.Add(optionSummaryOptionP);

                    OptionSummaryOptions optionSummaryOption = new OptionSummaryOptions();
                    OptionSummaryOptionsGroup optionSummaryOptionsGroup = new OptionSummaryOptionsGroup();
                    OptionSummaryOptionsOption optionSummaryOptionsOption = new OptionSummaryOptionsOption();

                    // For a side other than Left or Right, the second entry keeps the default ID
                    // of 0 and has no description.
                    if (side == Side.Left)
                    {
                        optionSummaryOptionsOption.ID = left;
                        optionSummaryOptionsOption.Description = new OptionManager().GetOptionByID(left).Description;
                        optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", left);
                    }
                    else if (side == Side.Right)
                    {
                        optionSummaryOptionsOption.ID = right;
                        optionSummaryOptionsOption.Description = new OptionManager().GetOptionByID(right).Description;
                        optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", right);
                    }

                    optionSummaryOptionsOption.IsDefaultValue = false;

                    optionSummaryOptionsGroup.ID = 529;

                    optionManager.FetchPropertyPerOptionGroupID(optionSummaryOptionsGroupP.ID, side);
                    // The second entry reuses the group name fetched for the first entry; both are
                    // in group 529.
                    optionSummaryOptionsGroup.Description = propP.Name;
                    optionSummaryOptionsGroup.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroupP.ID);

                    optionSummaryOption.Group = optionSummaryOptionsGroup;
                    optionSummaryOption.Option = optionSummaryOptionsOption;


                    optionSummaryOptions.Add(optionSummaryOption);
                }
                else if (!(option.ID == assistanceSupportOptions[0] || option.ID == assistanceSupportOptions[1]))
                {
                    OptionSummaryOptions optionSummaryOption = new OptionSummaryOptions();
                    OptionSummaryOptionsGroup optionSummaryOptionsGroup = new OptionSummaryOptionsGroup();
                    OptionSummaryOptionsOption optionSummaryOptionsOption = new OptionSummaryOptionsOption();

                    optionSummaryOptionsOption.ID = option.ID;
                    optionSummaryOptionsOption.Description = option.Description;
                    optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", option.ID);
                    // Default status is judged against options loaded without matrix values, as in
                    // the earmold overload.
                    optionSummaryOptionsOption.IsDefaultValue = (allOptions.Find(option.ID) != null);

                    optionSummaryOptionsGroup.ID = (int)option.ExtendedProperties["GroupID"];

                    OptionProperty prop = optionManager.FetchPropertyPerOptionGroupID(optionSummaryOptionsGroup.ID, side);
                    optionSummaryOptionsGroup.Description = prop.Name;
                    optionSummaryOptionsGroup.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroup.ID);

                    optionSummaryOption.Group = optionSummaryOptionsGroup;
                    optionSummaryOption.Option = optionSummaryOptionsOption;


                    optionSummaryOptions.Add(optionSummaryOption);

                }
                else if (option.ID == assistanceSupportOptions[0])
                {
                    // If both special options are selected, the one processed last sets M_Matrix
                    // and M_PowerRating.
                    this.M_Matrix = GetMatrixSettingsFromOptionValue(optionManager, side, assistanceSupportOptions[0], out this.M_PowerRating);  // Hard coded since the ID does not change. 
                }
                else if (option.ID == assistanceSupportOptions[1])
                {
                    this.M_Matrix = GetMatrixSettingsFromOptionValue(optionManager, side, assistanceSupportOptions[1], out this.M_PowerRating);  // Hard coded since the ID does not change. 
                }
            }

            return optionSummaryOptions.ToArray();
        }
        #endregion

        /// <summary>
        /// Gets the order header manufacturer from the product manufacturer.
        /// </summary>
        /// <param name="manufacturer">The product manufacturer.</param>
        /// <returns>
        /// The order header manufacturer.
        /// </returns>
        private OrderHeaderManufacturer GetOrderHeaderManufacturer(Manufacturer manufacturer)
        {
            // fugly translation due to Elroto support in Inspire
            if (manufacturer == Manufacturer.Elroto)
            {
                return OrderHeaderManufacturer.unitron;
            }

            // The name match ignores case. A manufacturer with no matching enum name makes
            // Enum.Parse throw ArgumentException.
            return (OrderHeaderManufacturer)Enum.Parse(typeof(OrderHeaderManufacturer), manufacturer.ToString(), true);
        }
        #region GetMatrixSettingsFromOptionValue
        /// <summary>
        /// hard coded for ecomod matrixes (Can't find any C# enums.)  Did check <see cref="Zenrovio.Hia.Audiology.Definition.Matrix"/> for a matching property.
        /// </summary>
        /// <param name="currentOptionManager">The current option manager.</param>
        /// <param name="side">The Side.</param>
        /// <param name="matrixOptionID">The EcoMod Matrix Option ID.</param>
        /// <param name="powerRating">The power rating.</param>
        /// <returns></returns>
        private string GetMatrixSettingsFromOptionValue(OptionManager currentOptionManager, Side side, int matrixOptionID, out string powerRating)
        {
            string return_value = string.Empty;
            return_value = currentOptionManager.FetchOptionValuePerID(matrixOptionID, side).ToString();

            // The power rating is the last two characters of the option value. "AB12" gives "12".
            // A value shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            powerRating = return_value.Substring(return_value.Length - 2);

            return return_value;
        }
        #endregion

        #region CreateOrderItem

        /// <summary>
        /// Adds data from the Office System Order Item to the Order XML Item.
        /// </summary>
        /// <param name="aid">The hearing aid selection item.</param>
        /// <returns>
        /// An OrderItem object that represents the supplied aid.
        /// </returns>
        public OrderItem CreateOrderItem(IOfficeSystemHearingAid aid)
        {
            Side itmSide;   // cached value

            OptionManager selectedOptions;  //cached value

            FittingStateSerializer fittingState = null; // to cast from IOfficeSystemSelectionWithFitting.Fitting to FittingStateSerializer

            OrderItem item = new OrderItem();
            // A null aid yields an empty item, not null, so CreateOrder still adds it. A missing
            // selection below yields null instead, and the item is dropped.
            if (aid == null)
            {
                return item;
            }

            // get missing data
            if (aid.NeedsFetch)
            {
                aid.Fetch();
            }

            // ensure we have a selection to work with
            if(aid.Selection == null)
            {
                return null;
            }

            // get missing data
            if (aid.Fitting != null)
            {
                if (aid.Fitting.NeedsFetch)
                {
                    aid.Fitting.Fetch();
                }

                // cast to a type compatible with the fitting serializer
                if (aid.Fitting.Fitting != null)
                {
                    // The fitting object must be a FittingStateSerializer; any other type makes
                    // this cast throw InvalidCastException.
                    fittingState = (FittingStateSerializer)aid.Fitting.Fitting;
                }
            }

            // cache values that don't change
            selectedOptions = (OptionManager)aid.OptionManager;

            // get side of aid
            if (aid.Side == OfficeSystemSide.Left)
            {
                itmSide = Side.Left;
            }
            else
            {
                itmSide = Side.Right;
            }

            // cache the selection
            ProductSelectionSideBase selectionSideInformation;

            // The selection manager is created once per builder and reused for every item.
            // DeserializeInto below replaces its state, so the result for one item depends only on
            // that item's selection. The provider is disposed as soon as the manager exists.
            if (_ProductSelectionManager == null)
            {
                using (SelectionTargetProvider provider = new SelectionTargetProvider())
                {
                    _ProductSelectionManager = ProductSelectionManagerFactory.CreateProductSelectionManager(provider);
                }
            }

            
            _ProductSelectionManager.DeserializeInto((ProductSelectionManagerState)aid.Selection);

            // generate HA selection even if there is no attempted desesrialization success because
            // some tests might not use all attributes and could be valid
            item.HASelection = GenerateHASelectionSummary(itmSide, _ProductSelectionManager);

            // if we didn't generated a HA selection then there must not be anything to transmit
            if (item.HASelection == null)
            {
                return null;
            }

            selectionSideInformation = _ProductSelectionManager.GetSide(itmSide);

            // Standard hearing aids get a part number looked up from the chosen options. Every
            // other product type is sent as CValue with an empty part number.
            if (selectionSideInformation.SelectedInstrumentConfig.ProductType == ProductType.Standard)
            {
                item.HASelection.HAType = HASelectionHAType.SValue;
                OptionManager optionMgt = new OptionManager();
                SelectedOptions options = selectedOptions.SelectedOptionsPerSide(itmSide);
                item.HASelection.PartNumber = optionMgt.LookupPartNumberForStandardProduct(selectionSideInformation.SelectedInstrumentConfig, options);
            }
            else
            {
                item.HASelection.HAType = HASelectionHAType.CValue;
                item.HASelection.PartNumber = string.Empty;
            }

            if (fittingState != null)
            {
                item.HASelection.FittingFormulaID = (int)fittingState.DeserializedFittingFormula;
            }
            else
            {
                // If there is no fitting state, the default formula for the office system's
                // pediatric group is used, so FittingFormulaID is always sent.
                item.HASelection.FittingFormulaID = (int)ModelAndTargetParameters.GetDefaultFittingFormula(BirthDateManager.OfficeSystemPediatricGroup, null);
            }

            item.HASelection.FittingFormulaIDSpecified = true;

            // The quantity is cast to ushort in an unchecked context, so values above 65535 keep
            // only their low 16 bits.
            item.HASelection.Quantity = (ushort)aid.Quantity;
            // In GetMaxWorkingSides, Side.None means instruments are selected on both sides. The
            // default options are then loaded for both sides instead of this one.
            item.HASelection.OptionSummary = this.GenerateOptionSummary(itmSide, selectedOptions, selectionSideInformation.SelectedInstrumentConfig, this.GetMaxWorkingSides(_ProductSelectionManager, itmSide));

            //based on IOfficeSystemHearingAid.SelectionWithFitting.FittingStateSerializer is serialized here  
            if ((aid.Fitting != null) && (aid.Fitting.Fitting != null))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlTextSerializer.Serialize(aid.Fitting.Fitting, stream, System.Text.Encoding.UTF8);
                    // The CDATA markers are part of the string value assigned here. The serializer
                    // treats the whole value, markers included, as element text.
                    item.HASelection.FittingData = "<![CDATA[" + System.Text.Encoding.UTF8.GetString(stream.ToArray()) + "]]>"; // serialized FittingStateSerializer object
                }
            }
            else
            {
                item.HASelection.FittingData = null;
            }

            // This needs item.HASelection to be non-null, which the early return above guarantees.
            this.AddEtonaAndSiblingData(aid, item);

            return item;
        }
        #endregion

        /// <summary>
        /// Gets the sides to include in option collections.
        /// </summary>
        /// <param name="selectionManager">Selection manager.</param>
        /// <param name="side">Current side.</param>
        /// <returns>Max working sides.</returns>
        private Side GetMaxWorkingSides(ProductSelectionManager selectionManager, Side side)
        {
            if (selectionManager.GetSide(Side.Left).HasSelectedInstrument && selectionManager.GetSide(Side.Right).HasSelectedInstrument)
            {
                return Side.None;
            }
            else
            {
                return side;
            }
        }

        /// <summary>
        /// Gets the warranty duration.
        /// </summary>
        /// <param name="selection">The selection.</param>
        /// <returns>Warranty duration specified.</returns>
        private HASelectionWarrantyDuration GetWarranty(IOfficeSystemSelection selection)
        {
            // Warranty must be a Warranty instance. Any duration outside One to Five throws
            // ArgumentException.
            switch (((Warranty)selection.Warranty).Duration)
            {
                case WarrantyDuration.OneYear:
                    {
                        return HASelectionWarrantyDuration.One;
                    }

                case WarrantyDuration.TwoYears:
                    {
                        return HASelectionWarrantyDuration.Two;
                    }

                case WarrantyDuration.ThreeYears:
                    {
                        return HASelectionWarrantyDuration.Three;
                    }

                case WarrantyDuration.FourYears:
                    {
                        return HASelectionWarrantyDuration.Four;
                    }

                case WarrantyDuration.FiveYears:
                    {
                        return HASelectionWarrantyDuration.Five;
                    }
                default:
                    {
                        throw new ArgumentException();
                    }
            }
        }

        /// <summary>
        /// Adds the eTona id and sibling data (if any) to the specified order item.
        /// </summary>
        /// <param name="selection">Office system selection.</param>
        /// <param name="item">Order item.</param>
        private void AddEtonaAndSiblingData(IOfficeSystemSidedSelection selection, OrderItem item)
        {
            int selectionID;
            int siblingID = -1; // default to -1 so that we can check for -1 at the end.

            // get the Sibling selection
            IOfficeSystemSidedSelection siblingSelection = selection.Sibling;
            // A sibling counts only if it is live, shares this selection's stock-item value, and
            // binaural pages are not being forced apart. Otherwise the item is sent as unpaired.
            if (siblingSelection == null || siblingSelection.IsDeleted ||
                siblingSelection.StockItem != selection.StockItem || this.M_ForceBinauralSelectionToSeperatePages)
            {
                // same as if there were no sibling
                siblingSelection = null;
            }

            // get the electronic order item
            IOfficeSystemElectronicOrderItem electronicItem = selection.ElectronicItem;
            if (electronicItem != null && electronicItem.NeedsFetch)
            {
                electronicItem.Fetch();
            }

            // get the Sibling's electronic order item
            IOfficeSystemElectronicOrderItem siblingElectronicItem = null;
            if (siblingSelection != null)
            {
                siblingElectronicItem = siblingSelection.ElectronicItem;

                if (siblingElectronicItem != null && siblingElectronicItem.NeedsFetch)
                {
                    siblingElectronicItem.Fetch();
                }
            }

            // A TransactionItemID of -1 means the item has no electronic transaction. Local
            // instance IDs are then used for both this item and its sibling, so the two IDs always
            // come from the same source.
            if (electronicItem != null && electronicItem.TransactionItemID != -1)
            {
                item.TransmittedElectronically = true;
                selectionID = electronicItem.TransactionItemID;
                if (siblingElectronicItem != null)
                {
                    // The sibling's electronic item may itself hold -1, and then the related ID is
                    // left unspecified below.
                    siblingID = siblingElectronicItem.TransactionItemID;
                }
            }
            else
            {
                item.TransmittedElectronically = false;
                selectionID = selection.InstanceID;
                if (siblingSelection != null)
                {
                    siblingID = siblingSelection.InstanceID;
                }
            }

            item.TransmittedElectronicallySpecified = true;
            item.eTonaOrderItemID = selectionID;
            item.eTonaOrderItemIDSpecified = true;

            // -1 means no usable sibling. The related ID is then zeroed and flagged as not
            // specified, so XmlSerializer omits it.
            if (siblingID == -1)
            {
                item.HASelection.RelatedeTonaOrderItemID = 0;
                item.HASelection.RelatedeTonaOrderItemIDSpecified = false;
            }
            else
            {
                item.HASelection.RelatedeTonaOrderItemID = siblingID;
                item.HASelection.RelatedeTonaOrderItemIDSpecified = true;
            }
        }

        /// <summary>
        /// Create an Order object from an Office System order object.
        /// </summary>
        /// <param name="order">OfficeSystemOrder object to convert into Order object.</param>
        /// <returns>Order object.</returns>
        public Order CreateOrder(IOfficeSystemOrder order)
        {
            Order retOrder = new Order();

            ArrayList retItems = new ArrayList();

            using (MemoryStream stream = new MemoryStream())
            {
                // Thanks to the Office System project, OrderHeader implements IOfficeSystemChild (by way
                // of IOfficeSystemOrderChild) and therefore cannot be marked as serializable. Prior,
                // OrderHeader could be marked with the [Serializable] attribut due to it not inheriting
                // anything that prevent it from being marked as such. Now, in order to get around the
                // limitation, OrderHeader will be cloned by serialization instead.
                XmlSerializer ser = new XmlSerializer(typeof(OrderHeader));
                // The header is cloned by an XML round trip. Only members that XmlSerializer
                // writes and reads survive into retOrder.OrderHeader. The stream must be rewound
                // before Deserialize, or reading starts at the end.
                ser.Serialize(stream, order.Header);
                stream.Seek(0, SeekOrigin.Begin);
                retOrder.OrderHeader = (OrderHeader)ser.Deserialize(stream);
            }

            foreach (object obj in order.OrderItems)
            {
                // cast to IOfficeSystemSelection and check for null and deletion
                IOfficeSystemSelection selection = obj as IOfficeSystemSelection;
                // Entries that are not selections, and deleted selections, are skipped without
                // error.
                if (selection != null && !selection.IsDeleted)
                {
                    OrderItem item = this.CreateOrderItem(selection);

                    // A null item means the selection was not a hearing aid, had no product
                    // selection, or its side failed to deserialize. Such items are left out of the
                    // order rather than sent empty.
                    if (item != null)
                    {
                        retItems.Add(item);
                    }
                }
            }

            retOrder.OrderItems = (OrderItem[])retItems.ToArray(typeof(OrderItem));

            return retOrder;
        }

        /// <summary>
        /// Add curve to hearing test information for order point curves.
        /// </summary>
        /// <param name="points">All the points generated from the order.</param>
        /// <param name="audiogramDoc">Audiogram XML document.</param>
        /// <param name="aGSide">Side of audiogram (left/right).</param>
        /// <param name="aGCurve">Curve type (atl, bc, ucl).</param>
        /// <param name="side">Audiogram order point side enumeration.</param>
        /// <param name="type">Audiogram order point type enumeration.</param>
        private void AddCurve(ArrayList points, XmlDocument audiogramDoc, string aGSide, string aGCurve, OrderHeaderAudiogramPureToneSide side, OrderHeaderAudiogramPureToneType type)
        {
            // The side and curve names are inserted into the XPath unescaped. They come only from
            // this class's constants.
            XmlNodeList ogPoints = audiogramDoc.SelectNodes("*/Audiogram[Side='" + aGSide + "' and Curve='" + aGCurve + "']");

            if (ogPoints.Count > 0)
            {
                // go through the curve building the curveServ
                foreach (XmlNode point in ogPoints)
                {
                    XmlNode key = point.SelectSingleNode(KEY);
                    XmlNode valueNode = point.SelectSingleNode(VALUE);
                    XmlNode audiogramPointType = point.SelectSingleNode(AUDIOGRAM_POINT_TYPE);
                    OrderHeaderAudiogramPureTone retPoint = new OrderHeaderAudiogramPureTone();
                    retPoint.Side = side;
                    retPoint.Type = type;
                    // Key, Value and AudiogramPointType must all exist on every point; a missing
                    // node throws NullReferenceException.
                    retPoint.Frequency = key.InnerText;
                    // The value is parsed with the invariant culture, so "12.5" means twelve and a
                    // half on any system locale.
                    retPoint.Value = float.Parse(valueNode.InnerText, CultureInfo.InvariantCulture);
                    // The point type is matched case-sensitively, and a name that is not defined
                    // throws ArgumentException.
                    retPoint.AudiogramPointType = (OrderHeaderAudiogramPureToneAudiogramPointType)Enum.Parse(typeof(OrderHeaderAudiogramPureToneAudiogramPointType), audiogramPointType.InnerText);
                    points.Add(retPoint);
                }
            }
        }

        /// <summary>
        /// Adds the speech recognition data into the order header object.
        /// </summary>
        /// <param name="aGDoc">Audiogram XML document.</param>
        /// <returns>OrderHeaderAudiogramSpeech array.</returns>
        private OrderHeaderAudiogramSpeech[] DefaultAudiogramSpeech(XmlDocument aGDoc)
        {
            return new OrderHeaderAudiogramSpeech[]{
                    this.PopulateSpeech(aGDoc, LEFT, OrderHeaderAudiogramSpeechType.Left),
                    this.PopulateSpeech(aGDoc, RIGHT, OrderHeaderAudiogramSpeechType.Right),
                    this.PopulateSpeech(aGDoc, BIN, OrderHeaderAudiogramSpeechType.Binaural)
                };
        }

        /// <summary>
        /// Populate the speech values into the hearing test object.
        /// </summary>
        /// <param name="aGDoc">Audiogram XML document.</param>
        /// <param name="aGSide">Side of audiogram (Left/Right).</param>
        /// <param name="spSide">Speech order point side enumeration.</param>
        /// <returns>OrderHeaderAudiogramSpeech populated with values.</returns>
        private OrderHeaderAudiogramSpeech PopulateSpeech(XmlDocument aGDoc, string aGSide, OrderHeaderAudiogramSpeechType spSide)
        {
            OrderHeaderAudiogramSpeech speech = new OrderHeaderAudiogramSpeech();
            speech.Type = spSide;
            // BIN selects the binaural speech entry; Left and Right select the per-ear entries.
            XmlNode speechData = aGDoc.SelectSingleNode("*/Speech[Side='" + aGSide + "']");

            if (speechData != null)
            {
                XmlNode srt = speechData.SelectSingleNode(SRT);
                XmlNode mcl = speechData.SelectSingleNode(MCL);
                XmlNode ucl = speechData.SelectSingleNode(UCL);

                // An empty, missing or rejected value becomes -32767, the marker for no value. The
                // same marker is used for all three fields when the side has no Speech node.
                if (srt != null && srt.InnerText != string.Empty && CommonFittingDataFunctions.VerifyAudiogramPointValue(srt.InnerText))
                {
                    speech.SRT = (float)double.Parse(srt.InnerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    speech.SRT = -32767;
                }

                if (mcl != null && mcl.InnerText != string.Empty && CommonFittingDataFunctions.VerifyAudiogramPointValue(mcl.InnerText))
                {
                    speech.MCL = (float)double.Parse(mcl.InnerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    speech.MCL = -32767;
                }

                if (ucl != null && ucl.InnerText != string.Empty && CommonFittingDataFunctions.VerifyAudiogramPointValue(ucl.InnerText))
                {
                    speech.UCL = (float)double.Parse(ucl.InnerText, CultureInfo.InvariantCulture);
                }
                else
                {
                    speech.UCL = -32767;
                }
            }
            else
            {
                speech.SRT = -32767;
                speech.MCL = -32767;
                speech.UCL = -32767;
            }

            return speech;
        }

        /// <summary>
        /// Find the specified preference description that matches the supplied value.
        /// </summary>
        /// <param name="table">The preduference item to search.</param>
        /// <param name="val">The value to use for finding the matching description.</param>
        /// <returns>
        /// A string object that contains the description of the specified item.
        /// </returns>
        private string GetPreference(DataTable table, object val)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row[VALUE].Equals(val))
                {
                    // The first row with a matching value wins, and its Name is translated before
                    // it is returned.
                    return UITranslator.GetString(row[NAME].ToString());
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Generates an <see cref="HASelection"/> object for the specified aid.
        /// </summary>
        /// <param name="side">The side of the selection to generate.</param>
        /// <param name="selectionManager">The selection manager to use.</param>
        /// <returns>
        /// An object containing the specified data from the <see cref="ProductSelectionManagerState"/>.
        /// </returns>
        public HASelection GenerateHASelectionSummary(Side side, ProductSelectionManager selectionManager)
        {
            if(selectionManager == null)
            {
                // The reported parameter name is "selection", not the actual parameter name.
                throw new ArgumentNullException("selection");
            }

            ProductSelectionSideBase selectionSideInformation = selectionManager.GetSide(side);

            // A side whose deserialization failed yields null rather than a partial selection;
            // callers drop the item on null.
            if (selectionSideInformation.AttemptedDeserializationSuccessful == false)
            {
                return null;
            }

            HASelection selection = new HASelection();
            AudiologyInstrumentConfig config = selectionSideInformation.SelectedInstrumentConfig;

            // A matrix is required, because CreateMatrix reads its gain, output and slope.
            if (config.Matrix == null)
            {
                throw new ArgumentException("The audiology instriment config does not have a matrix specified", "config");
            }

            selection.CircuitFeaturePackage = this.CreateCircuitFeaturePackage(config.CircuitFeaturePackageID);
            selection.DesignGroup = this.CreateDesignGroup(config.DesignGroupID);
            selection.Matrix = this.CreateMatrix(config.Matrix);
            selection.ProductFamily = this.CreateProductFamily(config.ProductFamilyID);
            selection.ProductLine = this.CreateProductLine(config.ProductLineIncludeID, config.Style);
            selection.Style = this.CreateStyle(config.StyleID, config.ProductLineIncludeID, config.CircuitFeaturePackageID);
            selection.DeviceRange = this.GenerateDeviceRange(selectionManager, side);
            selection.SummaryDescription = selectionManager.GetSide(side).SelectedInstrumentCircuitDescription;
            // The side is converted through the office-system side, so it matches the side values
            // used elsewhere in the order.
            selection.Side = SideUtil.GetHASelectionSide(SideUtil.GetOfficeSystemSide(side));

            return selection;
        }

        /// <summary>
        /// Creates the HA Selection matrix.
        /// </summary>
        /// <param name="configMatrix">The Audiology Instrument Configuration matrix.</param>
        /// <returns>A populated HA Selection matrix.</returns>
        private HASelectionMatrix CreateMatrix(Matrix configMatrix)
        {
            // Gain and output are written with the invariant culture, so decimals use a period.
            // The power rating is always empty here.
            return new HASelectionMatrix()
            {
                Gain = configMatrix.Gain.ToString(CultureInfo.InvariantCulture), 
                Output = configMatrix.Output.ToString(CultureInfo.InvariantCulture), 
                Slope = configMatrix.Slope, 
                Description = configMatrix.ToString(), 
                PowerRating = ""
            };
        }

        /// <summary>
        /// Creates the design group.
        /// </summary>
        /// <param name="designGroupID">The design group ID.</param>
        /// <returns>A populated HA Selection DesignGroup.</returns>
        private HASelectionDesignGroup CreateDesignGroup(int designGroupID)
        {
            HASelectionDesignGroup group = new HASelectionDesignGroup();
            group.ID = designGroupID;
            group.Description = "We really don't know";
            group.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_DesignGroup_{0}", group.ID);

            return group;
        }

        /// <summary>
        /// Creates the circuit feature package.
        /// </summary>
        /// <param name="circuitFeaturePackageID">The circuit feature package ID.</param>
        /// <returns>A HAS election circuit feature package.</returns>
        private HASelectionCircuitFeaturePackage CreateCircuitFeaturePackage(int circuitFeaturePackageID)
        {
            HASelectionCircuitFeaturePackage package = new HASelectionCircuitFeaturePackage();
            package.ID = circuitFeaturePackageID;
            package.Description = Enum.Format(typeof(CircuitFeaturePackageID), package.ID, "G");
            package.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_CurcuitFeaturePackage_{0}", package.ID);

            return package;
        }

        /// <summary>
        /// Creates the style.
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        /// <param name="productLineIncludeID">The product line include ID.</param>
        /// <param name="circuitFeaturePackageID">The circuit feature package id.</param>
        /// <returns>A HASelectionStyle object.</returns>
        private HASelectionStyle CreateStyle(int styleID, int productLineIncludeID, int circuitFeaturePackageID)
        {
            HASelectionStyle style = new HASelectionStyle();
            style.ID = styleID;
            style.Description = Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(style.ID, productLineIncludeID, circuitFeaturePackageID);
            style.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_Style_{0}", style.ID);

            return style;
        }

        /// <summary>
        /// Creates the product line from the specified values.
        /// </summary>
        /// <param name="productLineIncludeID">The product line include ID.</param>
        /// <param name="style">The style id.</param>
        /// <returns>A HASelectionProductLine.</returns>
        private HASelectionProductLine CreateProductLine(int productLineIncludeID, Style style)
        {
            HASelectionProductLine current = new HASelectionProductLine();
            current.ID = productLineIncludeID;
            current.Description = Naming.GetMasterProductLineName_FromProductLineIncludeID(current.ID, style);
            current.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductLine_{0}", current.ID);

            return current;
        }

        /// <summary>
        /// Creates the product line from the specified value, specifically for Earmolds.
        /// </summary>
        /// <param name="productLineIncludeID">The product line include ID.</param>
        /// <returns>A HASelectionProductLine.</returns>
        private HASelectionProductLine CreateEarmoldProductLine(int productLineIncludeID)
        {
            HASelectionProductLine current = new HASelectionProductLine();
            current.ID = productLineIncludeID;
            current.Description = Naming.GetMasterEarmoldProductLineName_FromProductLineIncludeID(current.ID);
            current.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductLine_{0}", current.ID);

            return current;
        }

        /// <summary>
        /// Creates the product family from the productFamily id.
        /// </summary>
        /// <param name="productFamilyID">The product family id.</param>
        /// <returns>A HASelectionProductFamily object.</returns>
        private HASelectionProductFamily CreateProductFamily(int productFamilyID)
        {
            HASelectionProductFamily family = new HASelectionProductFamily();
            family.ID = productFamilyID;
            family.Description = "N/A";
            family.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductFamily_{0}", family.ID);

            return family;
        }

        /// <summary>
        /// Generates the devices range portion of an <see cref="HASelection"/> object.
        /// </summary>
        /// <param name="selectionManager">The selection manager to use.</param>
        /// <param name="side">The side to generate for.</param>
        /// <returns>A <see cref="HASelectionRange"/> object that contains the low and high devices ranges.</returns>
        private HASelectionRange[] GenerateDeviceRange(ProductSelectionManager selectionManager, Side side)
        {
            Curve upper, lower;

            upper = selectionManager.GetSide(side).SelectedInstrumentFittingRange.UpperCurve;
            lower = selectionManager.GetSide(side).SelectedInstrumentFittingRange.LowerCurve;
            // The range array is sized by the upper curve alone, so every upper frequency yields
            // exactly one entry, whether or not the lower curve has it.
            HASelectionRange[] devices = new HASelectionRange[upper.Count];

            for (int x = 0; x < upper.Count; x++)
            {
                HASelectionRange item = new HASelectionRange();
                item.Frequency = upper.GetKey(x);
                item.High = (float)upper.Values[x];
                // The low value is taken only when both curves carry the same frequency at this
                // index; otherwise it is -1. For example, upper keys {250, 500} and lower keys
                // {250, 750} give Low = lower[0] at 250 and Low = -1 at 500. The lower curve must
                // have at least as many points as the upper one, or GetKey throws.
                item.Low = (float)((upper.GetKey(x) == lower.GetKey(x)) ? lower.GetByIndex(x) : -1);
                devices[x] = item;
            }

            return devices;
        }

        /// <summary>
        /// Generates the option section of the order summary.
        /// </summary>
        /// <param name="side">The side of the instument to generate for.</param>
        /// <param name="optionManager">The Option Manager instance to pull data from.</param>
        /// <param name="config">The selected Hearing Aid config.</param>
        /// <param name="maxWorkingSide">Maximum working side for building option collection.</param>
        /// <returns>Returns a full OrderItem.OptionSummary object.</returns>
        private OptionSummaryOptions[] GenerateOptionSummary(Side side, OptionManager optionManager, AudiologyInstrumentConfig config, Side maxWorkingSide)
        {
            // The array is sized from the same selected-options list that the loop walks, so every
            // slot is filled exactly once.
            OptionSummaryOptions[] optionSummaryOptions = new OptionSummaryOptions[optionManager.SelectedOptionsPerSide(side).Count];
            int optionSummaryOptionsIndex = 0;

            OptionManager currentOptionManager = new OptionManager();
            // The defaults are loaded for this instrument's matrix, the current audiogram and the
            // design group. An option counts as a default only if it appears in this freshly
            // loaded set.
            currentOptionManager.LoadOptionsPerSide(side, maxWorkingSide, config.StyleID, config.ProductLineIncludeID, config.ProductFamilyID, config.Matrix.Output, config.Matrix.Gain, config.Matrix.Slope, false, AudiogramManager.Instance.CurrentAudiogram, config.DesignGroupID, 0, 0, 0, DateTime.Today);
            SelectedOptions allOptions = currentOptionManager.SelectedOptionsPerSide(side);

            // Loop each option added by the user (from the state passed to the helper).
            foreach (SelectedOption option in optionManager.SelectedOptionsPerSide(side))
            {
                OptionSummaryOptions optionSummaryOption = new OptionSummaryOptions();

                OptionSummaryOptionsGroup optionSummaryOptionsGroup = new OptionSummaryOptionsGroup();
                OptionSummaryOptionsOption optionSummaryOptionsOption = new OptionSummaryOptionsOption();

                optionSummaryOptionsOption.ID = option.ID;
                optionSummaryOptionsOption.Description = option.Description;
                optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", option.ID);
                // IsDefaultValue is true when the user's option is also among the loaded defaults.
                optionSummaryOptionsOption.IsDefaultValue = (allOptions.Find(option.ID) != null);

                // GroupID must be stored as a boxed int; any other type makes the unboxing cast
                // throw.
                optionSummaryOptionsGroup.ID = (int)option.ExtendedProperties["GroupID"];

                OptionProperty prop = optionManager.FetchPropertyPerOptionGroupID(optionSummaryOptionsGroup.ID, side);
                optionSummaryOptionsGroup.Description = prop.Name;
                optionSummaryOptionsGroup.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroup.ID);

                optionSummaryOption.Group = optionSummaryOptionsGroup;
                optionSummaryOption.Option = optionSummaryOptionsOption;

                optionSummaryOptions[optionSummaryOptionsIndex] = optionSummaryOption;

                optionSummaryOptionsIndex += 1;
            }

            return optionSummaryOptions;
        }

        /// <summary>
        /// Generates the option section of the order summary.AP/Bundles are handled with a special subset of information
        /// </summary>
        /// <param name="side">The side of the instument to generate for.</param>
        /// <param name="optionManager">The Option Manager instance to pull data from.</param>
        /// <param name="config">The selected Hearing Aid config.</param>
        /// <param name="maxWorkingSide">Maximum working side for building option collection.</param>
        /// <returns>Returns a full OrderItem.OptionSummary object.</returns>
        private OptionSummaryOptions[] GenerateOptionSummary(Side side, OptionManager optionManager, AudiologyEarmoldConfig config, Side maxWorkingSide)
        {
            OptionSummaryOptions[] optionSummaryOptions = new OptionSummaryOptions[optionManager.SelectedOptionsPerSide(side).Count];
            int optionSummaryOptionsIndex = 0;

            OptionManager currentOptionManager = new OptionManager();
            // The earmold variant loads defaults with no matrix, no audiogram and -1 limits, so
            // only style, product line and family affect which options count as defaults.
            currentOptionManager.LoadOptionsPerSide(side, maxWorkingSide, config.StyleID, config.ProductLineIncludeID, config.ProductFamilyID, 0, 0, null, true, null, -1, -1, -1, -1, DateTime.Today);
            SelectedOptions allOptions = currentOptionManager.SelectedOptionsPerSide(side);

            // Loop each option added by the user (from the state passed to teh helper).
            foreach (SelectedOption option in optionManager.SelectedOptionsPerSide(side))
            {
                OptionSummaryOptions optionSummaryOption = new OptionSummaryOptions();

                OptionSummaryOptionsGroup optionSummaryOptionsGroup = new OptionSummaryOptionsGroup();
                OptionSummaryOptionsOption optionSummaryOptionsOption = new OptionSummaryOptionsOption();

                optionSummaryOptionsOption.ID = option.ID;
                optionSummaryOptionsOption.Description = option.Description;
                optionSummaryOptionsOption.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOption_{0}", option.ID);
                optionSummaryOptionsOption.IsDefaultValue = (allOptions.Find(option.ID) != null);

                optionSummaryOptionsGroup.ID = (int)option.ExtendedProperties["GroupID"];

                OptionProperty prop = optionManager.FetchPropertyPerOptionGroupID(optionSummaryOptionsGroup.ID, side);
                optionSummaryOptionsGroup.Description = prop.Name;
                optionSummaryOptionsGroup.ResourceID = string.Format(CultureInfo.InvariantCulture, "PC_ProductOptionGroup_{0}", optionSummaryOptionsGroup.ID);

                optionSummaryOption.Group = optionSummaryOptionsGroup;
                optionSummaryOption.Option = optionSummaryOptionsOption;

                optionSummaryOptions[optionSummaryOptionsIndex] = optionSummaryOption;

                optionSummaryOptionsIndex += 1;
            }

            return optionSummaryOptions;
        }

        /// <summary>
        /// Creates the xml string representation of the current Order Item.
        /// </summary>
        /// <param name="officeSystemOrder">A valid OfficeSystem order.</param>
        /// <returns>
        /// An XmlString representation of an Order.
        /// </returns>
        public string CreateOrderXmlString(IOfficeSystemOrder officeSystemOrder)
        {
            // The writer and stream are closed in the finally block whether serialization succeeds
            // or throws.
            MemoryStream fs = null;  
            XmlTextWriter writer = null;
            string xmlNameSpace = NAMESPACE;

            Order order = this.CreateOrder(officeSystemOrder);

            if (order != null && order.OrderHeader != null)
            {
                // This replaces the display version that CreateOrderHeader wrote and also sets the
                // marketing version. It happens before serialization, so the XML carries these
                // values.
                order.OrderHeader.SoftwareVersion = this.VersionNumberProvider.InspireAssemblyVersion;
                order.OrderHeader.MarketingVersion = this.VersionNumberProvider.PFSVersionDisplayShort;
            }

            // The attribute lookup is inherited-aware, and an empty result leaves the default
            // NAMESPACE in place.
            object[] attributes = order.GetType().GetCustomAttributes(new XmlRootAttribute().GetType(), true);
            try
            {
                fs = new MemoryStream();
                // The writer encodes with UTF-7, and the bytes are decoded with Encoding.UTF7
                // below. The two encodings must stay the same, or the returned string will not
                // match what was written.
                writer = new XmlTextWriter(fs, new UTF7Encoding(true));

                XmlSerializer serial = new XmlSerializer(order.GetType());

                // look for the namespace for this order.
                // NOTE: should always be there since it resided in the xsd file, 
                // this is just in case
                if (attributes.Length != 0)
                {
                    xmlNameSpace = ((XmlRootAttribute)attributes[0]).Namespace;
                }

                // The single prefix NS is bound to the namespace from the Order type's XmlRoot
                // attribute. NAMESPACE is used only when the type carries no such attribute.
                XmlSerializerNamespaces urlSpaces = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(NS, xmlNameSpace) });

                serial.Serialize(writer, order, urlSpaces);

                // Decoding happens before the finally block closes the writer, so the serializer
                // output must already be in the stream by this point.
                return Encoding.UTF7.GetString(fs.ToArray());
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }

                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Gets the public data for an office system order.
        /// </summary>
        /// <param name="order">An Office System order.</param>
        /// <returns>An XML object representing the public data for the order.</returns>
        public XmlDocument GetPublicData(IOfficeSystemElectronicOrder order)
        {
            IOfficeSystemClient currentClient = OfficeSystemRoot.Instance.CurrentClient;
            Assembly assembly = typeof(IActionWrapper).Assembly;
            // The template must contain every node selected below. SelectSingleNode returns null
            // for a missing path, and setting InnerText on it then throws.
            XmlDocument doc = OfficeSystemLibrary.Instance.LoadXMLFromResourceStream(assembly, "Zenrovio.Inspire.OfficeSystem.Noah3Compatibility.TransactionPublicDataTemplate.xml");

            // This is the version of the assembly containing this class, not the display version
            // used in the order header.
            doc.SelectSingleNode("TransactionData/OrderSoftware_Version").InnerText = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            doc.SelectSingleNode("TransactionData/TransactionID").InnerText = XmlConvert.ToString(order.TransactionID);
            doc.SelectSingleNode("TransactionData/DatabaseID").InnerText = order.DatabaseID;
            doc.SelectSingleNode("TransactionData/ModuleID").InnerText = XmlConvert.ToString(ManufacturerInfos.Instance.InspireManufacturerInfo.ModuleID);

            doc.SelectSingleNode("TransactionData/Product_Order_Notes").InnerText = order.Header.SpecialInstructions;
            doc.SelectSingleNode("TransactionData/Location[Location_Type='Ship_To']/Account_Number").InnerText = order.Header.ShippingAccountNumber;
            doc.SelectSingleNode("TransactionData/Location[Location_Type='Bill_To']/Account_Number").InnerText = order.Header.BillingAccountNumber;

            if(currentClient != null)
            {
                doc.SelectSingleNode("TransactionData/Patient_Information/Patient_First_Name").InnerText = currentClient.FirstName;
                doc.SelectSingleNode("TransactionData/Patient_Information/Patient_Last_Name").InnerText = currentClient.LastName;
            }
            else
            {
                // With no current client, the first name is set to "STOCK" and the last name keeps
                // the template's value.
                doc.SelectSingleNode("TransactionData/Patient_Information/Patient_First_Name").InnerText = "STOCK";
            }

            doc.SelectSingleNode("TransactionData/Manufacturer_Name").InnerText = ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerName;

            return doc;
        }

        /// <summary>
        /// Gets the public data for an office system product order item.
        /// </summary>
        /// <param name="orderItem">An office system product order item.</param>
        /// <returns>An XML object representing the public data for the product order item.</returns>
        public XmlDocument GetPublicData(IOfficeSystemElectronicOrderItem orderItem)
        {
            Assembly assembly = typeof(IActionWrapper).Assembly;

            // get the template and stuff values
            XmlDocument doc = OfficeSystemLibrary.Instance.LoadXMLFromResourceStream(assembly, "Zenrovio.Inspire.OfficeSystem.Noah3Compatibility.ProductOrderPublicDataTemplate.xml");

            doc.SelectSingleNode("Product_Item/Style").InnerText = this.GetStyle(orderItem);
            doc.SelectSingleNode("Product_Item/TransactionID").InnerText = XmlConvert.ToString(orderItem.TransactionID);
            doc.SelectSingleNode("Product_Item/TransactionItemID").InnerText = XmlConvert.ToString(orderItem.TransactionItemID);
            doc.SelectSingleNode("Product_Item/Product_Type").InnerText = this.GetProductType(orderItem);
            doc.SelectSingleNode("Product_Item/Description").InnerText = orderItem.FullDescription;

            // The product number is the paper selection's ProductName.
            doc.SelectSingleNode("Product_Item/Product_Number").InnerText = orderItem.PaperSelection.ProductName;
            doc.SelectSingleNode("Product_Item/Quantity").InnerText = XmlConvert.ToString(orderItem.PaperSelection.Quantity);

            return doc;
        }

        /// <summary>
        /// Gets the product type for an office selection product order.
        /// </summary>
        /// <param name="eOrderItem">An office system electronic order item.</param>
        /// <returns>A string representing the product type.</returns>
        private string GetProductType(IOfficeSystemElectronicOrderItem eOrderItem)
        {
            IOfficeSystemSelection selection = eOrderItem.PaperSelection;

            if (selection is IOfficeSystemSidedSelection)
            {
                if (((IOfficeSystemSidedSelection)selection).Side == OfficeSystemSide.Left)
                {
                    return eTONAProductType.Left_Ear_Instrument.ToString();
                }
                else if (((IOfficeSystemSidedSelection)selection).Side == OfficeSystemSide.Right)
                {
                    return eTONAProductType.Right_Ear_Instrument.ToString();
                }
            }

            // Unsided selections, and sided ones with neither Left nor Right, are reported as
            // Stock.
            return eTONAProductType.Stock.ToString();
        }

        /// <summary>
        /// Gets the style from an electronic order item.
        /// </summary>
        /// <param name="orderItem">An electronic order item.</param>
        /// <returns>A <see cref="TransactionItemStyle"/> object.</returns>
        private string GetStyle(IOfficeSystemElectronicOrderItem orderItem)
        {
            IOfficeSystemSelection selection = orderItem.PaperSelection;

            // check for a hearing aid
            if (selection is IOfficeSystemHearingAid)
            {
                string xmlData = string.Empty;
                XmlDocument doc = new XmlDocument();
                ProductSelectionManagerState state = (ProductSelectionManagerState)((IOfficeSystemHearingAid)selection).Selection;

                // get the side
                if (orderItem.Side == OfficeSystemSide.Left)
                {
                    xmlData = state.LeftSideXMLSerialization;
                }
                else if (orderItem.Side == OfficeSystemSide.Right)
                {
                    xmlData = state.RightSideXMLSerialization;
                }

                // A side other than Left or Right leaves xmlData empty, and the item is reported
                // as Stock.
                if (xmlData != string.Empty)
                {
                    doc.LoadXml(xmlData);

                    // The style is read from the StyleID element's Value attribute and must parse
                    // as an integer. A missing node or attribute throws.
                    Style style = (Style)XmlConvert.ToInt32(doc.SelectSingleNode("Zenrovio.Hia.Fitting.ProductSelection.ProductSelectionSide/StyleID").Attributes[VALUE].Value);

                    switch (style)
                    {
                        case Style.BteReceiverInTheCanal:
                        case Style.BestCanalReceiver:
                        case Style.BestReceiverInTheEar:
                        case Style.CicReceiverInTheCanal:
                        case Style.MicroRitReceiverInTheCanal:
                        case Style.RitReceiverInTheCanal:
                            return eTONAOrderItemStyle.BTE.ToString();

                        case Style.CIC:
                            return eTONAOrderItemStyle.CIC.ToString();

                        case Style.HalfShell:
                            return eTONAOrderItemStyle.Half_Shell.ToString();

                        case Style.Canal:
                            return eTONAOrderItemStyle.Canal.ToString();

                        case Style.ITE:
                            return eTONAOrderItemStyle.ITE.ToString();

                        case Style.LowProfile:
                            return eTONAOrderItemStyle.Low_Profile.ToString();

                        case Style.MiniCanal:
                            return eTONAOrderItemStyle.Mini_Canal.ToString();

                        default:
                            // Isk is outside the switch cases but is reported as BTE, like the
                            // receiver styles. Every other unlisted style falls through to Stock.
                            if (style == Style.Isk)
                            {
                                // ISK = Insert Ear Hook
                                return eTONAOrderItemStyle.BTE.ToString();
                            }

                            break;
                    }
                }
            }

            return eTONAOrderItemStyle.Stock.ToString();
        }

        /// <summary>
        /// Gets the version number provider.
        /// </summary>
        /// <value>The version number provider.</value>
        private VersionNumberProvider VersionNumberProvider
        {
            get
            {
                // The provider is created on first use and kept for the builder's lifetime, so
                // later manager or version changes are not picked up.
                if (_versionNumberProvider == null)
                {
                    _versionNumberProvider = new VersionNumberProvider(PFSVersionManager.Instance.Manufacturer, PFSVersionManager.Instance.VersionDisplayText);
                }

                return _versionNumberProvider;
            }
        }
        #endregion
    }
}
