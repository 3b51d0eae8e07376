using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// A shared active flag; IsActiveChanged is raised when the flag changes, so every view model
    /// bound to the same instance can follow it.
    /// </summary>
    public interface IIsActive
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
