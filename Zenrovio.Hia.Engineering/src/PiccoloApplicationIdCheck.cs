#define TRACE

using System;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Class to provide static Piccolo platformed hearing aid application id check functionality.
    /// </summary>
    public static class PiccoloApplicationIdCheck
    {
        /// <summary>
        /// If Piccolo-platformed hearing aids grow a flexible application id range instead of a fixed one, then
        /// we can remove em here.
        /// </summary>
        private const Int32 MinimumPiccoloProtocolApplicationId = 148;
        /// <summary>
        /// The range includes both ends: 148 through 159, which is 12 ids.
        /// </summary>
        private const Int32 MaximumPiccoloProtocolApplicationId = 159;

        /// <summary>
        /// Gets whether the application id given is from a Piccolo-platformed hearing aid.
        /// </summary>
        public static bool GetIsPiccoloApplicationId(Int32 applicationId)
        {
            // Any id outside 148 to 159, including negative ones, returns false.
            return applicationId >= MinimumPiccoloProtocolApplicationId &&
                   applicationId <= MaximumPiccoloProtocolApplicationId;
        }
    }
}
