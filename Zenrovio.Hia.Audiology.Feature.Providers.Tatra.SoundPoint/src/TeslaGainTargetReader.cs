/*
 * Reads SoundPoint gain targets for Tesla instruments through SoundPointGainTargetReaderBase,
 * rooted at the SubjectiveSpace24 folder. A private helper can put a flat Default target at the
 * front of a target list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    public class TeslaGainTargetReader : SoundPointGainTargetReaderBase
    {
        public TeslaGainTargetReader(ISoundPointProvider soundPointProvider, IAudiologyProviderFactory providerFactory)
            : base(soundPointProvider, providerFactory)
        {
        }

        protected override string FolderRoot
        {
            get
            {
                return "SubjectiveSpace24\\";
            }
        }

        private void AddDefaultPresetGainTarget(ObservableCollection<ISoundPointGainTargetView> GainTargets)
        {
            // A Default target is added only when no target in the list already has that exact
            // title, so repeated calls do not create duplicates.
            if (GainTargets.Where(gainTarget => gainTarget.Title == "Default").Count() == 0)
            {
                // The curve has 24 points keyed from 200 to 9400, each with an offset of 0.0,
                // which gives a flat target for soft, average and loud levels.
                var curve = new Curve(new Dictionary<int, double>()
                {
                    { 200, 0.0 }, { 500, 0.0 }, { 800, 0.0 }, { 1100, 0.0 }, { 1400, 0.0 }, { 1700, 0.0 }, { 2000, 0.0 }, { 2300, 0.0 }, { 2700, 0.0 }, { 3000, 0.0 }, { 3300, 0.0 }, { 3600, 0.0 }, { 3900, 0.0 }, { 4200, 0.0 },
                    { 4500, 0.0 }, { 4800, 0.0 }, { 5200, 0.0 }, { 5600, 0.0 }, { 6300, 0.0 }, { 6900, 0.0 }, { 7500, 0.0 }, { 8100, 0.0 }, { 8800, 0.0 }, { 9400, 0.0 }
                });

                //Create new gain target

                var defaultFlat = new SoundPointGainTargetData();
                defaultFlat.SoftTargetGainOffsets = curve.CloneCurve();
                defaultFlat.AverageTargetGainOffsets = curve.CloneCurve();
                defaultFlat.LoudTargetGainOffsets = curve.CloneCurve();
                // The target gets a space location from the current canvas width and height, and
                // its first relative point is made active.
                defaultFlat.AddSpaceLocation(FittingVariableProvider.CanvasWidth, FittingVariableProvider.CanvasHeight);
                defaultFlat.FileName = "C:\\Default.txt";
                defaultFlat.SetActiveRelativePointIndex(0);

                // Inserting at index 0 puts Default ahead of every target already in the list.
                GainTargets.Insert(0, defaultFlat);
            }
        }
    }
}
