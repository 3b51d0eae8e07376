using System;
using System.Collections;
using System.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    using System;

    /// <summary>
    /// Manages a list of Option relationships
    /// </summary>
    internal class OptionRelationships : CollectionBase
    {
        /// <summary>
        /// Each sub-list holds the same relationship objects as the main list, filtered by type.
        /// The sub-lists themselves are empty and have null sub-lists of their own.
        /// </summary>
        private readonly OptionRelationships m_onlyAutoPicks;
        private readonly OptionRelationships m_onlyAutoRemoves;
        private readonly OptionRelationships m_onlyDefaultsTo;
        private readonly OptionRelationships m_onlyDefaultsToAndAutoPicks;
        private readonly OptionRelationships m_onlyIncompatibleWith;
        private readonly OptionRelationships m_onlyRequiredFor;
        private readonly OptionRelationships m_onlyWhenRemovedPicks;
        private readonly OptionRelationships m_onlyWhenRemovedRemoves;

        /// <summary>
        /// Initializes a new instance of the OptionRelationships class.
        /// </summary>
        public OptionRelationships()
        {
        }

        /// <summary>
        /// Initializes a new instance of the OptionRelationships class.
        /// </summary>
        /// <param name="relationshipDataTable">A DataTable containing relationship information.</param>
        /// <param name="allOptionValues">An IPropertyValues containing a list of OptionValue classes.</param>
        /// <param name="side">The Audiology.Side indicating the side on which the device is located.</param>
        public OptionRelationships(DataTable relationshipDataTable, IPropertyValues allOptionValues, Side side)
        {
            this.m_onlyRequiredFor = new OptionRelationships();
            this.m_onlyIncompatibleWith = new OptionRelationships();
            this.m_onlyDefaultsTo = new OptionRelationships();
            this.m_onlyAutoPicks = new OptionRelationships();
            this.m_onlyAutoRemoves = new OptionRelationships();
            this.m_onlyWhenRemovedPicks = new OptionRelationships();
            this.m_onlyWhenRemovedRemoves = new OptionRelationships();
            this.m_onlyDefaultsToAndAutoPicks = new OptionRelationships();

            // For any side other than Left or Right no rows are read, and the collection and its
            // sub-lists stay empty.
            if (side != Side.Left
                && side != Side.Right)
            {
                // relationship is side independent
                return;
            }

            // translate the side(s)
            var matchingSide = (side == Side.Left) ? 2 : 1;

            foreach (DataRow row in relationshipDataTable.Rows)
            {
                OptionProperty prefilledPropertyStart = null;
                // Values are looked up by the ID's string form, so the keys in allOptionValues
                // must be the plain integer text. A missing value leaves the parent property null.
                if (allOptionValues[row["OptionID1"].ToString()] != null)
                {
                    prefilledPropertyStart = ((OptionValue)allOptionValues[row["OptionID1"].ToString()]).ParentOptionProperty;
                }
                OptionProperty prefilledPropertyEnd = null;
                if (allOptionValues[row["OptionID2"].ToString()] != null)
                {
                    prefilledPropertyEnd = ((OptionValue)allOptionValues[row["OptionID2"].ToString()]).ParentOptionProperty;
                }

                // skip the relationship if it doesn't match the side
                // side determines which mode the relationship is read in
                // if mode is left, any relationships for the right side are skipped
                // if mode is right, any relationships for the left side are skipped

                if (row["SideRelationshipAppliesTo"] == DBNull.Value)
                {
                    throw new Exception("The Side field has not been filled in for a relationship.  Please check the data for this Catalog Item.");
                }
                // Convert is used here because DataTable column types can vary. The IDataReader
                // constructor instead casts directly and needs int columns.
                var rowSide = Convert.ToInt32(row["SideRelationshipAppliesTo"], System.Globalization.CultureInfo.InvariantCulture);

                if (rowSide == matchingSide)
                {
                    // skip the relationship if it doesn't match the side
                    continue;
                }

                var relationship = new OptionRelationship((OptionRelationshipType)Convert.ToInt32(row["OptionRelationshipType"], System.Globalization.CultureInfo.InvariantCulture),
                                                           Convert.ToInt32(row["OptionID1"], System.Globalization.CultureInfo.InvariantCulture),
                                                           Convert.ToInt32(row["OptionID2"], System.Globalization.CultureInfo.InvariantCulture),
                                                           prefilledPropertyStart,
                                                           prefilledPropertyEnd);
                this.InnerList.Add(relationship);
                switch (relationship.OptionRelationshipType)
                {
                    case OptionRelationshipType.RequiredFor:
                        this.m_onlyRequiredFor.Add(relationship);
                        break;
                    case OptionRelationshipType.IncompatibleWith:
                        this.m_onlyIncompatibleWith.Add(relationship);
                        break;
                    // DefaultsTo and AutoPicks are also collected together so callers can process
                    // both in one pass.
                    case OptionRelationshipType.DefaultsTo:
                        this.m_onlyDefaultsTo.Add(relationship);
                        this.m_onlyDefaultsToAndAutoPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.AutoPicks:
                        this.m_onlyAutoPicks.Add(relationship);
                        this.m_onlyDefaultsToAndAutoPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.AutoRemoves:
                        this.m_onlyAutoRemoves.Add(relationship);
                        break;
                    case OptionRelationshipType.BeingRemovedPicks:
                        this.m_onlyWhenRemovedPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.BeingRemovedRemoves:
                        this.m_onlyWhenRemovedRemoves.Add(relationship);
                        break;
                    // The NewRemake variants are merged into the general incompatible and required
                    // lists. Types that are not listed go only into the main list.
                    case OptionRelationshipType.IncompatibleNewRemake:
                        this.m_onlyIncompatibleWith.Add(relationship);
                        break;
                    case OptionRelationshipType.RequiredNewRemake:
                        this.m_onlyRequiredFor.Add(relationship);
                        break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the OptionRelationships class.
        /// </summary>
        /// <param name="relationshipDataReader">A IDataReader containing relationship information.</param>
        /// <param name="allOptionValues">An IPropertyValues containing a list of OptionValue classes.</param>
        /// <param name="side">The Audiology.Side indicating the side on which the device is located.</param>
        public OptionRelationships(IDataReader relationshipDataReader, IPropertyValues allOptionValues, Side side)
        {
            this.m_onlyRequiredFor = new OptionRelationships();
            this.m_onlyIncompatibleWith = new OptionRelationships();
            this.m_onlyDefaultsTo = new OptionRelationships();
            this.m_onlyAutoPicks = new OptionRelationships();
            this.m_onlyAutoRemoves = new OptionRelationships();
            this.m_onlyWhenRemovedPicks = new OptionRelationships();
            this.m_onlyWhenRemovedRemoves = new OptionRelationships();
            this.m_onlyDefaultsToAndAutoPicks = new OptionRelationships();

            if (side != Side.Left
                && side != Side.Right)
            {
                // relationship is side independent
                return;
            }

            // translate the side(s)
            var matchingSide = (side == Side.Left) ? 2 : 1;

            while (relationshipDataReader.Read())
            {
                OptionProperty prefilledPropertyStart = null;
                if (allOptionValues[relationshipDataReader["OptionID1"].ToString()] != null)
                {
                    prefilledPropertyStart = ((OptionValue)allOptionValues[relationshipDataReader["OptionID1"].ToString()]).ParentOptionProperty;
                }
                OptionProperty prefilledPropertyEnd = null;
                if (allOptionValues[relationshipDataReader["OptionID2"].ToString()] != null)
                {
                    prefilledPropertyEnd = ((OptionValue) allOptionValues[relationshipDataReader["OptionID2"].ToString()]).ParentOptionProperty;
                }


                // skip the relationship if it doesn't match the side
                // side determines which mode the relationship is read in
                // if mode is left, any relationships for the right side are skipped
                // if mode is right, any relationships for the left side are skipped

                if (relationshipDataReader["SideRelationshipAppliesTo"] == DBNull.Value)
                {
                    throw new Exception("The Side field has not been filled in for a relationship.  Please check the data for this Catalog Item.");
                }
                // A direct unboxing cast throws InvalidCastException unless the column is exactly
                // Int32.
                var side2 = (int) relationshipDataReader["SideRelationshipAppliesTo"];

                if (side2 == matchingSide)
                {
                    // skip the relationship if it doesn't match the side
                    continue;
                }

                // Casting the boxed value to the enum works only if the column holds an Int32.
                var relationship = new OptionRelationship((OptionRelationshipType)relationshipDataReader["OptionRelationshipType"],
                                                           (int)relationshipDataReader["OptionID1"],
                                                           (int)relationshipDataReader["OptionID2"],
                                                           prefilledPropertyStart,
                                                           prefilledPropertyEnd);
                this.InnerList.Add(relationship);
                switch (relationship.OptionRelationshipType)
                {
                    case OptionRelationshipType.RequiredFor:
                        this.m_onlyRequiredFor.Add(relationship);
                        break;
                    case OptionRelationshipType.IncompatibleWith:
                        this.m_onlyIncompatibleWith.Add(relationship);
                        break;
                    case OptionRelationshipType.DefaultsTo:
                        this.m_onlyDefaultsTo.Add(relationship);
                        this.m_onlyDefaultsToAndAutoPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.AutoPicks:
                        this.m_onlyAutoPicks.Add(relationship);
                        this.m_onlyDefaultsToAndAutoPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.AutoRemoves:
                        this.m_onlyAutoRemoves.Add(relationship);
                        break;
                    case OptionRelationshipType.BeingRemovedPicks:
                        this.m_onlyWhenRemovedPicks.Add(relationship);
                        break;
                    case OptionRelationshipType.BeingRemovedRemoves:
                        this.m_onlyWhenRemovedRemoves.Add(relationship);
                        break;
                    case OptionRelationshipType.IncompatibleNewRemake:
                        this.m_onlyIncompatibleWith.Add(relationship);
                        break;
                    case OptionRelationshipType.RequiredNewRemake:
                        this.m_onlyRequiredFor.Add(relationship);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Required For' type relationships.
        /// </summary>
        public OptionRelationships OnlyRequiredFor
        {
            get
            {
                return this.m_onlyRequiredFor;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Incompatible With' type relationships.
        /// </summary>
        public OptionRelationships OnlyIncompatibleWith
        {
            get
            {
                return this.m_onlyIncompatibleWith;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Defaults To' type relationships.
        /// </summary>
        public OptionRelationships OnlyDefaultsTo
        {
            get
            {
                return this.m_onlyDefaultsTo;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Auto Picks' type relationships.
        /// </summary>
        public OptionRelationships OnlyAutoPicks
        {
            get
            {
                return this.m_onlyAutoPicks;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Defaults To' and 'Auto Picks' type relationships.
        /// </summary>
        public OptionRelationships OnlyDefaultsToAndAutoPicks
        {
            get
            {
                return this.m_onlyDefaultsToAndAutoPicks;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'Auto Removes' type relationships.
        /// </summary>
        public OptionRelationships OnlyAutoRemoves
        {
            get
            {
                return this.m_onlyAutoRemoves;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'When Removed Picks' type relationships.
        /// </summary>
        public OptionRelationships OnlyWhenRemovedPicks
        {
            get
            {
                return this.m_onlyWhenRemovedPicks;
            }
        }

        /// <summary>
        /// Gets a list of rule types containing only 'When Removed Removes' type relationships.
        /// </summary>
        public OptionRelationships OnlyWhenRemovedRemoves
        {
            get
            {
                return this.m_onlyWhenRemovedRemoves;
            }
        }

        /// <summary>
        /// Adds a rule to the list.
        /// </summary>
        /// <param name="rel">A OptionRelationship to be added to the list.</param>
        public void Add(OptionRelationship rel)
        {
            this.InnerList.Add(rel);
        }
    }
}
