/*
 * Internal shape of an update record: its target application, identity and version, descriptive
 * text, files to download, and flags for mandatory and user-required installs.
 */
using System;


namespace Zenrovio.nFusionUpdater.Common
{
    internal interface IUpdateBase
    {
        string Application { get; set; }
        string Description { get; set; }
        UpdateFile[] Files { get; set; }
        Guid Id { get; set; }
        bool Mandatory { get; set; }
        bool RequiresUser { get; set; }
        string Title { get; set; }
        UpdateType UpdateType { get; set; }
        Version Version { get; set; }
    }
}
