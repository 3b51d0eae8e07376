namespace Zenrovio.SpeedPortProgrammerSDK
{

  /// <summary>
  /// The Status of the USB programmer.
  /// </summary>
  public class Status
  {
    /// <summary>
    /// Built by the command classes and filled after a login-state query. The handle is only ever
    /// set from a 16-bit value there.
    /// </summary>
    private byte m_resultCode;
    private byte m_loggedInFlag;
    private uint m_loginHandle;

    internal Status(byte resultCode, byte loggedInFlag, uint loginHandle)
    {
      m_resultCode = resultCode;
      m_loggedInFlag = loggedInFlag;
      m_loginHandle = loginHandle;
    }
    /// <summary>
    /// Property for the result code
    /// </summary>
    public byte ResultCode
    {
      get
      {
        return m_resultCode;
      }

      set
      {
        m_resultCode = value;
      }
    }
    /// <summary>
    /// Property for the logged in flag
    /// </summary>
    public byte LoggedInFlag
    {
      get
      {
        return m_loggedInFlag;
      }

      set
      {
        m_loggedInFlag = value;
      }
    }
    /// <summary>
    /// Property for the login handle
    /// </summary>
    public uint LoginHandle
    {
      get
      {
        return m_loginHandle;
      }

      set
      {
        m_loginHandle = value;
      }
    }
  }
}
