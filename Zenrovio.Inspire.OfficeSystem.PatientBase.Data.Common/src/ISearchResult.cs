/*
 * One page of clients from the search calls, with two counts, ResultCount and LocalCount.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface ISearchResult
    {
        [DataMember]
        int ResultCount { get; set; }

        [DataMember]
        int LocalCount { get; set; }

        [DataMember]
        List<IClient> Clients { get; set; }
    }
}
