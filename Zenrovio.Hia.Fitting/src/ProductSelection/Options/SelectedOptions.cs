using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// The SelectedOptions class.
    /// </summary>
    /// <seealso cref="SelectedOption"/>
    public class SelectedOptions : CollectionBase
    {
        /// <summary>
        /// Gets or sets the option at the given index.
        /// </summary>
        /// <returns><see cref="SelectedOption "/>.</returns>
        public SelectedOption this[int index]
        {
            get
            {
                return (SelectedOption)this.List[index];
            }

            set
            {
                this.List[index] = value;
            }
        }

        /// <summary>
        /// Adds the SelectedOption to the collection.
        /// </summary>
        /// <param name="value">The SelectedOption to add.</param>
        public void Add(SelectedOption value)
        {
            this.List.Add(value);
        }

        /// <summary>
        /// Finds the Option given the ID.
        /// </summary>
        /// <param name="ID">The ID to find.</param>
        /// <returns>The SelectedOption.</returns>
        public SelectedOption Find(int ID)
        {
            foreach (SelectedOption item in this.List)
            {
                // A negative ID never matches, so null is returned for it. With duplicate IDs the
                // first match in list order is returned.
                if (ID >= 0 && item.ID == ID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a string representation of the SelectedOptions collection.
        /// </summary>
        public override string ToString()
        {
            var s = new StringBuilder();

            // The lines use CRLF, and each entry shows only ID and Value.
            s.Append(String.Format(CultureInfo.CurrentCulture, "SelectedOptions ({0}):\r\n", this.List.Count));

            foreach (var item in this.List)
            {
                var so = (SelectedOption)item;
                s.Append(String.Format(CultureInfo.CurrentCulture, "    ID: {0}\t Value: {1}\r\n", so.ID, so.Value));
            }

            return s.ToString();
        }
    }
}
