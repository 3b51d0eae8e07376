/*
 * Offers the real time display modes (single curve, multiple curves, curve stack) as view items
 * and keeps a capture manager's mode in step with them. RealTimeViewController must get Initialize
 * with a display manager. After that it reaches the capture manager through that display manager.
 * It calls the overridable RefreshViewOptions whenever the supported view modes or the capture
 * mode change. ChangeDisplayMode writes a new mode with its own handler detached, and
 * RealTimeViewItem pairs one mode with the translated label that ToString returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public class RealTimeViewController : Component
    {
        private bool _Initialized;
        private List<RealTimeViewItem> _viewItems;
        private RealTimeDisplayManager _RealTimeDisplayManager;

        public RealTimeViewController(IContainer container)
        {
            container.Add(this);
        }

        public void Initialize(RealTimeDisplayManager realTimeDisplayManager)
        {
            // Only the first call does any work, so the events are never subscribed twice and the
            // first display manager stays in use.
            if (_Initialized)
            {
                return;
            }

            _Initialized = true;

            _RealTimeDisplayManager = realTimeDisplayManager;
            // The capture manager is read through the stored display manager, so the manager
            // passed in must not be null.
            RealTimeDisplayManager.SupportedViewModeChanged += new EventHandler(RealTimeDisplayManager_SupportedViewModeChanged);
            RealTimeCaptureManager.DataCaptureModeChanged += new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);

            _viewItems = new List<RealTimeViewItem>();
            // Items are created in the order SingleCurve, MultipleCurves, CurveStack, each
            // starting with its name for frequency translation off.
            _viewItems.Add(new RealTimeViewItem(RealTimeDataType.SingleCurve));
            _viewItems.Add(new RealTimeViewItem(RealTimeDataType.MultipleCurves));
            _viewItems.Add(new RealTimeViewItem(RealTimeDataType.CurveStack));
        }

        protected List<RealTimeViewItem> ViewItems
        {
            get { return _viewItems; }
        }

        protected RealTimeCaptureManager RealTimeCaptureManager
        {
            get { return RealTimeDisplayManager.RealTimeCaptureManager; }
        }

        protected RealTimeDisplayManager RealTimeDisplayManager
        {
            get { return _RealTimeDisplayManager; }
        }

        public void ChangeDisplayMode(RealTimeDataType displayMode)
        {
            // The handler is detached around the write so a change event from this controller's
            // own write doesn't call RefreshViewOptions. A fresh delegate removes the earlier one
            // because delegates compare by target and method.
            RealTimeCaptureManager.DataCaptureModeChanged -= new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);
            RealTimeCaptureManager.DataCaptureMode = displayMode;
            RealTimeCaptureManager.DataCaptureModeChanged += new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);
        }

        private void RealTimeDisplayManager_SupportedViewModeChanged(object sender, EventArgs e)
        {
            RefreshViewOptions();
        }

        private void RealTimeCaptureManager_DataCaptureModeChanged(object sender, EventArgs e)
        {
            RefreshViewOptions();
        }

        protected virtual void RefreshViewOptions()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Without Initialize the manager is null and the RealTimeCaptureManager getter would
            // throw, so unsubscribing is skipped.
            if (_RealTimeDisplayManager != null)
            {
                RealTimeCaptureManager.DataCaptureModeChanged -= new EventHandler(RealTimeCaptureManager_DataCaptureModeChanged);
                RealTimeDisplayManager.SupportedViewModeChanged -= new EventHandler(RealTimeDisplayManager_SupportedViewModeChanged);
            }

            base.Dispose(disposing);
        }
    }


    public class RealTimeViewItem
    {
        private string _Name;
        private RealTimeDataType _DisplayMode;

        public RealTimeViewItem(RealTimeDataType displayMode)
        {
            _DisplayMode = displayMode;
            DetermineName(false);
        }

        public RealTimeDataType DisplayMode
        {
            get { return _DisplayMode; }
        }

        public override string ToString()
        {
            return _Name;
        }

        /// <summary>
        /// SingleCurve and MultipleCurves take their 7KHz key when the flag is true and their 10KHz
        /// key otherwise. CurveStack ignores the flag, and any other mode leaves the name
        /// unchanged, so ToString returns null if it was never set.
        /// </summary>
        public void DetermineName(bool frequencyTranslationEnabled)
        {
            switch (_DisplayMode)
            {
                case RealTimeDataType.SingleCurve:
                    _Name = frequencyTranslationEnabled ? UITranslator.GetString(InspireStringKeys.SampleMeasure_SingleCurveComma7KHz)
                                                        : UITranslator.GetString(InspireStringKeys.SampleMeasure_SingleCurveComma10KHz);
                    break;
                case RealTimeDataType.CurveStack:
                    _Name = UITranslator.GetString(InspireStringKeys.AllCurves);
                    break;
                case RealTimeDataType.MultipleCurves:
                    _Name = frequencyTranslationEnabled ? UITranslator.GetString(InspireStringKeys.SampleMeasure_MultipleCurvesComma7KHz)
                                                        : UITranslator.GetString(InspireStringKeys.SampleMeasure_MultipleCurvesComma10KHz);
                    break;
                default:
                    break;
            }
        }
    }
}
