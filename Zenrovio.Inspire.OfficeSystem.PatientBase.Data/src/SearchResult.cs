using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    [DataContract]
    public class SearchResult : ISearchResult
    {
        /// <summary>
        /// -1 marks that no cloud count was set, as against a real count of zero.
        /// </summary>
        public SearchResult()
        {
            ResultCount = -1;
        }

        /// <summary>
        /// The total number of search results being returned from cloud (if any).
        /// </summary>
        [DataMember]
        public int ResultCount { get; set; }

        /// <summary>
        /// The total number of search results being returned from local store (if any).
        /// </summary>
        [DataMember]
        public int LocalCount { get; set; }

        /// <summary>
        /// The collection of client data matching the search criteria.
        /// </summary>
        [DataMember]
        public List<IClient> Clients { get; set; }
    }
}
