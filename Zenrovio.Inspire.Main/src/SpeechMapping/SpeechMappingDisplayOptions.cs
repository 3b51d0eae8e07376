/*
 * Provides the soft, medium and loud target-level check options for the speech-mapping display.
 * The abstract base holds the checked flag, its change notification and a target-preferences
 * facade. Each subclass builds a one-pixel legend curve in its level's color, fetches translated
 * text, and listens to its own preference. When its level goes negative the option is unchecked,
 * and in every case listeners are told to re-read Enabled. A level of -1 disables the option.
 */
using System.Text;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Each adapter creates its own preferences facade, and each subclass subscribes only to the
    /// change event for its own level.
    /// </summary>
    internal abstract class SpeechMappingDisplayOptionAdapter : DisplayOptionAdapter
    {
        bool _Checked;
        TargetTabUserPreferencesFacade _TargetPrefs;

        public SpeechMappingDisplayOptionAdapter(bool initiallyChecked)
        {
            _Checked = initiallyChecked;
            _TargetPrefs = new TargetTabUserPreferencesFacade();
        }

        public override bool Checked
        {
            get
            {
                return _Checked;
            }
            set
            {
                // OnCheckedChanged fires only on an actual change, so setting the same value twice
                // notifies once.
                if (_Checked != value)
                {
                    _Checked = value;
                    OnCheckedChanged();
                }
            }
        }

        protected TargetTabUserPreferencesFacade TargetPrefs
        {
            get
            {
                return _TargetPrefs;
            }
        }
    }

    internal class SpeechMappingDisplaySoftAdapter : SpeechMappingDisplayOptionAdapter
    {
        string _Text;
        LegendGraphicsHelper _LegendGraphicsHelper;
        public SpeechMappingDisplaySoftAdapter(bool initiallyChecked)
            : base(initiallyChecked)
        {
            // Legend Graphics Helper
            Curve curve = new Curve();
            curve.CurveStyle.Color = GraphCurveColors.Soft;
            curve.CurveStyle.Width = 1;
            _LegendGraphicsHelper = new LegendGraphicsHelper(curve);

            // Text
            _Text = UITranslator.GetString(InspireStringKeys.SpeechMapping_DisplayOptionsTargetLevelSoft);
            // The subscription lasts until Dispose; until then the facade's event holds a
            // reference to this adapter.
            TargetPrefs.TargetLevelSoftChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelSoftChanged);
        }

        public override bool Enabled
        {
            get
            {
                // Enabled unless the soft level is exactly -1.
                return TargetPrefs.TargetLevelSoft != -1;
            }
        }

        public override void Dispose()
        {
            // A new delegate built from the same method and instance removes the one added in the
            // constructor, because delegate equality compares target and method.
            TargetPrefs.TargetLevelSoftChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelSoftChanged);
        }

        public override string Text
        {
            get { return _Text; }
        }

        public override LegendGraphicsHelper LegendGraphicsHelper
        {
            get { return _LegendGraphicsHelper; }
        }

        /// <summary>
        /// A negative level unchecks the option before OnEnabledChanged, so listeners that re-read
        /// state see both changes together; for example, a level of -1 leaves Checked false and
        /// Enabled false.
        /// </summary>
        void TargetPrefs_TargetLevelSoftChanged()
        {
            if (TargetPrefs.TargetLevelSoft < 0)
                Checked = false; // this will call OnCheckChanged
            OnEnabledChanged();
        }
    }

    /// <summary>
    /// Same pattern as the soft adapter, bound to the medium target level and the Avg curve color.
    /// </summary>
    internal class SpeechMappingDisplayAverageAdapter : SpeechMappingDisplayOptionAdapter
    {
        string _Text;
        LegendGraphicsHelper _LegendGraphicsHelper;
        public SpeechMappingDisplayAverageAdapter(bool initiallyChecked)
            : base(initiallyChecked)
        {
            // Legend Graphics Helper
            Curve curve = new Curve();
            curve.CurveStyle.Color = GraphCurveColors.Avg;
            curve.CurveStyle.Width = 1;
            _LegendGraphicsHelper = new LegendGraphicsHelper(curve);

            // Text
            _Text = UITranslator.GetString(InspireStringKeys.SpeechMapping_DisplayOptionsTargetLevelMedium);
            TargetPrefs.TargetLevelMediumChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelMediumChanged);
        }

        public override bool Enabled
        {
            get
            {
                // Enabled unless the medium level is exactly -1.
                return TargetPrefs.TargetLevelMedium != -1;
            }
        }

        public override void Dispose()
        {
            TargetPrefs.TargetLevelMediumChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelMediumChanged);
        }

        public override string Text
        {
            get { return _Text; }
        }

        public override LegendGraphicsHelper LegendGraphicsHelper
        {
            get { return _LegendGraphicsHelper; }
        }

        /// <summary>
        /// A negative medium level unchecks the option before listeners are told to re-read
        /// Enabled.
        /// </summary>
        void TargetPrefs_TargetLevelMediumChanged()
        {
            if (TargetPrefs.TargetLevelMedium < 0)
                Checked = false; // this will call OnCheckChanged
            OnEnabledChanged();
        }
    }

    /// <summary>
    /// Same pattern as the soft adapter, bound to the loud target level and the Loud curve color.
    /// </summary>
    internal class SpeechMappingDisplayLoudAdapter : SpeechMappingDisplayOptionAdapter
    {
        string _Text;
        LegendGraphicsHelper _LegendGraphicsHelper;
        public SpeechMappingDisplayLoudAdapter(bool initiallyChecked)
            : base(initiallyChecked)
        {
            // Legend Graphics Helper
            Curve curve = new Curve();
            curve.CurveStyle.Color = GraphCurveColors.Loud;
            curve.CurveStyle.Width = 1;
            _LegendGraphicsHelper = new LegendGraphicsHelper(curve);
            
            // Text
            _Text = UITranslator.GetString(InspireStringKeys.SpeechMapping_DisplayOptionsTargetLevelLoud);
            TargetPrefs.TargetLevelLoudChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelLoudChanged);
        }

        public override bool Enabled
        {
            get
            {
                // Enabled unless the loud level is exactly -1.
                return TargetPrefs.TargetLevelLoud != -1;
            }
        }

        public override void Dispose()
        {
            TargetPrefs.TargetLevelLoudChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(TargetPrefs_TargetLevelLoudChanged);
        }

        public override string Text
        {
            get { return _Text; }
        }

        public override LegendGraphicsHelper LegendGraphicsHelper
        {
            get { return _LegendGraphicsHelper; }
        }

        /// <summary>
        /// A negative loud level unchecks the option before listeners are told to re-read Enabled.
        /// </summary>
        void TargetPrefs_TargetLevelLoudChanged()
        {
            if (TargetPrefs.TargetLevelLoud < 0)
                Checked = false; // this will call OnCheckChanged
            OnEnabledChanged();
        }
    }
}
