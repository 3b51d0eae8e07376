namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// This class is the HIA implementation of the IProgrammerDetector interface which is used to detect devices enumerated by the programmers driver (underlying API).
    /// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HIAProgrammerDetector : Communications.IProgrammerDetector
    {
        /// <summary>
        /// Determines if the given programmer is valid to detect.
        /// </summary>
        /// <param name="programmerHandle">Handle of programmer to detect.</param>
        /// <returns>True if the programmer is valid, false if not.</returns>
        public bool Detect(string programmerHandle, string[] blackListedAssemblies = null)
        {
            // This stays false only if the mapper returns after an EngineeringException instead of
            // throwing.
            bool ret = false;
            try
            {
                 // Parsing the handle string is inside the try block, so a malformed handle that
                 // raises EngineeringException is translated like a detection failure.
                 Zenrovio.Hia.HardwareProgrammer.ProgrammerHandle progHandle = Zenrovio.Hia.HardwareProgrammer.ProgrammerHandleFactory.Create(programmerHandle);
                 ret = Zenrovio.Hia.HardwareProgrammer.ProgrammerDetector.Detect(progHandle, blackListedAssemblies);
            }
            catch (Engineering.EngineeringException exception)
            {
                // Only EngineeringException is translated into the communications layer's
                // exceptions; any other exception passes through unchanged.
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }
            return ret;
        }

        /// <summary>
        /// Gets a list of all the valid programmers which should be detected along with their handles.
        /// </summary>
        /// <returns>A list of all the valid programmers which should be detected along with their handles.</returns>
        public string[] Detect(string[] blackListedAssemblies = null)
        {
            string[] programmerHandles = null;
            try
            {
                Zenrovio.Hia.HardwareProgrammer.ProgrammerHandle[] handles = Zenrovio.Hia.HardwareProgrammer.ProgrammerDetector.Detect(blackListedAssemblies);
                // Output has the same length and order as the handles returned by the lower layer,
                // so an empty detection gives an empty array, not null.
                programmerHandles = new string[handles.Length];
                for (int i = 0; i < handles.Length; i++)
                {
                    programmerHandles[i] = handles[i].ToString();
                }
            }
            catch (Engineering.EngineeringException exception)
            {
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }
            return programmerHandles;
        }

        /// <summary>
        /// Gets a list of all the valid programmers which should be detected along with their handles.
        /// </summary>
        /// <returns>A list of all the valid programmers which should be detected along with their handles.</returns>
        public string[] Detect(Communications.ProgrammerType[] programmerList, string[] blackListedAssemblies = null)
        {
            // This stays null only if the mapper returns after an EngineeringException instead of
            // throwing.
            string[] programmerHandles = null;
            try
            {
                // Types are mapped inside the try block, but only EngineeringException is
                // translated, so other exceptions from the mapping reach the caller unchanged.
                Zenrovio.Hia.HardwareProgrammer.ProgrammerType[] types = MapToEngineeringProgrammerType(programmerList);
                Zenrovio.Hia.HardwareProgrammer.ProgrammerHandle[] handles = Zenrovio.Hia.HardwareProgrammer.ProgrammerDetector.Detect(types, blackListedAssemblies);
                // Each handle is turned into its string form so that callers can pass it back to
                // the single-handle Detect, which parses it with ProgrammerHandleFactory.Create.
                programmerHandles = new string[handles.Length];
                for (int i = 0; i < handles.Length; i++)
                {
                    programmerHandles[i] = handles[i].ToString();
                }
            }
            catch (Engineering.EngineeringException exception)
            {
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }

            return programmerHandles;
        }

        /// <summary>
        /// Maps programmer type to its equivalent Hardware programmer type.
        /// </summary>
        /// <param name="programmerList">List of programmerType.</param>
        /// <returns>Hardware programmer types.</returns>
        private Zenrovio.Hia.HardwareProgrammer.ProgrammerType[] MapToEngineeringProgrammerType(Communications.ProgrammerType[] programmerList)
        {
            // The result keeps the input's order and length, one hardware type per entry. An empty
            // list gives an empty array, and a null list throws NullReferenceException here, which
            // the EngineeringException handler in the caller does not catch.
            Zenrovio.Hia.HardwareProgrammer.ProgrammerType[] engProgrammerTypes = new Zenrovio.Hia.HardwareProgrammer.ProgrammerType[programmerList.Length];
            for (int index = 0; index < programmerList.Length; index++)
            {
                engProgrammerTypes[index] = GetHardwareProgrammerTypeForCommunicationsProgrammerType(programmerList[index]);
            }

            return engProgrammerTypes;
        }

        /// <summary>
        /// Maps communications programmer type to Hardware programmer type.
        /// </summary>
        /// <param name="programmerType">Programmer type to be mapped.</param>
        /// <returns>Hardware programmer type</returns>
        private Zenrovio.Hia.HardwareProgrammer.ProgrammerType GetHardwareProgrammerTypeForCommunicationsProgrammerType(Communications.ProgrammerType programmerType)
        {
            switch (programmerType)
            {
                case Communications.ProgrammerType.HI3DLX:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3DLX;

                case Communications.ProgrammerType.HI3DXpress:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3DXpress;

                case Communications.ProgrammerType.HI3DProPlus:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3DProPlus;

                case Communications.ProgrammerType.HI3D:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3D;

                case Communications.ProgrammerType.HI3DOto:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3DOto;

                case Communications.ProgrammerType.HIProgrammer10:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HIProgrammer10;

                case Communications.ProgrammerType.HIPRO:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HIPRO;

                case Communications.ProgrammerType.HIProgrammer:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HIProgrammer;

                // Several communications types share one hardware type, so the returned array can
                // hold repeated Audio entries and cannot be mapped back to the original kinds.
                case Communications.ProgrammerType.AuditionPro:
                case Communications.ProgrammerType.Apex:
                case Communications.ProgrammerType.Edge:
                case Communications.ProgrammerType.DiLab:
                case Communications.ProgrammerType.Aurigen:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.Audio;

                // Any communications type not listed above is mapped to HI3DLX rather than
                // rejected, so adding a new communications type here needs its own case or it will
                // quietly be treated as HI3DLX.
                default:
                    return Zenrovio.Hia.HardwareProgrammer.ProgrammerType.HI3DLX;
            }
        }
    }
}
