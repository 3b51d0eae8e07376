/*
 * Holds one row of a centered layout: the controls in it, their summed width and the height of the
 * tallest one. AutoLayout makes one per row index, places each row's controls left to right, and
 * moves down by MaxHeight for the next row.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System.Collections;
    using System.Windows.Forms;

    public class CenteredRowInformation
    {
        int m_rowWidth = 0;
        int m_maxControlHeight = 0;
        int m_rowNumber = -1;
        ArrayList controls = new ArrayList(10);

        public CenteredRowInformation(int rowNumber)
        {
            m_rowNumber = rowNumber;
        }

        public void AddControl(Control control)
        {
            this.controls.Add(control);
        }
        public ArrayList Controls
        {
            get
            {
                return controls;
            }
        }
        /// <summary>
        /// Returns the total from before the add; widths 40 then 60 return 0 and then 40, leaving
        /// Width at 100.
        /// </summary>
        public int IncrementWidth(int width)
        {
            int oldValue = m_rowWidth;
            m_rowWidth += width;
            return oldValue;
        }
        /// <summary>
        /// Keeps the largest height seen, starting at 0, and returns the previous maximum.
        /// </summary>
        public int CheckForMaxHeight(int height)
        {
            int oldMaxHeight = m_maxControlHeight;
            if (height > m_maxControlHeight)
            {
                m_maxControlHeight = height;
            }
            return oldMaxHeight;
        }
        public int Width
        {
            get
            {
                return m_rowWidth;
            }
        }
        public int MaxHeight
        {
            get
            {
                return m_maxControlHeight;
            }
        }
    }
}
