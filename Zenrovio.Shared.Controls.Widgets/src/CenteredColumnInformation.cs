/*
 * Holds one column of a centered layout: the controls in it, their summed height and the width of
 * the widest one. AutoLayout makes one per column index and stacks each column's controls
 * downward, centering each within MaxWidth.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    using System.Collections;
    using System.Windows.Forms;

    public class CenteredColumnInformation
    {
        int m_columnHeight = 0;
        int m_maxControlWidth = 0;
        int m_columnNumber = -1;
        ArrayList controls = new ArrayList(10);

        public CenteredColumnInformation(int columnNumber)
        {
            m_columnNumber = columnNumber;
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
        /// Returns the total from before the add; heights 20 then 30 return 0 and then 20, leaving
        /// Height at 50.
        /// </summary>
        public int IncrementHeight(int height)
        {
            int oldValue = m_columnHeight;
            m_columnHeight += height;
            return oldValue;
        }
        /// <summary>
        /// Keeps the largest width seen, starting at 0, and returns the previous maximum.
        /// </summary>
        public int CheckForMaxWidth(int width)
        {
            int oldMaxWidth = m_maxControlWidth;
            if (width > m_maxControlWidth)
            {
                m_maxControlWidth = width;
            }
            return oldMaxWidth;
        }
        public int Height
        {
            get
            {
                return m_columnHeight;
            }
        }
        public int MaxWidth
        {
            get
            {
                return m_maxControlWidth;
            }
        }
    }
}
