using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Encapsulates translation of exceptions that can occur when measuring and retrieving REM results by test box ID.
    /// </summary>
    public class REMExceptionHandler
    {
        /// <summary>
        ///     Takes in an exception that is thrown in the presenter layer and returns a translated error message
        ///         that depends on the type of the exception and the side it occurred on.
        /// </summary>
        
        public static string GetTranslatedErrorMessage(Exception ex)
        {
            // This default message is returned for any exception that is not a
            // CommunicationsException.
            string message = UITranslator.GetString(InspireStringKeys.DevicePresenter_MeasureDeviceException_SendingToNoahFailed);

            if (ex is CommunicationsException)
            {
                Side side = (ex as CommunicationsException).Side;

                // Reference-data exceptions use the reference-data-invalid texts; other
                // communications exceptions use the exceed-max-SPL texts.
                if (ex is REM2ccReferenceDataInvalidException)
                {
                    // A side that is neither binaural nor right, such as left, keeps the default
                    // message in both branches.
                    if (Side.Binaural == side)
                    {
                        message = UITranslator.GetString(InspireStringKeys.REM_ERROR_ReferenceDataInvalidBinaural);
                    }
                    else if (Side.Right == side)
                    {
                        message = UITranslator.GetString(InspireStringKeys.REM_ERROR_ReferenceDataInvalidRight);
                    }
                }
                else if (Side.Binaural == side)
                {
                    message = UITranslator.GetString(InspireStringKeys.REM_ERROR_RecordingExceedsMaxSplLevelBinaural);
                }
                else if (Side.Right == side)
                {
                    message = UITranslator.GetString(InspireStringKeys.REM_ERROR_RecordingExceedsMaxSplLevelRight);
                }
            }
            return message;
        }
    }
}
