using System;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
	/// <summary>
	/// Basic exception for errors that occur during the operation of the
	///		wireless programmer.  The *WirelessProtocolException classes
	///		are used when detecting a communications failure with the programmer.
	/// </summary>
	public class ProgrammerException : Sharc2WirelessProgrammerSDKException
	{
		public ProgrammerException(string message)
			: base(message) 
		{
		}

		public ProgrammerException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when there is a problem detecting a programmer.
	/// </summary>
	public class ProgrammerDetectionException : ProgrammerException
	{
		public ProgrammerDetectionException(string message)
			: base(message) 
		{
		}

		public ProgrammerDetectionException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Basic exception for communications with the wireless programmer.
	/// </summary>
	public class ProgrammerCommunicationException : ProgrammerException
	{
		/// <summary>
		/// Stays 0 unless an error-code overload or the setter supplies one, so 0 also means no
		/// code was given.
		/// </summary>
		private Int32 _ProgrammerCommunicationError = 0;

		public ProgrammerCommunicationException(string message)
			: base(message) 
		{
		}

		public ProgrammerCommunicationException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public ProgrammerCommunicationException(string message, Int32 error)
			: base(message)
		{
			_ProgrammerCommunicationError = error;
		}

		public ProgrammerCommunicationException(string message, Int32 error, Exception inner)
			: base(message, inner)
		{
			_ProgrammerCommunicationError = error;
		}

		/// <summary>
		/// Settable after construction, so a handler can attach the code before rethrowing.
		/// </summary>
		public Int32 ProgrammerCommunicationError
		{
			get
			{
				return _ProgrammerCommunicationError;
			}

			set
			{
				_ProgrammerCommunicationError = value;
			}
		}
	}

	/// <summary>
	/// Exception to denote that a programmer is not responding to communications
	///		(command or polls).
	/// </summary>
	public class ProgrammerNotRespondingException : ProgrammerCommunicationException
	{
		/// <summary>
		/// Every overload passes straight to the base, so the error code and inner exception behave
		/// as in ProgrammerCommunicationException.
		/// </summary>
		public ProgrammerNotRespondingException(string message) : base(message) { }
		public ProgrammerNotRespondingException(string message, Exception inner) : base(message, inner) { }
		public ProgrammerNotRespondingException(string message, Int32 error) : base(message, error) { }
		public ProgrammerNotRespondingException(string message, Int32 error, Exception inner) : base(message, error, inner) { }
	}

	/// <summary>
	/// Exception to denote that login handle is not valid.
	/// </summary>
	public class LoginHandleException : ProgrammerException
	{
		/// <summary>
		/// Left at 0 by the overloads that take no handle, so a handle of 0 can't be told apart
		/// from no handle given.
		/// </summary>
		private UInt32 _LoginHandle;

		public LoginHandleException(string message) 
			: base(message) 
		{
		}

		public LoginHandleException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public LoginHandleException(string message, UInt32 loginHandle)
			: base(message)
		{
			_LoginHandle = loginHandle;
		}

		public LoginHandleException(string message, UInt32 loginHandle, Exception inner)
			: base(message, inner)
		{
			_LoginHandle = loginHandle;
		}

		public UInt32 LoginHandle
		{
			get
			{
				return _LoginHandle;
			}

			set
			{
				_LoginHandle = value;
			}
		}
	}

	/// <summary>
	/// This is a separate type from System.IO.InvalidDataException; a file that imports System.IO
	/// and uses the short name gets an ambiguous reference.
	/// </summary>
	public class InvalidDataException : ProgrammerException
	{
		public InvalidDataException(string message)
			: base(message) 
		{
		}

		public InvalidDataException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Raised when a command sent to the wireless programmer
	///		doesn't produce a command response with a matching
	///		command ID.
	/// </summary>
	public class CommandIDMismatchException : ProgrammerException
	{
		/// <summary>
		/// Both IDs stay 0 unless the ID-taking overloads or the setters supply them.
		/// </summary>
		private UInt32 _RequestCommandID;
		private UInt32 _ResponseCommandID;

		public CommandIDMismatchException(string message)
			: base(message) 
		{
		}

		public CommandIDMismatchException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public CommandIDMismatchException(string message, UInt32 RequestCommandID,
				UInt32 ResponseCommandID)
			: base(message)
		{
			_RequestCommandID = RequestCommandID;
			_ResponseCommandID = ResponseCommandID;
		}

		/// <summary>
		/// The parameter spelling differs from the other overload, but it fills the same
		/// _RequestCommandID field.
		/// </summary>
		public CommandIDMismatchException(string message, UInt32 ReqeustCommandID,
				UInt32 ResponseCommandID, Exception inner)
			: base(message, inner)
		{
			_RequestCommandID = ReqeustCommandID;
			_ResponseCommandID = ResponseCommandID;
		}

		public UInt32 RequestCommandID
		{
			get
			{
				return _RequestCommandID;
			}

			set
			{
				_RequestCommandID = value;
			}
		}

		public UInt32 ResponseCommandID
		{
			get
			{
				return _ResponseCommandID;
			}

			set
			{
				_ResponseCommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when a command fails on the wireless programmer.  This 
	///		exception is used when the command returns a valid failure code that is 
	///		not covered under a specific command failure exception (like NotLoggedInException).
	/// </summary>
	public class CommandFailureException : ProgrammerException
	{
		/// <summary>
		/// Stays 0 when built with the message-only or inner-exception overloads, so 0 does not
		/// identify a command here.
		/// </summary>
		private UInt32 _CommandID;

		public CommandFailureException(string message)
			: base(message) 
		{
		}

		public CommandFailureException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public CommandFailureException(string message, UInt32 CommandID)
			: base(message)
		{
			_CommandID = CommandID;
		}

		public CommandFailureException(string message, UInt32 CommandID, Exception inner)
			: base(message, inner)
		{
			_CommandID = CommandID;
		}

		public UInt32 CommandID
		{
			get
			{
				return _CommandID;
			}

			set
			{
				_CommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when the command execution was attempted before
	///		logging in to the wireless programmer.
	/// </summary>
	public class NotLoggedInException : ProgrammerException
	{
		/// <summary>
		/// Holds the same kind of value as LoginHandleException, but it is a sibling type, so
		/// catching one does not catch the other.
		/// </summary>
		private UInt32 _LoginHandle;

		public NotLoggedInException(string message)
			: base(message) 
		{
		}

		public NotLoggedInException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public NotLoggedInException(string message, UInt32 loginHandle)
			: base(message)
		{
			_LoginHandle = loginHandle;
		}

		public NotLoggedInException(string message, UInt32 loginHandle, Exception inner)
			: base(message, inner)
		{
			_LoginHandle = loginHandle;
		}

		public UInt32 LoginHandle
		{
			get
			{
				return _LoginHandle;
			}

			set
			{
				_LoginHandle = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when command parameter falls outside of the permissable
	///		range of values.
	/// </summary>
	public class ParameterOutOfRangeException : ProgrammerException
	{
		public ParameterOutOfRangeException(string message)
			: base(message) 
		{
		}

		public ParameterOutOfRangeException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when a command is not implemented on the programmer.
	/// </summary>
	public class CommandNotImplementedException : ProgrammerException
	{
		/// <summary>
		/// As in the other command exceptions, 0 stands both for command 0 and for no ID given.
		/// </summary>
		private UInt32 _CommandID;

		public CommandNotImplementedException(string message)
			: base(message) 
		{
		}

		public CommandNotImplementedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public CommandNotImplementedException(string message, UInt32 CommandID)
			: base(message)
		{
			_CommandID = CommandID;
		}

		public CommandNotImplementedException(string message, UInt32 CommandID, 
			Exception inner)
			: base(message, inner)
		{
			_CommandID = CommandID;
		}

		public UInt32 CommandID
		{
			get
			{
				return _CommandID;
			}

			set
			{
				_CommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when the device is not in a valid configuration
	///		for the current state.
	/// </summary>
	public class ConfigurationErrorException : ProgrammerException
	{
		public ConfigurationErrorException(string message)
			: base(message) 
		{
		}

		public ConfigurationErrorException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when the device state will not allow a 
	///		requested command to be executed.
	/// </summary>
	public class StateErrorException : ProgrammerException
	{
		public StateErrorException(string message)
			: base(message) 
		{
		}

		public StateErrorException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when a parameter is outside the allowable limits.
	/// </summary>
	public class LimitExceededException : ProgrammerException
	{
		public LimitExceededException(string message)
			: base(message) 
		{
		}

		public LimitExceededException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when an improper command was passed to the 
	///		device.  The command, though it is a valid command, should not
	///		be executed in this instance.
	/// </summary>
	public class ImproperCommandException : ProgrammerException
	{
		/// <summary>
		/// A caller that catches ProgrammerException and reads CommandID has to test for each type
		/// that declares it, because the base class has no such member.
		/// </summary>
		private UInt32 _CommandID;

		public ImproperCommandException(string message)
			: base(message) 
		{
		}

		public ImproperCommandException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public ImproperCommandException(string message, UInt32 CommandID)
			: base(message)
		{
			_CommandID = CommandID;
		}

		public ImproperCommandException(string message, UInt32 CommandID,
			Exception inner)
			: base(message, inner)
		{
			_CommandID = CommandID;
		}

		public UInt32 CommandID
		{
			get
			{
				return _CommandID;
			}

			set
			{
				_CommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when the format of a command is not consistent with
	///		the command specification.
	/// </summary>
	public class ImproperFormatException : ProgrammerException
	{
		private UInt32 _CommandID;

		public ImproperFormatException(string message)
			: base(message) 
		{
		}

		public ImproperFormatException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public ImproperFormatException(string message, UInt32 CommandID)
			: base(message)
		{
			_CommandID = CommandID;
		}

		public ImproperFormatException(string message, UInt32 CommandID,
			Exception inner)
			: base(message, inner)
		{
			_CommandID = CommandID;
		}

		public UInt32 CommandID
		{
			get
			{
				return _CommandID;
			}

			set
			{
				_CommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when a command produces an unexpected error  the
	///		command specification.
	/// </summary>
	public class CommandUnexpectedException : ProgrammerException
	{
		private UInt32 _CommandID;

		public CommandUnexpectedException(string message)
			: base(message) 
		{
		}

		public CommandUnexpectedException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public CommandUnexpectedException(string message, UInt32 CommandID)
			: base(message)
		{
			_CommandID = CommandID;
		}

		public CommandUnexpectedException(string message, UInt32 CommandID,
			Exception inner)
			: base(message, inner)
		{
			_CommandID = CommandID;
		}

		public UInt32 CommandID
		{
			get
			{
				return _CommandID;
			}

			set
			{
				_CommandID = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when a command fails because
	///		the radio subsystem wasn't able to get tune to the desired frequency.
	/// </summary>
	public class RadioTuneFailException : ProgrammerException
	{
		/// <summary>
		/// Stays 0 unless an error-code overload or the setter sets it.
		/// </summary>
		private UInt32 _ErrorCode;

		public RadioTuneFailException(string message)
			: base(message) 
		{
		}

		public RadioTuneFailException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public RadioTuneFailException(string message, UInt32 ErrorCode)
			: base(message)
		{
			_ErrorCode = ErrorCode;
		}

		public RadioTuneFailException(string message, UInt32 ErrorCode, 
			Exception inner)
			: base(message, inner)
		{
			_ErrorCode = ErrorCode;
		}

		public UInt32 ErrorCode
		{
			get
			{
				return _ErrorCode;
			}

			set
			{
				_ErrorCode = value;
			}
		}
	}

	/// <summary>
	/// Exception raised when a flash transaction operation fails on the device.
	/// </summary>
	public class FlashErrorException : ProgrammerException
	{
		public FlashErrorException(string message)
			: base(message) 
		{
		}

		public FlashErrorException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when duplicate NORF profiles are detected.
	/// </summary>
	public class NORFProfileException : ProgrammerException
	{
		public NORFProfileException(string message)
			: base(message) 
		{
		}

		public NORFProfileException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when critical data is missing from the 
	///		device and the code cannot proceed based on that critical
	///		data not being there.  Such as, the core critical data, or a hearing
	///		instrument profile needed from the device for a soft reset operation.
	/// </summary>
	public class MissingCriticalDataException : ProgrammerException
	{
		public MissingCriticalDataException(string message)
			: base(message) 
		{
		}

		public MissingCriticalDataException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when critical data is missing from the 
	///		device and the code cannot proceed based on that critical
	///		data not being there.  
	/// </summary>
	public class MissingCalibrationDataException : ProgrammerException
	{
		public MissingCalibrationDataException(string message)
			: base(message) 
		{
		}

		public MissingCalibrationDataException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception raised when an RF Profile that is detected is not
	///		supported for a given operation.
	/// </summary>
	public class UnsupportedRFProfileException : ProgrammerException
	{
		public UnsupportedRFProfileException(string message)
			: base(message) 
		{
		}

		public UnsupportedRFProfileException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}

	/// <summary>
	/// Exception denotes that the third command ACK > 100 msec error, but the
	/// reset operation may have been successful.
	/// </summary>
	public class ResetCommandException : ProgrammerException
	{
		public ResetCommandException(string message)
			: base(message) 
		{
		}

		public ResetCommandException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
