/*
 * Keeps a single audiogram object in step with PatientBase. On construction it subscribes to
 * PatientBaseRoot's ActionUpdated event and fetches the latest audiogram through
 * PatientBaseLibrary. Each notification forces a refetch. A change is raised only when the fetch
 * failed or moved LastModifiedDate by more than 250 ms. Reset detaches the current instance, so
 * the next Instance access builds and subscribes a fresh one.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class PatientBaseAudiogram : OfficeSystemAudiogram
    {
        private static PatientBaseAudiogram _instance;
        private bool _updateOccurred;

        private PatientBaseAudiogram()
        {
            // Initialize subscribes to ActionUpdated on every construction; Reset
            // unsubscribes the previous instance.
            Initialize();
            try
            {
                Fetch();
            }
            catch
            {
                //exception swallowed
            }
        }

        /// <summary>
        /// Instance of PatientBaseAudiogram
        /// </summary>
        public static PatientBaseAudiogram Instance
        {
            get { return _instance ?? (_instance = new PatientBaseAudiogram()); }
        }

        public static void Reset()
        {
            if (_instance != null)
                PatientBaseRoot.Instance.ActionUpdated -= _instance.OnAudiogramChanged;
            _instance = null;
        }

        protected override void Initialize()
        {
            PatientBaseRoot.Instance.ActionUpdated += OnAudiogramChanged;
            base.Initialize();
        }

        public override void Fetch()
        {
            var lastModified = LastModifiedDate;
            try
            {
                BasicLogManager.GetLogger(GetType()).Info("Finding latest PatientBase audiogram");

                PatientBaseLibrary.Instance.GetLatestAudiogram(this);

                BasicLogManager.GetLogger(GetType()).Info("Done Finding latest PatientBase audiogram");
            }
            catch
            {
                // A failed fetch counts as an update, so handlers hear about the cleared
                // audiogram. The error is then rethrown to the caller.
                _updateOccurred = true;
                ResetAudiogram();
                throw;
            }
            if (lastModified != LastModifiedDate)
            {
                var timeDiff = new TimeSpan(LastModifiedDate.Ticks - lastModified.Ticks).Duration();
                // Example: timestamps 10:00:00.100 and 10:00:00.300 differ by 200 ms, so no update
                // is flagged. Duration makes the check work in either direction.
                if (timeDiff.TotalMilliseconds > 250)
                {
                    _updateOccurred = true;
                }
            }
        }

        private void OnAudiogramChanged(object sender, PatientBaseNotificationType? args)
        {
            SetNeedsFetch(true);

            // Only OfficeSystemException is swallowed here; any other exception escapes this event
            // handler.
            try
            {
                Fetch();
            }
            catch (OfficeSystemException)
            {
                // eat any exception, the audiogram could have been deleted in another system
            }

            // _updateOccurred is consumed here, so a later notification with no new data raises
            // nothing.
            if (_updateOccurred == false)
                return;

            _updateOccurred = false;

            if (args == PatientBaseNotificationType.ActionUpdated ||
                args == PatientBaseNotificationType.ActionInserted)
            {
                OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Updated));
            }
            else if (args == PatientBaseNotificationType.ActionDeleted)
            {
                OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Removed));
            }
            else
            {
                // A null or any other notification type is reported as Added.
                OnAudiogramChanged(new AudiogramChangedEventArgs(ActionChangedType.Added));
            }
        }
    }
}
