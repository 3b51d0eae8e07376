/*
 * Internal task runner contract. Startup and Shutdown bracket its life, CommunicationAgent tasks
 * are queued with AddTask, and tasks can be aborted per agent or cleared.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    using SerialNumber = System.String;

    internal interface ITaskExecutive
    {
        bool IsRunning { get; }

        void Startup();
        void Shutdown();

        bool AddTask(CommunicationAgent.Task task);
        
        void DeleteAllTaskToneGenerationTasks(bool invokeCallBack);
        /// <summary>
        /// SerialNumber is a using alias for System.String.
        /// </summary>
        void ClearProgrammerFailureMode(SerialNumber programmerSerialNumber);
        void AbortTasksForCommunicationAgent(CommunicationAgent commAgent);
    }
}
