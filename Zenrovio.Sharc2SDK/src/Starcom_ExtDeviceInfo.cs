/*
 * Holds information about an external device and its link settings, as raw bytes set once through
 * the internal constructor and exposed through read-only properties. The model and serial number
 * arrays are stored and returned by reference, so changes made through either property are seen by
 * every holder of this object.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    #region Class: Starcom_ExtDeviceInfo

    public class Starcom_ExtDeviceInfo
    {
       
        byte m_DeviceType;
        byte[] m_DeviceModel;
        byte[] m_DeviceSerialNumber;
        byte m_DeviceSide;
        byte m_LinkMTU;
        byte m_LinkOptions;
        byte m_LinkAudio;

        #region Constructors

        internal Starcom_ExtDeviceInfo(byte DeviceType, byte[] DeviceModel, byte[] DeviceSerialNumber, byte DeviceSide,
                                           byte LinkMTU, byte LinkOptions, byte LinkAudio)
        {
            m_DeviceType = DeviceType;
            m_DeviceModel = DeviceModel;
            m_DeviceSerialNumber = DeviceSerialNumber;
            m_DeviceSide = DeviceSide;
            m_LinkMTU = LinkMTU;
            m_LinkOptions = LinkOptions;
            m_LinkAudio = LinkAudio;

        }
        #endregion

        public byte DeviceType
        {
            get { return m_DeviceType; }
        }

        public byte[] DeviceModel
        {
            get { return m_DeviceModel; }
        }
        public byte[] DeviceSerialNumber
        {
            get { return m_DeviceSerialNumber; }
        }

        public byte DeviceSide
        {
            get { return m_DeviceSide; }
        }

        public byte LinkMTU
        {
            get { return m_LinkMTU; }
        }

        public byte LinkOptions
        {
            get { return m_LinkOptions; }
        }

        public byte LinkAudio
        {
            get { return m_LinkAudio; }
        }

    }
    #endregion

}
