/*
 * Serializable record of a professional memory for cloud saving, with settable serial number,
 * index, name and pending footprint text, while UniqueId always returns "-1".
 */
using System;

using Zenrovio.Hia.Cloud.Data;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.CloudSaveAction
{
    [Serializable]
    public class FittingSoftwareCreatedProfessionalMemory : ICloudProfessionalMemory
    {
        public string HASerialNumber { get; set; }
        public int MemoryIndex { get; set; }
        public string Name { get; set; }
        public string UniqueId => "-1";
        public string PendingFootprintParametersInNextGenFormat { get; set; }
    }
}
