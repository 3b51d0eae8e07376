namespace Zenrovio.Inspire.Framework.GlobalResources
{
    // System
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    /// <summary>
    /// Defines a generic representation of an application-level property that can be
    /// stored and transferred in XML-serializable scenarios.
    /// </summary>
    [Serializable]
    public class ApplicationProperty : IApplicationProperty
    {
        #region Constants and Fields

        /// <summary>
        /// The property name.
        /// </summary>
        private string name;

        /// <summary>
        /// The serialized representation of the property type.
        /// </summary>
        private string typeName;

        /// <summary>
        /// The serialized representation of the property value.
        /// </summary>
        private string value;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationProperty"/> class.
        /// </summary>
        public ApplicationProperty()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationProperty"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the property.
        /// </param>
        /// <param name="typeName">
        /// The type name used for serialization.
        /// </param>
        /// <param name="value">
        /// The string value to serialize or deserialize.
        /// </param>
        public ApplicationProperty(string name, string typeName, string value)
        {
            this.Name = name;
            this.TypeName = typeName;
            this.Value = value;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the type name used to reconstruct the property value.
        /// </summary>
        [XmlAttribute("Type")]
        public string TypeName
        {
            get
            {
                return this.typeName;
            }

            set
            {
                this.typeName = value;
            }
        }

        /// <summary>
        /// Gets or sets the serialized string value of the property.
        /// </summary>
        [XmlText]
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets the hash code for the current instance.
        /// </summary>
        /// <returns>
        /// A hash code that represents the current object.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses Name only, so it matches Equals. A null Name throws
            // NullReferenceException here.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current instance.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current instance.
        /// </param>
        /// <returns>
        /// True if the objects are considered equal; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            var prop = obj as ApplicationProperty;

            // Two items are equal if their names are equal. I can't
            // see a way to allow duplicate property names at this point
            return prop?.Name == this.Name;
        }
    }
}
