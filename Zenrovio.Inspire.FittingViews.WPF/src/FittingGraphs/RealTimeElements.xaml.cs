/*
 * Builds the real-time data overlay of a fitting graph. On first load it reads the real-time data
 * bands of the left or right instrument from the view model, then adds level bars, dots with
 * connecting lines, and max-level marks for each band to this graph panel. Nothing is computed
 * here. Each shape's position, size, brush and visibility is bound to paths on the DataContext,
 * mostly under RealTimeData, through converters that receive the band or its index.
 * Connecting-line endpoints are pixel values, so they are computed through the enclosing
 * GraphControl, which is found once at load. The file also holds a multi-value converter that
 * turns three booleans into a Visibility for real-time capture curves.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for RealTimeElements.xaml
    /// </summary>
    public partial class RealTimeElements : GraphItemsPanel
    {
        /// <summary>
        /// Boolean dependency property with a default of false and no change callback or coercion
        /// in its metadata.
        /// </summary>
        public static readonly DependencyProperty OnReportProperty =
            DependencyProperty.Register("OnReport", typeof(bool), typeof(RealTimeElements),
            new FrameworkPropertyMetadata(false));

        public bool OnReport
        {
            get { return (bool)GetValue(OnReportProperty); }
            set { SetValue(OnReportProperty, value); }
        }

        public RealTimeElements()
        {
            InitializeComponent();

			// Building the shapes waits for Loaded so that the logical ancestor chain and the
			// DataContext read in the handler are in place.
			Loaded += RealTimeElements_Loaded;
        }

        /// <summary>
        /// A field initializer cannot use instance members, so the reference axis is built by this
        /// static helper.
        /// </summary>
        private static IAxis GetDummyLogarithmicAxis(double min, double max, double pixLength)
        {
            var x = new LogarithmicAxis();
            x.SetAxisData(min, max, pixLength);
            return x;
        }
        
        /// <summary>
        /// Reference axis from 100 to 10000 over 300 pixels, used only to shorten each bar's width
        /// by a fixed pixel amount. It never changes, so the gap is measured on this axis, not on
        /// the real graph's axis.
        /// </summary>
        private IAxis DummyLogarithmicAxis = GetDummyLogarithmicAxis(100.0, 10000.0, 300.0);

        /// <summary>
        /// Every shape created here gets this same panel z-order.
        /// </summary>
        private const int RT_ZIndex = 150;

        private GraphControl _graphControl;

        private RealTimeDataBand[] _rtdBands;

        private bool _firstTime = true;

        private void RealTimeElements_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the element re-enters the visual tree. This flag,
            // together with the unsubscribe at the end, makes sure the shapes are added only once
            // and not duplicated.
            if (!_firstTime)
            {
                return;
            }

            _firstTime = false;

            // Kept so that CreateConnectingLine can convert frequencies and levels to pixels
            // through this graph control.
            _graphControl = this.FindLogicalAncestorByType<GraphControl>();

            var dataContext = this.DataContext as FittingGraphViewModel;
			if (dataContext != null)
			{
                // Side.Left selects the left instrument; any other Side value selects the right
                // one.
                var instrument = dataContext.Side == Side.Left ?
                    dataContext.ViewModelContext.LeftInstrument.Instrument :
                    dataContext.ViewModelContext.RightInstrument.Instrument;

                // The band methods below index this array by BandIndex. They rely on each band's
                // BandIndex equalling its position in the array.
                _rtdBands = instrument.Model.FrequencySetProvider.RealTimeDataBands.ToArray();
            }

            // In the designer no shapes are built, so the panel stays empty there.
            if(!DesignerProperties.GetIsInDesignMode(this))
            { 
                // Each of these three calls iterates _rtdBands and uses _graphControl, so both
                // must be set first.
                AddRealTimeBars();
                AddRealTimeLines();
                AddRealTimeMaxLevelIndicators();
            }

            Loaded -= RealTimeElements_Loaded;
        }

        private void AddRealTimeLines()
        {
            var outputConverter = new RealTimeDataToOutputConverter();
            var inputConverter = new RealTimeDataToInputConverter();

            // One Binding variable is reused; each shape gets a freshly constructed Binding before
            // SetBinding.
            Binding binding = null;

            // add a "connecting line" for each band that isn't the last since we attach the first point of 
            // each line to each ellipse
            foreach (var band in _rtdBands)
            {
                Line bandConnectorLine;

                // With n bands, each of the gain and input series gets n-1 segments, one from
                // every band's centre to the next band's centre. For example, 4 bands give
                // segments 0-1, 1-2 and 2-3; the last band only gets dots.
                if (band.BandIndex < (_rtdBands.Length - 1))
                {
                    var nextBand = _rtdBands[band.BandIndex + 1];

					bandConnectorLine = CreateConnectingLine(band, nextBand, RealTimeDataType.Gain);
                    // A segment's visibility follows the flags of the band it leads into. A
                    // segment that ends in a flagged band therefore uses the combined
                    // frequency-translation and spatial-hearing rule.
                    if (nextBand.IgnoredDuringFrequencyLowering || nextBand.IgnoredDuringSpatialHearing)
                    {
                        bandConnectorLine.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.OutputLinesVisible"));
                    }
                    else
                    {
                        binding = new Binding("RealTimeData.OutputLinesVisible");
                        binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                        bandConnectorLine.SetBinding(VisibilityProperty, binding);
                    }
                    this.Children.Add(bandConnectorLine);

                    bandConnectorLine = CreateConnectingLine(band, nextBand, RealTimeDataType.Input);
                    if (nextBand.IgnoredDuringFrequencyLowering || nextBand.IgnoredDuringSpatialHearing)
                    {
                        bandConnectorLine.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.InputLinesVisible"));
                    }
                    else
                    {
                        binding = new Binding("RealTimeData.InputLinesVisible");
                        binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                        bandConnectorLine.SetBinding(VisibilityProperty, binding);
                    }
                    this.Children.Add(bandConnectorLine);
                }

                // output marker (white dot)

                var centerMark = new Ellipse()
                {
                    Width = 7,
                    Height = 7,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    IsHitTestVisible = false
                };

                // X is given in frequency units, at the band's centre, and the graph places it.
                GraphControl.SetX(centerMark, band.CenterFrequency);
                GraphControl.SetPanelZOrder(centerMark, RT_ZIndex);

                // Only band 0 gets legend text, so each series appears once in the legend. The
                // sort order matches the output bar's 232, and both use the same RTDO text.
                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(centerMark, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDO));
                    LegendHelper.SetLegendSortOrder(centerMark, 232);
                }

                binding = new Binding("RealTimeData.GainBrushLine");
                centerMark.SetBinding(Ellipse.FillProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = outputConverter;
                // Dots pass the band object as the converter parameter, while the bars below pass
                // BandIndex.
                binding.ConverterParameter = band;
                centerMark.SetBinding(GraphControl.YProperty, binding);

                // Bands that are ignored during frequency lowering or spatial hearing also depend
                // on the frequency translation and spatial hearing switches. All other bands
                // depend only on the lines flag.
                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    centerMark.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.OutputLinesVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.OutputLinesVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter"); ;
                    centerMark.SetBinding(VisibilityProperty, binding);
                }

                this.Children.Add(centerMark);

                // input marker (blue dot)

                centerMark = new Ellipse()
                {
                    Fill = new SolidColorBrush(Colors.Blue),
                    Width = 7,
                    Height = 7,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    IsHitTestVisible = false
                };
                GraphControl.SetX(centerMark, band.CenterFrequency);
                GraphControl.SetPanelZOrder(centerMark, RT_ZIndex);

                // Legend text and sort order 230 are shared with the input bar, so both input
                // shapes belong to one legend entry.
                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(centerMark, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDI));
                    LegendHelper.SetLegendSortOrder(centerMark, 230);
                }


                binding = new Binding("RealTimeData.InputBrushLine");
                centerMark.SetBinding(Ellipse.FillProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = inputConverter;
                binding.ConverterParameter = band;
                centerMark.SetBinding(GraphControl.YProperty, binding);

                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    centerMark.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.InputLinesVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.InputLinesVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    centerMark.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(centerMark);
            }
        }

        /// <summary>
        /// A Line's X1, Y1, X2 and Y2 are pixel coordinates, not graph units. Each endpoint is
        /// therefore produced by a converter that holds the band frequency or index and the graph
        /// control.
        /// </summary>
        private Line CreateConnectingLine(RealTimeDataBand band, RealTimeDataBand nextBand, RealTimeDataType type)
        {
            Line bandConnectorLine = new Line()
            {
                StrokeThickness = 3,
                IsHitTestVisible = false
            };

            Binding binding;
            // Any type other than Input uses the gain line brush.
            binding = new Binding((type == RealTimeDataType.Input) ? "RealTimeData.InputBrushLine" : "RealTimeData.GainBrushLine");
            bandConnectorLine.SetBinding(Line.StrokeProperty, binding);

            var converter = new GraphControlToPixelXConverter();
            converter.X = band.CenterFrequency;
            converter.GraphControl = _graphControl;
            MultiBinding multiBinding = new MultiBinding { Converter = converter };
            // The only bound source is ArrangeCompletedBindingObject on the graph control. The
            // frequency comes from the converter's own fields, so the X pixel is recomputed
            // whenever that property reports a change.
            multiBinding.Bindings.Add(new Binding("ArrangeCompletedBindingObject") { Source = _graphControl });
            bandConnectorLine.SetBinding(Line.X1Property, multiBinding);

            var outputConverter = new RealTimeDataToPixelYConverter();
            // The Y endpoint needs two sources: the real-time data for the value at this band
            // index, and the graph's arrange object so that the pixel mapping is refreshed as
            // well.
            outputConverter.Index = band.BandIndex;
            outputConverter.GraphControl = _graphControl;
            outputConverter.RealTimeDataType = type;
            multiBinding = new MultiBinding { Converter = outputConverter };
            multiBinding.Bindings.Add(new Binding("RealTimeData.RealTimeData"));
            multiBinding.Bindings.Add(new Binding("ArrangeCompletedBindingObject") { Source = _graphControl });
            bandConnectorLine.SetBinding(Line.Y1Property, multiBinding);

            // The second endpoint repeats the same pattern for the next band, with new converter
            // instances, because each instance carries its own frequency or index.
            converter = new GraphControlToPixelXConverter();
            converter.X = nextBand.CenterFrequency;
            converter.GraphControl = _graphControl;
            multiBinding = new MultiBinding { Converter = converter };
            multiBinding.Bindings.Add(new Binding("ArrangeCompletedBindingObject") { Source = _graphControl });
            bandConnectorLine.SetBinding(Line.X2Property, multiBinding);

            outputConverter = new RealTimeDataToPixelYConverter();
            outputConverter.Index = nextBand.BandIndex;
            outputConverter.GraphControl = _graphControl;
            outputConverter.RealTimeDataType = type;
            multiBinding = new MultiBinding { Converter = outputConverter };
            multiBinding.Bindings.Add(new Binding("RealTimeData.RealTimeData"));
            multiBinding.Bindings.Add(new Binding("ArrangeCompletedBindingObject") { Source = _graphControl });
            bandConnectorLine.SetBinding(Line.Y2Property, multiBinding);
            GraphControl.SetPanelZOrder(bandConnectorLine, RT_ZIndex);
            return bandConnectorLine;
        }

        // create vertical input or output level bar to chart RTD levels per band
        private void AddRealTimeBars()
        {
            // These four converters are shared by all bands in the loop. The ConverterParameter on
            // each binding selects the band.
            var outputConverter = new RealTimeDataToOutputConverter();
            var gainConverter = new RealTimeDataToGainConverter();
            var inputConverter = new RealTimeDataToInputConverter();
            var attenuationConverter = new RealTimeDataToAttenuationConverter();

            Binding binding;

            foreach (var band in _rtdBands)
            {
                // create RTD gain bar for band
                var bar = new System.Windows.Shapes.Rectangle()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    IsHitTestVisible = false
                };

                var x = band.CenterFrequency;
                GraphControl.SetX(bar, x);

                // compute width as the distance between center frequency points, since Band.Width 
                // is no longer always the same as the distance between center frequencies
                var x2 = x + band.Width;
                var x2Less2 = DummyLogarithmicAxis.FromPix(DummyLogarithmicAxis.ToPix(x2) - 2) - x;
                GraphControl.SetWidth(bar, x2Less2);
                GraphControl.SetPanelZOrder(bar, RT_ZIndex);

                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(bar, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDG));
                    LegendHelper.SetLegendSortOrder(bar, 231);
                }

                binding = new Binding("RealTimeData.GainBrushBar");
                // Ellipse.FillProperty is the inherited Shape fill property, so it applies to this
                // Rectangle as well.
                bar.SetBinding(Ellipse.FillProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = outputConverter;
                // Bars pass the integer BandIndex as the converter parameter.
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.YProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = gainConverter;
                binding.ConverterParameter = band.BandIndex;
                // The gain bar is positioned by the output level and sized by the gain.
                bar.SetBinding(GraphControl.HeightProperty, binding);

                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    bar.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.GainBarsVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.GainBarsVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    bar.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(bar);

                // create RTD input bar for band
                bar = new System.Windows.Shapes.Rectangle()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    IsHitTestVisible = false
                };
                GraphControl.SetX(bar, x);
                GraphControl.SetWidth(bar, x2Less2);
                GraphControl.SetPanelZOrder(bar, RT_ZIndex);

                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(bar, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDI));
                    LegendHelper.SetLegendSortOrder(bar, 230);
                }

                binding = new Binding("RealTimeData.InputBrushBar");
                bar.SetBinding(Rectangle.FillProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                // The input bar takes both its position and its height from the input converter.
                binding.Converter = inputConverter;
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.YProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = inputConverter;
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.HeightProperty, binding);

                // Each bar type follows its own visibility flag, except the attenuation bar, which
                // follows the gain bars flag.
                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    bar.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.InputBarsVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.InputBarsVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    bar.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(bar);

                // create RTD output bar overlay for band
                bar = new System.Windows.Shapes.Rectangle()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    IsHitTestVisible = false
                };
                GraphControl.SetX(bar, x);
                GraphControl.SetWidth(bar, x2Less2);
                GraphControl.SetPanelZOrder(bar, RT_ZIndex);

                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(bar, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDO));
                    LegendHelper.SetLegendSortOrder(bar, 232);
                }

                binding = new Binding("RealTimeData.GainBrushBar");
                bar.SetBinding(Rectangle.FillProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = outputConverter;
                binding.ConverterParameter = band.BandIndex;
                // The output overlay uses the output converter for both position and height, and
                // the same gain bar brush as the gain bar.
                bar.SetBinding(GraphControl.YProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = outputConverter;
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.HeightProperty, binding);

                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    bar.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.OutputBarsVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.OutputBarsVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    bar.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(bar);

                // create RTD attenuation bar for band
                bar = new System.Windows.Shapes.Rectangle()
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    IsHitTestVisible = false
                };
                GraphControl.SetX(bar, x);
                GraphControl.SetWidth(bar, x2Less2);
                GraphControl.SetPanelZOrder(bar, RT_ZIndex);

                if (band.BandIndex == 0)
                {
                    LegendHelper.SetLegendText(bar, UITranslator.GetString(InspireStringEnums.InspireStringKeys.RTDAtten));
                    LegendHelper.SetLegendSortOrder(bar, 233);
                }

                binding = new Binding("RealTimeData.AttenuationBrushBar");
                bar.SetBinding(Rectangle.FillProperty, binding);

                // The attenuation bar is positioned at the input level and takes its height from
                // the attenuation converter.
                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = inputConverter;
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.YProperty, binding);

                binding = new Binding("RealTimeData.RealTimeData");
                binding.Converter = attenuationConverter;
                binding.ConverterParameter = band.BandIndex;
                bar.SetBinding(GraphControl.HeightProperty, binding);

                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    // The attenuation bar is shown and hidden together with the gain bars, through
                    // GainBarsVisible.
                    bar.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.GainBarsVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.GainBarsVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    bar.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(bar);
            }
        }

        /// <summary>
        /// The converter receives the values in this order: the element's own visibility flag,
        /// whether frequency translation is enabled, and whether spatial hearing is enabled. All
        /// paths are resolved against the shape's DataContext.
        /// </summary>
        private MultiBinding CreateHighFrequencyBandVisibilityBinding(string propertyPath)
        {
            return new MultiBinding()
            {
                Converter = new VisibleAndNotFTOrSHAConverter(),
                Bindings =
                    {
                        new Binding(propertyPath),
                        new Binding("FrequencyTranslationCurves.IsFrequencyTranslationEnabled"),
                        new Binding("SpatialHearingEnabledViewModel.IsSpatialHearingEnabled")
                    }
            };
        }

        // Create the dark lines that mark the max output level
        private void AddRealTimeMaxLevelIndicators()
        {
            foreach (var band in _rtdBands)
            {
                // The fixed Height of 2 makes a thin mark, so only its vertical position carries
                // data.
                var indicator = new System.Windows.Shapes.Rectangle()
                {
                    Height = 2,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    IsHitTestVisible = false
                };

                var x = band.CenterFrequency;
                GraphControl.SetX(indicator, x);

                // compute width as the distance between center frequency points, since Band.Width 
                // is no longer always the same as the distance between center frequencies
                var x2 = x + band.Width;
                var x2Less2 = DummyLogarithmicAxis.FromPix(DummyLogarithmicAxis.ToPix(x2) - 2) - x;
                GraphControl.SetWidth(indicator, x2Less2);

                GraphControl.SetPanelZOrder(indicator, RT_ZIndex);

                // Ellipse.FillProperty is the shared Shape fill property, so it applies to this
                // Rectangle.
                var binding = new Binding("RealTimeData.MaxMarkBrush");
                indicator.SetBinding(Ellipse.FillProperty, binding);

                // Both multi-bindings pass the band data and the RealTimeData object itself, so
                // the converter can use state on that object as well as the current values.
                var converter = new RealTimeDataToMaxOutputWithFadeDownConverter();
                MultiBinding multiBinding = new MultiBinding { Converter = converter, ConverterParameter = band.BandIndex };
                multiBinding.Bindings.Add(new Binding("RealTimeData.RealTimeData"));
                multiBinding.Bindings.Add(new Binding("RealTimeData"));
                indicator.SetBinding(GraphControl.YProperty, multiBinding);

                // The opacity converter is constructed with the same position converter instance,
                // so the two share one object for this band. A new pair is created for each band.
                multiBinding = new MultiBinding
                {
                    Converter = new RealTimeDataToMaxOutputWithFadeOutOpacityConverter(converter),
                    ConverterParameter = band.BandIndex
                };
                multiBinding.Bindings.Add(new Binding("RealTimeData.RealTimeData"));
                multiBinding.Bindings.Add(new Binding("RealTimeData"));
                // Opacity is bound separately from Visibility, so a mark can fade while still
                // visible.
                indicator.SetBinding(Rectangle.OpacityProperty, (BindingBase)multiBinding);

 
                if (band.IgnoredDuringFrequencyLowering || band.IgnoredDuringSpatialHearing)
                {
                    indicator.SetBinding(VisibilityProperty, CreateHighFrequencyBandVisibilityBinding("RealTimeData.MaxLevelIndicatorsVisible"));
                }
                else
                {
                    binding = new Binding("RealTimeData.MaxLevelIndicatorsVisible");
                    binding.Converter = (IValueConverter)this.FindResource("visibleIfTrueConverter");
                    indicator.SetBinding(VisibilityProperty, binding);
                }
                this.Children.Add(indicator);
            }
        }

        private void OnMouseEnterCapturedElement(object sender, MouseEventArgs e)
        {
            // Hard casts: the sender's DataContext must be a RealTimeCaptureCompositeData, and
            // this panel's DataContext must be a FittingGraphViewModel, or the cast throws. The
            // hover event carries the side taken from the view model.
            var data = (RealTimeCaptureCompositeData)(sender as FrameworkElement).DataContext;
            data.FireMouseHoverEvent(data, new GraphicMouseEventArgs(((FittingGraphViewModel)this.DataContext).Side));
        }
    }

    /// <summary>
    /// Shows real-time capture curves only when the first value is true and at least one of the
    /// other two is true.
    /// </summary>
    public class RealTimeCaptureCurvesVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any cast failure, for example when a source is not yet a bool, returns Collapsed
            // instead of throwing.
            try
            {
                // Exactly three values are required; any other count hides the curves.
                if (values.GetLength(0) != 3)
                {
                    return Visibility.Collapsed;
                }

                var rtCaptureVisible = (bool)values[0];
                var f1 = (bool)values[1];
                var f2 = (bool)values[2];

                // Example: (true, false, true) gives Visible, (true, false, false) gives
                // Collapsed, and (false, true, true) gives Collapsed.
                if (rtCaptureVisible && (f1 || f2))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            catch
            {
                // eat any exceptions
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The converter is meant for one-way bindings only; converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
