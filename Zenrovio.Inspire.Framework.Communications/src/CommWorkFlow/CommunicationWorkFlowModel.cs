/*
 * Runs the communication workflows and keeps one live model per kind: programmer status,
 * programmer recovery, start fitting, and one instrument connection status model for each side.
 * Every Begin method builds a new model from the shared activity adapter, the IBeginInvoke helper
 * and a workflow data object, then calls Begin on it. The other methods pass reset, abort, stop or
 * query requests to whichever model is stored, and do nothing when none exists. Programmer status
 * and the per-side models are guarded by their own locks. Recovery and start fitting have no lock.
 */
using Zenrovio.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Activities;
using System.Timers;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Collections;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    /// <summary>
    /// Holds only the most recent model of each kind. Starting a workflow replaces the stored
    /// model, so later calls reach the new one.
    /// </summary>
    public class CommunicationWorkFlowModel : ICommunicationWorkFlowModel
    {
        private readonly ICommunicationActivityAdapter _CommunicationActivityAdapter;
        private readonly IBeginInvoke _BeginInvoke;
        private ProgrammerStatusWorkflowModel _ProgrammerStatusWorkflowModel;
        private ProgrammerRecoveryWorkflowModel _ProgrammerRecoveryWorkflowModel;
        private Action _clearProgrammerInRecoveryFlagAction;
        private StartFittingWorkflowModel _StartFittingWorkflowModel;

        /// <summary>
        /// Guards _ProgrammerStatusWorkflowModel between the caller's thread and the background
        /// delegate that builds it.
        /// </summary>
        private readonly Object _ProgrammerStatusWorkflowModel_Lock = new Object();
        private readonly Object _InstrumentConnectionStatusWorkflows_Lock = new Object();
        /// <summary>
        /// Seeded with Left and Right mapped to null, so reading either side before any workflow
        /// starts returns null rather than throwing. Reading any other key would throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<Side, InstrumentConnectionStatusWorkflowModel> _InstrumentConnectionStatusWorkflows = new Dictionary<Side, InstrumentConnectionStatusWorkflowModel>()
        { { Side.Left, null }, { Side.Right, null } };

        public CommunicationWorkFlowModel(ICommunicationActivityAdapter communicationActivityAdapter, IBeginInvoke beginInvoke)
        {
            _CommunicationActivityAdapter = communicationActivityAdapter;
            _BeginInvoke = beginInvoke;
        }

        #region ProgrammerStatus

        public void BeginProgrammerStatusWorkFlow(IProgrammerStatusWorkflowData programmerStatusWorkflowData)
        {
            // Resets the current model at once on the caller's thread, before the new one is
            // queued.
            ResetProgrammerStatusWorkflow();

            Action start = delegate
                {
                    lock (_ProgrammerStatusWorkflowModel_Lock)
                    {
                        // Resetting again under the lock also covers a model that another call
                        // created between the first reset and this delegate running.
                        ResetProgrammerStatusWorkflow();
                        _ProgrammerStatusWorkflowModel = new ProgrammerStatusWorkflowModel(this, _CommunicationActivityAdapter, _BeginInvoke, programmerStatusWorkflowData);
                        _ProgrammerStatusWorkflowModel.Begin();
                    }
                };

            // Run the ProgrammerStatus Workflow first.
            start.BeginInvoke(null, null);

            // Then Create the cached Workflow objects.
            CreateCachedWorkflows_Async();
        }

        /// <summary>
        /// Queued on its own delegate, so it runs alongside the status workflow start and neither
        /// waits for the other. Being static, it touches no instance state.
        /// </summary>
        public static void CreateCachedWorkflows_Async()
        {
            Action start = delegate {
                ProgrammerStatusWorkflowModel.CreateCachedWorkflow();
                InstrumentConnectionStatusWorkflowModel.CreateCachedWorkflow();
                StartFittingWorkflowModel.CreateCachedWorkflow();
            };

            start.BeginInvoke(null, null);
        }

        public void ResetProgrammerStatusWorkflow()
        {
            lock (_ProgrammerStatusWorkflowModel_Lock)
            {
                if (_ProgrammerStatusWorkflowModel != null)
                {
                    _ProgrammerStatusWorkflowModel.Reset();
                }
            }
        }

        /// <summary>
        /// Invokes the action stored by the last BeginProgrammerRecoveryWorkflow, and does nothing
        /// if recovery has never started. The action stays stored until the next recovery replaces
        /// it.
        /// </summary>
        public void ClearProgrammerInRecoveryFlag()
        {
            if (_clearProgrammerInRecoveryFlagAction != null)
            {
                _clearProgrammerInRecoveryFlagAction();
            }
        }

        #endregion ProgrammerStatus

        #region ProgrammerRecovery

        /// <summary>
        /// Resets any earlier recovery model before replacing it. The clear action is stored before
        /// Begin, so a ClearProgrammerInRecoveryFlag call made while the workflow runs finds it.
        /// This model is passed in, which gives the recovery model access to this object.
        /// </summary>
        public void BeginProgrammerRecoveryWorkflow(IProgrammerRecoveryWorkflowData programmerRecoveryWorkflowData, Action clearProgrammerInRecoveryFlagAction)
        {
            if (_ProgrammerRecoveryWorkflowModel != null)
            {
                _ProgrammerRecoveryWorkflowModel.Reset();
            }
            _ProgrammerRecoveryWorkflowModel = new ProgrammerRecoveryWorkflowModel(_CommunicationActivityAdapter, _BeginInvoke, programmerRecoveryWorkflowData, this);
            _clearProgrammerInRecoveryFlagAction = clearProgrammerInRecoveryFlagAction;
            _ProgrammerRecoveryWorkflowModel.Begin();
        }

        public void AbortProgrammerRecoveryWorkflow()
        {
            if (_ProgrammerRecoveryWorkflowModel != null)
            {
                _ProgrammerRecoveryWorkflowModel.Abort();
            }
        }

        #endregion ProgrammerRecovery

        #region InstrumentConnectionStatus

        /// <summary>
        /// The data's InstrumentSide picks the slot. The new model overwrites that side's entry,
        /// and Begin runs inside the lock, so other per-side calls wait until Begin returns.
        /// </summary>
        public void BeginInstrumentConnectionStatusWorkFlow(IInstrumentConnectionStatusWorkflowData instrumentConnectionStatusWorkflowData)
        {
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.BeginInstrumentConnectionStatusWorkFlow");
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {                
                _InstrumentConnectionStatusWorkflows[instrumentConnectionStatusWorkflowData.InstrumentSide] = new InstrumentConnectionStatusWorkflowModel(_CommunicationActivityAdapter, _BeginInvoke, instrumentConnectionStatusWorkflowData);
                _InstrumentConnectionStatusWorkflows[instrumentConnectionStatusWorkflowData.InstrumentSide].Begin();
            }
            BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.BeginInstrumentConnectionStatusWorkFlow");
        }

        public void ReprogramStandardAid(Side side)
        {            
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.ReprogramStandardAid" + side.ToString());
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {
                if (_InstrumentConnectionStatusWorkflows[side] != null)
                {
                    _InstrumentConnectionStatusWorkflows[side].ReprogramStandardAid();
                }
            }
            BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.ReprogramStandardAid" + side.ToString());
        }

        /// <summary>
        /// Returns false when no model exists for the side. Otherwise it returns the model's own
        /// flag. The End log line is written before each return.
        /// </summary>
        public bool GetInstrumentForceAidDisconnect(Side side)
        {
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.GetInstrumentForceAidDisconnect" + side.ToString());
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {
                if (_InstrumentConnectionStatusWorkflows[side] != null)
                {
                    BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.GetInstrumentForceAidDisconnect" + side.ToString());
                    return _InstrumentConnectionStatusWorkflows[side].GetForceAidDisconnect();
                }
                BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.GetInstrumentForceAidDisconnect" + side.ToString());
                return false;
            }
        }

        public void SetInstrumentForceAidDisconnect(Side side, Boolean forceDisconnect)
        {
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.SetInstrumentForceAidDisconnect" + side.ToString());
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {
                if (_InstrumentConnectionStatusWorkflows[side] != null)
                {
                    _InstrumentConnectionStatusWorkflows[side].SetForceAidDisconnect(forceDisconnect);
                }
            }
            BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.SetInstrumentForceAidDisconnect" + side.ToString());
        }

        public void StopInstrumentConnectionStatusWorkflow(Side side)
        {
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.StopInstrumentConnectionStatusWorkflow" + side.ToString());
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {
                if (_InstrumentConnectionStatusWorkflows[side] != null)
                {
                    _InstrumentConnectionStatusWorkflows[side].Stop();
                }
            }
            BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.StopInstrumentConnectionStatusWorkflow" + side.ToString());
        }

        /// <summary>
        /// Blocks while holding the shared lock, so every other per-side call, for either side,
        /// waits until this returns.
        /// </summary>
        public void WaitForInstrumentConnectionStatusWorkflowFinished(Side side)
        {
            BasicLogManager.GetLogger(GetType()).Info("Start CommunicationWorkFlowModel.WaitForInstrumentConnectionStatusWorkflowFinished" + side.ToString());
            lock (_InstrumentConnectionStatusWorkflows_Lock)
            {
                if (_InstrumentConnectionStatusWorkflows[side] != null)
                {
                    _InstrumentConnectionStatusWorkflows[side].WaitForFinished();
                }
            }
            BasicLogManager.GetLogger(GetType()).Info("End CommunicationWorkFlowModel.WaitForInstrumentConnectionStatusWorkflowFinished" + side.ToString());
        }
        #endregion InstrumentConnectionStatus

        #region StartFittingWorkflow
        /// <summary>
        /// Only one start fitting workflow may run. A new model is built when none exists or the
        /// last one has stopped running. Otherwise the request and its data are dropped and only a
        /// log line records it.
        /// </summary>
        public void BeginStartFittingWorkflow(IStartFittingWorkflowData startFittingWorkflowData)
        {
            if (_StartFittingWorkflowModel == null || !_StartFittingWorkflowModel.IsRunning)
            {
                _StartFittingWorkflowModel = new StartFittingWorkflowModel(_BeginInvoke, _CommunicationActivityAdapter, startFittingWorkflowData);

                _StartFittingWorkflowModel.Begin();
            }
            else
            {
                BasicLogManager.GetLogger(this.GetType()).Info("Trying to start a second instance of the StartFittingWorkflow.  This is not good.");
            }
        }


        /// <summary>
        /// False when no start fitting workflow has ever been created.
        /// </summary>
        public bool IsStartFittingInProgress()
        {
            return _StartFittingWorkflowModel?.IsRunning ?? false;
        }
        #endregion StartFittingWorkFlow


        /// <summary>
        /// The aborted model stays stored. Whether a later BeginStartFittingWorkflow may start
        /// again depends only on its IsRunning.
        /// </summary>
        public void AbortStartFittingWorkflow()
        {
            if (_StartFittingWorkflowModel != null)
            {
                _StartFittingWorkflowModel.Abort();
            }
        }
    }
}
