using System;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// This inherited class is a generalized version of a user object.
    /// </summary>
    /// <remarks>
    /// Both the data and children of this class are related to who we are doing a tele-hear
    /// session with.  None of the data is related to the clinician user.  It is intended that
    /// any data that is not already present in the Inspire Client object will be placed here.  This
    /// class is implicitly intended to be used for tele-hear.  None of the functionality in it
    /// belongs there, if that is utilized products should be created to represent each proprietary
    /// portion of the user.
    /// </remarks>
    public abstract class OfficeSystemUser : OfficeSystemBaseItem, IOfficeSystemUser
    {
        #region Vars
        private XmlDocument _preferencesXml;
        #endregion

        #region Constants
        private const string VALUE = "value";
        #endregion

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public OfficeSystemUser()
        {
        }

        /// <summary>
        /// Initializes the object to default status.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            _preferencesXml = null;
        }

        #region Operations
        /// <summary>
        /// An Xml document holding user preferences.
        /// </summary>
        public XmlDocument PreferencesXml
        {
            get { return _preferencesXml; }
            set
            {
                // Null is rejected; the only path back to a null document is Initialize.
                if ( value == null )
                {
                    throw new ArgumentNullException( VALUE );
                }

                _preferencesXml = value;
            }
        }
        #endregion


        /// <summary>
        /// This property provides facilities to retrieve the type of an associated objects.
        /// </summary>
        /// <remarks>
        /// This property is implemented as a code shortcut to perform the following command:
        /// object.Token.Type
        /// </remarks>
        /// <value>The type of OfficeSystem Object that this token represents.</value>
        public override OfficeSystemType SpecificType
        {
            get { return OfficeSystemType.User; }
        }

        /// <summary>
        /// Gets the user description and preferences from the Office System.
        /// </summary>
        public override void Fetch()
        {
            string description = string.Empty;
            XmlDocument preferencesXml = new XmlDocument();
            // Both values are filled by reference from the library, and the assignment below
            // throws if the library returns a null document.
            OfficeSystemLibrary.Instance.GetUserInfo(ref description, ref preferencesXml);

            // Update the UI object.
            this.Description = description;
            // Description is assigned before the preferences, so if the null check throws, the
            // description has already been updated.
            this.PreferencesXml = preferencesXml;
            this.SetNeedsFetch( false );
        }

        /// <summary>
        /// Updates the Office System with a modified user preferences.
        /// </summary>
        public virtual void Update()
        {
            OfficeSystemLibrary.Instance.SetUserInfo( PreferencesXml );
            this.SetNeedsFetch( false );
        }

        /// <summary>
        /// Determines whether the specified object is equal to this one by comparing hash codes.
        /// </summary>
        public override bool Equals(object obj)
        {
            // As with the root, equality is by runtime type only, so all users of one concrete
            // type are equal.
            if (obj == null) return false;
            return GetHashCode() == obj.GetHashCode();
        }

        /// <summary>
        /// Returns a hash code based on the runtime type of this object.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

    }
}
