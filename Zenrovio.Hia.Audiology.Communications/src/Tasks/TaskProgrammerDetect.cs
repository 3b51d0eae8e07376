namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    using System;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Used to ask the programming service to detect all the 
    /// programmers...with or without instruments attached. 
    /// Usually used as part of a communication agent start up. 
    /// It is for discovering what programmers are attached to 
    /// the system.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskProgrammerDetectAll : CommunicationAgent.Task
    {
        /// <summary>
        /// Stored by the constructor but not read in this class.
        /// </summary>
        private CommunicationsLibrary _commLibrary;

        /// <summary>
        /// Passed as-is to the detector, which decides how names in it are matched and excluded.
        /// </summary>
        private string[] _blackListedAssemblies;

        /// <summary>
        /// Null until the task has executed; callers must read it only after completion.
        /// </summary>
        private string[] _programmerHandles;

        /// <summary>
        /// Initializes a new instance of the TaskProgrammerDetectAll class.
        /// </summary>
        /// <param name="commLibrary">The communications library.</param>
        /// <param name="blackListedAssemblies">The black listed assemblies.</param>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion.</param>
        /// <param name="stateObject">User supplied state object.</param>
        public TaskProgrammerDetectAll(
            CommunicationsLibrary commLibrary,
            string[] blackListedAssemblies,
            AsyncCallback userCallback, 
            Object stateObject)
            : base(userCallback, stateObject, null)
        {
            // The base task is given no communication agent, because detection runs before any
            // agent for a programmer exists.
            this._commLibrary = commLibrary;
            this._blackListedAssemblies = blackListedAssemblies;
        }

        /// <summary>
        /// Gets a value indicating
        /// whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The actual task implementation, executed by the communications agent on the comms thread.
        /// Asks the communication agent to detect all the programmers...With or without instruments attached.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // Calls the static detector through the CommunicationAgent type rather than an
            // instance, since this task has none.
            this._programmerHandles = 
                CommunicationAgent.GetProgrammerDetector().Detect(_blackListedAssemblies);
        }

        /// <summary>
        /// Gets programmer handles.
        /// </summary>
        public string[] ProgrammerHandles
        {
            get
            {
                return this._programmerHandles;
            }
        }
    }

    /// <summary>
    /// Used to ask the programming service to detect programmers 
    /// based on programmer type. 
    /// Usually used as part of a communication agent start up. 
    /// It is for discovering what programmers are attached to 
    /// the system.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TaskProgrammerDetectProgrammerTypes : CommunicationAgent.Task
    {
        /// <summary>
        /// Stored by the constructor but not read in this class.
        /// </summary>
        private CommunicationsLibrary _commLibrary;

        private string[] _programmerHandles;

        private ProgrammerType[] _programmerTypes;

        /// <summary>
        /// Initializes a new instance of the TaskProgrammerDetectProgrammerTypes class.
        /// This is what starts the hia communication agent.
        /// </summary>
        /// <param name="commLibrary">The communications library.</param>
        /// <param name="userCallback">User supplied callback delegate to invoke upon completion.</param>
        /// <param name="stateObject">User supplied state object.</param>
        /// <param name="programmerTypes">The programmer types to look for and start up with.</param>
        public TaskProgrammerDetectProgrammerTypes(
            CommunicationsLibrary commLibrary,
            AsyncCallback userCallback, 
            Object stateObject, 
            ProgrammerType[] programmerTypes)
            : base(userCallback, stateObject, null)
        {
            this._commLibrary = commLibrary;
            // The caller's array is kept by reference, so changing it before execution changes
            // which types are searched.
            this._programmerTypes = programmerTypes;
        }

        /// <summary>
        /// Gets a value indicating
        /// whether it is a write task.
        /// </summary>
        public override bool IsWriteTask
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating
        /// whether if any write operation fails, the entire set of tasks is aborted.
        /// </summary>
        public override bool AbortOnWriteFailure
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The actual task implementation, executed by the communications agent on the comms thread.
        /// Asks the communication agent to detect all the programmers with or without instruments attached.
        /// </summary>
        public override void ExecuteBodyOnCommThread()
        {
            // The second argument is passed as null; what the detector does with it is decided
            // there.
            this._programmerHandles = 
                CommunicationAgent.GetProgrammerDetector().Detect(this._programmerTypes, null);
        }

        /// <summary>
        /// Gets the programmer handles.
        /// </summary>
        public string[] ProgrammerHandles
        {
            get
            {
                return this._programmerHandles;
            }
        }
    }
}
