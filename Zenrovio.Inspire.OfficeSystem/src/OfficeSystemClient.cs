/*
 * Base client item holding name, birth date, gender, email, an audiogram and a lazily built item
 * collection. At construction each instance reads an optional override file from the user's
 * Personal folder. Any attribute found there replaces the stored value in the FirstName, LastName,
 * BirthDate and Gender getters, while the setters still change only the stored fields.
 * AssociatedItems builds the items through the abstract BuildItems on first access, and Fetch
 * drops them so the next access rebuilds. SetAudiogram raises the weakly held
 * ClientAudiogramChanged event, logging and swallowing any exception thrown by a handler.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using System.IO;
using System.Globalization;
using System.Xml.Linq;


namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract class OfficeSystemClient : OfficeSystemBaseItem, IOfficeSystemClient
    {
        /// <summary>
        /// True only while the AssociatedItems getter is running, including the whole of
        /// BuildItems.
        /// </summary>
        bool _isBuildingAssociatedItems;

        string _firstName;
        string _lastName;
        DateTime _birthdate;
        IOfficeSystemItems _items;
        IOfficeSystemAudiogram _audiogram;
        short _gender;
        string _email;

        private readonly OverriddenClient _overriddenClient;

        class OverriddenClient
        {
            private const string _overriddenClientFileName = "InspireClientOverride.xml";

            private readonly string _firstName;
            private readonly string _lastName;
            private readonly short? _gender;
            private readonly DateTime? _birthDate;

            public string FirstName => _firstName;

            public string LastName => _lastName;

            public short? Gender => _gender;

            public DateTime? BirthDate => _birthDate;

            public OverriddenClient()
            {
               try
               {
                  var overriddenClientPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), _overriddenClientFileName);
                  if (File.Exists(overriddenClientPath))
                  {
                     // Load throws if the file is malformed or cannot be read. The empty catch
                     // then leaves every override not yet assigned as null, so the stored values
                     // are used.
                     var document = XDocument.Load(overriddenClientPath);

                     _firstName = document.Root.Attribute("FirstName")?.Value;
                     _lastName = document.Root.Attribute("LastName")?.Value;

                     var genderValue = document.Root.Attribute("Gender")?.Value;
                     if (!string.IsNullOrEmpty(genderValue))
                     {
                        // Case-insensitive: "Male" gives 1 and "FEMALE" gives 2. Any other text,
                        // or a missing attribute, gives null, so the stored gender is used.
                        if (genderValue.ToLower(CultureInfo.InvariantCulture) == "male")
                           _gender = 1;
                        else
                           _gender = genderValue.ToLower(CultureInfo.InvariantCulture) == "female" ? (short?)2 : null;
                     }
                     else
                        _gender = null;

                     // A missing attribute passes null, which TryParse rejects, so the birth date
                     // is not overridden. Parsing follows the current culture.
                     if (DateTime.TryParse(document.Root.Attribute("BirthDate")?.Value, out var birthDate))
                        _birthDate = birthDate;
                  }
               }
               catch
               {
               }
            }
        }

        public OfficeSystemClient()
        {
            _overriddenClient = new OverriddenClient();
        }

        protected override void Initialize()
        {
            base.Initialize();
            _firstName = String.Empty;
            _lastName = String.Empty;
            _birthdate = DateTime.MinValue;
            _items = null;
            _audiogram = null;
            _email = String.Empty;
        }

        public override OfficeSystemType SpecificType => OfficeSystemType.Client;

        public string FirstName => _overriddenClient.FirstName ?? _firstName;

        public string LastName => _overriddenClient.LastName ?? _lastName;

        public DateTime BirthDate
        {
            // The setter writes only the stored field, so with an override present a newly set
            // date is not visible through this getter.
            get => _overriddenClient.BirthDate ?? _birthdate;

            set => _birthdate = value;
        }

        public short Gender => _overriddenClient.Gender ?? _gender;

        public string Email => _email;

        internal bool IsBuildingAssociatedItems => _isBuildingAssociatedItems;

        public IOfficeSystemItems AssociatedItems
        {
            get
            {
                // The flag is raised before the lazy build and cleared in the finally block, so it
                // resets even when BuildItems throws.
                _isBuildingAssociatedItems = true;
                try
                {
                    if (_items == null)
                    {
                        _items = BuildItems();
                    }
                    return _items;
                }
                finally
                {
                    _isBuildingAssociatedItems = false;
                }
            }
        }

        public List<OfficeSystemThreeShape> ThreeShapeItems => OfficeSystemLibrary.Instance.GetThreeShapeItems(this);

        public IOfficeSystemAudiogram Audiogram => _audiogram;

        protected void SetFirstName(string firstName)
        {
            _firstName = firstName;
        }

        protected void SetLastName(string lastName)
        {
            _lastName = lastName;
        }

        protected void SetBirthDate(DateTime birthdate)
        {
            _birthdate = birthdate;
        }

        protected void SetGender(short gender)
        {
            _gender = gender;
        }

        protected void SetEmail(string email)
        {
            _email = email;
        }

        protected void SetAudiogram(IOfficeSystemAudiogram audiogram)
        {
            _audiogram = audiogram;
            this.OnClientAudiogramChanged();
        }

        public override void Fetch()
        {
            base.Fetch();
            // Dropping the cached items makes the next AssociatedItems read call BuildItems again.
            _items = null;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // GetHashCode is the hash of the runtime type, so any two clients of the same concrete
            // type compare equal regardless of their data.
            return this.GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        protected abstract IOfficeSystemItems BuildItems();

        public override string ToString()
        {
            var toReturn = LastName + ", " + FirstName;
            // A client whose birth date is still DateTime.MinValue prints as "Last, First";
            // otherwise " - " and the short date are appended.
            return (BirthDate == DateTime.MinValue) ? toReturn : toReturn + " - " + BirthDate.ToShortDateString();
        }

        private void OnClientAudiogramChanged()
        {
            try
            {
                if (_ClientAudiogramChanged != null)
                    _ClientAudiogramChanged.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                // A handler exception is reduced to its message at debug level and does not reach
                // the SetAudiogram caller.
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, e.Message);
            }
        }

        WeakMulticastDelegate<EventHandler> _ClientAudiogramChanged;

        [WeakEvent("_ClientAudiogramChanged")]
        public event EventHandler ClientAudiogramChanged
        {
            add => WeakMulticastDelegate<EventHandler>.Add(ref _ClientAudiogramChanged, value);
            remove => WeakMulticastDelegate<EventHandler>.Remove(ref _ClientAudiogramChanged, value);
        }
    }
}
