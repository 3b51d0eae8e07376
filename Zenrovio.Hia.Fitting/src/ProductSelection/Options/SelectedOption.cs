using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    using System.Collections.Specialized;

    /// <summary>
    /// The SelectedOption class.
    /// </summary>
    /// <seealso cref="SelectedOptions"/>
    public class SelectedOption
    {
        private string m_Description;
        private HybridDictionary m_ExtendedProperties;
        private int m_ID;
        private object m_Value;

        /// <summary>
        /// Initializes a new instance of the SelectedOption class.
        /// </summary>
        public SelectedOption()
        {
            // Both constructors create the dictionary, so ExtendedProperties is never null.
            InternalConstructor();
        }

        /// <summary>
        /// Initializes a new instance of the SelectedOption class.
        /// </summary>
        /// <param name="ID">An ID for this option.</param>
        /// <param name="Value">A value corresponding to the ID.</param>
        /// <param name="Description">A string description corresponding to the ID.</param>
        public SelectedOption(int ID, object Value, string Description)
        {
            this.m_ID = ID;
            this.m_Value = Value;
            this.m_Description = Description;
            // Value and Description are stored as given, and null is accepted.
            InternalConstructor();
        }

        /// <summary>
        /// Gets or sets the ID for this option.
        /// </summary>
        public int ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the value corresponding to the ID.
        /// </summary>
        public object Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the description corresponding to the ID.
        /// </summary>
        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
            }
        }

        /// <summary>
        /// Gets the Extended Properties for this selected option.
        /// </summary>
        public HybridDictionary ExtendedProperties
        {
            get
            {
                return this.m_ExtendedProperties;
            }
        }

        /// <summary>
        /// Shared setup for both constructors. Any new field initialization belongs here so that
        /// neither constructor misses it.
        /// </summary>
        private void InternalConstructor()
        {
            this.m_ExtendedProperties = new HybridDictionary();
        }

        /// <summary>
        /// Returns the Value property.
        /// </summary>
        public override string ToString()
        {
            // Value is null after the parameterless constructor; an empty string is returned
            // in that case.
            return this.m_Value == null ? string.Empty : this.m_Value.ToString();
        }
    }
}
