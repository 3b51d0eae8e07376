/*
 * Disposable contract with two refresh methods;
 * IGraphingData.CreateResponseCurvesVisibilityManager returns instances of it for an updates
 * client.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.AudiogramManager;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Main.GraphDecorators;
using System;
namespace Zenrovio.Inspire.Main
{
    public interface IResponseCurvesVisibilityManager : IDisposable {
        void RefreshRules();

        void RefreshVisibility();
    }
}
