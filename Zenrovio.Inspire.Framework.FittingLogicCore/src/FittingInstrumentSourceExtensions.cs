/*
 * Classifies a fitting instrument source as a loaded session: true only for LoadedFromOfficeSystem
 * or Cloud, false for every other source.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public static class FittingInstrumentSourceExtensions
    {
        public static bool IsLoadedSession(this FittingInstrumentSource source)
        {
            return 
                   (source == FittingInstrumentSource.LoadedFromOfficeSystem)
                || (source == FittingInstrumentSource.Cloud);
        }
    }
}
