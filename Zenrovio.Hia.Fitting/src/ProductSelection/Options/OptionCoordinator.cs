using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionPropertiesStartingToChangeEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionPropertiesStartingToChangeEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        public OptionPropertiesStartingToChangeEventArgs(Side side)
        {
            // Side is set only here. Its setter is private, so handlers that can set Cancel still
            // cannot change which ear the event is about.
            Side = side;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionPreviouslySelectedNotAvailableEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionPreviouslySelectedNotAvailableEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/></param>
        public OptionPreviouslySelectedNotAvailableEventArgs(Side side)
        {
            // Side is fixed at construction. The only other state a handler can change is Cancel,
            // which comes from CancelEventArgs.
            Side = side;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionSingleSelectPropertyChangedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionSingleSelectPropertyChangedEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <param name="propertyName"><see cref="PropertyName"/>.</param>
        /// <param name="propertyID"><see cref="PropertyID"/></param>
        /// <param name="oldValue"><see cref="OldValue"/>.</param>
        /// <param name="newValue"><see cref="NewValue"/>.</param>
        /// <param name="indirectlyChanged"><see cref="IndirectlyChanged"/>.</param>
        public OptionSingleSelectPropertyChangedEventArgs(Side side, string propertyName, int propertyID, string oldValue, string newValue, bool indirectlyChanged)
        {
            // Every property is set once in the constructor and has a private setter, so the
            // arguments cannot change while handlers run.
            Side = side;
            // The property name is stored as given, and a null name stays null.
            PropertyName = propertyName;
            PropertyID = propertyID;
            // Old and new values are kept as strings, so the args hold text and not typed option
            // values. Either one may be null when the caller passes null.
            OldValue = oldValue;
            NewValue = newValue;
            // A true value marks a change made by the defaults mechanism, not one picked directly
            // by the user.
            IndirectlyChanged = indirectlyChanged;
        }

        /// <summary>
        /// The name of the property that has changed.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// The ID of the property that has changed.
        /// </summary>
        public int PropertyID { get; private set; }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        /// The previous value of the property.
        /// </summary>
        public string OldValue { get; private set; }

        /// <summary>
        /// The new value of the property.
        /// </summary>
        public string NewValue { get; private set; }

        /// <summary>
        /// indicates changes are an indirect result of the defaults mechanism which
        /// attempts to reduce required user interactions by deriving values instead
        /// of queried from the user when possible.
        /// </summary>
        public bool IndirectlyChanged { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionMultiSelectPropertyChangedEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionMultiSelectPropertyChangedEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <param name="propertyName"><see cref="PropertyName"/>.</param>
        /// <param name="propertyID"><see cref="PropertyID"/></param>
        /// <param name="valueDescription"><see cref="ValueDescription"/>.</param>
        /// <param name="newSelectedValue">is the option selected or unselected.</param>
        /// <param name="indirectlyChanged">indicates changes are an indirect result of the defaults mechanism which</param>
        /// attempts to reduce required user interactions by deriving values instead of queried from the user when possible.
        public OptionMultiSelectPropertyChangedEventArgs(Side side, string propertyName, int propertyID, string valueDescription, bool newSelectedValue,
                                                         bool indirectlyChanged)
        {
            // The assignment order has no effect, because each property is set on its own.
            Side = side;
            PropertyName = propertyName;
            ValueDescription = valueDescription;
            // True means the value became selected and false means it became unselected. Each
            // event reports only one value of a multi-select option.
            NewSelectedValue = newSelectedValue;
            // A true value marks a selection made by the defaults mechanism.
            IndirectlyChanged = indirectlyChanged;
            // PropertyID is assigned last, but it does not depend on the assignments above it.
            PropertyID = propertyID;
        }

        /// <summary>
        /// The name of the property that has changed.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// The ID of the property that has changed.
        /// </summary>
        public int PropertyID { get; private set; }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        /// Name of the Option, provides the display String.
        /// </summary>
        public string ValueDescription { get; private set; }

        /// <summary>
        /// New state.
        /// </summary>
        public bool NewSelectedValue { get; private set; }

        /// <summary>
        /// indicates changes are an indirect result of the defaults mechanism which
        /// attempts to reduce required user interactions by deriving values instead
        /// of queried from the user when possible.
        /// </summary>
        public bool IndirectlyChanged { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionPropertiesDoneChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionPropertiesDoneChangingEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <param name="changesWereCommitted">if changes are committed.</param>
        /// <param name="valuesWereIndirectlyChanged">indicates changes are an indirect result of the defaults mechanism which</param>
        /// attempts to reduce required user interactions by deriving values instead of queried from the user when possible.
        public OptionPropertiesDoneChangingEventArgs(Side side, bool changesWereCommitted, bool valuesWereIndirectlyChanged)
        {
            // This type derives from EventArgs, not CancelEventArgs, so handlers are told the
            // outcome and cannot veto it.
            Side = side;
            // When this is false, the changes made since the starting event were not committed.
            ChangesWereCommitted = changesWereCommitted;
            // This is true when at least some values were set by the defaults mechanism and not by
            // direct user choice.
            ValuesWereIndirectlyChanged = valuesWereIndirectlyChanged;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        /// If changes were committed.
        /// </summary>
        public bool ChangesWereCommitted { get; private set; }

        /// <summary>
        /// indicates changes are an indirect result of the defaults mechanism which
        /// attempts to reduce required user interactions by deriving values instead
        /// of queried from the user when possible.
        /// </summary>
        public bool ValuesWereIndirectlyChanged { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionPropertiesAllResetEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionPropertiesAllResetEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        public OptionPropertiesAllResetEventArgs(Side side)
        {
            // The side is held in a readonly field, so it can be set only in this constructor.
            m_side = side;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side
        {
            // The getter is read-only, with no setter, so the value reported is always the one
            // passed to the constructor.
            get { return m_side; }
        }

        #region Verifiable state for tracker business logic

        /// <summary>
        /// private member side
        /// </summary>
        private readonly Side m_side;

        #endregion Verifiable state for tracker business logic
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionPrefersTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionPrefersTextChangedEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <param name="prefersTextStringCollection">possible preference rule text.</param>
        public OptionPrefersTextChangedEventArgs(Side side, StringCollection prefersTextStringCollection)
        {
            // Side is fixed for the lifetime of the args.
            Side = side;
            // The collection reference is stored as passed, without a copy. Later changes by the
            // sender show through here, and a null collection stays null.
            PrefersTextStringCollection = prefersTextStringCollection;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        ///  Text associated with preferences. Each item represents possible option changes.
        /// </summary>
        public StringCollection PrefersTextStringCollection { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionActiveAlertsTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionActiveAlertsTextChangedEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        /// <param name="alertsTextStringCollection">possible alerts rule text.</param>
        public OptionActiveAlertsTextChangedEventArgs(Side side, StringCollection alertsTextStringCollection)
        {
            // Side is fixed for the lifetime of the args.
            Side = side;
            // The alerts collection is kept by reference. Handlers that change it change the
            // sender's collection, and a null argument is stored as null.
            ActiveAlertsTextStringCollection = alertsTextStringCollection;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        ///  Text associated with alerts. Each item represents possible option issues.
        /// </summary>
        public StringCollection ActiveAlertsTextStringCollection { get; private set; }
    }

    /// <summary>
    /// Data object that stores information about the event.
    /// </summary>
    public class OptionDataErrorTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for <see cref="OptionDataErrorTextChangedEventArgs"/>.
        /// </summary>
        /// <param name="side"><see cref="Side"/>.</param>
        public OptionDataErrorTextChangedEventArgs(Side side)
        {
            // Only the side is carried. Handlers must get the error text from elsewhere, because
            // these args hold no text.
            m_side = side;
        }

        /// <summary>
        /// The <see cref="Side"/> of an <see cref="AudiogramCoordinator"/>.
        /// </summary>
        public Side Side
        {
            // This returns the readonly field set in the constructor, so the side cannot change
            // after the event is raised.
            get { return m_side; }
        }


        #region Verifiable state for tracker business logic

        /// <summary>
        /// private member side
        /// </summary>
        private readonly Side m_side;

        #endregion Verifiable state for tracker business logic
    }
}
