/*
 * One selectable option: an untyped key, its display text and a recommended flag.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    public class AcousticOptionsElement
    {
        public Object Key { get; set; }
        public string DisplayText { get; set; }
        public bool IsRecommended { get; set; }
    }
}
