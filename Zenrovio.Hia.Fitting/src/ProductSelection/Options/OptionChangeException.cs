using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// General exception used when an operation in the Option Coordinator is unsuccessful.
    /// </summary>
    [Serializable()]
    public class OptionChangeException : AudiologyException
    {
        /// <summary>
        /// The default constructor for <see cref="OptionChangeException"/>.
        /// </summary>
        public OptionChangeException()
            : base("An Option Value was not changed.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///  A constructor which accepts a message to be added to the exception
        ///  and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful because of the user.
    /// </summary>
    [Serializable()]
    public class OptionChangeUserCanceledException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeUserCanceledException()
            : base("The user canceled an Option Value from being changed.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeUserCanceledException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeUserCanceledException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful because of a Required rule.
    /// </summary>
    [Serializable()]
    public class OptionChangeRequirementNotMetException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeRequirementNotMetException()
            : base("An Option Value was not changed because of a Required rule was not met.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeRequirementNotMetException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeRequirementNotMetException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful because of an Incompatibility rule.
    /// </summary>
    [Serializable()]
    public class OptionChangeIncompatibilityFoundException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeIncompatibilityFoundException()
            : base("An Option Value was not changed because of an Incompatibility rule.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeIncompatibilityFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeIncompatibilityFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful 
    /// because the operation would cause all Values of an Option to become unselected,
    /// even though the group requires that at least one be selected.
    /// </summary>
    [Serializable()]
    public class OptionChangeCannotUnselectAllValuesForRequiredGroupException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeCannotUnselectAllValuesForRequiredGroupException()
            : base("An Option Value was not changed because it would unselect the last Value for a Group which requires a selection.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeCannotUnselectAllValuesForRequiredGroupException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeCannotUnselectAllValuesForRequiredGroupException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful 
    /// because the operation would cause too many Values of an Option to become selected.
    /// NOTE: the two group-related exceptions relate to counts of Options having a ValueType of Truth and who belong to a certain group.
    /// </summary>
    [Serializable()]
    public class OptionChangeCannotSelectMoreThanMaxValuesForGroupException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeCannotSelectMoreThanMaxValuesForGroupException()
            : base("An Option Value was not selected because it would allow more items to be selected than the group allows.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeCannotSelectMoreThanMaxValuesForGroupException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeCannotSelectMoreThanMaxValuesForGroupException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception used when an operation in the Option Coordinator is unsuccessful 
    /// because the operation would cause too few Values of an Option to become selected.
    /// NOTE: the two group-related exceptions relate to counts of Options having a ValueType of Truth and who belong to a certain group.
    /// </summary>
    [Serializable()]
    public class OptionChangeCannotSelectLessThanMinValuesForGroupException : OptionChangeException
    {
        /// <summary>
        /// The default constructor.
        /// </summary>
        public OptionChangeCannotSelectLessThanMinValuesForGroupException()
            : base("An Option Value was not un-selected because it would allow fewer items to be selected than the group allows.")
        {
        }

        /// <summary>
        /// A construtor which accepts a message to be added to the exception.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        public OptionChangeCannotSelectLessThanMinValuesForGroupException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// A constructor which accepts a message to be added to the exception
        /// and an exception that this exception will later wrap.
        /// </summary>
        /// <param name="message">Additional information to be added to the exception.</param>
        /// <param name="inner">This exception which will be wrapped by an OptionChangeException.</param>
        public OptionChangeCannotSelectLessThanMinValuesForGroupException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
