using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Notifier class used to create FittingConditions
    /// </summary>
    public class CreateFittingConditionNotifier : ICreateFittingConditionNotifier
    {
        /// <summary>
        /// Create a FittingCondition 
        /// </summary>
        public event EventHandler<CreateFittingConditionEventArgs> CreateFittingConditionEvent;

        /// <summary>
        /// Create a FittingCondition to be used by the associated controller
        /// </summary>
        /// <param name="bookmarkName">The name of the bookmark/state</param>
        /// <param name="fittingSide">The side to create the controller for</param>
        /// <param name="type">The location type associated with the controller</param>
        public void CreateFittingCondition(string bookmarkName, Side fittingSide, FittingType type)
        {
            // With no subscribers no fitting condition is created, and a later controller request
            // will lack one.
            if (CreateFittingConditionEvent != null)
            {
                // Handlers complete before this returns, and an exception from one propagates to
                // the caller.
                CreateFittingConditionEvent(this, new CreateFittingConditionEventArgs(bookmarkName, fittingSide, type));
            }
        }
    }
}
