// The real-time display options of the sound-view panel and the real-time mid-graph panel (which curves the sound view
// shows) as check boxes, on a panel and in a balloon, like the speech-mapping display options beside it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// One display option of the real-time display manager: checked while the manager shows those curves, disabled
    /// while the manager forces them on; follows the manager's display-option changes.
    /// </summary>
    internal class RealTimeDisplayOptionAdapter : DisplayOptionAdapter
    {
        private readonly RealTimeDisplayManager _Manager;
        private readonly string _Text;
        private readonly LegendGraphicsHelper _LegendGraphicsHelper;
        private readonly Func<bool> _GetChecked;
        private readonly Action<bool> _SetChecked;
        private readonly Func<bool> _IsForcedOn;

        public RealTimeDisplayOptionAdapter(RealTimeDisplayManager manager, InspireStringKeys text, Color color,
            Func<bool> getChecked, Action<bool> setChecked, Func<bool> isForcedOn)
        {
            _Manager = manager;
            _Text = UITranslator.GetString(text);
            Curve curve = new Curve();
            curve.CurveStyle.Color = color;
            curve.CurveStyle.Width = 1;
            _LegendGraphicsHelper = new LegendGraphicsHelper(curve);
            _GetChecked = getChecked;
            _SetChecked = setChecked;
            _IsForcedOn = isForcedOn;
            _Manager.SoundViewDisplayOptionsChanged += Manager_SoundViewDisplayOptionsChanged;
        }

        public override bool Enabled
        {
            get { return !_IsForcedOn(); }
        }

        public override bool Checked
        {
            get { return _GetChecked(); }
            set { _SetChecked(value); }
        }

        public override LegendGraphicsHelper LegendGraphicsHelper
        {
            get { return _LegendGraphicsHelper; }
        }

        public override string Text
        {
            get { return _Text; }
        }

        public override void Dispose()
        {
            _Manager.SoundViewDisplayOptionsChanged -= Manager_SoundViewDisplayOptionsChanged;
        }

        private void Manager_SoundViewDisplayOptionsChanged(object sender, EventArgs e)
        {
            OnCheckedChanged();
            OnEnabledChanged();
        }

        /// <summary>The manager's five options: audiometric thresholds, soft, average and loud targets and responses, maximum output.</summary>
        public static List<RealTimeDisplayOptionAdapter> CreateAll(RealTimeDisplayManager m)
        {
            return new List<RealTimeDisplayOptionAdapter>
            {
                new RealTimeDisplayOptionAdapter(m, InspireStringKeys.SoundViewAudiometricThresholds, Color.Black,
                    () => m.ShowAudiometricThreasholdCurves, v => m.ShowAudiometricThreasholdCurves = v, () => false),
                new RealTimeDisplayOptionAdapter(m, InspireStringKeys.RealTimeOptions_ShowSoftCurves, GraphCurveColors.Soft,
                    () => m.ShowSoftTargetsAndResponseCurves, v => m.ShowSoftTargetsAndResponseCurves = v, () => m.OverrideShowSoftOn),
                new RealTimeDisplayOptionAdapter(m, InspireStringKeys.RealTimeOptions_ShowMediumCurves, GraphCurveColors.Avg,
                    () => m.ShowAverageTargetsAndResponseCurves, v => m.ShowAverageTargetsAndResponseCurves = v, () => m.OverrideShowAverageOn),
                new RealTimeDisplayOptionAdapter(m, InspireStringKeys.RealTimeOptions_ShowLoudCurves, GraphCurveColors.Loud,
                    () => m.ShowLoudTargetsAndResponseCurves, v => m.ShowLoudTargetsAndResponseCurves = v, () => m.OverrideShowLoudOn),
                new RealTimeDisplayOptionAdapter(m, InspireStringKeys.RealTimeOptions_ShowMaxOutputCurves, GraphCurveColors.Mpo,
                    () => m.ShowMaxOutputCurves, v => m.ShowMaxOutputCurves = v, () => m.OverrideShowMaxOutputOn),
            };
        }
    }

    /// <summary>
    /// The real-time display options, one check box (with its legend swatch) a row.
    /// </summary>
    public class RealTimeDisplayOptionsPanel : UserControl
    {
        private List<RealTimeDisplayOptionAdapter> _Adapters;

        /// <summary>Binds the panel to the manager once; later calls are ignored.</summary>
        public void Initialize(RealTimeDisplayManager realTimeDisplayManager)
        {
            if (_Adapters != null)
            {
                return;
            }
            _Adapters = RealTimeDisplayOptionAdapter.CreateAll(realTimeDisplayManager);
            SuspendLayout();
            int rowHeight = Math.Max(1, (Height - Padding.Vertical) / _Adapters.Count);
            // Docked to the top in reverse, so the first option is the top row.
            for (int i = _Adapters.Count - 1; i >= 0; i--)
            {
                SingleRealTimeDisplayOptionPanel option = new SingleRealTimeDisplayOptionPanel();
                option.Height = rowHeight;
                option.Dock = DockStyle.Top;
                option.Initialize(_Adapters[i]);
                Controls.Add(option);
            }
            ResumeLayout(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _Adapters != null)
            {
                _Adapters.ForEach(a => a.Dispose());
                _Adapters = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A balloon holding the real-time display options, shown beside the control that opens it.
    /// </summary>
    public class RealTimeDisplaysBalloon : RealTimeBalloonBase
    {
        private const int OptionRowHeight = 23;
        private RealTimeDisplayOptionsPanel _OptionsPanel;

        public override void Show(Control anchorToControl)
        {
            SuspendLayout();
            ResetLayout();
            if (_OptionsPanel == null)
            {
                _OptionsPanel = new RealTimeDisplayOptionsPanel();
                _OptionsPanel.BackColor = Color.Transparent;
                _OptionsPanel.Size = new Size(240, 5 * OptionRowHeight);
                _OptionsPanel.Location = new Point(AnchorMargin + 12, 12);
                _OptionsPanel.Initialize(RealTimeDisplayManager);
                Controls.Add(_OptionsPanel);
                ClientSize = new Size(_OptionsPanel.Right + 12, _OptionsPanel.Bottom + 12);
            }
            GetPath(true);
            ResumeLayout();
            base.Show(anchorToControl);
        }
    }
}
