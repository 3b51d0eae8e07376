using System;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Summary description for OfficeSystemException.
	/// </summary>
	public class OfficeSystemException : ApplicationException
	{
    /// <summary>
    /// Every constructor funnels through the three-argument one, so this is set exactly once there
    /// and may be null.
    /// </summary>
    IOfficeSystemToken _token;

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException() : this(null, string.Empty, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException(string message) : this(null, message, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException(string message, Exception innerException) : this(null, message, innerException)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException(IOfficeSystemToken token) : this(token, string.Empty, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException(IOfficeSystemToken token, string message) : this(token, message, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemException class.
    /// </summary>
    public OfficeSystemException(IOfficeSystemToken token, string message, Exception innerException) : base(message, innerException)
    {
      _token = token;
    }

    /// <summary>
    /// Settable after construction, so a catcher can attach the token before rethrowing.
    /// </summary>
    public IOfficeSystemToken Token
    {
      get { return _token; }
      set { _token = value; }
    }
	}
}
