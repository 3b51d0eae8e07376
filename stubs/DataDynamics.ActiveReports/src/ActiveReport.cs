// Stand-in for the commercial ActiveReports reporting library, which no registry serves: a report is a list of
// sections over an optional data source; Run() raises its events, binds each record's fields to the controls with a
// DataField, runs the sub-reports of each formatted section and lays the formatted sections on pages.
using System;
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports.DataSources;
using DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports
{
    public class PageSettings
    {
        public float PaperHeight { get; set; } = 11f;
        public float PaperWidth { get; set; } = 8.5f;
        public Margins Margins { get; set; } = new Margins();
        public System.Drawing.Printing.PaperKind PaperKind { get; set; } = System.Drawing.Printing.PaperKind.Letter;
        public PageOrientation Orientation { get; set; }
    }

    public class ActiveReport : Component, ISupportInitialize
    {
        public ActiveReport()
        {
            Sections = new SectionCollection(this);
        }

        public SectionCollection Sections { get; }
        public PageSettings PageSettings { get; } = new PageSettings();
        public DDCssLib.StyleSheet StyleSheet { get; } = new DDCssLib.StyleSheet();
        public Document.Document Document { get; } = new Document.Document();
        public float PrintWidth { get; set; }
        public bool MasterReport { get; set; } = true;
        public object DataSource { get; set; }
        public string Name { get; set; }
        public object UserData { get; set; }

        public event EventHandler ReportStart;
        public event EventHandler ReportEnd;

        public void BeginInit() { }
        public void EndInit() { }

        public void Run()
        {
            Run(false);
        }

        public void Run(bool syncDocument)
        {
            Document.Pages.Clear();
            ReportStart?.Invoke(this, EventArgs.Empty);

            // Every section goes on this one page, whose height only adds up the section and
            // sub-report page heights; ActiveReports itself breaks the output over as many pages
            // as the paper needs.
            var page = new Page();
            FormatAll<ReportHeader>(page);
            FormatAll<PageHeader>(page);

            // Only an XMLDataSource is read; any other data source counts as one record with no
            // fields bound, unlike ActiveReports, which also reads its other data sources.
            XMLDataSource xml = DataSource as XMLDataSource;
            int records = xml == null ? 1 : (xml.NodeList == null ? 0 : xml.NodeList.Count);
            for (int record = 0; record < records; record++)
            {
                xml?.MoveTo(record);
                foreach (Section section in Sections)
                {
                    if (section is Detail || (record == 0 && section is GroupHeader) || (record == records - 1 && section is GroupFooter))
                    {
                        FormatSection(section, xml, page);
                    }
                }
            }

            FormatAll<PageFooter>(page);
            FormatAll<ReportFooter>(page);
            Document.Pages.Add(page);
            ReportEnd?.Invoke(this, EventArgs.Empty);
        }

        private void FormatAll<T>(Page page) where T : Section
        {
            foreach (Section section in Sections)
            {
                if (section is T)
                {
                    FormatSection(section, DataSource as XMLDataSource, page);
                }
            }
        }

        private void FormatSection(Section section, XMLDataSource xml, Page page)
        {
            foreach (ARControl control in section.Controls)
            {
                if (xml != null && !string.IsNullOrEmpty(control.DataField))
                {
                    control.Bind(xml.Field(control.DataField));
                }
            }

            section.RaiseFormat();
            if (!section.Visible)
            {
                return;
            }

            foreach (ARControl control in section.Controls)
            {
                SubReport sub = control as SubReport;
                if (sub != null && sub.Visible && sub.Report != null)
                {
                    sub.Report.Run();
                    foreach (Page subPage in sub.Report.Document.Pages)
                    {
                        page.Height += subPage.Height;
                    }
                }
            }

            page.Height += section.Height;
        }
    }
}
