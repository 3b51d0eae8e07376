using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.Header
{
    /// <summary>
    /// The ReportHeaderWpfImageProvider class.
    /// - Provides the logo image of the user's choosing to be used on a report header.
    /// </summary>
    [Export(typeof(IReportHeaderImageProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ReportHeaderWpfImageProvider : ReportHeaderImageProviderBase
    {
        /// <summary>
        /// Returns the logo image to be used on a report header.
        /// </summary>
        public override Image GetReportHeaderImage(IReportHeaderLogoDataProvider dataProvider)
        {
            Image returnValue = null;

            // Only the Personal option produces an image; every other option returns null.
            ReportHeaderOptions selectedOption = dataProvider.ReportHeaderSelectedOption;

            if (selectedOption == ReportHeaderOptions.UsePersonalLogo)
            {
                returnValue = GetPersonalImage(dataProvider.ReportHeaderPersonalImageFilePath);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the user's logo image.
        /// </summary>
        /// <param name="personalLogoFileName">The file name where the user's logo image is saved.</param>
        /// <returns>The user's logo image, or null when it cannot be loaded.</returns>
        private static Image GetPersonalImage(string personalLogoFileName)
        {
            Image returnValue = null;

            try
            {
                // An empty or whitespace path skips loading; a null path throws on Trim and is
                // absorbed by the catch, so it also yields null.
                if ((personalLogoFileName.Trim().Length > 0) && (new FileInfo(personalLogoFileName).Exists))
                {
                    // Image.FromFile keeps the file locked for as long as the returned image
                    // lives.
                    returnValue = Image.FromFile(personalLogoFileName);
                }
            }
            catch
            {
                // Failures to load the image are quietly ignored.
            }

            return returnValue;
        }
    }
}
