/*
 * Keeps the table adjustment's selection-driven up and down behaviour, but Increment and Decrement
 * pass a fixed step of 2 to the band controller instead of using its default step. The
 * availability check, the selected bands and the change events are inherited unchanged.
 */
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class TinnitusWizardMultiUpDownAdjustment : TableMultiUpDownAdjustment
    {
        /// <summary>
        /// Used as the step for every band change in both overrides.
        /// </summary>
        private const int WizardTinnitusLevelStepIndB = 2;

        public TinnitusWizardMultiUpDownAdjustment(TinnitusSelectionManager tinnitusSelectionManager, IMemory mem, ITinnitusFeature feature) : base(tinnitusSelectionManager, mem, feature) { }

        /// <summary>
        /// Repeats the base flow except for the step argument, so any change to the base guard or
        /// to its event order has to be copied here as well.
        /// </summary>
        public override void Decrement()
        {
            var memoryController = _feature.GetMemoryController(_memory.MemoryIndex);
            if (memoryController.StimulusAvailable && memoryController.StimulusEnabled)
            {
                SelectedBands.ForEach(b =>
                {
                    _feature.GetBandController(_memory.MemoryIndex, b).DecrementStimulusLevel(WizardTinnitusLevelStepIndB);
                });
            }
            FireIsMinChanged();
            FireIsMaxChanged();
        }

        public override void Increment()
        {
            var memoryController = _feature.GetMemoryController(_memory.MemoryIndex);
            if (memoryController.StimulusAvailable && memoryController.StimulusEnabled)
            {
                SelectedBands.ForEach(b =>
                {
                    _feature.GetBandController(_memory.MemoryIndex, b).IncrementStimulusLevel(WizardTinnitusLevelStepIndB);
                });
            }
            FireIsMinChanged();
            FireIsMaxChanged();
        }
    }
}
