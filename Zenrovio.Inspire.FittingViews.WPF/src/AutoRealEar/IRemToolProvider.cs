/*
 * Scans for REM tools: StartScan begins a scan, Stop ends it, and the ScanComplete callback
 * receives the provider and the tools it found.
 */
using System;
using System.Collections.Generic;
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    public interface IRemToolProvider
    {
        Action<IRemToolProvider, IEnumerable<RemTool>> ScanComplete
        {
            get;
            set;
        }

        void StartScan();

        /// <summary>
        /// Stop the active scan.
        /// </summary>
        void Stop();
    }
}
