/*
 * A settable bag of options with no logic or validation: every property is a plain auto-property,
 * so any value left unset keeps its type default, such as false, zero or null.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
	/// <summary>
	/// Workaround class to hold the properties to be set before creating an audiology target.
	/// </summary>
	public class TargetCreationParameters
	{
        public Side Side { get; set; }
		public bool UseBinauralCorrection { get; set; }

		/// <summary>
		/// Not range-checked here; it stays zero when unset.
		/// </summary>
		public int NumberOfChannels { get; set; }
		public Style Style { get; set; }
		public FitDepth FitDepth { get; set; }
		public ProductFamily ProductFamily { get; set; }
		public AcousticPlumbingItem AcousticPlumbingItem { get; set; }
		public Transducer_Type TransducerType { get; set; }
		public IAcousticOption AcousticOptionWithVent { get; set; }
		public MemoryEnvironment MemoryEnvironment { get; set; }
		public string ReceiverPartName { get; set; }

        public IFrequencySetProvider FrequencySetProvider { get; set; }

        /// <summary>
        /// Starts as null, and nothing here checks its keys or the lengths of its arrays.
        /// </summary>
        public IDictionary<string, double[]> Max2CCGainAllowed { get; set; }

        public bool ApplySpatialHearingOffsets { get; set; }

        public bool IsWidebandOCL { get; set; }

        public bool ApplySteepHighFrequencyRollOff { get; set; }
	}
}
