/*
 * Polls whether the programmer is connected, records the answer as Connected, NotConnected or
 * Error, and reports that status to the communication agent on success and on failure. On a
 * connected poll where the agent's firmware version is still empty, it also reads the programmer
 * firmware version while holding the service lock. A non-zero poll frequency turns on
 * UseAutoResetEvent, and the repeat duration is taken from the frequency.
 */
using System.Reflection;

using Zenrovio.Framework.Logging;
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskGetProgrammerStatus : CommunicationAgent.Task
    {
        /// <summary>
        /// Starts at Error, so reading the property before the first poll returns Error.
        /// </summary>
        ProgrammerStatus _programmerStatus = ProgrammerStatus.Error;

        public TaskGetProgrammerStatus(
            System.AsyncCallback userCallback,
            object stateObject,
            CommunicationAgent commAgent,
            TimeSpan pollFrequency)
            : base(userCallback, stateObject, commAgent)
        {
            // A zero poll frequency leaves UseAutoResetEvent unchanged. The repeat duration is set
            // in both cases: 500 ms gives a 500 ms TimeDiff, and zero gives zero.
            if (pollFrequency != TimeSpan.Zero)
            {
                UseAutoResetEvent = true;
            }

            _repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(pollFrequency.TotalMilliseconds);
        }

        public override bool IsWriteTask
        {
            get { return false; }
        }

        public override bool AbortOnWriteFailure
        {
            get { return false; }
        }

        public ProgrammerStatus ProgrammerStatus
        {
            get { return _programmerStatus; }
        }

        /// <summary>
        /// This method does the actual work of get status
        /// on the programmer thread.
        /// </summary>
        protected override void ExecuteBodyOnCommThread(
            IProgrammingService programmingService,
            IAudiologyInstrumentHandle rightInstrumentHandle,
            IAudiologyInstrumentHandle leftInstrumentHandle)
        {
            Exception exception = null;
            try
            {
                bool isConnected = programmingService.IsProgrammerConnected();
                if (isConnected)
                {
                    _programmerStatus = ProgrammerStatus.Connected;

                    // An empty version string means the version has not been read yet, so the
                    // firmware query runs only while the value is empty and not on every poll.
                    if (CommunicationAgent != null && CommunicationAgent.ProgrammerFirmwareVersion == String.Empty)
                    {
                        using (programmingService.CreateLock())
                        {
                            CommunicationAgent.SetProgrammerFirmwareVersion(programmingService.GetProgrammerFirmwareVersion());
                        }
                    }
                }
                else
                {
                    _programmerStatus = ProgrammerStatus.NotConnected;
                }
            }
            catch (Exception e)
            {
                // On failure the status becomes Error, and the exception is rethrown after the
                // finally block has passed it to the agent.
                _programmerStatus = ProgrammerStatus.Error;
                
                exception = e;
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, so the agent receives the latest status
                // and, after a failure, the exception that caused it.
                CommunicationAgent.SetProgrammerStatusIfNecessary(_programmerStatus, exception);
            }
        }
    }
}
