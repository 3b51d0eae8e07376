/*
 * Exception for an aid that does not match the installed fitting catalog, with a side-specific
 * message built from a translated string and the programmer handle's display name.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// The exception is thrown when an aid is not compatible with the installed fitting catalog.
    /// </summary>
    public class AidAndCatalogNotCompatibleException : CommunicationsException
    {
        public AidAndCatalogNotCompatibleException()
            : base(string.Empty)
        {
        }

        public AidAndCatalogNotCompatibleException(string message)
            : base(message)
        {
        }

        public AidAndCatalogNotCompatibleException(Side side, ProgrammerHandleInfo programmerHandleInfo)
            : this(GetMessageForSide(side, programmerHandleInfo))
        {
        }

        /// <summary>
        /// Chooses the left text for Side.Left and the right text for any other side, including
        /// Side.None; the translated text is used as a composite format string filled with
        /// programmerHandleInfo.DisplayName under invariant culture.
        /// </summary>
        public static string GetMessageForSide(Side side, ProgrammerHandleInfo programmerHandleInfo)
        {
            return String.Format(CultureInfo.InvariantCulture, 
                                 UITranslator.GetString(side == Side.Left
                                     ? InspireStringEnums.InspireStringKeys.AidTypeProductVersionTooLow_Long_Left
                                     : InspireStringEnums.InspireStringKeys.AidTypeProductVersionTooLow_Long_Right),
                                 programmerHandleInfo.DisplayName);
        }
    }
}
