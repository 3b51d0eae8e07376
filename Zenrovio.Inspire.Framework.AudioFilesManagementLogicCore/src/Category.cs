using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    /// <summary>
    /// A named group of audio files. It is identified, hashed and ordered with its ID, and "List
    /// All" is placed first.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="type">The type.</param>
        /// <param name="displayname">The display name.</param>
        public Category(String id, String type, String displayname)
        {
            Update(id, type, displayname);
            // When the four-argument constructor is used, this new collection is replaced by the
            // one passed in.
            this.AudioFiles = new AudioFiles();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="type">The type.</param>
        /// <param name="displayname">The display name.</param>
        /// <param name="files">The files.</param>
        public Category(String id, String type, String displayname, AudioFiles files)
            : this(id, type, displayname)
        {
            this.AudioFiles = files;
        }

        private AudioFiles _AudioFiles;
        private String _ID;
        private String _Type;
        private String _DisplayName;

        /// <summary>
        /// Updates the specified category.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="type">The type.</param>
        /// <param name="displayname">The display name.</param>
        public void Update(string id, string type, string displayname)
        {

            ID = id;
            Type = type;
            DisplayName = displayname;
        }

        /// <summary>
        /// Adds the audio file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void AddAudioFile(AudioFile file)
        {
            // Duplicates are detected by file ID, not by reference.
            if (!this.AudioFiles.Contains(file.ID))
            {
                this.AudioFiles.Add(file);
            }
        }
        #region "Properties"

        /// <summary>
        /// Gets the audio file associated with the category.
        /// </summary>
        /// <value>
        /// The audio file.
        /// </value>
        public AudioFiles AudioFiles
        {
            get { return _AudioFiles; }
            private set { _AudioFiles = value; }
        }

        /// <summary>
        /// Gets the channel identifier associated with the category.
        /// </summary>
        /// <value>
        /// The category channel identifier.
        /// </value>
        public String ID
        {
            get { return _ID; }
            private set { _ID = value; }
        }

        /// <summary>
        /// Gets the category data type.
        /// </summary>
        /// <value>
        /// The type of the category data.
        /// </value>
        public String Type
        {
            get { return _Type; }
            private set { _Type = value; }
        }

        /// <summary>
        /// Gets the display name of the category.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public String DisplayName
        {
            get
            {

                // Check for PFS Category
                if (IsCustomCategory)
                {
                    // Required for custom Categories
                    // cannot look up a blank or empty string.
                    return _DisplayName;
                }
                else
                {
                    string uiTranslator = UITranslator.GetString(_DisplayName);
                    if (uiTranslator != null)
                        return uiTranslator;
                    return _DisplayName;
                }
            }
            private set { _DisplayName = value; }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is custom category.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is custom category; otherwise, <c>false</c>.
        /// </value>
        public Boolean IsCustomCategory
        {
            get { return this.Type != AudioFilesManagementManager.AUDIO_FILES_MGMT_PFS; }
        }

        /// <summary>
        /// Gets a value whether the category is valid.
        /// </summary>
        public Boolean IsValid
        {
            // This checks the raw name, not the translated one. A null name counts as valid.
            get { return _DisplayName != String.Empty; }
        }
        #endregion


        /// <summary>
        /// Creates a shallow copy of this instance.
        /// </summary>
        /// <returns></returns>
        public Category Copy()
        {
            // This is shallow: the copy shares this category's AudioFiles collection.
            return new Category(this.ID, this.Type, this._DisplayName, this.AudioFiles);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="obj"/>. Zero This instance is equal to <paramref name="obj"/>. Greater than zero This instance is greater than <paramref name="obj"/>.
        /// </returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            Category iObj = obj as Category;
            if (iObj == null)
            {
                throw new ArgumentException("not a category", "obj");
            }

            return CompareTo(iObj);
        }
        /// <summary>
        /// Determines whether the specified <see cref="Category"/> is equal to the current <see cref="Category"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to a Category return false;
            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            Category c = (Category)obj;
            // This calls the Category overload, which requires both the same ID and equal audio
            // files.
            return Equals(c);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Category"/> is equal to the current <see cref="Category"/>.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool Equals(Category category)
        {
            // Return true if the fields match:
            if (category == null)
            {
                return false;
            }

            if (!this.ID.Equals(category.ID))
            {
                return false;
            }

            if (!AudioFiles.AreEqual(this.AudioFiles, category.AudioFiles))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Converts the current instance to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Serves as a hash function for a
        ///             <see cref="T:System.Object"/>
        /// .
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Categories that are equal always share an ID, so hashing by ID is consistent with
            // Equals.
            return this.ID.GetHashCode();
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance is less than <paramref name="other"/>. Zero This instance is equal to <paramref name="other"/>. Greater than zero This instance is greater than <paramref name="other"/>.
        /// </returns>
        public int CompareTo(Category other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // The same ID always sorts as equal. Otherwise "List All" comes first, and the rest
            // follow in case-insensitive order of their translated display names.
            if (this.ID == other.ID)
            {
                return 0;
            }
            else if (this.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL)
            {
                return -1;
            }
            else if (other.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL)
            {
                return 1;
            }
            else
            {
                return String.Compare(DisplayName, other.DisplayName, true, CultureInfo.InvariantCulture);
            }
        }

        private int SoundViewComapreTo(Category other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // "List All" is ordered before anything else. All other categories sort by display
            // name, ignoring case.
            if (this.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL)
            {
                return other.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL ? 0 : -1;
            }
            else if (other.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL)
            {
                return 1;
            }
            else
            {
                return String.Compare(DisplayName, other.DisplayName, true, CultureInfo.InvariantCulture);
            }
        }

        public int CompareTo(Category other, Category.CategoryComparer.ComparisonType comparisonMethod)
        {
            switch (comparisonMethod)
            {
                case AudioFilesManagementLogicCore.Category.CategoryComparer.ComparisonType.Alphabetical:
                    return String.Compare(DisplayName, other.DisplayName, true, CultureInfo.InvariantCulture);
                case AudioFilesManagementLogicCore.Category.CategoryComparer.ComparisonType.SoundView:
                    return SoundViewComapreTo(other);
                case AudioFilesManagementLogicCore.Category.CategoryComparer.ComparisonType.Default:
                default:
                    return CompareTo(other);
            }
        }

        public class CategoryComparer : Comparer<Category>
        {
            private ComparisonType _comparisionType;

            public enum ComparisonType
            {
                Default,
                Alphabetical,
                SoundView
            }

            public ComparisonType ComparisonMethod
            {
                get
                {
                    return _comparisionType;
                }
                set
                {
                    _comparisionType = value;
                }
            }


            public override int Compare(Category x, Category y)
            {
                // x must not be null. The selected ComparisonType chooses which ordering is used.
                return x.CompareTo(y, _comparisionType);
            }
        }

        public class DeepCategoryComparer : EqualityComparer<Category>
        {
            public override int GetHashCode(Category obj)
            {
                return obj.GetHashCode();
            }

            public override bool Equals(Category x, Category y)
            {
                if (x == null || y == null)
                {
                    if (x == null && y == null)
                    {
                        // both null, so, equal
                        return true;
                    }
                    else
                    {
                        // pointers don't match, so return false.
                        return false;
                    }
                }

                if (!x.Equals(y))
                {
                    return false;
                }

                if (!AudioFiles.AreEqual(x.AudioFiles, y.AudioFiles))
                {
                    return false;
                }

                return true;
            }
        }
    }


}
