/*
 * Holds one voice phrase's id and size; a combined memory-change Sound lists these in Phrases and
 * uses their sum as its Size.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    public class Phrase
    {
        private int _phraseId;
        private int _size;

        public Phrase()
        {
        }

        public int PhraseId
        {
            get { return _phraseId; }
            set { _phraseId = value; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
    }
}
