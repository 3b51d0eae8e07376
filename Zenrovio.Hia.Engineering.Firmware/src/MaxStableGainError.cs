using System;
using System.Runtime.Serialization;
namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Class for managing MaxStableGain errors
    /// </summary>
    [Serializable]
    public class MaxStableGainError : EngineeringException
    {
        /// <summary>
        /// Construct a MaxStableGainError object
        /// </summary>
        public MaxStableGainError()
        {
        }

        /// <summary>
        /// Construct a MaxStableGainError object
        /// </summary>
        /// <param name="message">Message for the exception</param>
        public MaxStableGainError(string message) : base(message)
        {            
        }

        /// <summary>
        /// Construct a MaxStableGainError object
        /// </summary>
        /// <param name="message">Message for the exception</param>
        /// <param name="inner">Inner exception</param>
        public MaxStableGainError(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Construct a MaxStableGainError object
        /// </summary>
        /// <param name="info">Serialization info for exception</param>
        /// <param name="context">Context for exception</param>
        protected MaxStableGainError(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
 }
