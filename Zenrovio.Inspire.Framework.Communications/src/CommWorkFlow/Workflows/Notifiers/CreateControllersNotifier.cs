using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Notifier class to notify the SideContoller to create a FittingController
    /// </summary>
    public class CreateControllersNotifier : ICreateControllersNotifier
    {
        /// <summary>
        /// Create controllers
        /// </summary>
        public event EventHandler<CreateControllersEventArgs> CreateControllersEvent;

        /// <summary>
        /// Creates required Controllers
        /// </summary>
        /// <param name="bookmarkName">The name of the bookmark/state</param>
        /// <param name="fittingSide">The side to create the controller for</param>
        /// <param name="type">The location type associated with the controller</param>
        /// <param name="addingNewInstrument">If true then a new instrument is being added</param>
        ///<param name="fittingCondition">FittingCondition object used to create controller to contain the required fitting condition</param>
        public void CreateControllers(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument, object fittingCondition)
        {
            // With no subscribers no controllers are created, and the caller gets no sign of this.
            if (CreateControllersEvent != null)
            {
                // Handlers run synchronously, so the controllers any handler creates exist once
                // this method returns.
                CreateControllersEvent(this, new CreateControllersEventArgs(bookmarkName, fittingSide, type, addingNewInstrument, fittingCondition));
            }
        }
    }
}
