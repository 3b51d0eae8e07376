/*
 * Lays out a single 0.13-inch detail row that binds a label to "@type" and a text box to "@value",
 * drawn over two shapes, the narrower one grey.
 */
using System.ComponentModel;
using System.Drawing;
using DataDynamics.ActiveReports;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport
{
	internal class DisabledSubReport : AutoSizingActiveReport
	{
		private Container components;

		private Shape shape1;

		private Shape shape2;

		private Label labelTitle;

		private TextBox textBoxValue;

		internal DisabledSubReport()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Components are released only on explicit disposal and when set, while the base call
			// always runs.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Detail height matches the 0.13 inch shapes; KeepTogether stops the row splitting across
		/// pages.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DisabledSubReport));
			shape1 = new Shape();
			shape2 = new Shape();
			labelTitle = new Label();
			textBoxValue = new TextBox();
			((ISupportInitialize)labelTitle).BeginInit();
			((ISupportInitialize)textBoxValue).BeginInit();
			((Section)detail).Controls.AddRange(new ARControl[4] { shape1, shape2, labelTitle, textBoxValue });
			((Section)detail).Height = 0.13f;
			detail.KeepTogether = true;
			((Section)detail).Name = "detail";
			shape1.BackColor = Color.FromArgb(211, 211, 211);
			((ARControl)shape1).Location = (PointF)componentResourceManager.GetObject("shape1.Location");
			((ARControl)shape1).Name = "shape1";
			((ARControl)shape1).Size = new SizeF(1.5f, 0.13f);
			((ARControl)shape2).Location = (PointF)componentResourceManager.GetObject("shape2.Location");
			((ARControl)shape2).Name = "shape2";
			((ARControl)shape2).Size = new SizeF(6f, 0.13f);
			((ARControl)labelTitle).DataField = "@type";
			labelTitle.Font = new Font("Arial", 6f);
			labelTitle.HyperLink = null;
			((ARControl)labelTitle).Location = (PointF)componentResourceManager.GetObject("labelTitle.Location");
			((ARControl)labelTitle).Name = "labelTitle";
			((ARControl)labelTitle).Size = new SizeF(1.45f, 0.13f);
			labelTitle.Text = "";
			((ARControl)textBoxValue).DataField = "@value";
			textBoxValue.DistinctField = null;
			textBoxValue.Font = new Font("Arial", 6f);
			((ARControl)textBoxValue).Location = (PointF)componentResourceManager.GetObject("textBoxValue.Location");
			((ARControl)textBoxValue).Name = "textBoxValue";
			textBoxValue.OutputFormat = null;
			((ARControl)textBoxValue).Size = new SizeF(5.8f, 0.13f);
			textBoxValue.Text = null;
			((ActiveReport)this).PageSettings.PaperHeight = 11.69f;
			((ActiveReport)this).PageSettings.PaperWidth = 8.27f;
			((ActiveReport)this).PrintWidth = 7.5f;
			((ActiveReport)this).Sections.Add(detail);
			((ISupportInitialize)labelTitle).EndInit();
			((ISupportInitialize)textBoxValue).EndInit();
		}
	}
}
