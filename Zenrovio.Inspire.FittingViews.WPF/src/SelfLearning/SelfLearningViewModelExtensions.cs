/*
 * Extension methods on BinauralFittingViewModel that decide whether and for which sides a
 * no-volume-control message applies, and that walk the included sides' self-learning objects. A
 * fitting counts as wireless when any included side supports streaming, transducer or CoCL.
 * Wireless fittings show the message only when no included side has any volume control enabled.
 * Other fittings show it when any included side lacks one. Included sides without an instrument
 * are ignored throughout.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    public static class SelfLearningViewModelExtensions
    {
        /// <summary>
        /// Example: a non-wireless binaural fitting where only the left has volume control returns
        /// true. The same pair in a wireless fitting returns false.
        /// </summary>
        public static bool ShowNoVolumeControlMessage(this BinauralFittingViewModel viewmodel)
        {
            return !IsThisAWirelessFitting(viewmodel) ? DoesACurrentSideAidNotHaveVolumeControl(viewmodel) : CurrentSideContainsNoVolumeControl(viewmodel);
        }

        public static bool IsThisAWirelessFitting(this BinauralFittingViewModel viewmodel)
        {
            return viewmodel.CurrentSide.DoesIncludedSideExist(side => viewmodel.GetInstrument(side) != null && (viewmodel.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Streaming) ||
                                                                                                                 viewmodel.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Transducer) ||
                                                                                                                 viewmodel.GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoCL)));
        }

        private static bool CurrentSideContainsNoVolumeControl(BinauralFittingViewModel viewmodel)
        {
            return !viewmodel.CurrentSide.DoesIncludedSideExist(side => viewmodel.GetInstrument(side) != null && DoesSideHaveAnyVolumeControl(viewmodel, side));
        }

        private static bool DoesACurrentSideAidNotHaveVolumeControl(BinauralFittingViewModel viewmodel)
        {
            return viewmodel.CurrentSide.DoesIncludedSideExist(side => viewmodel.GetInstrument(side) != null && !DoesSideHaveAnyVolumeControl(viewmodel, side));
        }

        /// <summary>
        /// Reads IsAnyVolumeControlEnabled from the instrument's VolumeControlManager. Callers
        /// check that the fitting instrument is not null first.
        /// </summary>
        private static bool DoesSideHaveAnyVolumeControl(BinauralFittingViewModel viewmodel, Side side)
        {
            return viewmodel.GetInstrument(side).Instrument.VolumeControlManager.IsAnyVolumeControlEnabled;
        }

        /// <summary>
        /// Starts from None, adds each included side that has an instrument lacking volume control,
        /// then intersects the result with the current side.
        /// </summary>
        public static Side NoVolumeControlMessageSide(this BinauralFittingViewModel viewModel)
        {
            var sides = new SideHelper(Side.None);

            if (viewModel.CurrentSide.IsSideIncluded(Side.Left) &&
                viewModel.GetInstrument(Side.Left) != null &&
                !DoesSideHaveAnyVolumeControl(viewModel, Side.Left))
            {
                sides.Add(Side.Left);
            }

            if (viewModel.CurrentSide.IsSideIncluded(Side.Right) &&
                viewModel.GetInstrument(Side.Right) != null &&
                !DoesSideHaveAnyVolumeControl(viewModel, Side.Right))
            {
                sides.Add(Side.Right);
            }

            return sides.GetIntersection(viewModel.CurrentSide);
        }


        /// <summary>
        /// Visits the current side's applicable sides. Within each side, memories go in the
        /// instrument's order, and memories without a self-learning object are skipped.
        /// </summary>
        public static void ForEachSideIncludedSelfLearningObject(this BinauralFittingViewModel viewModel, Action<ISelfLearning> action)
        {
            viewModel.CurrentSide.DoForApplicableSides(
                side =>
                {
                    foreach (var memory in viewModel.GetInstrument(side).Instrument.Memories.Where(mem => mem.SelfLearning != null))
                    {
                        action.Invoke(memory.SelfLearning);
                    }
                });
        }
    }
}
