using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Identity of one device. As a struct it is copied on assignment, but all copies share one
    /// Matrix instance, so changing Matrix.Gain through one copy shows in every copy.
    /// </summary>
    public struct AudiologyInstrumentConfig
    {
        /// <summary>
        /// Its Matrix is null and its style and fit depth IDs are zero, yet StyleID still reads as
        /// Style.BTE_FillInDemoOnly.
        /// </summary>
        public static readonly AudiologyInstrumentConfig Empty = new AudiologyInstrumentConfig();

        /// <summary>
        /// Procedure to be run when the assignment of Style to IIC occurs in a context
        /// which has not explicitly stated a FitDepthID.  The default behavior is to use
        /// FitDepth.SecondBend.
        /// </summary>
        public static Func<FitDepth> DefaultFitDepth = () => Audiology.Definition.FitDepth.SecondBend;

        /// <summary>
        /// StyleID reports a zero here as Style.BTE_FillInDemoOnly.
        /// </summary>
        private int _styleID;
        /// <summary>
        /// The constructor writes this directly, so the IIC check in the FitDepthID setter does not
        /// apply to constructed values.
        /// </summary>
        private int _fitDepthID;
        private RICReceiverTypeEnum _ricRcvrType;
        private bool _isCustomHearRateReceiver;

        public int CircuitFeaturePackageID;
        public int DesignGroupID;
        public Matrix Matrix;

        private uint matrixPeak;
        private uint matrixGain;
        private string matrixSlope;
        public int ProductFamilyID;
        //ProductLineID indicates the family of styles that the device is compatible with.
        //The following ProductLines are defined for Ambar.
        //ProductLineID = 1: BTE (Used for ProductFamilyIDs Sycamore and Cedar)
        //ProductLineID = 3: All: This is used to indicate that the device is compatible with all form factors.  Mostly used for battery tray id devices in Ambar and Epsilon.
        //ProductLineID = 4:  This used to indicate that the device should be read by Ambar and Epsilon, but should be hidden to the end user.  This was added in Epsilon.
        public int ProductLineIncludeID;

        /// <summary>
        /// Method used to get the default audiology instrument configuration.
        /// </summary>
        /// <param name="productFamilyId">The desired product family.  This is required so that Core will know which DSP to use.</param>
        /// <param name="styleId">The desired style of the hearing aid.</param>
        /// <param name="matrix">A matrix which represents the device's characteristics</param>
        /// <param name="designGroupId">The design group ID of the device</param>
        /// <param name="circuitFeaturePackageId">Which circuit type</param>
        /// <param name="fitDepthId">This is the fit depth used.  NOTE: this option is only applicable to IIC's and will be 
        /// ignored for all other devices</param>
        /// <param name="productLineId">The product line to use.  If left undefined the original method for ProductLine
        /// determination will be used (the one in use when a hearing aid is used in the Aspen application.)</param>
        /// <returns>Struct containing the audiology instrument configuration.</returns>
        public AudiologyInstrumentConfig
        (
            ProductFamily productFamilyId,
            Style styleId,
            Matrix matrix,
            uint designGroupId,
            uint circuitFeaturePackageId,
            FitDepth fitDepthId,
            uint productLineId,
            RICReceiverTypeEnum ricType = RICReceiverTypeEnum.Unknown,
            bool isCustomHeartRateReceiver = false)
        {
            ProductFamilyID = (int)productFamilyId;
            _styleID = (int)styleId;
            matrixPeak = (uint)matrix.Output;
            matrixGain = (uint)matrix.Gain;
            matrixSlope = matrix.Slope;
            // A fresh Matrix is built from the copied values, so later changes to the caller's
            // matrix do not reach this config. matrix must not be null.
            Matrix = new Matrix((int)matrixPeak, (int)matrixGain, matrixSlope);
            DesignGroupID = (int)designGroupId;
            CircuitFeaturePackageID = (int)circuitFeaturePackageId;
            // Stored as given for every style. The IIC-only rule in the FitDepthID setter is not
            // applied here.
            _fitDepthID = (int)fitDepthId;
            ProductLineIncludeID = (int)productLineId;
            _ricRcvrType = ricType;
            _isCustomHearRateReceiver = isCustomHeartRateReceiver;
        }

        //Default the styleID to a BTE style when it is
        //0.  This currently only can occur when unit is freshly CC'd
        public int StyleID
        {
            get
            {
                if (this._styleID == 0)
                {
                    return (int)Style.BTE_FillInDemoOnly;
                }

                return this._styleID;
            }
            set
            {
                this._styleID = value;
                // Choosing IIC always replaces the fit depth with DefaultFitDepth(), so assign
                // StyleID before FitDepthID. Other styles keep the fit depth as it was.
                if (value == (int)Style.IIC)
                {
                    // _styleID is already IIC at this point, so the FitDepthID check passes
                    // whatever DefaultFitDepth returns.
                    FitDepthID = (int)DefaultFitDepth();
                }
            }
        }

        public int FitDepthID
        {
            get { return _fitDepthID; }
            set
            {
                // Uses the mapped StyleID, so a zero style counts as BTE and allows only Aperture.
                // The stored value is unchanged when this throws.
                if (StyleID != (int)Audiology.Definition.Style.IIC && value != (int)FitDepth.Aperture)
                {
                    throw new InvalidOperationException("Must set StyleID to Style.IIC prior to setting FitDepth to something other that FitDepth.Aperture");
                }
                _fitDepthID = value;
            }
        }

        public ProductType ProductType
        {
            get
            {
                return this.Style.ConvertToProductType();
            }
        }

        public Style Style
        {
            get
            {
                return (Style)this.StyleID;
            }
        }

        public ShellCode ShellCode
        {
            get
            {
                return this.Style.StyleToShellCode();
            }
        }

        public FitDepth FitDepth
        {
            get
            {
                return (FitDepth)FitDepthID;
            }
        }

        public ProductFamily ProductFamily
        {
            get
            {
                return (ProductFamily)this.ProductFamilyID;
            }
        }

        public ProductFamilyGroup ProductFamilyGroup
        {
            get
            {
                return this.ProductFamily.GetProductFamilyGroup();
            }
        }

        public RICReceiverTypeEnum RICReceiverType
        {
            get
            {
                return _ricRcvrType;
            }
            set
            {
                _ricRcvrType = value;
            }
        }

        public bool IsCustomHeartRateReceiver
        {
            get
            {
                return _isCustomHearRateReceiver;
            }
            set
            {
                _isCustomHearRateReceiver = value;
            }
        }

        public Firmware Firmware
        {
            get
            {
                return this.ProductFamily.ToFirmware();
            }
        }

        public static bool operator ==(AudiologyInstrumentConfig a, AudiologyInstrumentConfig b)
        {
            // Style is compared through StyleID, so a zero style equals Style.BTE_FillInDemoOnly.
            // Matrix uses its value comparison, which treats two null matrices as equal.
            return a.ProductLineIncludeID == b.ProductLineIncludeID
                && a.ProductFamilyID == b.ProductFamilyID
                && a.StyleID == b.StyleID
                && a.FitDepthID == b.FitDepthID
                && a.DesignGroupID == b.DesignGroupID
                && a.CircuitFeaturePackageID == b.CircuitFeaturePackageID
                && a.Matrix == b.Matrix
                && a.RICReceiverType == b.RICReceiverType
                && a.IsCustomHeartRateReceiver == b.IsCustomHeartRateReceiver;
        }

        public static bool operator !=(AudiologyInstrumentConfig a, AudiologyInstrumentConfig b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Only a boxed AudiologyInstrumentConfig can match. Null or any other type is unequal.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return this == (AudiologyInstrumentConfig)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "CircuitFeaturePackageID={0},DesignGroupID={1},Matrix={2},ProductFamilyID={3},ProductFamily={4},ProductLineIncludeID={5},StyleID={6},Style={7},FitDepthID={8},ProductType={9},ShellCode={10},ProductFamilyGroup={11},Firmware={12},RICRcvrType={13}",
                CircuitFeaturePackageID,
                DesignGroupID,
                Matrix,
                ProductFamilyID,
                ProductFamily,
                ProductLineIncludeID,
                StyleID,
                Style,
                FitDepthID,
                ProductType,
                ShellCode.ToString(),
                ProductFamilyGroup,
                Firmware,
                RICReceiverType.ToString(),
                IsCustomHeartRateReceiver);
        }
    }
}
