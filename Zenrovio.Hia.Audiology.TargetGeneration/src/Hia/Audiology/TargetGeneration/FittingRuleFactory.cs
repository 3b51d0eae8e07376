/*
 * Maps each FittingFormula to a FittingRule by registering rule instances once, when the factory
 * is built. In Medtronic mode only the Medtronic rule is registered; otherwise seventeen rules are
 * registered under their enum names. CreateRule looks a formula up by its enum name and returns
 * the registered instance itself, so repeated calls for one formula share one object. A formula
 * with no entry falls back to NAL_R or Medtronic, depending on the mode.
 */
namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Factory for creating a FittingRule enum
    /// </summary>
    internal class FittingRuleFactory
    {
        private readonly FittingRuleFactoryList _factoryList;
        private readonly bool _isMedtronic;
        
        /// <summary>
        /// Instantiates an instance of FittingRuleFactory given the medtronic flag.
        /// </summary>
        /// <param name="isMedtronic"></param>
        public FittingRuleFactory(bool isMedtronic)
        {
            _factoryList = new FittingRuleFactoryList();
            _isMedtronic = isMedtronic;
            // This call must come after _isMedtronic is assigned, because BuildRuleList decides
            // which rules to register from that flag.
            BuildRuleList();
        }

        /// <summary>
        /// Gets the FittingRuleFactoryList
        /// </summary>
        public FittingRuleFactoryList FittingRuleFactoryList
        {
            get { return _factoryList;}
        }

       /// <summary>
       /// Creates a FittingRule by fitting formula
       /// </summary>
       /// <param name="ff"></param>
       /// <returns></returns>
        public FittingRule CreateRule(FittingFormula ff)
       {
            if (_factoryList.ContainsKey(ff.ToString()))
            {
                return  _factoryList[ff.ToString()];
            }

            // For example, in non-Medtronic mode FittingFormula.Medtronic has no entry, so it gets
            // the NAL_R rule. In Medtronic mode, every other formula gets the Medtronic rule.
            if (!_isMedtronic)
            {
                return _factoryList[FittingFormula.NAL_R.ToString()];
            }

            return _factoryList[FittingFormula.Medtronic.ToString()];
       }

        private void BuildRuleList()
        {
            if (_isMedtronic)
            {
                _factoryList.Add(FittingFormula.Medtronic.ToString(), new MedtronicRule());
                // Returning here leaves the Medtronic rule as the only entry in this mode.
                return;
            }
            // The NAL_R key holds a Nal2Rule, and that rule is also the fallback for unregistered
            // formulas.
            _factoryList.Add(FittingFormula.NAL_R.ToString(), new Nal2Rule());
            _factoryList.Add(FittingFormula.Berger.ToString(), new BergerRule());
            _factoryList.Add(FittingFormula.WFA.ToString(), new WfaRule());
            _factoryList.Add(FittingFormula.Pogo2.ToString(), new Pogo2Rule());
            _factoryList.Add(FittingFormula.Libby.ToString(), new LibbyRule());
            _factoryList.Add(FittingFormula.Fig6.ToString(), new Fig6Rule());
            _factoryList.Add(FittingFormula.DSLio.ToString(), new DSLIORule());
            _factoryList.Add(FittingFormula.Dslio5Rule.ToString(), new Dslio5Rule());
            _factoryList.Add(FittingFormula.NALNonlinearZenrovio.ToString(), new NalNonLinearZenrovioRule());
            _factoryList.Add(FittingFormula.Greener.ToString(), new Greener());
            _factoryList.Add(FittingFormula.NALNonlinear.ToString(), new NALNonLinearRule());
            _factoryList.Add(FittingFormula.NAL_NL2.ToString(), new NALNonLinear2Rule());
            _factoryList.Add(FittingFormula.Elroto.ToString(), new ElrotoNonLinearRule());
            _factoryList.Add(FittingFormula.IntelliFit.ToString(), new IntellifitRule());
            _factoryList.Add(FittingFormula.MaxAI.ToString(), new MaxAIRule());
            _factoryList.Add(FittingFormula.MusicZenrovio.ToString(), new MusicZenrovioRule());
            _factoryList.Add(FittingFormula.SHA.ToString(), new SHARule());
        }
    }
}
