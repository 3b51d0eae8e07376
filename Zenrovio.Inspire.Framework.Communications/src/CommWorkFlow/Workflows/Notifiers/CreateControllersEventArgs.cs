using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for creating the required controllers.
    /// </summary>
    public class CreateControllersEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the bookmark/state.
        /// </summary>
        public string BookmarkName { get; private set; }

        /// <summary>
        /// Gets the side to create the controller for.
        /// </summary>
        public Side FittingSide { get; private set; }

        /// <summary>
        /// Gets the location type associated with the controller.
        /// </summary>
        public FittingType Type { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a new instrument is being added.
        /// </summary>
        public bool AddingNewInstrument { get; private set; }

        /// <summary>
        /// Gets the fitting condition used to create the controller.
        /// </summary>
        public object FittingCondition { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateControllersEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">The name of the bookmark/state</param>
        /// <param name="fittingSide">The side to create the controller for</param>
        /// <param name="type">The location type associated with the controller</param>
        /// <param name="addingNewInstrument">If true then a new instrument is being added</param>
        /// <param name="fittingCondition">FittingCondition object used to create controller</param>
        public CreateControllersEventArgs(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument, object fittingCondition)
        {
            // All five values are stored as given, and none are validated.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            Type = type;
            // The flag tells handlers whether an instrument is being added rather than
            // reconnected.
            AddingNewInstrument = addingNewInstrument;
            // The fitting condition is typed as object, so handlers must cast it themselves, and a
            // null or wrongly typed value is not caught here.
            FittingCondition = fittingCondition;
        }
    }
}
