using System;
using System.Runtime.Serialization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
  /// <summary>
  /// Failure while talking to the programmer; the int overloads carry the raw result code the
  /// programmer sent back.
  /// </summary>
  [Serializable]
  public class ProgrammerCommunicationException : ProgrammerException
  {
    private int m_ProgrammerCommunicationError;

    public ProgrammerCommunicationException()
    {
    }

    public ProgrammerCommunicationException(string message) : base(message)
    {
    }

    public ProgrammerCommunicationException(string message, Exception inner) : base(message, inner)
    {
    }

    public ProgrammerCommunicationException(string message, int error) : base(message)
    {
      m_ProgrammerCommunicationError = error;
    }

    public ProgrammerCommunicationException(string message, int error, Exception inner) : base(message, inner)
    {
      m_ProgrammerCommunicationError = error;
    }

    protected ProgrammerCommunicationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public int ProgrammerCommunicationError
    {
      get { return m_ProgrammerCommunicationError; }
    }
  }

  /// <summary>
  /// A login handle that matches no logged-in programmer.
  /// </summary>
  [Serializable]
  public class LoginHandleException : ProgrammerException
  {
    private uint m_LoginHandle;

    public LoginHandleException(string message, uint loginHandle) : base(message)
    {
      m_LoginHandle = loginHandle;
    }

    public uint LoginHandle
    {
      get { return m_LoginHandle; }
    }
  }

  /// <summary>
  /// A reply from the programmer whose payload does not have the size or content the command
  /// expects. Not System.IO.InvalidDataException.
  /// </summary>
  [Serializable]
  public class InvalidDataException : ProgrammerException
  {
    public InvalidDataException(string message) : base(message)
    {
    }
  }

  /// <summary>
  /// Result code 0xB: the password to set or clear the serial number was refused.
  /// </summary>
  public class InvalidPasswordException : ProgrammerException
  {
    public InvalidPasswordException(string message) : base(message)
    {
    }
  }
}
