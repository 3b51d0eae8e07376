/*
 * Returns the winning translated string for a given synonym.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IWinningTranslatedSynonymProvider
    {
        string GetWinningTranslatedSynonym( Synonyms synonym );
    }
}
