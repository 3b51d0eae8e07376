/*
 * Runs one shared list of animations and advances each pending one on the UI thread about every 10
 * ms. AddAnimation finishes an animation that is already complete at once; otherwise it queues it
 * and starts a BackgroundWorker if none is running. The worker loops, passing UpdateAnimations to
 * the InvokeOnUIThread delegate, so that delegate must be set before the first incomplete
 * animation is added. Each pass updates every queued animation, then removes and finishes the
 * complete ones. When the list empties, the worker is detached and cleared, which ends its loop.
 * The list and worker are static, so all callers share one queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenrovio.Shared.Controls.Widgets
{
    public static class AnimationCoordinator
    {
        public delegate object UIMethodInvoker(Delegate method, params object[] args);
        public static UIMethodInvoker InvokeOnUIThread;

        public interface IAnimation
        {
            bool IsComplete { get; }
            void Update(DateTime animationTick);
            void Finish();
        }

        static List<IAnimation> _Animations = new List<IAnimation>();

        public static void AddAnimation(IAnimation animation)
        {
            if (animation.IsComplete)
            {
                animation.Update(DateTime.Now);
                animation.Finish();
            }
            else
            {
                _Animations.Add(animation);
                if (worker == null)
                {
                    worker = new BackgroundWorker();
                    worker.DoWork += worker_DoWork;
                    worker.RunWorkerAsync();
                }
            }
        }

        public static void FinishAllPendingAnimations()
        {
			// Passing the latest possible tick lets time-based animations reach their end values
			// in this one pass, and complete ones are removed and finished as usual.
			UpdateAnimations(DateTime.MaxValue);
        }

		static void UpdateAnimations()
		{
			UpdateAnimations(DateTime.Now);
		}

		public static long AnimationDelay = 0;
		static Stopwatch _AnimationStopwatch = new Stopwatch();

		static void UpdateAnimations(DateTime animationTick)
        {
			// AnimationDelay holds the milliseconds between this pass and the previous one; on the
			// first pass the stopwatch has not run yet, so it reads 0.
			AnimationDelay = _AnimationStopwatch.ElapsedMilliseconds;
			_AnimationStopwatch.Reset();
			_AnimationStopwatch.Start();

            List<IAnimation> finishedAnimations = new List<IAnimation>();

            foreach (IAnimation animation in _Animations)
            {
                animation.Update(animationTick);
                if (animation.IsComplete)
                    finishedAnimations.Add(animation);
            }

            // Removal happens in a second loop because changing _Animations inside the first
            // foreach would throw InvalidOperationException.
            foreach (IAnimation animation in finishedAnimations)
            {
                _Animations.Remove(animation);
                animation.Finish();
            }

            // if there are no animations to process, then kill the thread
            if (_Animations.Count == 0 && worker != null)
            {
                worker.DoWork -= worker_DoWork;
                worker.Dispose();
                worker = null;
            }
        }

        static BackgroundWorker worker;

        static void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                InvokeOnUIThread(new MethodInvoker(UpdateAnimations));
                // Once UpdateAnimations clears the field, or a newer worker replaces it, sender no
                // longer matches and this loop exits instead of running forever.
                if (worker != sender)
                    break;
                Thread.Sleep(10);
            }
        }
    }
}
