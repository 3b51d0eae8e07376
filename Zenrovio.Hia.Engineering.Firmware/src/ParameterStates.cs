/*
 * Holds a list of ParameterState entries, one per writable parameter, with lookup by name and
 * channel and counts of failed and invalid entries. Clone shares the same state objects with the
 * source, while Copy creates fresh objects reset to Pending.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class ParameterStates : List<ParameterState>
    {
        public ParameterStates()
            : base()
        {
        }

        /// <summary>
        /// Constructor for the parameter state list object.
        /// </summary>
        /// <param name="paramCollection">ParameterCollection used to define all parameters</param>
        public ParameterStates(ParameterCollection paramCollection)
        {
            foreach (ParamDefinition paramDef in paramCollection)
            {
                if (!paramDef.ReadOnly)
                {
                    Add(new ParameterState(paramDef.ParameterName, (int)paramDef.Channel, paramDef.Default));
                }
            }
        }

        public ParameterStates Clone()
        {
            ParameterStates clone = new ParameterStates();
            // The clone holds the same ParameterState objects, so changing an entry's value or
            // state is seen through both lists.
            clone.AddRange(this);
            return clone;
        }

        public ParameterStates Copy()
        {
            ParameterStates copy = new ParameterStates();
            foreach (ParameterState item in this)
            {
                copy.Add(new ParameterState(item));
            }
            return copy;
        }

        public ParameterState Find(ParamIdentifier paramId, int channelIndex)
        {
            string paramIdentifier = ParamDefinition.GetParameterTypeName(paramId);
            return Find(paramIdentifier, channelIndex);
        }

        /// <summary>
        /// A linear scan that returns the first entry matching both the name (ordinal string
        /// equality) and the channel, or null when none match.
        /// </summary>
        public ParameterState Find(string paramName, int channelIndex)
        {
            ParameterState parameterState = null;
            foreach (ParameterState paramState in this)
            {
                if ((paramState.ParameterName == paramName) && (paramState.ChannelIndex == channelIndex))
                {
                    parameterState = paramState;
                    break;
                }
            }
            return parameterState;
        }

        /// <summary>
        /// Counts the entries in state Failed. CountOfInvalids does the same for Invalid, and
        /// Pending entries count in neither.
        /// </summary>
        public int CountOfFailures
        {
            get
            {
                int failureCount = 0;
                foreach (ParameterState state in this)
                {
                    if (state.State == ParamState.Failed)
                    {
                        failureCount++;
                    }
                }
                return failureCount;
            }
        }

        public int CountOfInvalids
        {
            get
            {
                int invalidCount = 0;
                foreach (ParameterState state in this)
                {
                    if (state.State == ParamState.Invalid)
                    {
                        invalidCount++;
                    }
                }
                return invalidCount;
            }
        }

    }
}
