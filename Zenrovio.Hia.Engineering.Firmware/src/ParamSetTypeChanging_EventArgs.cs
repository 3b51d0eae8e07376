/*
 * Carries the old and new parameter set type numbers for the
 * ParameterCollection.ParamSetTypeChanging event. The constructor takes the old value first, so
 * FireParamSetTypeChanging swaps its own new-then-old arguments when it builds one.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public class ParamSetTypeChanging_EventArgs : EventArgs
    {
        private int m_OldParamSetType;
        private int m_NewParamSetType;

        public ParamSetTypeChanging_EventArgs(int oldParamSetType, int newParamSetType)
        {
            this.m_OldParamSetType = oldParamSetType;
            this.m_NewParamSetType = newParamSetType;
        }

        public int OldParamSetType
        {
            get
            {
                return this.m_OldParamSetType;
            }
        }

        public int NewParamSetType
        {
            get
            {
                return this.m_NewParamSetType;
            }
        }
    }
}
