using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// A RIC matrix together with the receiver type it is offered for. It compares as a Matrix.
    /// </summary>
    public class RICReceiverMatrix : Matrix
    {
        public RICReceiverMatrix(Matrix matrix)
            : this(matrix, RICReceiverTypeEnum.Standard)
        {
        }

        public RICReceiverMatrix(Matrix matrix, RICReceiverTypeEnum ricRcvrType)
            : base(matrix.Output, matrix.Gain, matrix.Slope)
        {
            RICRcvrType = ricRcvrType;
        }

        /// <summary>
        /// The receiver type this matrix is offered for.
        /// </summary>
        public RICReceiverTypeEnum RICRcvrType { get; set; }

        /// <summary>
        /// The matrix text followed by the receiver type, e.g. "118/52/03 (Standard)": it tells apart
        /// equal matrices offered for different receiver types.
        /// </summary>
        public string ToStringWithType()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1})", ToString(), RICRcvrType);
        }
    }
}
