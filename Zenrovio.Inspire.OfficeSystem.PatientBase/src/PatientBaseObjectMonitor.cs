/*
 * Keeps process-wide lists of weak references to sessions and patients, so they can be found again
 * without keeping them from garbage collection. Registering skips an object whose key matches a
 * live entry: sessions match on their exact action group, patients on their ID. Marking dirty
 * walks the live session entries and calls MarkDirty. MarkAllSessionsDirty does this for every
 * session, and BroadcastSessionDirty only for sessions whose action group falls on the same
 * calendar day as the given time.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class PatientBaseObjectMonitor
    {
        #region private member variables
        private static List<WeakReference> _sessions = new List<WeakReference>(10);
        private static List<WeakReference> _patients = new List<WeakReference>(10);
        #endregion

        #region internal methods
        internal static void ResisterSession(IPatientBaseSession session)
        {
            foreach (WeakReference patientBaseSessionReference in _sessions)
            {
                // Collected entries are skipped, so a session can be registered again once its
                // earlier twin is gone; dead entries stay in the list.
                if (patientBaseSessionReference.IsAlive &&
                    ((IPatientBaseSession)patientBaseSessionReference.Target).ActionGroup == session.ActionGroup)
                {
                    return;
                }
            }
            _sessions.Add(new WeakReference(session));
        }
        internal static void BroadcastSessionDirty(DateTime actionGroup)
        {
            foreach (WeakReference patientBaseSessionReference in _sessions)
            {
                if (patientBaseSessionReference.IsAlive)
                {
                    IPatientBaseSession session = (IPatientBaseSession)patientBaseSessionReference.Target;

                    // Only the date parts are compared, so a session grouped at 09:15 matches a
                    // broadcast for 17:40 on the same day.
                    if (session.ActionGroup.Date.Equals(actionGroup.Date))
                    {
                        session.MarkDirty();
                    }
                }
            }
        }
        public static void MarkAllSessionsDirty()
        {
            foreach (WeakReference patientBaseSessionReference in _sessions)
            {
                if (patientBaseSessionReference.IsAlive)
                {
                    IPatientBaseSession session = (IPatientBaseSession)patientBaseSessionReference.Target;

                    session.MarkDirty();
                }
            }


        }
        internal static void RegisterPatient(IPatientBasePatient patient)
        {
            foreach (WeakReference patientBasePatientReference in _patients)
            {
                if (patientBasePatientReference.IsAlive)
                {
                    if (((IPatientBasePatient)patientBasePatientReference.Target).ID == patient.ID)
                    {
                        return;
                    }
                }
            }
            _patients.Add(new WeakReference(patient));
        }
        #endregion
    }
}
