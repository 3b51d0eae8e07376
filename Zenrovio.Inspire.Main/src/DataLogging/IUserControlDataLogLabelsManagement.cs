using System.ComponentModel;
using System.Drawing;

namespace Zenrovio.Inspire.Main.DataLogging
{
    /// <summary>
    /// Interface for objects who's labels need to be managed specifically, such as: GV_RangeLabelTable
    /// </summary>
    public interface IUserControlDataLogLabelsManagement
    {
        /// <summary>
        /// Gets or sets the header label text.
        /// </summary>
        [Browsable(true)]
        [Category("Data Logging")]
        string HeaderLabelText { get; set; }

        /// <summary>
        /// Gets or sets the color of the header label.
        /// </summary>
        [Browsable(true)]
        [Category("Data Logging")]
        Color HeaderLabelColor { get; set; }
    }
}
