/*
 * Records a swap fit. For each side it keeps a source and a destination instrument, each with
 * product family, style, matrix, design group, circuit feature package and firmware config
 * version. It also records a side number and whether begin was clicked.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Example:{
    /// Side":1,
    /// Left.
    ///Source_Product_Family":"Links",
    ///Source_Style":721,
    ///Source_Matrix":"17H",
    ///Source_Design_Group":21,
    ///Source_Circuit_Feature_Package":3
    ///Destination_Product_Family":"simplicity",
    ///Destination_Style":701,
    ///Destination_Matrix":"18P",
    ///Destination_Design_Group":21,
    ///Destination_Circuit_Feature_Package":1},"
    ///Right.
    ///Source_Product_Family":"Links",
    ///Source_Style":721,
    ///Source_Matrix":"17H",
    ///Source_Design_Group":21,
    ///Source_Circuit_Feature_Package":3
    ///Destination_Product_Family":"simplicity",
    ///Destination_Style":701,
    ///Destination_Matrix":"18P",
    ///Destination_Design_Group":21,
    ///Destination_Circuit_Feature_Package":1},"
    /// "Begin_Clicked":false,
    /// 
    /// Each of the instrument version leaves will have
    /// FirmwareConfigVersion
    /// </summary>
    public class SwapFitData
    {
        /// <summary>
        /// Describes one instrument in a swap. Its strings start empty and its ints start at 0,
        /// matching values like "Links", 721 and "17H" in the summary example.
        /// </summary>
        public class SwapFitDataInstrument
        {
            public SwapFitDataInstrument()
            {
                ProductFamily = "";
                Matrix = "";
                FirmwareConfigVersion = "";
            }

            public string ProductFamily { get; set; }

            public int Style { get; set; }

            public string Matrix { get; set; }

            public int DesignGroup { get; set; }

            public int CircuitFeaturePackage { get; set; }

            public string FirmwareConfigVersion { get; set; }
        }

        public SwapFitData()
        {
            Side = 0;
            BeginClicked = false;
        }

        /// <summary>
        /// Side starts at 0, while the summary example shows 1. No mapping from these numbers to
        /// sides is defined in this class.
        /// </summary>
        public int Side { get; set; }

        public bool BeginClicked { get; set; }

        /// <summary>
        /// The constructor never creates the four instrument objects, so they stay null until
        /// assigned. Code that reads them must check for null before using their fields.
        /// </summary>
        public SwapFitDataInstrument LeftSource { get; set; }
        public SwapFitDataInstrument LeftDest { get; set; }
        public SwapFitDataInstrument RightSource { get; set; }
        public SwapFitDataInstrument RightDest { get; set; }
    }
}
