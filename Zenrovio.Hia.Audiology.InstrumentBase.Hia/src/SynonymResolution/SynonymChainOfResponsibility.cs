namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.SynonymResolution
{
    using System;
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// A lookup that answers with a delegate; a null answer means the delegate does not know the
    /// synonym.
    /// </summary>
    public class SynonymDelegation : SynonymLookup
    {
        private readonly Func<Synonyms, string> _handler;

        public SynonymDelegation(Func<Synonyms, string> handler)
        {
            _handler = handler;
        }

        public override string GetTextFor(Synonyms synonym)
        {
            return _handler(synonym);
        }
    }

    /// <summary>
    /// Asks its lookups in order of responsibility, highest first, and gives the first text that
    /// is not null (null when none knows the synonym).
    /// </summary>
    public class SynonymChainOfResponsibility : SynonymLookup
    {
        private readonly LinkedList<SynonymLookup> _lookups = new LinkedList<SynonymLookup>();

        /// <summary>
        /// The lookup is asked before all lookups added so far.
        /// </summary>
        public void AddAtHighestResponsibility(SynonymLookup lookup)
        {
            _lookups.AddFirst(lookup);
        }

        /// <summary>
        /// The lookup is asked after all lookups added so far.
        /// </summary>
        public void AppendAtLowestResponsibility(SynonymLookup lookup)
        {
            _lookups.AddLast(lookup);
        }

        public override string GetTextFor(Synonyms synonym)
        {
            foreach (SynonymLookup lookup in _lookups)
            {
                string text = lookup.GetTextFor(synonym);
                if (text != null)
                {
                    return text;
                }
            }
            return null;
        }
    }
}
