// Stand-in for FMODWrapper's FMODException (the wrapper over the FMOD sound engine), which no registry serves: raised for an unknown group or event, a released event and a position outside its sound.
using System;

namespace FMODWrapper
{
    public class FMODException : Exception
    {
        public FMODException(string message) : base(message) { }
    }
}
