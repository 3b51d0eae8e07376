/*
 * Builds a tiled view of modeling data for a fitting once the panel first loads. PopulatePage
 * creates one graph per side, passes both graphs and the fitting to a new view model, and hosts a
 * WPF view bound to that view model. The view fills the left column and the two graphs are stacked
 * in the right column. The view model exists only after OnLoad and is disposed with the panel.
 */
#nullable disable

using Zenrovio.Graphing.GraphControl;
using System;
using System.Windows.Forms.Integration;
using Zenrovio.Inspire.Framework.MVC;
using Fit = Zenrovio.Hia.Audiology;
using FitDefn = Zenrovio.Hia.Audiology.Definition;
using System.ComponentModel;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class ModelingDataPanel : UserControl
    {
        private readonly FittingModel _Fitting;

        /// <summary>
        /// Stays null until PopulatePage runs, which is why Dispose uses a null-conditional call:
        /// disposing a panel that never loaded still works.
        /// </summary>
        private ModelingDataViewModel _ModelingDataViewModel;

        private IContainer components;

        private readonly PFSToolTip toolTip;

        public ModelingDataPanel(FittingModel fittingModel)
        {
            _Fitting = fittingModel;

            InitializeComponent();
            toolTip = PFSToolTip.CreateToolTip(this);
            Dock = DockStyle.Fill;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Building the page here instead of in the constructor means the controls are created
            // on load, and each call to PopulatePage adds another layout, so it is only called
            // here.
            PopulatePage();
        }

        private void PopulatePage()
        {
            TableLayoutPanel tableLayoutPanel = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 2,
            };

            // Two equal columns and two equal rows; the row split only matters for the right
            // column, since the hosted view spans both rows.
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));

            // Each graph title is the instrument name plus its side, and the border colour is red
            // for the right side and blue for the left.
            GraphControl graphR = CreateGraph(_Fitting.RightContext.GetInstrumentName() + " - Right", Color.Red);

            GraphControl graphL = CreateGraph(_Fitting.LeftContext.GetInstrumentName() + " - Left", Color.Blue);

            _ModelingDataViewModel = new ModelingDataViewModel();
            // The graphs are created before this call so the view model receives them; the left
            // graph is passed before the right.
            _ModelingDataViewModel.BindToFitting(_Fitting, graphL, graphR);

            ElementHost graphTable= new ElementHost
            {
                Dock = DockStyle.Fill,
                Child = new ModelingDataView { DataContext = _ModelingDataViewModel }
            };

            // The row span is set on the host before it is placed at column 0, row 0, so it fills
            // the whole left column.
            tableLayoutPanel.SetRowSpan(graphTable, 2);
            tableLayoutPanel.Controls.Add(graphTable, 0, 0);
            tableLayoutPanel.Controls.Add(graphR, 1, 0);
            tableLayoutPanel.Controls.Add(graphL, 1, 1);

            this.Controls.Add(tableLayoutPanel);

        }

        /// <summary>
        /// Creates a graph with generic labels
        /// </summary>
        private GraphControl CreateGraph(string title, Color color)
        {
            // Both axes have hidden labels; the x axis is logarithmic from 100 to 10000, and the y
            // axis is linear from -100 to 150.
            GraphControl graph = new GraphControl
            {
                Dock = DockStyle.Fill,
                Title = new Title { AntiAliased = true, Value = title, Font = new Font("Verdana", 12.0f, FontStyle.Bold, GraphicsUnit.Point) },
                XAxis = new XAxis
                {
                    Logarithmic = true,
                    Min = 100,
                    Max = 10000,
                    Label = new AxisLabel
                    {
                        Visible = false,
                    }
                },
                YAxis = new YAxis
                {
                    Min = -100,
                    Max = 150,
                    Label = new AxisLabel
                    {
                        Visible = false,
                    }
                },

                GraphBorder = new Border
                {
                    LineStyle = new LineStyle
                    {
                        Color = color,
                    }
                }
            };

            //x axis grid lines
            for (int x = 125; x <= 8000; x *= 2)
            {
                // The doubling loop gives seven grid lines: 125, 250, 500, 1000, 2000, 4000 and
                // 8000. The next value, 16000, ends the loop.
                GridLines gridLines = graph.XAxis.GridLines;
                GridLine gridLine = new GridLine
                {
                    Value = x,
                    Label = new GridLineLabel
                    {
                        Font = FontTheme.GetFont(ThemeFont.Normal),
                        Color = ColorTheme.GetColor(ThemeColor.DefaultFontColor),
                        AntiAliased = true,
                        Value = GetFrequencyString(x),
                        Alignment = StringAlignment.Center,
                    },
                    LineStyle = new LineStyle
                    {
                        Color = Color.LightGray,
                        Width = 1
                    },

                    Visible = true,
                };

                gridLines.Add(gridLine);
            }

            //y axis grid lines
            for (int y = -100; y <= 150; y += 10)
            {
                // The loop adds 26 grid lines, one every 10 from -100 to 150 inclusive.
                GridLines gridLines = graph.YAxis.GridLines;
                GridLine gridLine = new GridLine
                {
                    Value = y,
                    Label = new GridLineLabel
                    {
                        Font = FontTheme.GetFont(ThemeFont.Normal),
                        Color = ColorTheme.GetColor(ThemeColor.DefaultFontColor),
                        AntiAliased = true,
                        Value = y.ToString(CultureInfo.CurrentCulture),
                        Alignment = StringAlignment.Center,
                    },
                    LineStyle = new LineStyle
                    {
                        Color = Color.LightGray,
                        Width = 1
                    },

                    Visible = true,
                };

                gridLines.Add(gridLine);
            }

            return graph;
        }

        /// <summary>
        /// Values of 1000 and above are divided by 1000 and shown with at most one decimal and a K
        /// suffix, so 2000 gives "2K" and 1500 would give "1.5K". Smaller values are printed as
        /// they are, such as "125".
        /// </summary>
        private string GetFrequencyString(int x)
        {
            if (x >= 1000)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0:#.#}K", x / 1000.0f);
            }

            return string.Format(CultureInfo.CurrentCulture, "{0}", x);
        }

        protected override void Dispose(bool disposing)
        {
            // The view model is disposed whatever the value of disposing, and before the designer
            // components and the base control.
            _ModelingDataViewModel?.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ModelingDataPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ModelingDataPanel";
            this.ResumeLayout(false);

        }
    }
}
