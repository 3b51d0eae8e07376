using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// This exception is thrown when an aid firmware is too far ahead of the instrumentbase for Inspire to fit.
    /// </summary>
    public class AidNeedsNewVersionOfInspireException : CommunicationsException
    {
        public AidNeedsNewVersionOfInspireException(string message)
            : base(message)
        {
            
        }

        /// <summary>
        /// Builds the localized text for the side; any side other than Left gets the right-side
        /// text.
        /// </summary>
        public AidNeedsNewVersionOfInspireException(Side side, ProgrammerHandleInfo programmerHandleInfo, Exception inner = null)
            : this(GetMessageForSide(side, programmerHandleInfo), inner)
        {
        }

        /// <summary>
        /// Gets the error message to use for the given side.
        /// </summary>
        public static string GetMessageForSide(Side side, ProgrammerHandleInfo programmerHandleInfo)
        {
            // The translated text is a format string whose first placeholder takes the display
            // name.
            return string.Format(CultureInfo.InvariantCulture,
                UITranslator.GetString(side == Side.Left
                    ? InspireStringEnums.InspireStringKeys.AidTypeProductVersionTooHigh_Long_Left
                    : InspireStringEnums.InspireStringKeys.AidTypeProductVersionTooHigh_Long_Right),
                programmerHandleInfo.DisplayName);
        }

        public AidNeedsNewVersionOfInspireException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }
}
