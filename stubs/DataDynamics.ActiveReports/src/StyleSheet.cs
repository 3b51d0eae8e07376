// Stand-in for the commercial ActiveReports reporting library, which no registry serves: its named CSS style rules.
using System.Collections.Generic;

namespace DDCssLib
{
    public class StyleSheetRule
    {
        public StyleSheetRule(string cssText, string name) : this(cssText, name, null) { }

        public StyleSheetRule(string cssText, string name, string parentName)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class StyleSheet : List<StyleSheetRule>
    {
    }
}
