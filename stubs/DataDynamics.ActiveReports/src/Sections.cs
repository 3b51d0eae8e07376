// Stand-in for the commercial ActiveReports reporting library, which no registry serves: report sections, each a band
// of controls formatted once per record (detail), per group or once per report.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DataDynamics.ActiveReports
{
    public class ControlCollection : List<ARControl>
    {
        private readonly Section owner;

        internal ControlCollection(Section owner)
        {
            this.owner = owner;
        }

        public ARControl this[string name] => Find(c => c.Name == name);

        public new void Add(ARControl control)
        {
            control.Parent = owner;
            base.Add(control);
        }

        public new void AddRange(IEnumerable<ARControl> controls)
        {
            foreach (ARControl control in controls)
            {
                Add(control);
            }
        }
    }

    public abstract class Section : Component
    {
        protected Section()
        {
            Controls = new ControlCollection(this);
        }

        public ControlCollection Controls { get; }
        public string Name { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public Color BackColor { get; set; } = Color.Transparent;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool KeepTogether { get; set; }
        public NewPage NewPage { get; set; }
        public int ColumnCount { get; set; } = 1;
        public bool ColumnLayout { get; set; } = true;
        public float ColumnSpacing { get; set; }
        public ColumnDirection ColumnDirection { get; set; }
        public ActiveReport Report { get; internal set; }

        public event EventHandler Format;

        internal void RaiseFormat()
        {
            Format?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Detail : Section { }
    public class ReportHeader : Section { }
    public class ReportFooter : Section { }
    public class PageHeader : Section { }
    public class PageFooter : Section { }

    public class GroupHeader : Section
    {
        public string DataField { get; set; }
        public GroupKeepTogether GroupKeepTogether { get; set; }
        public RepeatStyle RepeatStyle { get; set; }
        public bool UnderlayNext { get; set; }
    }

    public class GroupFooter : Section
    {
        public bool PrintAtBottom { get; set; }
    }

    public class SectionCollection : List<Section>
    {
        private readonly ActiveReport owner;

        internal SectionCollection(ActiveReport owner)
        {
            this.owner = owner;
        }

        public Section this[string name] => Find(s => s.Name == name);

        public new void Add(Section section)
        {
            section.Report = owner;
            base.Add(section);
        }
    }
}
