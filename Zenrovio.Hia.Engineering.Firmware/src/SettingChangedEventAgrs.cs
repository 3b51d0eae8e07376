using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    // These args are for notification that the data about to change.

    /// <summary>
    /// Poor man's delegate for event callbacks on setting changing.
    /// </summary>
    /// <param name="sender">Who sent it</param>
    /// <param name="e">EventArgs details of what is being sent.</param>
    public delegate void SettingChanging_EventHandler(object sender, SettingChanging_EventArgs e);

    /// <summary>
    /// This class holds what will be sent to the callback on a memory value change.
    /// </summary>
    public class SettingChanging_EventArgs : EventArgs
    {
        ParamIdentifier m_ParameterIdentifier;
        MemoryTypeID   m_MemoryTypeID;
        int             m_ChannelIndex;
        double          m_NewValue;
        bool            m_AbortAssignment;

        /// <summary>
        /// Constructor version #1.
        /// </summary>
        /// <param name="paramIdentifier">Which parameter has changed.</param>
        /// <param name="memoryTypeID">Which memory object</param>
        /// <param name="value">What its new value is.</param>
        public SettingChanging_EventArgs(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeID, double value)
        {
            m_ParameterIdentifier = paramIdentifier;
            // Channel defaults to 0 when it is not given.
            m_ChannelIndex = 0;
            m_MemoryTypeID = memoryTypeID;
            m_NewValue = value;
            m_AbortAssignment = false;
        }

        /// <summary>
        /// Constructor version #2
        /// </summary>
        /// <param name="paramIdentifier">The parameter which has changed</param>
        /// <param name="ChannelIndex">The parameter's channel</param>
        /// <param name="memoryTypeID">The target memory object</param>
        /// <param name="value">The new value for the parameter</param>
        public SettingChanging_EventArgs(ParamIdentifier paramIdentifier, int ChannelIndex, MemoryTypeID memoryTypeID, double value)
        {
            m_ParameterIdentifier = paramIdentifier;
            m_ChannelIndex = ChannelIndex;
            m_MemoryTypeID = memoryTypeID;
            m_NewValue = value;
            m_AbortAssignment = false;
        }

        /// <summary>
        /// Constructor version #3
        /// </summary>
        /// <param name="paramIdentifier">The parameter which has changed</param>
        /// <param name="ChannelIndex">The parameter's channel</param>
        /// <param name="memoryTypeID">The target memory object</param>
        /// <param name="value">The new value for the parameter</param>
        public SettingChanging_EventArgs(string paramIdentifier, int ChannelIndex, string memoryTypeID, double value)
        {
            // Unknown names make the map lookup throw, so these args can only be built from known
            // names.
            m_ParameterIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[paramIdentifier];
            m_ChannelIndex = ChannelIndex;
            m_MemoryTypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryTypeID];
            m_NewValue = value;
            m_AbortAssignment = false;
        }

        /// <summary>
        /// Parameter name.
        /// </summary>
        public ParamIdentifier ParamIdentifier
        {
            get { return m_ParameterIdentifier; }
            set { m_ParameterIdentifier = value; }
        }

        /// <summary>
        /// Channel target.
        /// </summary>
        public int ChannelIndex
        {
          get { return m_ChannelIndex; }
          set { m_ChannelIndex = value; }
        }

        /// <summary>
        /// Target Memory block's TypeID
        /// </summary>
        public MemoryTypeID MemoryTypeID
        {
            get { return m_MemoryTypeID; }
            set { m_MemoryTypeID = value; }
        }

        /// <summary>
        /// Whatever the new value is of the setting.
        /// </summary>
        public double NewValue
        {
            get { return m_NewValue; }
            set { m_NewValue = value; }
        }

        /// <summary>
        /// If the event subscriber would wish to hault the changing of the setting.
        /// </summary>
        public bool AbortAssignment
        {
            // Setters are public so handlers can change the args. The Value setter reads only
            // AbortAssignment back and ignores any change to NewValue.
            get { return m_AbortAssignment; }
            set { m_AbortAssignment = value; }
        }
    }


    // These args are for notification that the data has been changed.
    /// <summary>
    /// Poor Mans Delegate for the event callback on a completed setting change.
    /// </summary>
    /// <param name="sender">Source object</param>
    /// <param name="e">Details of the event</param>
    public delegate void SettingChanged_EventHandler(object sender, SettingChanged_EventArgs e);

    /// <summary>
    /// This class holds what will be sent to the callback on a memory value change that has been completed.
    /// </summary>
    public class SettingChanged_EventArgs : EventArgs
    {
        ParamIdentifier m_ParameterIdentifier;
        int             m_ChannelIndex;
        MemoryTypeID   m_MemoryTypeID;
        double          m_NewValue;

        /// <summary>
        /// Constructor version #1.
        /// </summary>
        /// <param name="paramIdentifier">Which parameter has changed.</param>
        /// <param name="memoryTypeID">Which memory object</param>
        /// <param name="value">What its new value is.</param>
        public SettingChanged_EventArgs(ParamIdentifier paramIdentifier, MemoryTypeID memoryTypeID, double value)
        {
            m_ParameterIdentifier = paramIdentifier;
            m_MemoryTypeID = memoryTypeID;
            // Channel defaults to 0 when it is not given, the same as in the changing args.
            m_ChannelIndex = 0;
            m_NewValue = value;
        }

        /// <summary>
        /// Constructor version #2.
        /// </summary>
        /// <param name="paramIdentifier">Which parameter has changed.</param>
        /// <param name="ChannelIndex">Which channel has changed.</param>
        /// <param name="memoryTypeID">Which memory object</param>
        /// <param name="value">What its new value is.</param>
        public SettingChanged_EventArgs(ParamIdentifier paramIdentifier, int ChannelIndex, MemoryTypeID memoryTypeID, double value)
        {
            m_ParameterIdentifier = paramIdentifier;
            m_MemoryTypeID = memoryTypeID;
            m_ChannelIndex = ChannelIndex;
            m_NewValue = value;
        }

        /// <summary>
        /// Constructor version #3.
        /// </summary>
        /// <param name="paramIdentifier">Name of parameter</param>
        /// <param name="ChannelIndex">Channel index</param>
        /// <param name="memoryTypeID">Name of the memoryblock</param>
        /// <param name="value">Double value of new setting.</param>
        public SettingChanged_EventArgs(string paramIdentifier, int ChannelIndex, string memoryTypeID, double value)
        {
            // This conversion from names matches the SettingChanging_EventArgs string constructor.
            m_ParameterIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[paramIdentifier];
            m_ChannelIndex = ChannelIndex;
            m_MemoryTypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryTypeID];
            m_NewValue = value;
        }

        /// <summary>
        /// Parameter Name.
        /// </summary>
        public ParamIdentifier ParamIdentifier
        {
            get { return m_ParameterIdentifier; }
            set { m_ParameterIdentifier = value; }
        }

        /// <summary>
        /// Target Memory TypeID.
        /// </summary>
        public MemoryTypeID MemoryTypeID
        {
            get { return m_MemoryTypeID; }
            set { m_MemoryTypeID = value; }
        }

        /// <summary>
        /// The Memory Block's Target Channel.
        /// </summary>
        public int ChannelIndex
        {
          get { return m_ChannelIndex; }
          set { m_ChannelIndex = value; }
        }

        /// <summary>
        /// Whatever the new value is of the setting.
        /// </summary>
        public double NewValue
        {
            get { return m_NewValue; }
            set { m_NewValue = value; }
        }
    }
}
