/*
 * Extends KuduMidLevelInstrumentBuilder and changes only how the dynamic volume control adjustment
 * is produced. All other building behaviour is inherited unchanged from the base builder.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Newt
{
    using System.Reflection;
    using Kudu;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NewtMidLevelInstrumentBuilder : KuduMidLevelInstrumentBuilder
    {
        #region Protected Methods
        /// <summary>
        /// ai and its Definition must be non-null, because both are dereferenced before any check.
        /// </summary>
        protected override HIADynamicVolumeControl CreateDynamicVolumeControlAdjustment(IAudiologyInstrument ai)
        {
            // The adjustment is created only when the device definition reports the DynVolCtl
            // feature. Otherwise null leaves it out.
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DynamicVolumeControl))
            {
                return null;
            }

            // Each supported call returns a new default-constructed instance, so calls never share
            // an adjustment object.
            return new HIADynamicVolumeControl();
        }
        #endregion

        #region Constructors
        public NewtMidLevelInstrumentBuilder()
        {
        }
        #endregion
    }
}
