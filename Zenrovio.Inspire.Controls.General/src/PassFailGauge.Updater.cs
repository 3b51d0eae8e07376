/*
 * Animates a set of pass/fail gauges from zero up to their recorded results and then labels each
 * one. Results are collected with AddGaugeResult. PerformUpdates starts a 0-to-100 animation over
 * one second and registers this object with AnimationCoordinator. Update raises each gauge toward
 * its own result, and Finish sets the fail, pass or questionable text.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General
{
    public class PassFailGaugeResultUpdater : AnimationCoordinator.IAnimation
    {
        private readonly System.Windows.Forms.Control ctlToInvoke;
        private readonly Dictionary<PassFailGauge, int> gaugeResults = new Dictionary<PassFailGauge, int>();
        private AnimationState<double> animation;

        public PassFailGaugeResultUpdater(System.Windows.Forms.Control ctlToInvoke)
        {
            this.ctlToInvoke = ctlToInvoke;
        }

        public void AddGaugeResult(PassFailGauge gauge, int result)
        {
            // Indexer assignment, so adding the same gauge twice keeps only the last result.
            gaugeResults[gauge] = result;
        }

        #region "< Update Code >"

        public void PerformUpdates()
        {
            var animatedTimeSpan = new TimeSpan(0, 0, 0, 0, 1000);
            animation = new AnimationState<double>(0, (100), LinearInterpolators.InterpolateDouble, animatedTimeSpan);

            AnimationCoordinator.AddAnimation(this);

            //update the labels
            foreach (var result in gaugeResults)
            {
                // Resets each gauge before the animation runs, so it climbs from zero with no
                // stale label.
                result.Key.PassFailPercent = 0;
                result.Key.PassFailText = "";
            }
        }

        public void Finish()
        {
            foreach (var result in gaugeResults)
            {
                // Both bounds are exclusive, so results of exactly 25 or 75 get the questionable
                // text.
                if (result.Value < 25)
                {
                    result.Key.PassFailText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TXT3220901_FailBasic);
                }
                else if (result.Value > 75)
                {
                    result.Key.PassFailText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TXT3220904_PassBasic);
                }
                else
                {
                    result.Key.PassFailText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TXT3220902_QuestionableBasic);
                }
            }
        }

        #endregion

        #region "< AnimationCoordinator.IAnimation Members >"

        public bool IsComplete
        {
            get
            {
                // Reads the animation that PerformUpdates creates, so it can only be queried after
                // PerformUpdates.
                return animation.Complete;
            }
        }

        public void Update(DateTime animationTick)
        {
            foreach (var gaugeResult in gaugeResults)
            {
                // Caps the shared animation value at this gauge's result, so each gauge stops at
                // its own level. For example, an animation value of 80 with a result of 60 shows
                // 60.
                gaugeResult.Key.PassFailPercent = Math.Min(animation.GetCurrentValue(animationTick), gaugeResult.Value);
            }
        }

        #endregion  
    }
}
