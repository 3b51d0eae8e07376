using System;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// One frequency band of a memory, with a fixed range, a display frequency and an adjustment.
	/// The fine-tuning wrappers are created on first use.
	/// </summary>
	public class Band
	{
		public const int HighLowFrequencyCategorizationBoundary = 1750;

		readonly int m_bandIndex;
		readonly int m_lowFrequency;
		readonly int m_highFrequency;
		readonly int m_displayFrequency;

		readonly IAdjustment m_bandAdjustment;

        readonly IMemory m_parentMemory;
        private IFineTuningAdjustment m_fineTuningAdjustment;
        private IFineTuningAdjustment m_quickFitAdjustment;

        /// <summary>
        /// Initializes a new instance of the <see cref="Band" /> class.
        /// </summary>
        /// <param name="bandIndex">Index of the band.</param>
        /// <param name="highFrequency">The high frequency.</param>
        /// <param name="lowFrequency">The low frequency.</param>
        /// <param name="displayFrequency">The Crossover Point.</param>
        /// <param name="adjustment">The band adjustment.</param>
        /// <param name="parentMemory">The parent memory.</param>
        public Band(int bandIndex, int highFrequency, int lowFrequency, int displayFrequency, IAdjustment adjustment, IMemory parentMemory)
		{
			m_bandIndex = bandIndex;
			m_highFrequency = highFrequency;
			m_lowFrequency = lowFrequency;
			m_displayFrequency = displayFrequency;
			m_bandAdjustment = adjustment;
			m_parentMemory = parentMemory;
		}


		/// <summary>
		/// Gets the index of the band.
		/// </summary>
		/// <value>The index of the band.</value>
		public int BandIndex
		{
			get { return m_bandIndex; }
		}


		/// <summary>
		/// Gets the high frequency.
		/// </summary>
		/// <value>The high frequency.</value>
		public int HighFrequency
		{
			get { return m_highFrequency; }
		}


		/// <summary>
		/// Gets the low frequency.
		/// </summary>
		/// <value>The low frequency.</value>
		public int LowFrequency
		{
			get { return m_lowFrequency; }
		}


		/// <summary>
		/// Gets the display frequency.
		/// </summary>
		/// <value>The display frequency.</value>
		public int DisplayFrequency
		{
			get { return m_displayFrequency; }
		}



		/// <summary>
		/// Gets the band adjustment.
		/// </summary>
		/// <value>The band adjustment.</value>
		public IAdjustment Adjustment
		{
			get { return m_bandAdjustment; }
		}

        /// <summary>
        /// Gets the fine tuning adjustment for this band.
        /// </summary>
        public IFineTuningAdjustment FineTuningAdjustment
        {
            get
            {
                // The wrapper is created only when the instrument supports fine tuning. Until then
                // this returns null, and support is checked again on every read. Once created, it
                // is kept. The parent memory and its ParentInstrument must be non-null.
                if (m_fineTuningAdjustment == null && m_parentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FineTuningAdjustments))
                {
                    m_fineTuningAdjustment = new FineTuningAdjustmentBand(m_parentMemory, this.Adjustment);
                }

                return m_fineTuningAdjustment;
            }
        }

        /// <summary>
        /// Gets the fine tuning adjustment for this quickfit.
        /// </summary>
        public IFineTuningAdjustment QuickFitAdjustment
        {
            get
            {
                // Same rule as FineTuningAdjustment, with a separate QuickFit wrapper kept for
                // this band.
                if (m_quickFitAdjustment == null && m_parentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FineTuningAdjustments))
                {
                    m_quickFitAdjustment = new FineTuningAdjustmentQuickFit(m_parentMemory, this.Adjustment);
                }

                return m_quickFitAdjustment;
            }
        }
    };


	public class Bands : ObservableCollection<Band>, IDisposable
	{
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			// Only empties the collection, which raises a Reset change notification to observers.
			// The bands themselves are not disposed.
			Clear();
		}
	}
}
