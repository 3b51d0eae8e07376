/*
 * Rule tagged with the SHA formula that builds its targets by passing itself to the shared
 * generator as a NALNonLinear2Rule.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    class SHARule : NALNonLinear2Rule
    {

        public SHARule()
        {
            this.FittingFormula = FittingFormula.SHA;
        }

        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget((NALNonLinear2Rule)this);
        }

        /// <summary>
        /// Builds a fresh SHARule rather than copying this instance's fields.
        /// </summary>
        internal override FittingRule Clone()
        {
            return new SHARule();
        }
    }
}
