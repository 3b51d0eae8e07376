/*
 * Loads the BestFit rule entries for one product family from an XML file in the SDK config folder
 * and flattens them into a Rules collection of RuleData values. GetBestFitRules keeps one cached
 * Rules instance, together with the file name and product family ID it was built from, behind a
 * static lock. A call with the same pair gets the cached object back, and any other pair rebuilds
 * the collection and replaces the cache. A rebuild queries the Defaults, TargetMatching and Rules
 * sections in that order and passes each result to NavigateBestFitRulesToAdd. That method walks
 * section, memory and rule elements and reads each rule's attributes into a RuleData, leaving
 * sentinel values for attributes that are absent.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.XPath;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// Settings for BestFit 
    /// </summary>
    public sealed class BestFitSettings
    {
        /// <summary>
        /// These attribute names are matched exactly, and case-sensitively, in the switch below; an
        /// attribute with any other name is ignored.
        /// </summary>
        private const string ADJUSTMENT = "adjustment";
        private const string POSTION = "position";
        private const string POSITIONIFPRESENT = "positionIfPresent";
        private const string POSITIONIFNOTPRESENT = "positionIfNotPresent";
        private const string FEATURE = "feature";
        private const string SOURCEADJUSTMENT = "sourceAdjustment";
        private const string TARGETADJUSTMENT = "targetAdjustment";
        private const string RELATIVEPOSTION = "relativePosition";
        private const string LELVELOFFSETFROMTHRESHOLD = "levelOffsetFromThreshold";
        private const string MINIMUMLEVEL = "minimumLevel";
        private const string MAXIMUMLEVEL = "maximumLevel";
        private const string CHANNELINDEX = "channelIndex";

        /// <summary>
        /// By retrieving the instnace of XPath object for BestFit.config and extract the data for BestFit rules
        /// </summary>
        /// <param name="fileName">The file name we need to extract</param>
        /// <param name="productFamilyID">The product famility ID</param>

        public static Rules GetBestFitRules(string fileName, int productFamilyID)
        {
            // The lock covers both the cache check and the rebuild, so two concurrent callers
            // cannot rebuild at the same time or see half-updated cache fields. Every caller
            // receives the same mutable Rules instance, so a change one caller makes through Add
            // or Remove is visible to all the others.
            lock (m_Rules_Lock)
            {
                // Only one file and family pair is cached. For example, calls for (A, 12) and then
                // (A, 12) return the same instance, a call for (A, 13) rebuilds, and a later call
                // for (A, 12) rebuilds again. Because m_Rules starts as null, the first call
                // always builds.
                if (m_Rules == null || m_FileName != fileName || m_ProductFamilyID != productFamilyID)
                {
                    string configPath = SDKAppSettings.ConfigPath;
                    char separator = Path.DirectorySeparatorChar;
                    string filePath = configPath + separator.ToString() + fileName;

                    // A missing file throws before any cache field is touched, so the previously
                    // cached rules stay in place.
                    if (!File.Exists(filePath))
                    {
                        throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, "The best fit file {0} cannont be found.", filePath));
                    }

                    // The whole file is parsed again on every rebuild, and malformed XML throws
                    // here, again leaving the cache unchanged.
                    XPathDocument bestFitRulesDoc = new XPathDocument(filePath);

                    Rules rules = new Rules();

                    // The ID goes into the XPath as a quoted invariant-culture integer and is
                    // compared as a string. For example, 12 gives ProductFamilyID='12', so an
                    // attribute written as 012 does not match. If no family matches, all three
                    // selections are empty and an empty Rules collection is cached and returned.
                    string expression = string.Format(CultureInfo.InvariantCulture, "//BestFitRules/ProductFamily[@ProductFamilyID='{0}']/Defaults", productFamilyID);

                    XPathNavigator nav = bestFitRulesDoc.CreateNavigator();
                    XPathExpression xPathExpression = nav.Compile(expression);
                    XPathNodeIterator nodeIterator = nav.Select(xPathExpression);
                    NavigateBestFitRulesToAdd(nodeIterator, rules);

                    // Sections are added in the order Defaults, TargetMatching, Rules, so the
                    // entries in the collection follow that order. Because the path starts with
                    // //, every matching section in the document contributes entries.
                    expression = string.Format(CultureInfo.InvariantCulture, "//BestFitRules/ProductFamily[@ProductFamilyID='{0}']/TargetMatching", productFamilyID);

                    nav = bestFitRulesDoc.CreateNavigator();
                    xPathExpression = nav.Compile(expression);
                    nodeIterator = nav.Select(xPathExpression);
                    NavigateBestFitRulesToAdd(nodeIterator, rules);

                    expression = string.Format(CultureInfo.InvariantCulture, "//BestFitRules/ProductFamily[@ProductFamilyID='{0}']/Rules", productFamilyID);

                    nav = bestFitRulesDoc.CreateNavigator();
                    xPathExpression = nav.Compile(expression);
                    nodeIterator = nav.Select(xPathExpression);
                    NavigateBestFitRulesToAdd(nodeIterator, rules);

                    // The cache fields are assigned only after all three sections are parsed. If a
                    // parse fails partway, for example on a non-integer attribute, the old cache
                    // stays in place and the next call tries again.
                    m_FileName = fileName;
                    m_ProductFamilyID = productFamilyID;
                    m_Rules = rules;
                }

                return m_Rules;
            }
        }

        /// <summary>
        /// This method is called to navigate through the BestFit.config file nodes
        /// </summary>
        /// <param name="nodeIterator">The XPathNodeIterator to read from</param>
        /// <param name="rules">The structure to be populated</param>
        private static void NavigateBestFitRulesToAdd(XPathNodeIterator nodeIterator, Rules rules)
        {
            // Both arguments are required, because the walk below dereferences the iterator and
            // adds to the collection with no further checks.
            if (nodeIterator == null)
            {
                throw new ArgumentNullException("nodeIterator", "Invalid XPathNodeIterator passed to NavigateBestFitRulesToAdd.");
            }
            if (rules == null)
            {
                throw new ArgumentNullException("rules", "Invalid Rules passed to NavigateBestFitRulesToAdd.");
            }


            // Each node the iterator yields is a section element, such as Defaults, whose children
            // are the memory-level elements.
            while (nodeIterator.MoveNext())
            {
                // The clone is moved down into the children, so nodeIterator itself is not
                // repositioned by that descent.
                var childIterator = nodeIterator.Clone();

                if (childIterator.Current.HasChildren)
                {
                    // The section's element name becomes the RuleType of every entry built from
                    // it.
                    string rule = nodeIterator.Current.Name;

                    // Each child at this level is treated as a memory-level element, whose own
                    // children are the individual rules.
                    childIterator.Current.MoveToFirstChild();

                    do
                    {
                        // int.MinValue marks an entry as having no memory index.
                        int memoryIndex = int.MinValue;
                        XPathNodeIterator iterator2 = childIterator.Clone();

                        if (iterator2.Current.HasAttributes)
                        {
                            // Only the first attribute is read, whatever its name, and it must
                            // parse as an integer, or a FormatException ends the whole load. For
                            // example, a first attribute with value 2 gives MemoryIndex 2.
                            iterator2.Current.MoveToFirstAttribute();

                            memoryIndex = int.Parse(iterator2.Current.Value, CultureInfo.InvariantCulture);
                            // The navigator returns from the attribute to the element, so the
                            // HasChildren test below applies to the element.
                            iterator2.Current.MoveToParent();
                        }

                        if (iterator2.Current.HasChildren)
                        {
                            iterator2.Current.MoveToFirstChild();

                            do
                            {
                                // Comment nodes are skipped; every other child node produces one
                                // RuleData.
                                if (iterator2.Current.NodeType != XPathNodeType.Comment)
                                {
                                    RuleData ruleData = new RuleData();

                                    // The rule element's name is stored as RuleName.
                                    string currentctNodeValue = iterator2.Current.Name;

                                    // Unset integers stay at int.MinValue and unset names stay
                                    // empty, except MaximumLevel, which defaults to int.MaxValue
                                    // so that a missing bound leaves the range open at the top.
                                    int channelIndex = int.MinValue;
                                    string adjustmentName = string.Empty;
                                    int adjustmentPosition = int.MinValue;
                                    string feature = string.Empty;

                                    int positionIfPresent = int.MinValue;
                                    int positionIfNotPresent = int.MinValue;

                                    string sourceAdjustmentName = string.Empty;
                                    string targetAdjustmentName = string.Empty;
                                    int relativePosition = int.MinValue;
                                    int levelOffsetFromThreshold = int.MinValue;

                                    int minimumLevel = int.MinValue;
                                    int maximumLevel = int.MaxValue;

                                    // Attributes are walked on a separate clone, so iterator2
                                    // stays on the rule element and its MoveToNext below can step
                                    // to the next sibling.
                                    XPathNodeIterator nodeIterator2 = iterator2.Clone();
                                    if (nodeIterator2.Current.HasAttributes)
                                    {
                                        nodeIterator2.Current.MoveToFirstAttribute();

                                        do
                                        {
                                            // Numeric attributes are parsed with the invariant
                                            // culture, so "-10" gives -10, but "2.5" throws a
                                            // FormatException that abandons the whole load.
                                            switch (nodeIterator2.Current.Name)
                                            {
                                                case ADJUSTMENT:
                                                    {
                                                        adjustmentName = nodeIterator2.Current.Value;
                                                    }
                                                    break;

                                                case POSTION:
                                                    {
                                                        adjustmentPosition = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case POSITIONIFPRESENT:
                                                    {
                                                        positionIfPresent = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case POSITIONIFNOTPRESENT:
                                                    {
                                                        positionIfNotPresent = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case FEATURE:
                                                    {
                                                        feature = nodeIterator2.Current.Value;
                                                    }
                                                    break;

                                                case SOURCEADJUSTMENT:
                                                    {
                                                        sourceAdjustmentName = nodeIterator2.Current.Value;
                                                    }
                                                    break;

                                                case TARGETADJUSTMENT:
                                                    {
                                                        targetAdjustmentName = nodeIterator2.Current.Value;
                                                    }
                                                    break;

                                                case RELATIVEPOSTION:
                                                    {
                                                        relativePosition = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case LELVELOFFSETFROMTHRESHOLD:
                                                    {
                                                        levelOffsetFromThreshold = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case MINIMUMLEVEL:
                                                    {
                                                        minimumLevel = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case MAXIMUMLEVEL:
                                                    {
                                                        maximumLevel = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;

                                                case CHANNELINDEX:
                                                    {
                                                        channelIndex = int.Parse(nodeIterator2.Current.Value, CultureInfo.InvariantCulture);
                                                    }
                                                    break;
                                            }
                                        }
                                        while (nodeIterator2.Current.MoveToNextAttribute());
                                    }

                                    // The copy into the struct happens after all attributes are
                                    // read, so attribute order in the XML does not matter.
                                    ruleData.RuleName = currentctNodeValue;
                                    ruleData.RuleType = rule;
                                    ruleData.MemoryIndex = memoryIndex;
                                    ruleData.ChannelIndex = channelIndex;
                                    ruleData.AdjustmentName = adjustmentName;
                                    ruleData.AdjustmentPosition = adjustmentPosition;
                                    ruleData.Feature = feature;
                                    ruleData.PositionIfPresent = positionIfPresent;
                                    ruleData.PositionIfNotPresent = positionIfNotPresent;
                                    ruleData.SourceAdjustmentName = sourceAdjustmentName;
                                    ruleData.TargetAdjustmentName = targetAdjustmentName;
                                    ruleData.RelativePosition = relativePosition;
                                    ruleData.LevelOffsetFromThreshold = levelOffsetFromThreshold;
                                    ruleData.MinimumLevel = minimumLevel;
                                    ruleData.MaximumLevel = maximumLevel;

                                    // RuleData is a struct, so the collection holds a boxed copy,
                                    // and later changes to ruleData would not reach the stored
                                    // entry.
                                    rules.Add(ruleData);
                                }
                            }
                            while (iterator2.Current.MoveToNext());
                        }
                    }
                    while (childIterator.Current.MoveToNext());
                }
            }
        }

        /// <summary>
        /// A single lock object shared by every call guards the three cache fields below.
        /// </summary>
        private static readonly object m_Rules_Lock = new object();
        /// <summary>
        /// Stays null until the first successful build, which forces that first build whatever the
        /// other two fields hold.
        /// </summary>
        private static Rules m_Rules = null;
        private static string m_FileName = string.Empty;
        /// <summary>
        /// Starts at int.MinValue together with an empty file name; m_Rules being null already
        /// forces the first build.
        /// </summary>
        private static int m_ProductFamilyID = int.MinValue;
    }
}
