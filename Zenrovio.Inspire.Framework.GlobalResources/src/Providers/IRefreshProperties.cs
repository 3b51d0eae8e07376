using System;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    // Used to manually refresh TypeConverters on a TPFS
    internal interface IRefreshProperties
    {
        // Refresh properties
        void RefreshProperties(object sender, EventArgs args);
    }
}
