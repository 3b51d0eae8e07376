using System.Drawing;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Holds all the default colors that should be used for the/a curve.
    /// </summary>
    /// <remarks>
    /// This list was created to centralize the default colors used for each curve type across the different graphs 
    /// and also provide enough different curves in the case of the multi-people graph.
    /// </remarks>
    public static class GraphCurveColors
    {
        /// <summary>
        /// Gets the mpo color.
        /// </summary>
        /// <value>The mpo.</value>
        public static readonly Color Mpo = Color.FromArgb(255, 39, 39, 39);

        /// <summary>
        /// Gets the loud color.
        /// </summary>
        /// <value>The loud.</value>
        public static readonly Color Loud = Color.FromArgb(255, 87, 87, 87);

        /// <summary>
        /// Gets the avg color.
        /// </summary>
        /// <value>The avg.</value>
        public static readonly Color Avg = Color.FromArgb(255, 132, 191, 68);

        /// <summary>
        /// Gets the soft color.
        /// </summary>
        /// <value>The soft.</value>
        public static readonly Color Soft = Color.FromArgb(255, 55, 109, 181);
    }
}
