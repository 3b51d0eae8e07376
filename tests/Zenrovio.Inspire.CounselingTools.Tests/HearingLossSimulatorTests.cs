using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulator;

namespace Zenrovio.Inspire.CounselingTools.Tests
{
    /// <summary>
    /// The hearing loss simulator draws the displayed audiogram's curves as audiometric curves. Its view model (WPF
    /// brushes and controls) does not load under Mono, so the curves beneath it are tested.
    /// </summary>
    public class HearingLossSimulatorTests
    {
        [Fact]
        public void AnAudiometricCurveTakesACurvesPointsAndHidesOnlyItsExtensionPoints()
        {
            AudiometricCurve curve = new AudiometricCurve();
            curve.Add(new AudiometricPoint(125, 5, AudiogramPointType.NoResponse));
            curve.PopulateCurve(new Curve(new[] { 500, 1000 }, new[] { 20.0, 35.5 }));

            Assert.Equal("500,20:1000,35.5:", curve.ToString());
            Assert.All(curve, p => Assert.Equal(AudiogramPointDisplayType.Normal, p.AudiogramPointDisplayType));
            Assert.Equal(AudiogramPointDisplayType.NoResponse, new AudiometricPoint(4000, 120, AudiogramPointType.NoResponse).AudiogramPointDisplayType);
            Assert.Equal(AudiogramPointDisplayType.None, new AudiometricPoint(8000, 120, AudiogramPointType.NoResponse, true).AudiogramPointDisplayType);

            // Adding a range tells listeners once, and an empty range not at all.
            List<NotifyCollectionChangedAction> changes = new List<NotifyCollectionChangedAction>();
            curve.CollectionChanged += (sender, e) => changes.Add(e.Action);
            curve.AddRange(new[] { new AudiometricPoint(2000, 40, AudiogramPointType.Normal), new AudiometricPoint(4000, 50, AudiogramPointType.Normal) });
            curve.AddRange(new AudiometricPoint[0]);
            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(changes));
            Assert.Equal(4, curve.Count);
            Assert.Throws<ArgumentNullException>(() => curve.AddRange(null));
        }
    }
}
