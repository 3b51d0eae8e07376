/*
 * Tracks which hearing loss simulator sounds are playing by keeping their string keys in the
 * model's PlayingSounds collection, and routes toggle, stop and query calls through that
 * collection. Most sound, effect, report and navigation members are virtual no-ops or fixed
 * defaults, so derived controllers supply the real behaviour. The constructor subscribes to the
 * application controller's ViewChanged event and forwards each change to the model. Dispose
 * detaches that handler before base disposal; without it the handler would stay attached to the
 * application controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.IO;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class CounselingToolsController : Controller<CounselingToolsModel, ICounselingToolsView, CounselingToolsViewType>, ICounselingToolsController
    {
        /// <summary>
        /// Backs CanCreateHearingLossSimulatorReport and starts false. It is protected so derived
        /// controllers can set it.
        /// </summary>
        protected bool _thisControllerHasAlreadyBeenToHearingLossSimulator;

        public CounselingToolsController()
        {
            AppController.Instance.ViewChanged += Instance_ViewChanged;
        }

        public ICounselingToolsModel AbstractModel
        {
            get { return Model; }
        }

        /// <summary>
        /// If the key is already in PlayingSounds, StopSound removes it; otherwise PlaySound adds
        /// it. Toggling the same key twice leaves the set as it was. Both methods are virtual, so
        /// an override decides what is actually heard.
        /// </summary>
        public void OnTogglePlayStopSound(string hearingLossSimulatorSoundType)
        {
            if (Model.PlayingSounds.Contains(hearingLossSimulatorSoundType))
                StopSound(hearingLossSimulatorSoundType);
            else
                PlaySound(hearingLossSimulatorSoundType);
        }

        /// <summary>
        /// Stops the sounds. Overridden instance lets the Environment Menu do what it needs to.
        /// </summary>
        public virtual void StopAll()
        {
            // StopAnimating is raised before the clear, so handlers still see the sounds listed as
            // playing.
            OnStopAnimating();
            Model.PlayingSounds.Clear();
        }

        public virtual bool IsMuted
        {
            // The base controller always reports unmuted and ignores writes.
            get { return false; }
            set { }
        }

        public event EventHandler StopAnimating;

        protected void OnStopAnimating()
        {
            // The null check makes raising the event with no subscribers a no-op.
            if (StopAnimating != null)
                StopAnimating(this, EventArgs.Empty);
        }

        public bool IsSoundPlaying(string hearingLossSimulatorSoundType)
        {
            return Model.PlayingSounds.Contains(hearingLossSimulatorSoundType);
        }

        public virtual void StopSound(string hearingLossSimulatorSoundType)
        {

            if (Model.PlayingSounds.Contains(hearingLossSimulatorSoundType))
                Model.PlayingSounds.Remove(hearingLossSimulatorSoundType);
        }

        /// <summary>
        /// Performs all actions associated with navigating to the Hearing Loss Simulator.
        /// </summary>
        public virtual bool NavigateToHearingLossSimulator()
        {
            // The base version does no work and always reports success.
            return true;
        }

        public bool CanCreateHearingLossSimulatorReport
        {
            get { return _thisControllerHasAlreadyBeenToHearingLossSimulator; }
        }

        public static bool IsCounselingToolsInstalled()
        {
            // Installation is judged only by the presence of the DLL file in the configuration
            // folder; the file is not loaded.
            return File.Exists(Path.Combine(AppSettings.ConfigPath, "Zenrovio.Inspire.CounselingTools.dll"));
        }

        public virtual void PrintReport()
        {
        }

        public virtual void InitializeSounds()
        {
        }

        public virtual void UninitializeSounds()
        {
        }

        public event EventHandler UpdateEffectEvent;

        protected void OnUpdateEffect()
        {
            if (UpdateEffectEvent != null)
                UpdateEffectEvent(this, EventArgs.Empty);
        }

        public virtual void UpdateEffect(Side currentSide, FittingAudiogram currentAudiogram)
        {
        }

        public virtual void DisableEffect(Side currentSide)
        {
        }

        public IHearingLossSimulatorView GetHearingLossSimulatorView()
        {
            // Returns the first registered view that implements IHearingLossSimulatorView, or null
            // when there is none.
            return Views.OfType<IHearingLossSimulatorView>().FirstOrDefault();
        }


        protected override ICounselingToolsView CreateView(CounselingToolsViewType viewType)
        {
            return AppController.Instance.ViewFactory.CreateCounselingToolsView(this, viewType);
        }

        protected virtual void PlaySound(string hearingLossSimulatorSoundType)
        {
            // The Contains guard keeps each sound type in PlayingSounds at most once, so a single
            // StopSound call takes it out.
            if (!Model.PlayingSounds.Contains(hearingLossSimulatorSoundType))
                Model.PlayingSounds.Add(hearingLossSimulatorSoundType);
        }

        void Instance_ViewChanged(object sender, ViewChangedEventArgs e)
        {
            Model.OnViewChanged(sender, e);
        }

        public override void Dispose()
        {
            AppController.Instance.ViewChanged -= Instance_ViewChanged;
            base.Dispose();
        }
    }
}
