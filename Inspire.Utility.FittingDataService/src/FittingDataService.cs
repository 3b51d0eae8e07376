/*
 * Validates raw numeric and text fitting parameters received over WCF, converts them to the
 * audiology enums and a Matrix, asks GetInstrument to build an instrument, sets its side and
 * returns the instrument's serialized string. Each failed check throws a FaultException wrapping
 * an ArgumentException, so the caller receives a typed fault instead of a generic service error.
 */
using System;
using System.ServiceModel;
using Inspire.Utility.FittingDataService.Client;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Inspire.Utility.FittingDataService
{
   

    /// <summary>
    /// Single instance context lets FittingDataServiceHost hand an already built object to
    /// ServiceHost, since WCF only accepts a singleton instance in this mode, and every call shares
    /// that one object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class FittingDataService : IFittingDataService
    {
        public string GetDeviceSerialization(
            int productFamilyId,
            string style,
            int output,
            int gain,
            int circuitFeaturePackageId,
            string side = "Left",
            string fitDepth = "Aperture")
        {
            // Integer IDs must be named members of their enum, so the casts further down cannot
            // yield an unnamed value; the text inputs are parsed ignoring case, so "left" and
            // "Left" both match.
            if (!Enum.IsDefined(typeof(ProductFamily), productFamilyId))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("The provided ProductFamilyId was invalid", "productFamilyId"));
            }

            if (!Enum.TryParse<Style>(style, true, out Style styleEnum))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("The provided Style was invalid", "styleEnum"));
            }

            if (!Enum.IsDefined(typeof(CircuitFeaturePackageID), circuitFeaturePackageId))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("The provided CircuitFeaturePackageID was invalid", "circuitFeaturePackageId"));
            }
            
            if (!Enum.TryParse<Side>(side, true, out Side sideEnum))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("The provided Side was invalid", "sideEnum"));
            }

            if (!Enum.TryParse<FitDepth>(fitDepth, true, out FitDepth fitDepthEnum))
            {
                throw new FaultException<ArgumentException>(new ArgumentException("The provided FitDepth was invalid", "fitDepthEnum"));
            }
            
            ProductFamily productFamily = (ProductFamily)productFamilyId;
            Matrix matrix = new Matrix(output, gain);
            CircuitFeaturePackageID featurePackageId = (CircuitFeaturePackageID)circuitFeaturePackageId;

            IAudiologyInstrument instrument = CommonUnitTestFunctions.UnitTestFunctions.GetInstrument(
                productFamily,
                featurePackageId,
                styleEnum,
                matrix,
                fitDepthEnum,
                false);

            // Side is applied after construction because GetInstrument takes no side argument, and
            // it must be set before Serialize so the returned string carries the requested side.
            instrument.Side = sideEnum;

                return instrument.Serialize();
        }
    }


}
