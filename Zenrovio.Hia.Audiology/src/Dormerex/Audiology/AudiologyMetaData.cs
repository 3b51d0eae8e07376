using System;
using System.Text;
using DSLIOWrapper;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Data that the audiology code needs to do the transformations
    /// </summary>
    public class AudiologyMetadata
    {
        #region constructors

        /// <summary>
        ///     This is used if you just need to look up the Ear Hook interactions
        /// </summary>
        public AudiologyMetadata()
        {
            // Keeps ReceiverPartName non-null for a lookup-only instance. The full constructor
            // chains here, so it also starts with an empty string.
            ReceiverPartName = String.Empty;
        }

        /// <summary>
        /// The optional curves and the DSL wrapper default to null, and transformations must cope
        /// with that. ChannelCount, EarbudType and GetCachedInsertRECD are not set here and stay at
        /// their defaults until assigned.
        /// </summary>
        public AudiologyMetadata(AcousticPlumbingItem earHook, Style style, FitDepth fitDepth,
                                 ProductFamily productFamily, FittingFormula fittingFormula, Recd_Type recdType,
                                 Reug_Type reugType, Client_Type clientType, DateTime birthDate, ModelingVent vent, bool openEar = false, Curve measuredRECDCurve = null,
                                 Curve advancedRealEarModelError = null, Curve autoRealEarModelError = null, Curve recd = null, Curve reug = null, Curve reugCurveFromAutoREM = null, 
                                 DslioMain dSLv5Wrapper = null, Gender gender = Gender.Unknown, Connector connector = Connector.None,
                                 Transducer_Type transducer_type = Transducer_Type.INSERT_TIP)
            : this()
        {
            EarHook = earHook;
            Style = style;
            FitDepth = fitDepth;
            ProductFamily = productFamily;
            FittingFormula = fittingFormula;
            RecdType = recdType;
            ReugType = reugType;
            ClientType = clientType;
            BirthDate = birthDate;
            OpenEar = openEar;
            MeasuredRECDCurve = measuredRECDCurve;
            AdvancedRealEarModelError = advancedRealEarModelError;
            AutoRealEarModelError = autoRealEarModelError;
            RECD = recd;
            REUG = reug;
            REUGCurveFromAutoREM = reugCurveFromAutoREM;
            DSLv5Wrapper = dSLv5Wrapper;
            ConnectorType = connector;
            GenderType = gender;
            VentCategory=vent;
            Transducer_Type = transducer_type;
        }

        #endregion constructors

        #region public properties

        public Connector ConnectorType { get; set; }

        public ModelingVent VentCategory { get; set; }

        public EarbudType EarbudType { get; set; }

        public Gender GenderType { get; set; }

        public AcousticPlumbingItem EarHook { get; set; }

        public Style Style { get; set; }

        public ShellCode ShellCode
        {
            // Derived from Style on every read, so it always follows the current Style.
            get { return Style.StyleToShellCode(); }
        }

        public FitDepth FitDepth { get; set; }

        public ProductFamily ProductFamily { get; set; }

        public int ChannelCount { get; set; }

        public Firmware Firmware
        {
            // Derived from ProductFamily on every read instead of being stored, so it cannot fall
            // out of step with the family.
            get { return ProductFamily.ToFirmware(); }
        }

        /// <summary>
        /// this is the fitting formula being used
        /// </summary>
        public FittingFormula FittingFormula { get; set; }

        public Recd_Type RecdType { get; set; }

        public Reug_Type ReugType { get; set; }

        public Client_Type ClientType { get; set; }

        public DateTime BirthDate { get; set; }

        public bool OpenEar { get; set; }

        /// <summary>
        /// measured RECD curve
        /// </summary>
        public Curve MeasuredRECDCurve { get; set; }

        /// <summary>
        /// real ear model error from advanced REM
        /// </summary>
        public Curve AdvancedRealEarModelError { get; set; }

        /// <summary>
        /// real ear model error from AutoREM
        /// </summary>
        public Curve AutoRealEarModelError { get; set; }

        public Curve RECD { get; set; }

        public Curve REUG { get; set; }

        /// <summary>
        /// REUG supplied by an AutoREM measurement
        /// </summary>
        public Curve REUGCurveFromAutoREM { get; set; }

        /// <summary>
        /// the DSL v5 wrapper
        /// </summary>
        public DslioMain DSLv5Wrapper { get; set; }

        /// <summary>
        /// callback that returns the cached insert RECD
        /// </summary>
        public Func<Curve> GetCachedInsertRECD { get; set; }
        /// <summary>
        /// If a Product Family has two mics it is a directional product family
        /// </summary>
        public bool HasDirectionalMic
        {
            get
            {
                string param = ProductFamily.ToString();
                // The check is by name: any ProductFamily whose enum name contains the text PDI
                // counts as directional. Renaming an enum member changes this result.
                if (param.Contains("PDI")) // ie (PDI0, PDI1, PDI2)
                    return true;
                return false;
            }
        }
        
        /// <summary>
        /// returns enum value of ProductType by matching the Style Class
        /// </summary>
        public ProductType ProductType
        {
            get
            {
                return Style.ConvertToProductType();
            }
        }

        public string ReceiverPartName { get; set; }

        public Transducer_Type Transducer_Type { get; set; }

        #endregion public properties


        #region helper method

        /// <summary>
        /// primarily a debug aid, useful, too, for automation runs
        /// </summary>
        public override string ToString()
        {
            // The capacity is only an initial size; StringBuilder grows past it when needed.
            StringBuilder sb = new StringBuilder(700); // arbitrary size - sized to fit all lines detailed below + 200 for good measure.
                                                        // WARNING: if any data is ever added in the future, please add to the lines below
            sb.Append("ProductFamily:  ").Append(ProductFamily);
            sb.Append("\r\nChannelCount:  ").Append(ChannelCount);
            sb.Append("\r\nStyle:  ").Append(Style);
            sb.Append("\r\nFit Depth:  ").Append(FitDepth);
            sb.Append("\r\nFittingFormula:  ").Append(FittingFormula);
            sb.Append("\r\nRecdType:  ").Append(RecdType);
            sb.Append("\r\nReugType:  ").Append(ReugType);
            sb.Append("\r\nClientType:  ").Append(ClientType);
            sb.Append("\r\nBirthDate:  ").Append(BirthDate);
            sb.Append("\r\nOpenEar:  ").Append(OpenEar);
            sb.Append("\r\nMeasuredRECDCurve:  ").Append(MeasuredRECDCurve);
            sb.Append("\r\nAdvancedRealEarModelError:  ").Append(AdvancedRealEarModelError);
            sb.Append("\r\nAutoRealEarModelError:  ").Append(AutoRealEarModelError);
            // EarHook is null for instances built with the lookup-only constructor, so it is
            // checked before ErrorString is called.
            if ( EarHook != null )
                sb.Append("\r\nEar hook data: ").Append( EarHook.ErrorString() );
            sb.Append("\r\nGender:  ").Append(GenderType);
            sb.Append("\r\nVent: ").Append(VentCategory);
            sb.Append("\r\nEarbud: ").Append( EarbudType);
            sb.Append("\r\nConnector: ").Append(ConnectorType);
            sb.Append("\r\nReciever Part: ").Append(ReceiverPartName);
            sb.Append("\r\nTransducer_Type ").Append(Transducer_Type);
            return sb.ToString();
        }
        #endregion
    }
}
