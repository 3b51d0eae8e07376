/*
 * Declares firmware lookups: one entry as a name-to-value dictionary selected by version numbers
 * and group, all entries as a list, and the production firmware ID for a group.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Resources;

using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Data
{
    public interface IAudiologyFirmwareData
    {
        Dictionary<string, object> GetFirmwareInfo(int major, int minor, int build, int firmwareGroup);
        List<Dictionary<string, Object>> GetFirmwareInfos();
        int GetIdOfProductionFirmwareForGroup(int firmwareGroupId);
    }
}
