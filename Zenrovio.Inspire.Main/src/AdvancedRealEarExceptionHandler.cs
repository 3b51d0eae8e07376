/*
 * Maps an exception raised during the advanced real-ear workflow to a message that can be shown to
 * the user.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
    internal class AdvancedRealEarExceptionHandler
    {
        /// <summary>
        /// Comfort-level exceptions keep their own message. Communication exceptions for the left
        /// or right side get a side-specific translated message. Everything else, including a
        /// communication exception for any other side, falls back to the generic translated
        /// message.
        /// </summary>
        public static string GetTranslatedErrorMessage(Exception ex)
        {
            if (ex is AdvancedRealEarComfortLevelException)
            {
                return ex.Message;
            }

            String AppErrorMessage = UITranslator.GetString(InspireStringKeys.MessageBox_String_155);

            if (ex is CommunicationsException)
            {
                Side side = (ex as CommunicationsException).Side;
                // The REM2cc reference-data subtype goes through the same left/right selection as
                // other communication exceptions.
                if (ex is REM2ccReferenceDataInvalidException)
                {

                    if (Side.Left == side)
                        AppErrorMessage = UITranslator.GetString(InspireStringKeys.MessageBox_String_158);
                    else if (Side.Right == side)
                        AppErrorMessage = UITranslator.GetString(InspireStringKeys.MessageBox_String_159);
                }
                else
                {
                    if (Side.Left == side)
                        AppErrorMessage = UITranslator.GetString(InspireStringKeys.MessageBox_String_158);
                    else if (Side.Right == side)
                        AppErrorMessage = UITranslator.GetString(InspireStringKeys.MessageBox_String_159);
                }
            }
            return AppErrorMessage;
        }
    }
}
