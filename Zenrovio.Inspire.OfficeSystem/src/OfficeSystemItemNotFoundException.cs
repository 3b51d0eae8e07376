using System;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Summary description for OfficeSystemItemNotFoundException.
	/// </summary>
	public class OfficeSystemItemNotFoundException : OfficeSystemException
	{
    /// <summary>
    /// Initializes a new instance of the OfficeSystemItemNotFoundException class.
    /// </summary>
    public OfficeSystemItemNotFoundException() : this(null, string.Empty, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemItemNotFoundException class.
    /// </summary>
    public OfficeSystemItemNotFoundException(IOfficeSystemToken token) : this(token, string.Empty, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemItemNotFoundException class.
    /// </summary>
    public OfficeSystemItemNotFoundException(IOfficeSystemToken token, string message) : this(token, message, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OfficeSystemItemNotFoundException class.
    /// </summary>
    public OfficeSystemItemNotFoundException(IOfficeSystemToken token, string message, Exception innerException) : 
      base(token, message, innerException)
    {
    }
	}
}
