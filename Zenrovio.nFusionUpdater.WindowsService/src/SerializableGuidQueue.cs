/*
 * A Guid queue with an int indexer and an Add method, the members XmlSerializer uses for
 * collections; indexing copies to an array, where index 0 dequeues first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.Concurrent;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    public class SerializableGuidQueue : Queue<Guid>
    {
        public Guid this[int n]
        {
            get { return ToArray()[n]; }
            set { }
        }

        public void Add(Guid g)
        {
            Enqueue(g);
        }
    }
}
