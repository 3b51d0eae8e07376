/*
 * Workflow tracking participant that turns tracking records into debug log lines tagged with a
 * workflow name. Its constructor installs a profile that asks the runtime for workflow instance
 * Started and Completed records and activity Executing records with all arguments. Track sends
 * each record to TrackWorkflow, which picks the formatter by record type. All other record types
 * are ignored.
 */
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using System;
using System.Activities;
using System.Activities.Tracking;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking
{
    public class DefaultWorkflowTrackingParticipant : TrackingParticipant
    {
        private String _wfName;

        public DefaultWorkflowTrackingParticipant(String wfName)
        {
            this._wfName = wfName;
            DefineTrackingProfile();
        }

        protected override void Track(TrackingRecord record, TimeSpan timeout)
        {
            TrackWorkflow(record, timeout);
        }

        public void DefineTrackingProfile()
        {
            // The "*" argument query makes activity records carry every argument. The formatter
            // below then keeps only the Side-typed ones.
            this.TrackingProfile = new TrackingProfile
            {
                Name = "DefaultWorkflowTrackingProfile",
                Queries =
                    {
                        new WorkflowInstanceQuery
                            {
                                States = {"Started", "Completed"}
                            },
                        new ActivityStateQuery
                            {
                                States = {"Executing"},
                                Arguments = {"*"}
                            }
                    }
            };
        }

        public void TrackWorkflow(TrackingRecord record, TimeSpan timeout)
        {
			// The two type checks are independent. A record matching neither produces no log line.
			if (record is WorkflowInstanceRecord)
            {
                this.RecordWorkflowInstanceRecord((WorkflowInstanceRecord) record);
			}

            if (record is ActivityStateRecord)
            {
                this.RecordWorkflowActivityStateRecord((ActivityStateRecord)record);
            }
        }

        public void RecordWorkflowInstanceRecord(WorkflowInstanceRecord workflowInstanceRecord)
        {
            // EventTime.TimeOfDay logs only the time, without the date. Example line: "name: id
            // was Started at 10:15:30.1234567".
            String messageString = _wfName+": " + workflowInstanceRecord.ActivityDefinitionId +
                                      " was " + workflowInstanceRecord.State +
                                      " at " + workflowInstanceRecord.EventTime.TimeOfDay;
            BasicLogManager.GetLogger(typeof(DefaultWorkflowTrackingParticipant)).Debug(messageString);
        }

        public void RecordWorkflowActivityStateRecord(ActivityStateRecord activityStateRecord)
        {
            String messageString = _wfName+": " + activityStateRecord.Activity.Name +
                                      " state was set to " + activityStateRecord.State +
                                      " at " + activityStateRecord.EventTime.TimeOfDay;

            // Appends " (key = value)" for each Side-valued argument, so one record can gain
            // several suffixes, for example both a Left and a Right argument.
            foreach (var arg in activityStateRecord.Arguments)
            {
                if (arg.Value is Side)
                {
                    messageString += " (" + arg.Key + " = " + arg.Value + ")";
                }
            }
            BasicLogManager.GetLogger(typeof(DefaultWorkflowTrackingParticipant)).Debug(messageString);
        }
    }
}
