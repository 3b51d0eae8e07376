using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Factory class to create GlobalSpeechIndicatorViewModel.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GlobalSpeechIndicatorViewModelFactory
    {
        /// <summary>Field for generate tone sequence provider</summary>
        private readonly IGenerateToneSequenceProvider generateToneSequenceProvider;
        /// <summary>Field for communications service provider</summary>
        private readonly ICommunicationsServiceProvider communicationsServiceProvider;
        /// <summary>Field for context</summary>
        private readonly IFittingViewModelContext context;
        /// <summary>Field for current side provider</summary>
        private readonly ICurrentSideProvider currentSideProvider;
        /// <summary>Field for left instrument</summary>
        private readonly FittingInstrument leftInstrument;
        /// <summary>Field for right instrument</summary>
        private readonly FittingInstrument rightInstrument;
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalSpeechIndicatorViewModelFactory"/> class.
        /// </summary>
        /// <param name="generateToneSequenceProvider">Tone sequence provider</param>
        /// <param name="communicationsServiceProvider">Communication service provider</param>
        /// <param name="context">Fitting view model context</param>
        /// <param name="currentSideProvider">Current side provider</param>
        /// <param name="leftInstrument">Left fitting instrument</param>
        /// <param name="rightInstrument">Right fitting instrument</param>
        [ImportingConstructor]
        public GlobalSpeechIndicatorViewModelFactory(IGenerateToneSequenceProvider generateToneSequenceProvider, ICommunicationsServiceProvider communicationsServiceProvider, IFittingViewModelContext context, ICurrentSideProvider currentSideProvider, [Import("left")] FittingInstrument leftInstrument, [Import("right")] FittingInstrument rightInstrument)
        {
            // The factory is NonShared, so each importer gets its own copy holding these
            // MEF-supplied parts; the left and right instruments come from the exports named
            // "left" and "right".
            this.generateToneSequenceProvider = generateToneSequenceProvider;
            this.communicationsServiceProvider = communicationsServiceProvider;
            this.context = context;
            this.currentSideProvider = currentSideProvider;
            this.leftInstrument = leftInstrument;
            this.rightInstrument = rightInstrument;
        }

        /// <summary>
        /// Creates GlobalSpeechIndicatorViewModel.
        /// </summary>
        /// <returns>An instance of GlobalSpeechIndicatorViewModel</returns>
        public GlobalSpeechIndicatorViewModel Create()
        {
            // Every call builds a new view model and a new attributes container over the same two
            // instruments and side provider, so separate indicators never share a container.
            return new GlobalSpeechIndicatorViewModel(this.generateToneSequenceProvider, this.communicationsServiceProvider, new IndicatorAttributesContainer(this.leftInstrument, this.rightInstrument, this.currentSideProvider), this.context);
        }
    }
}
