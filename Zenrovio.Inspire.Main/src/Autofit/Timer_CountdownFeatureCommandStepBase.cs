/*
 * Adds a three-second on-screen countdown before a feature command step hands off to the base
 * class's Run. Each one-second tick of the countdown timer rewrites the panel's message, in bold,
 * with the short name and the seconds left. When the countdown ends, every affected side is
 * checked for live communication. If any side is broken, its error message is shown and the step
 * completes without going on. Otherwise the side is passed to the base class's Run. The panel
 * always keeps a fixed title paragraph built from the long name, above one changeable message
 * paragraph.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using ZenrovioStrings = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Countdown state lives in the timer object, while the UI text lives in the titled panel, and
    /// the two are joined only through the timer's events.
    /// </summary>
    public abstract class TimerCountdownFeatureCommandStepBase : FeatureCommandStepBase
    {
        private readonly TitledParagraphLayoutPanel paragraphPanel;
        private readonly FeatureCommandCountdownTimer timer;
        private readonly string shortName;

        public TimerCountdownFeatureCommandStepBase(InspireFittingController controller, IFeatureCommandExecutor commandManager, string longName, string shortName)
            : base(controller, commandManager)
        {
            // The title is formatted once with the long name and stays the panel's first paragraph
            // for the step's lifetime.
            this.paragraphPanel = new TitledParagraphLayoutPanel(
                String.Format(CultureInfo.CurrentCulture,
                UITranslator.GetString(ZenrovioStrings.AutoPath_RealEarToHAT_PleaseRemoveTubingFromAllEars), longName));
            this.shortName = shortName;

            timer = new FeatureCommandCountdownTimer();
            timer.CountdownProgress += new EventHandler<FeatureCommandCountdownTimer.TicksRemainingEventArgs>(timer_CountdownProgress);
            timer.CountdownComplete += new EventHandler<FeatureCommandCountdownTimer.FeatureSideEventArgs>(timer_CountdownComplete);
        }


        public override void Run(Side side)
        {
            // Start reports 3 at once, then ticks report 2 and 1, and the third tick raises
            // CountdownComplete, so the hand-off happens about three seconds later.
            timer.Start(side, secondsToCountdown: 3);
        }

        public override void Cancel()
        {
            // Clearing the message leaves the title paragraph in place.
            paragraphPanel.ShowMessage("");
            // IsRunning means ticks remain. Once the countdown has finished, the base class's Run
            // has taken over, so cancelling is left to base.Cancel.
            if (timer.IsRunning)
            {
                // Stop leaves the remaining count unchanged. A later Run restarts from the full
                // count, because Start overwrites it.
                timer.Stop();
                OnWaitingForInput(new System.EventArgs());
            }
            else
            {
                base.Cancel();
            }
        }

        protected override void commandManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // The base handler runs first, then the command's progress text replaces the countdown
            // message.
            base.commandManager_FeatureCommandProgress(sender, e);

            paragraphPanel.ShowMessage(e.ProgressDescription);
        }

        void timer_CountdownProgress(object sender, FeatureCommandCountdownTimer.TicksRemainingEventArgs args)
        {
            // A new bold Font is built from the panel's font on each tick.
            paragraphPanel.ShowMessage(String.Format(CultureInfo.CurrentCulture,
                                                     UITranslator.GetString(ZenrovioStrings.AutoPath_Wizard_StepCountdownMessageFormat),
                                                     shortName, args.ticksRemaining),
                                       new Font(paragraphPanel.Font, FontStyle.Bold));
        }

        void timer_CountdownComplete(object sender, FeatureCommandCountdownTimer.FeatureSideEventArgs args)
        {
            bool isCommBroken = false;
            // Only Left and Right are checked. A Binaural feature side matches both, and any other
            // feature side matches only itself.
            Side[] sides = new Side[]{Side.Left, Side.Right};
            foreach (var s in sides)
            {
                var fittingInstrument = FittingState.FittingDataManager.GetInstrument(s);
                if (args.featureSide == Side.Binaural || args.featureSide == s)
                {
                    // Each broken side overwrites the message. If both sides fail, Right's
                    // message, which is checked last, is the one left showing.
                    if (!fittingInstrument.CanCommunicateWithLiveInstrument)
                    {
                        isCommBroken = true;
                        paragraphPanel.ShowMessage(fittingInstrument.SideCommServices
                                                .GetInterface<ISideErrorAndExceptionServices>()
                                                .TranslatedGenericCommunicationsErrorMessage);
                    }
                }
            }

            if (isCommBroken)
            {
                // Completing here skips the base class's Run for both sides, even if only one side
                // lost communication.
                OnCompleted(EventArgs.Empty);
            }
            else
            {
                // The countdown is already over, so the base class's Run is called directly with
                // the side the countdown was started for.
                base.Run(args.featureSide);
            }
        }

    }

    /// <summary>
    /// Timer used to count down commands that need a pause to ensure the command is complete.
    /// </summary>
    class FeatureCommandCountdownTimer
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the countdown events can update
        /// controls directly.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private int timerTicksRemaining;
        private Side featureSide;

        public FeatureCommandCountdownTimer()
        {
            timer = new Timer();
            timer.Interval = 1000; // 1 second
            timer.Tick += new EventHandler(timer_Tick);
        }

        /// <summary>
        /// The first progress event is raised synchronously, before the timer starts, so the full
        /// count appears without waiting one interval.
        /// </summary>
        public void Start(Side featureSide, int secondsToCountdown)
        {
            this.featureSide = featureSide;
            this.timerTicksRemaining = secondsToCountdown;

            OnCountdownProgress(new TicksRemainingEventArgs(secondsToCountdown));

            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public bool IsRunning
        {
            get
            {
                // Derived from the count rather than the timer's own state, so it stays true after
                // Stop until a tick reaches zero.
                return timerTicksRemaining > 0;
            }
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // Counting from 3, the ticks leave 2 and 1, which are reported as progress, and the
            // tick that reaches 0 stops the timer and completes.
            timerTicksRemaining--;
            if (IsRunning)
            {
                OnCountdownProgress(new TicksRemainingEventArgs(timerTicksRemaining));                
            }
            else
            {
                // The timer is stopped before the completion event is raised, so the handler's
                // long work is not followed by more ticks.
                Stop();
                OnCountdownComplete(new FeatureSideEventArgs(featureSide));
            }
        }

        public class TicksRemainingEventArgs : EventArgs
        {
            public readonly int ticksRemaining;

            public TicksRemainingEventArgs(int ticksRemaining)
            {
                this.ticksRemaining = ticksRemaining;
            }
        }
        public event EventHandler<TicksRemainingEventArgs> CountdownProgress;
        private void OnCountdownProgress(TicksRemainingEventArgs timerTicksRemainingEventArgs)
        {
            if (CountdownProgress != null)
            {
                CountdownProgress(this, timerTicksRemainingEventArgs);
            }
        }

        public class FeatureSideEventArgs : EventArgs
        {
            public readonly Side featureSide;

            public FeatureSideEventArgs(Side featureSide)
            {
                this.featureSide = featureSide;
            }
        }

        public event EventHandler<FeatureSideEventArgs> CountdownComplete;
        private void OnCountdownComplete(FeatureSideEventArgs featureSideEventArgs)
        {
            if (CountdownComplete != null)
            {
                CountdownComplete(this, featureSideEventArgs);
            }
        }
    }

    /// <summary>
    /// A paragraph panel whose first paragraph is always the title, with at most one message
    /// paragraph after it.
    /// </summary>
    class TitledParagraphLayoutPanel : ParagraphLayoutPanel
    {
        private string title;

        public TitledParagraphLayoutPanel(string title)
        {
            this.title = title;
            // Until ShowMessage is called, the panel shows only the title.
            this.Paragraphs = new string[] { title };
        }

        public void ShowMessage(string message)
        {
            // first one is the title, second one is the message
            this.Paragraphs = new string[] { title, message };
        }

        /// <summary>
        /// After the paragraphs are replaced, the method finds which of the first two child
        /// controls holds the title text and gives the other one the font. It relies on two child
        /// controls existing once two paragraphs are set.
        /// </summary>
        public void ShowMessage(string message, Font font)
        {
            ShowMessage(message);
            
            // highlight the message
            if (this.Controls[0].Text == title)
            {
                this.Controls[1].Font = font;
            }
            else if (this.Controls[1].Text == title)
            {
                this.Controls[0].Font = font;
            }
        }
    }
}
