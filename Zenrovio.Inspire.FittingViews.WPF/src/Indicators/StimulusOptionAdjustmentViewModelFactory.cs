/*
 * Builds mediators and view models for stimulus option adjustments. The speech label is picked
 * once at construction: the chimes label if either indicator is chimes. SortChoices uses that
 * label to move speech-named choices after the rest, which are ordered by taper.
 * CreateOptionAdjustmentViewModel uses IndicatorOptionAdjustmentViewModel with
 * SortInformativeChoices for a proxy that has an informative memory adjustment. Any other
 * adjustment gets a plain OptionAdjustmentViewModel with SortChoices. The Gen3 subclass differs
 * only in the mediator it creates, which also receives the cloud-fitting flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class StimulusOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Compared by exact string with choice names, so it must match the label the mediator
        /// gives quoted choices; both read the same translated keys.
        /// </summary>
        private string _SpeechText;
        /// <summary>
        /// Stays null when the parameterless constructor is used, so the mediators created then
        /// skip their indicator checks.
        /// </summary>
        protected GenericPair< IIndicator> _indicators;

        /// <summary>
        /// The indicator constructor runs this one first through this(), so it also gets the
        /// binaural setting and the default speech label.
        /// </summary>
        public StimulusOptionAdjustmentViewModelFactory()
        {
            AreBinauralDifferencesSupported = true;

            _SpeechText = UITranslator.GetString(InspireStringKeys.InformativeMemory_AdjustmentName);
        }

        public StimulusOptionAdjustmentViewModelFactory(GenericPair<IIndicator> indicators) : this()
        {
            _indicators = indicators;
            // Stops at the first chimes indicator and skips null entries.
            foreach (var indicator in _indicators.Enumerate())
            {
                if (indicator != null && indicator.IsChimes)
                {
                    _SpeechText = UITranslator.GetString(InspireStringKeys.InformativeMemory_AdjustmentName_Chimes);
                    return;
                }
            }
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally, 
            GenericPair<IAdjustment> mediatedAdjustments, 
            GenericPair<IAdjustment> e2eAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior)
        {
            return new StimulusOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, _indicators);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            // Names A (taper 2), Speech, B (taper 1) come out as B, A, Speech. ToList materializes
            // the result once.
            return choices.Where(c => c.Name != _SpeechText).OrderBy(c => c.Taper).Concat(choices.Where(c => c.Name == _SpeechText)).ToList();
        }

        /// <summary>
        /// Output order is: the first hub choice in input order, the remaining hub choices by name,
        /// directional choices, auto choices in reverse input order, then Signal_R. Hubs H2, H1, H3
        /// and autos A1, A2 give H2, H1, H3, A2, A1. A choice of any other type is left out.
        /// </summary>
        private IEnumerable<IOptionAdjustmentChoice> SortInformativeChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            var hubChoices = choices.Where(c => GetChoicePresentationType(c) == IndicatorPresentationType.HubAssist);
            var firstHubChoice = hubChoices.Take(1);
            var otherHubChoices = hubChoices.Skip(1)
                    .OrderBy(v => v.Name);
            var directionalChoices = choices.Where(c => GetChoicePresentationType(c) == IndicatorPresentationType.Directional_R);
            var autoChoices = choices.Where(c => GetChoicePresentationType(c) == IndicatorPresentationType.Auto)
                    .Reverse();
            var signalChoices = choices.Where(c => GetChoicePresentationType(c) == IndicatorPresentationType.Signal_R);

            return firstHubChoice
                .Concat(otherHubChoices)
                .Concat(directionalChoices)
                .Concat(autoChoices)
                .Concat(signalChoices);
        }

        /// <summary>
        /// Requires each choice to be an OptionAdjustmentChoice whose mediator derives from
        /// StimulusOptionAdjustmentMediatorBase; the type is then looked up by the choice's side
        /// and index.
        /// </summary>
        private IndicatorPresentationType GetChoicePresentationType(IOptionAdjustmentChoice choice)
        {
            return (((OptionAdjustmentChoice)choice).OptionAdjustmentMediator as StimulusOptionAdjustmentMediatorBase).GetIndicatorPresentationTypeFromInformativeMemoryAdjustment(choice.Side, choice.Index);
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            // A proxy without an informative memory adjustment takes the plain path.
            if ((adjustment as MultiIndicatorStimulusAdjustmentProxy)?.InformativeMemoryAdjustment != null)
            {
                return new IndicatorOptionAdjustmentViewModel(fi.CurrentMemory,
                                                              mediator,
                                                              fi.Side,
                                                              adjustment,
                                                              AdjustmentName,
                                                              ChoiceToolTipSource,
                                                              (SortInformativeChoices));
            }
            else
            {
                return new OptionAdjustmentViewModel(fi.CurrentMemory,
                                                     mediator,
                                                     fi.Side,
                                                     adjustment,
                                                     AdjustmentName,
                                                     ChoiceToolTipSource,
                                                     (SortChoices));
            }
        }
    }

    public class Gen3StimulusOptionAdjustmentViewModelFactory : StimulusOptionAdjustmentViewModelFactory
    {
        private readonly bool _isCloudFitting;

        /// <summary>
        /// The flag is passed to each mediator created below, which then shows every choice in
        /// cloud fitting.
        /// </summary>
        public Gen3StimulusOptionAdjustmentViewModelFactory(GenericPair<IIndicator> indicators, bool isCloudFitting) :base(indicators)
        {
            _isCloudFitting = isCloudFitting;
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally,
               GenericPair<IAdjustment> mediatedAdjustments,
               GenericPair<IAdjustment> e2eAdjustments,
               IBinauralTransactionManager binauralTxManager,
               IE2EBehavior e2eBehavior)
        {
            return new Gen3StimulusOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, _indicators, _isCloudFitting);
        }
    }
}
