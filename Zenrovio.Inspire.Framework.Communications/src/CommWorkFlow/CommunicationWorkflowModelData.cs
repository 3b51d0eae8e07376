/*
 * Single data object that satisfies all four workflow data interfaces, so one instance can be
 * handed to any of the Begin methods. It has only auto-properties, with no logic or validation.
 * Unset members keep their defaults: null for references, false for flags, zero for numbers and
 * the first value for enums.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using System;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    public class CommunicationWorkflowModelData : IProgrammerStatusWorkflowData, IProgrammerRecoveryWorkflowData, IInstrumentConnectionStatusWorkflowData, IStartFittingWorkflowData
    {
        public ICommunicationAgentAdapter AgentAdapter { get; set; }

        public byte CurrentWirelessRFProfile { get; set; }

        public Boolean RunOnce { get; set; }

        public ProgrammerFailureType FailureType { get; set; }

        public RemoteProgrammerError RemoteError { get; set; }

        public Side InstrumentSide { get; set; }

        public String NodeAddress { get; set; }

        public FittingType FittingType { get; set; }

        public IConnectedAidWFAdapter ConnectedAidWFAdapter { get; set; }

        public IConnectedAidWFAdapter LeftInstrument { get; set; }

        public IConnectedAidWFAdapter RightInstrument { get; set; }

        /// <summary>
        /// Holds a reference to a delay object, so any code holding the same data object can
        /// interrupt a wait through it.
        /// </summary>
        public InterruptibleDelay InterruptibleDelay { get; set; }

        public InstrumentConnectionStatus InitialConnectionStatus { get; set; }

        /// <summary>
        /// Typed as Object, so whoever reads it must cast to the expected session type.
        /// </summary>
        public Object RightSessionInstrument { get; set; }

        public Object LeftSessionInstrument { get; set; }

        public GenericPair<IStartFittingAid> StartFittingAids { get; set; }

        public Boolean MustConnectUnsecured { get; set; }

        public Boolean IsPublicAddress { get; set; }
    }
}
