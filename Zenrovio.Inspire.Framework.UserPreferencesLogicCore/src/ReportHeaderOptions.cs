/*
 * Three report-header choices: manufacturer logo, personal logo or text.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public enum ReportHeaderOptions
    {
        UseManufacturerLogo,
        UsePersonalLogo,
        UseText
    }
}
