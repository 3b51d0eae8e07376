/*
 * Exposes the default fitting-screen view as an integer, a name and a DataTable of options.
 */
using System.Data;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public interface IDefaultViewHelper
    {
        int DefaultFittingScreenView { get; }

        string DefaultFittingScreenViewName { get; }

        DataTable DefaultFittingScreenViewOptions { get; }
    }
}
