using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Factory class to create GlobalToneIndicatorViewModel
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GlobalToneIndicatorViewModelFactory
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
        /// Initializes a new instance of the <see cref="GlobalToneIndicatorViewModelFactory"/> class.
        /// </summary>
        /// <param name="generateToneSequenceProvider">Tone sequence provider</param>
        /// <param name="communicationsServiceProvider">Communication service provider</param>
        /// <param name="context">Global view model context</param>
        /// <param name="currentSideProvider">Current side provider</param>
        /// <param name="leftInstrument">Left fitting instrument</param>
        /// <param name="rightInstrument">Right fitting instrument</param>
        [ImportingConstructor]
        public GlobalToneIndicatorViewModelFactory(IGenerateToneSequenceProvider generateToneSequenceProvider, ICommunicationsServiceProvider communicationsServiceProvider, IFittingViewModelContext context, ICurrentSideProvider currentSideProvider, [Import("left")] FittingInstrument leftInstrument, [Import("right")] FittingInstrument rightInstrument)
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
        /// Creates GlobalToneIndicatorViewModel
        /// </summary>
        /// <returns>An instance of GlobalToneIndicatorViewModel</returns>
        public GlobalToneIndicatorViewModel Create()
        {
            // Every call builds a new view model with a fresh attributes container over the same
            // instruments, so separate indicators never share state through it.
            return new GlobalToneIndicatorViewModel(this.generateToneSequenceProvider, this.communicationsServiceProvider, new IndicatorAttributesContainer(this.leftInstrument, this.rightInstrument, this.currentSideProvider), this.context);
        }
    }
}
