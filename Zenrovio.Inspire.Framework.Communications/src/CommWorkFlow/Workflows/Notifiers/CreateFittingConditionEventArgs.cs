using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for creating a FittingCondition.
    /// </summary>
    public class CreateFittingConditionEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="CreateFittingConditionEventArgs"/> class.
        /// </summary>
        /// <param name="bookmarkName">The name of the bookmark/state</param>
        /// <param name="fittingSide">The side to create the controller for</param>
        /// <param name="type">The location type associated with the controller</param>
        public CreateFittingConditionEventArgs(string bookmarkName, Side fittingSide, FittingType type)
        {
            // The bookmark, side and type are stored as passed, with no validation.
            BookmarkName = bookmarkName;
            FittingSide = fittingSide;
            // No fitting condition is carried here, because these arguments only request its
            // creation.
            Type = type;
        }
    }
}
