/*
 * Wraps the standard boolean adjustment mediator so that a caller-supplied predicate can veto
 * selection changes. The factory holds the predicate and hands it to each mediator it creates. The
 * mediator asks the predicate about the requested new value before passing the change to the base
 * class.
 */
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.CloudProgramming
{
    internal class CloudProgrammingEnabledAdjustmentViewModelFactory : BooleanAdjustmentViewModelFactory
    {
        /// <summary>
        /// Receives the value a user is trying to set and returns whether the change may go
        /// through.
        /// </summary>
        public Func<bool, bool> _shouldAllowValueToBeSet;
        
        public CloudProgrammingEnabledAdjustmentViewModelFactory(Func<bool, bool> shouldAllowValueToBeSet)
        {
            _shouldAllowValueToBeSet = shouldAllowValueToBeSet;
        }

        public override BooleanAdjustmentMediator CreateBooleanAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            return new CloudProgrammingEnabledAdjustmentViewModelMediator(applyChangesBinaurally, booleanAdjustments, binauralTxManager, _shouldAllowValueToBeSet);
        }
    }
    public class CloudProgrammingEnabledAdjustmentViewModelMediator : BooleanAdjustmentMediator
    {
        public Func<bool, bool> _shouldAllowValueToBeSet;

        public CloudProgrammingEnabledAdjustmentViewModelMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager, Func<bool,bool> shouldAllowValueToBeSet) :
            base(applyChangesBinaurally, booleanAdjustments, binauralTxManager)
        {
            _shouldAllowValueToBeSet = shouldAllowValueToBeSet;
        }

        /// <summary>
        /// A false result from the predicate drops the call entirely, so the adjustment keeps its
        /// current value on the given side.
        /// </summary>
        public override void SetIsSelected(Hia.Audiology.Side side, bool isSelected)
        {
            if(_shouldAllowValueToBeSet(isSelected))
                base.SetIsSelected(side, isSelected);
        }
    }
}
