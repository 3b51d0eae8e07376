namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
    using Zenrovio.Inspire.Framework.GlobalResources;

    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// For acoustic analyzer - shows music details - the view model for the Music
    /// Details View.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AcousticAnalyzerMusicDetailsViewModel : AcousticAnalyzerDetailsViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticAnalyzerMusicDetailsViewModel"/> class.
        /// </summary>
        /// <param name="context">The Automation Context.</param>
        /// <param name="rtm">The real time manager.</param>
        /// <param name="wtsp">The Winning Translated Synonym Provider Imported via MEF.</param>
        /// <param name="currentMemoryIndexProvider">The Current Memory Index Provider Imported via MEF.</param>
        [ImportingConstructor]
        public AcousticAnalyzerMusicDetailsViewModel(IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp, ICurrentMemoryIndexProvider currentMemoryIndexProvider)
            : base(context, rtm, wtsp)
        {
            // The provider is optional. Without it, the memory-dependent properties are not raised
            // again when the current memory changes.
            if (null != currentMemoryIndexProvider)
            {
                currentMemoryIndexProvider.CurrentMemoryIndexChanged += this.HandleCurrentMemoryIndexChanged;
            }
        }

        /// <summary>
        /// Gets the title of this view model.
        /// </summary>
        public override string DetailTitle
        {
            get
            {
                return UITranslator.GetString(InspireStringKeys.MusicDetailsTitle);
            }
        }

        /// <summary>
        /// Gets a value indicating whether at least one side is a Music Memory.
        /// Needed for conditional editor binding.
        /// </summary>
        public bool IsEitherSideAMusicMemory
        {
            get
            {
                // Unlike IsCustomMemory, this dereferences CurrentMemory without a null check.
                return new SideHelper(this.SupportedSide).SingleSideIterator.Select(this.GetInstrument)
                    .Any(fi => fi.CurrentMemory.IsMusicMECOMemory());
            }
        }

        /// <summary>
        /// Gets a value indicating whether at least one side is a custom memory.
        /// Needed for conditional editor binding.
        /// </summary>
        public bool IsCustomMemory
        {
            get
            {
                // A null current memory counts as not custom.
                return new SideHelper(this.SupportedSide).SingleSideIterator.Select(this.GetInstrument)
                    .Any(fi => fi.CurrentMemory?.IsCustomMemory == true);
            }
        }

        #region Private Methods

        /// <summary>
        /// Both properties depend on the current memory, so both are raised on every index change.
        /// </summary>
        private void HandleCurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(() => this.IsEitherSideAMusicMemory);
            this.RaisePropertyChanged(() => this.IsCustomMemory);
        }

        #endregion Private Methods
    }
}
