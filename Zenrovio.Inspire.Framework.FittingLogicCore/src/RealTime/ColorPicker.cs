/*
 * Hands out curve colours in a fixed rotating order, each paired with a display name.
 * ColorDescription is an immutable colour-and-name pair. ColorPicker holds a list of them plus a
 * cursor, and each read of NextColorDescription returns the entry at the cursor and moves it on.
 * After the last entry it starts again at the first. RealTimeCaptureColorPicker swaps in its own
 * list with translated names, and the same cursor logic then runs over that shorter list.
 */
using System.Drawing;
using Zenrovio.Inspire.Framework.FittingLogicCore.Extensions;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Read-only pairing of a colour with a name; both values are fixed by the public constructor
    /// and never change afterwards.
    /// </summary>
    public class ColorDescription
    {
        private Color m_color;
        private string m_colorName;

        #region Constructors
        private ColorDescription()
        { }

        public ColorDescription(Color color, string colorName)
        {
            m_color = color;
            m_colorName = colorName;
        }
        #endregion

        #region Properties
        public Color Color
        {
            get
            {
                return m_color;
            }
        }

        public string ColorName
        {
            get
            {
                return m_colorName;
            }
        }
        #endregion

    }


    /// <summary>
    /// Cycles through m_masterColors. An instance keeps its own position, so two pickers hand out
    /// colours independently of each other.
    /// </summary>
    public class ColorPicker
    {
        #region Member Variables
        /// <summary>
        /// The base list has 24 entries, all with empty names. It is protected so a derived class
        /// can replace it wholesale in its constructor.
        /// </summary>
        protected ColorDescription[] m_masterColors = new ColorDescription[] {
            new ColorDescription(Color.Firebrick, string.Empty),
            new ColorDescription(Color.DarkOrange, string.Empty),
            new ColorDescription(Color.MediumOrchid, string.Empty),
            new ColorDescription(Color.LightCoral, string.Empty),
            new ColorDescription(Color.ForestGreen, string.Empty),
            new ColorDescription(Color.Gold, string.Empty),
            new ColorDescription(Color.DodgerBlue, string.Empty),
            new ColorDescription(Color.DarkKhaki, string.Empty),
            new ColorDescription(Color.DarkCyan, string.Empty),
            new ColorDescription(Color.DarkRed, string.Empty),
            new ColorDescription(Color.MidnightBlue, string.Empty),
            new ColorDescription(Color.PowderBlue, string.Empty),
            new ColorDescription(Color.OrangeRed, string.Empty),
            new ColorDescription(Color.SteelBlue, string.Empty),
            new ColorDescription(Color.SaddleBrown, string.Empty),
            new ColorDescription(Color.SeaGreen, string.Empty),
            new ColorDescription(Color.SlateGray, string.Empty),
            new ColorDescription(Color.Sienna, string.Empty),
            new ColorDescription(Color.Plum, string.Empty),
            new ColorDescription(Color.MediumPurple, string.Empty),
            new ColorDescription(Color.Chocolate, string.Empty),
            new ColorDescription(Color.CadetBlue, string.Empty),
            new ColorDescription(Color.DeepPink, string.Empty),
            new ColorDescription(Color.OliveDrab, string.Empty)
        };

        /// <summary>
        /// Index of the entry the next read will return. It can go one past the end; the getter
        /// wraps it before indexing.
        /// </summary>
        private int m_currentColorIndex = 0;
        #endregion

        #region Constructors
        public ColorPicker()
        { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Makes the next NextColorDescription read return the first entry again.
        /// </summary>
        public void Reset()
        {
            m_currentColorIndex = 0;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Reading this property changes state: every read moves the cursor on, so reading it twice
        /// in a row skips an entry. For example, with the 24-entry base list, the 25th read returns
        /// the first entry again.
        /// </summary>
        public ColorDescription NextColorDescription
        {
            get
            {
                // The wrap happens before indexing and is checked against the current array
                // length. This keeps the index in range even when the list has been replaced by a
                // shorter one.
                if (m_currentColorIndex >= m_masterColors.Length)
                {
                    m_currentColorIndex = 0;
                }

                ColorDescription color = m_masterColors[m_currentColorIndex];
                m_currentColorIndex++;

                return color;
            }
        }
        #endregion
    }

    public class RealTimeCaptureColorPicker : ColorPicker
    {
        #region Constructors
        /// <summary>
        /// The base field initializer runs before this body, so the 24-entry list is built and then
        /// replaced by these 10 entries. The names are looked up through UITranslator each time a
        /// picker is constructed.
        /// </summary>
        public RealTimeCaptureColorPicker()
        {
            m_masterColors = new ColorDescription[] {
                new ColorDescription(Color.FromArgb(0, 0, 0), UITranslator.GetString(InspireStringEnums.InspireStringKeys.MatchStaticTarget)),
                new ColorDescription(Color.FromArgb(51, 153, 51), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_F)),
                new ColorDescription(Color.FromArgb(51, 204, 255), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_G)),
                new ColorDescription(Color.FromArgb(51, 0, 153), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_H)),
                new ColorDescription(Color.FromArgb(153, 51, 153), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_I)),
                new ColorDescription(Color.FromArgb(255, 51, 255), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_J)),
                new ColorDescription(Color.FromArgb(255, 0, 51), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_K)),
                new ColorDescription(Color.FromArgb(255, 153, 0), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_L)),
                new ColorDescription(Color.FromArgb(255, 255, 102), UITranslator.GetString(InspireStringEnums.InspireStringKeys.CurveColorTitleLetter_M)),
                new ColorDescription(Color.FromArgb(113, 0, 225), UITranslator.GetString(InspireStringEnums.InspireStringKeys.RealTimeCaptureOverlayCurveColor))
            };
        }
        #endregion
    }
}
