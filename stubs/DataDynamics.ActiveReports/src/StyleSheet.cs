// Stand-in for the commercial ActiveReports reporting library, which no registry serves: its named CSS style rules.
using System.Collections.Generic;

namespace DDCssLib
{
    public class StyleSheetRule
    {
        public StyleSheetRule(string cssText, string name) : this(cssText, name, null) { }

        public StyleSheetRule(string cssText, string name, string parentName)
        {
            CssText = cssText;
            Name = name;
            ParentName = parentName;
        }

        public string CssText { get; set; }
        public string Name { get; }
        public string ParentName { get; }
    }

    public class StyleSheet : List<StyleSheetRule>
    {
    }
}
