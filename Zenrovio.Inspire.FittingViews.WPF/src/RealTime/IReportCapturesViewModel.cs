/*
 * Exposes LastSixItemsView as a collection view and a flag for whether captures exist.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public interface IReportCapturesViewModel
    {
        ICollectionView LastSixItemsView { get; }

        bool HasCaptures { get; }
    }
}
