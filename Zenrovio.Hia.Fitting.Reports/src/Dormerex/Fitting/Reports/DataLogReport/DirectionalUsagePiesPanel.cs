/*
 * Lays out one DirectionalUsagePie subreport per memory in a single row across the detail section.
 * The constructor deserializes the usage set from XML, divides the print width into equal slots
 * and centers a fixed-width pie in each slot. The private constructor must run first so that the
 * designer-set print width is in place before the slots are computed.
 */
namespace Zenrovio.Hia.Fitting.Reports.DataLogReport {
    using System.Drawing;
    using System.Resources;
    using System.Reflection;
    using DataDynamics.ActiveReports;
    using DataDynamics.ActiveReports.Document;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Fitting.Reports.Schemas;
    using Zenrovio.Hia.Fitting.Reports.Utils;

    [System.Reflection.Obfuscation(Exclude = true)]
    class DirectionalUsagePiesPanel : AutoSizingActiveReport {

        /// <summary>
        /// Width of the slot each memory gets, recomputed in the constructor; _pieWidth is the
        /// fixed width of the pie drawn inside it.
        /// </summary>
        float _pieArea = 1.1f;
        float _pieWidth = 1.1f;
        float _pieHOffset;
        float _pieVOffset;

        Zenrovio.Hia.Audiology.Side _side;
        DirectionalUsageSet _directionalUsageSet;
        int _memoriesCount = 4;
        private System.ComponentModel.Container components = null;

        internal DirectionalUsagePiesPanel(string xmlString, Zenrovio.Hia.Audiology.Side side)
            : this() {

            this._side = side;

            this._directionalUsageSet = SerializationUtils.GetDirectionalUsageSet(xmlString);

            this._memoriesCount = this._directionalUsageSet.directionalUsageMemoryData.Length;

            // Each memory gets an equal slot: with 3 memories the slot is 1.4, the centering
            // offset is 0.5 × (1.4 − 1.1) = 0.15, and the pies land at x = 0.15, 1.55 and 2.95.
            this._pieArea = this.PrintWidth / (float)this._memoriesCount;
            this._pieHOffset = 0.5f * (this._pieArea - this._pieWidth);
            
            for (int i = 0; i < this._memoriesCount; i++) {

                SubReport subRepPie = new SubReport();

                subRepPie.Report = new DirectionalUsagePie(
                    this._directionalUsageSet.directionalUsageMemoryData[i],
                    this._side);

                subRepPie.Location = new PointF(
                    (float)i * this._pieArea + this._pieHOffset,
                    this._pieVOffset);

                this.detail.Controls.Add(subRepPie);
            }
        }

        DirectionalUsagePiesPanel() {

            InitializeComponent();
        }

        /// <exclude/>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.detail.Height = 0.925F;
            this.detail.Name = "detail";
            // 
            // DirectionalUsagePiesPanel
            // 
            this.PageSettings.PaperHeight = 11.69F;
            this.PageSettings.PaperWidth = 8.27F;
            this.PrintWidth = 4.2F;
            this.Sections.Add(this.detail);
        }
    }
}
