using System;

namespace Zenrovio.SpeedPortProgrammerSDK
{
/// <summary>
/// Download exception.
/// </summary>
public class DownloadException : SpeedPortProgrammerSDKException
{
  /// <summary>
  /// Download failures derive from the SDK base type, so a catch of SpeedPortProgrammerSDKException
  /// also catches them.
  /// </summary>
  public DownloadException(string message) : base(message)
  {
  }

  /// <summary>
  /// Keeps the inner exception so the underlying cause is still visible when a download failure
  /// wraps it.
  /// </summary>
  public DownloadException(string message, Exception inner) : base(message, inner)
  {
  }
}

/// <summary>
/// Missing files exception.
/// </summary>
public class MissingFileException : DownloadException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="MissingFileException"/> class.
  /// </summary>
  public MissingFileException(string message) : base(message)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="MissingFileException"/> class.
  /// </summary>
  public MissingFileException(string message, Exception inner) : base(message, inner)
  {
  }
}

/// <summary>
/// Missing entry exception.
/// </summary>
public class MissingEntryException : DownloadException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="MissingEntryException"/> class.
  /// </summary>
  public MissingEntryException(string message) : base(message)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="MissingEntryException"/> class.
  /// </summary>
  public MissingEntryException(string message, Exception inner): base(message, inner)
  {
  }
}

/// <summary>
/// Hash code mismatch exception.
/// </summary>
public class HashCodeMismatchException : DownloadException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="HashCodeMismatchException"/> class.
  /// </summary>
  public HashCodeMismatchException(string message) : base(message)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="HashCodeMismatchException"/> class.
  /// </summary>
  public HashCodeMismatchException(string message, Exception inner) : base(message, inner)
  {
  }
}

/// <summary>
/// Invalid slot id exception.
/// </summary>
public class InvalidSlotIDException : DownloadException
{
  /// <summary>
  /// Initializes a new instance of the <see cref="InvalidSlotIDException"/> class.
  /// </summary>
  public InvalidSlotIDException(string message) : base(message)
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="InvalidSlotIDException"/> class.
  /// </summary>
  public InvalidSlotIDException(string message, Exception inner) : base(message, inner)
  {
  }
}
}
