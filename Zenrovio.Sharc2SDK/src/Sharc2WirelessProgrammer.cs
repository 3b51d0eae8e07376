/*
 * Exposes a set of USB wireless programmers as one process-wide object, with the registered
 * programmers held in a collection keyed by login handle. Each interface method takes the shared
 * mutex and finds a USBProgrammer, either by login handle or by device path. It then runs one
 * command object against that programmer and releases the mutex in a finally block. Device-path
 * methods open a temporary programmer when none is registered for that path and dispose it
 * afterwards; handle methods reject unknown handles. Login must run before any handle-based call,
 * because it registers the programmer and stores its maximum response message size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using Zenrovio.Sharc2SDK;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
	public partial class Sharc2WirelessProgrammer : ISharc2Programmer, ISharc2Starcom, ISharc2WirelessDebug
	{
		/// <summary>
		/// Source tag that every Logger call in this class passes through the ClassName property.
		/// </summary>
		private const string m_myClassName = "WirelessProgrammer";
		/// <summary>
		/// One mutex shared by all interface calls on the singleton, so only one command at a time
		/// reaches any programmer.
		/// </summary>
		private Mutex m_ThreadAccessMutex;
		/// <summary>
		/// Registry of open programmers: Get and Delete look them up by login handle, and Find
		/// looks them up by device path.
		/// </summary>
		private USBProgrammers m_Programmers;
		/// <summary>
		/// Last logging state applied to every registered programmer; it starts as DISABLE and
		/// changes only after a full pass with no exception.
		/// </summary>
		private LOGGING_STATE _loggingState = LOGGING_STATE.DISABLE;
		private static Sharc2WirelessProgrammer _Instance;
		/// <summary>
		/// Firmware logging level recorded only by the two-argument SetLoggingStateOnTheProgrammer
		/// overload, and only after it succeeds.
		/// </summary>
		private ushort _firmwareLoggingLevel;
		/// <summary>
		/// Private, so the only instance is the one created by the Instance property; it starts
		/// with a new mutex and an empty registry.
		/// </summary>
		private Sharc2WirelessProgrammer()
		{
			Logger.Instance.Log(ClassName, "Constructor","WirelessProgrammer Created: " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
			m_ThreadAccessMutex = new Mutex();
			m_Programmers = new USBProgrammers();
		}
		/// <summary>
		/// Creates the object on first access, and every later access returns that same object.
		/// </summary>
		public static Sharc2WirelessProgrammer Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new Sharc2WirelessProgrammer();
				}
				return _Instance;
			}
		}
		/// <summary>
		/// Blocks until the calling thread owns the mutex; every caller in this class releases it
		/// through UnlockMutex in a finally block.
		/// </summary>
		private void LockMutex()
		{
			ThreadAccessMutex.WaitOne();
		}
		/// <summary>
		/// Must run on the thread that called LockMutex, because Mutex.ReleaseMutex throws when the
		/// caller does not own the mutex.
		/// </summary>
		private void UnlockMutex()
		{
			ThreadAccessMutex.ReleaseMutex();
		}
		/// <summary>
		/// Copies a programmer's firmware log into the SDK log after a command fails. Any exception
		/// here is swallowed so that the caller's wrapped exception is the one that propagates.
		/// </summary>
		private void LogProgrammerLog(USBProgrammer Programmer)
		{
			try
			{
				// Both conditions are evaluated because & does not short-circuit on bool; the log
				// is read only when the programmer reports a login and SDK logging is on.
				if (Programmer.LoggedIn() & Logger.Instance.LoggingEnabled())
				{
					FirmwareLogCommand c = new FirmwareLogCommand();
					c.GetLog(Programmer);
					c.WriteDataToLog();
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Applies a logging state to every registered programmer. It starts or stops the debug
		/// thread only when the programmer's current flag differs, then sends the logging command.
		/// A failure is logged and not rethrown, so programmers handled earlier in the loop keep
		/// the new state while _loggingState keeps the old one. This method does not take the mutex
		/// itself.
		/// </summary>
		private void SetLoggingStateOnTheProgrammer(LOGGING_STATE State)
		{
			USBProgrammer p = null;
			try
			{
				Dictionary<uint, USBProgrammer>.KeyCollection programmers = Programmers.GetAll();
				// One command object carries the state and is sent to each programmer in turn.
				SetLoggingCommand logging = new SetLoggingCommand(State);
				foreach (uint key in programmers)
				{
					p = Programmers.Get(key);
					// The enabled flag is checked first so that a running debug thread is not
					// started again, and a stopped one is not stopped again.
					if (State == LOGGING_STATE.ENABLE)
					{
						if (!p.GetLoggingEnabled())
						{
							p.StartDebugThread();
						}
					}
					else
					{
						if (p.GetLoggingEnabled())
						{
							p.StopDebugThread();
						}
					}
					logging.Logging(p);
				}
				_loggingState = State;
			}
			catch (Exception e)
			{
				Logger.Instance.Log(ClassName, "WirelessProgrammer.SetLoggingStateOnTheProgrammer(State)", "Failed setting logging on a USB wireless programmer -> " + State.ToString());
				Logger.Instance.Log(ClassName, "WirelessProgrammer.SetLoggingStateOnTheProgrammer(State)", e);
			}
		}
		/// <summary>
		/// Same pass as the single-argument overload, but the command also carries the firmware
		/// logging level, and that level is stored after every programmer has been updated.
		/// </summary>
		private void SetLoggingStateOnTheProgrammer(LOGGING_STATE State, ushort FirmwareLoggingLevel)
		{
			USBProgrammer p = null;
			try
			{
				Dictionary<uint, USBProgrammer>.KeyCollection programmers = Programmers.GetAll();
				SetLoggingCommand logging = new SetLoggingCommand(State, FirmwareLoggingLevel);
				foreach (uint key in programmers)
				{
					p = Programmers.Get(key);
					if (State == LOGGING_STATE.ENABLE)
					{
						if (!p.GetLoggingEnabled())
						{
							p.StartDebugThread();
						}
					}
					else
					{
						if (p.GetLoggingEnabled())
						{
							p.StopDebugThread();
						}
					}
					logging.Logging(p);
				}
				_loggingState = State;
				_firmwareLoggingLevel = FirmwareLoggingLevel;
			}
			catch (Exception e)
			{
				Logger.Instance.Log(ClassName, "WirelessProgrammer.SetLoggingStateOnTheProgrammer(State, Level)", "Failed setting logging on a USB wireless programmer -> " + State.ToString());
				Logger.Instance.Log(ClassName, "WirelessProgrammer.SetLoggingStateOnTheProgrammer(State, Level)", e);
			}
		}
		private string ClassName
		{
			get
			{
				return m_myClassName;
			}
		}
		private Mutex ThreadAccessMutex
		{
			get
			{
				return m_ThreadAccessMutex;
			}
		}
		private USBProgrammers Programmers
		{
			get
			{
				return m_Programmers;
			}
		}
		/// <summary>
		/// An explicit interface member can only be reached through the interface type, so the cast
		/// forwards to the two-argument Login with LOGIN_OVERRIDE.Enable as the default.
		/// </summary>
		uint ISharc2Programmer.Login(string DevicePath)
		{
			return ((ISharc2Programmer)this).Login(DevicePath, LOGIN_OVERRIDE.Enable);
		}
		/// <summary>
		/// Finds or opens the programmer for the path and logs in to get a handle. It then replaces
		/// the programmer's old registry entry with the new handle, retrying on a duplicate handle,
		/// and stores the device's maximum response size. The whole sequence runs under the mutex.
		/// </summary>
		uint ISharc2Programmer.Login(string DevicePath, LOGIN_OVERRIDE OverrideFlag)
		{
			// uint.MaxValue marks "no handle" for the returned value, for the previous handle, and
			// for the programmer's own login handle.
			uint handle = uint.MaxValue;
			uint usbHandle = uint.MaxValue;
			USBProgrammer p = null;
			Logger.Instance.Log(ClassName, "IProgrammer.Login", "ENTER");
			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				if (p == null)
				{
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					Logger.Instance.Log(ClassName, "IProgrammer.Login", "Opened the USB wireless programmer");
				}
				else
				{
					// For a programmer that is already registered, its previous handle is kept so
					// that the stale entry can be removed once the new login succeeds.
					usbHandle = p.GetLoginHandle();
				}
				LoginCommand c = new LoginCommand();
				// The device issues a fresh handle on each login, and the programmer records it as
				// its own.
				handle = c.Login(p, OverrideFlag);
				p.SetLoginHandle(handle);
				Logger.Instance.Log(ClassName, "IProgrammer.Login", "Logged into the USB wireless programmer");
				// Home USB Programmer is not show up in  Programmers list Dictionary when we logout the programmer after multiple di commands.
				// Fix: To remove the Login-Handle (USB login handle is same as device login handle) from the list before adding the list.
                if (usbHandle != uint.MaxValue)
                {
                    Programmers.Delete(usbHandle);
                }
				// According to the exception message below, Add returns false when the handle is
				// already a key in the registry.
				bool okay = Programmers.Add(handle, p);
				if (okay == false)
				{
					// Each retry logs in again to obtain a new handle. For example, if five
					// retries all fail, numRetries ends at 5, the programmer is logged out and the
					// exception is raised; if the third retry succeeds, the loop stops with
					// numRetries at 3.
					UInt32 numRetries = 0;
					while (!okay && numRetries < 5)
					{
						// Programmer not found, so we should just login again.
						HelperMethods.ReLoginInToProgrammer(p); // because we already have locked mutex, we must ensure not reentrant
						okay = Programmers.Add(p.GetLoginHandle(), p);
						numRetries++;
					}
					if (!okay && numRetries == 5)
					{
						LogoutCommnad l = new LogoutCommnad();
						l.Logout(p);
						// Resetting the handle to uint.MaxValue makes the finally block dispose
						// this programmer. The exception thrown next is caught by the outer catch
						// and wrapped again as a "Failed to open" ProgrammerException.
						p.SetLoginHandle(uint.MaxValue);
						ProgrammerException e = new ProgrammerException("Failed to add programmer to internal collection due to duplicate login handle values");
						Logger.Instance.Log(ClassName, "IProgrammer.Login", e);
						throw e;
					}
					// The caller receives the handle that was actually registered, not the one
					// rejected as a duplicate.
					handle = p.GetLoginHandle();
				}
				// The size is stored on the programmer; if this step fails after Add succeeded,
				// the programmer stays registered because its handle is valid.
				GetMaxMsgSizeCommand m = new GetMaxMsgSizeCommand();
				uint size;
				size = m.GetMaxMsgSize(p);
				p.SetMaxRespMsgSize(size);
				Logger.Instance.Log(ClassName, "IProgrammer.Login", "Saved the USB wireless programmer");
			}
			catch (Exception e)
			{
				// Every failure in the try block is rethrown as a ProgrammerException with the
				// cause as its inner exception, including the duplicate-handle case.
				ProgrammerException we = new ProgrammerException("Failed to open the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.Login", we);
				throw we;
			}
			finally
			{
				// Only a programmer left without a valid handle is disposed; registered
				// programmers stay open for later handle-based calls.
				if (p != null)
				{
					if (p.GetLoginHandle() == uint.MaxValue)
					{
						p.Dispose();
					}
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.Login", "EXIT");
			return handle;
		}
		/// <summary>
		/// An unknown handle is a silent no-op. A known one is logged out, closed and removed from
		/// the registry. If logout fails, the catch block still closes and removes the programmer
		/// before rethrowing, and the finally block disposes it in both cases.
		/// </summary>
		void ISharc2Programmer.Logout(uint LoginHandle)
		{
            USBProgrammer p = null;
			Logger.Instance.Log(ClassName, "IProgrammer.Logout", "ENTER");
			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					LogoutCommnad l = new LogoutCommnad();
					l.Logout(p);
					Logger.Instance.Log(ClassName, "IProgrammer.Logout", "Completed the logout command");
					p.CloseProgrammer();
					Programmers.Delete(LoginHandle);
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to close the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.Logout", we);
				p.CloseProgrammer();
				Programmers.Delete(LoginHandle);
				throw we;
			}
			finally
			{
				if (p != null)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.Logout", "EXIT");
		}
		/// <summary>
		/// Asks the device whether this handle is still logged in. An unknown handle throws
		/// LoginHandleException, which the catch block wraps, so callers receive a
		/// ProgrammerException whose inner exception is the LoginHandleException.
		/// </summary>
		bool ISharc2Programmer.LoggedIn(uint LoginHandle)
		{
			bool status = false;
			USBProgrammer p = null;
			Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "ENTER");
			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					LoggedInCommand l = new LoggedInCommand();
					status = l.LoggedIn(p);
					Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "Just checked if logged in");
				}
				else
				{
					Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
					LoginHandleException l = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
					Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", l);
					throw l;
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the login status from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", we);
                // The firmware log is dumped before the rethrow so that the device's own trace of
                // the failure reaches the SDK log.
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.LoggedIn", "EXIT");
			return status;
		}
		/// <summary>
		/// Queries by device path whether any client is logged in. It uses the registered
		/// programmer when one exists; otherwise it opens a temporary one and needs no login
		/// handle.
		/// </summary>
		bool ISharc2Programmer.AnyLoggedIn(string DevicePath)
		{
			bool status = false;
			USBProgrammer p = null;
			bool localProgrammer = false;
			Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "ENTER");
			try
			{
				LockMutex();
				Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Look up programmer");
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					// Marks the programmer as owned by this call, so the finally block disposes it
					// without touching registered programmers.
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Created and opened this new programmer.");
				}
				AnyLoggedInCommand l = new AnyLoggedInCommand();
				status = l.AnyLoggedIn(p);
				Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "Performed anyloggedin command on the programmer.");
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the any login status from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", we);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.AnyLoggedIn", "EXIT");
			return status;
		}
		/// <summary>
		/// Runs the status command on a registered programmer. An unknown handle ends in a
		/// ProgrammerException that wraps a LoginHandleException, as in LoggedIn.
		/// </summary>
		Status ISharc2Programmer.GetStatus(uint LoginHandle)
		{
			USBProgrammer p = null;
			Status status = null;
			Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "ENTER");
			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					GetStatusCommand g = new GetStatusCommand();
					status = g.GetStatus(p);
					Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "Performed a get status command");
				}
				else
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
					LoginHandleException l = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
					Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", l);
					throw l;
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get status from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", we);
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetStatus", "EXIT");
			return status;
		}
		/// <summary>
		/// Reads CPU usage by device path, using a temporary programmer when the path is not
		/// registered; a failure dumps the firmware log before it is rethrown.
		/// </summary>
		CPUUsage ISharc2Programmer.GetCPUUsage(string DevicePath)
		{
			CPUUsage usage = null;
			USBProgrammer p = null;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", "Created and opened this new programmer.");
				}
				CPUUsageCommand g = new CPUUsageCommand();
				usage = g.GetCPUUsage(p);
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the version from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", we);
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetCPUUsage", "EXIT");
			return usage;
		}
		/// <summary>
		/// Returns a default-constructed I2CStats without taking the mutex or contacting any
		/// device; DevicePath is not read.
		/// </summary>
		I2CStats ISharc2Programmer.GetI2CStats(string DevicePath)
		{
			return new I2CStats();
		}
		/// <summary>
		/// Reads the firmware version by device path and follows the same pattern of temporary
		/// programmer, log dump and wrapping as GetCPUUsage.
		/// </summary>
		string ISharc2Programmer.GetEmbeddedSoftwareVersion(string DevicePath)
		{
			string swVersion = null;
			USBProgrammer p = null;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "Created and opened this new programmer.");
				}
				GetFwVersionCommand v = new GetFwVersionCommand();
				swVersion = v.GetVersion(p);
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the version from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", we);
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetEmbeddedSoftwareVersion", "EXIT");
			return swVersion;
		}
		/// <summary>
		/// Reads the boot loader version by device path, with a temporary programmer opened when
		/// the path is not registered.
		/// </summary>
		string ISharc2Programmer.GetBootLoaderVersion(string DevicePath)
		{
			string blVersion = null;
			USBProgrammer p = null;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", "Created and opened this new programmer.");
				}
				GetBootLoaderVersionCommand v = new GetBootLoaderVersionCommand();
				blVersion = v.GetVersion(p);
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the boot loader version from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", we);
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetBootLoaderVersion", "EXIT");
			return blVersion;
		}
		/// <summary>
		/// Reads the hardware version string by device path; unlike the firmware and boot loader
		/// queries, a failure here does not dump the firmware log.
		/// </summary>
		string ISharc2Programmer.GetHardwareVersion(string DevicePath)
		{
			USBProgrammer p = null;
			string device = null;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "Created and opened this new programmer.");
				}
				HwVersionCommand v = new HwVersionCommand();
				device = v.GetVersion(p);
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the version from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", we);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareVersion", "EXIT");
			return device;
		}
		/// <summary>
		/// Uses the same HwVersionCommand as GetHardwareVersion but returns the minor revision as
		/// an HWMinorRevision object.
		/// </summary>
		HWMinorRevision ISharc2Programmer.GetHardwareMinorVersion(string DevicePath)
		{
			USBProgrammer p = null;
			HWMinorRevision minor = null;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", "Created and opened this new programmer.");
				}
				HwVersionCommand v = new HwVersionCommand();
				minor = v.GetMinorVersion(p);
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get the version from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", we);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetHardwareMinorVersion", "EXIT");
			return minor;
		}
		/// <summary>
		/// Writing the hardware version requires a registered login handle, unlike the read
		/// methods, which accept a device path.
		/// </summary>
		void ISharc2Programmer.SetHardwareVersion(uint LoginHandle, uint MinorVersion)
		{
			USBProgrammer p = null;

			Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					HwVersionCommand v = new HwVersionCommand();
					v.SetVersion(p, MinorVersion);
				}
				else
				{
					Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
					LoginHandleException l = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
					Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", l);
					throw l;
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to set the version on the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", we);
				throw we;
			}
			finally
			{
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "EXIT");
		}
		/// <summary>
		/// Passes all four values unchanged to HwVersionCommand.SetVersion; handle lookup and error
		/// wrapping match the other SetHardwareVersion overload.
		/// </summary>
		void ISharc2Programmer.SetHardwareVersion(uint LoginHandle, byte SlotA_SAW_ID, byte SlotB_SAW_ID, byte Crystal_ID, ushort Version)
		{
			USBProgrammer p = null;

			Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					HwVersionCommand v = new HwVersionCommand();
					v.SetVersion(p, SlotA_SAW_ID, SlotB_SAW_ID, Crystal_ID, Version);
				}
				else
				{
					Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
					LoginHandleException l = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
					Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", l);
					throw l;
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to set the version on the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", we);
				throw we;
			}
			finally
			{
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.SetHardwareVersion", "EXIT");
		}
		/// <summary>
		/// Queries the maximum response size by device path and also stores it on the programmer.
		/// For a registered programmer this refreshes the value set during Login; for a temporary
		/// one the stored value is discarded when the programmer is disposed.
		/// </summary>
		uint ISharc2Programmer.GetMaxMsgSize(string DevicePath)
		{
			USBProgrammer p = null;
			uint size = 0;
			bool localProgrammer = false;

			Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "ENTER");

			try
			{
				LockMutex();
				p = Programmers.Find(DevicePath);
				Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Find programmer with this device path");
				if (p == null)
				{
					Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Not currently logged into this programmer.");
					p = new USBProgrammer(DevicePath);
					p.OpenProgrammer();
					localProgrammer = true;
					Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Created and opened this new programmer.");
				}
				GetMaxMsgSizeCommand l = new GetMaxMsgSizeCommand();
				size = l.GetMaxMsgSize(p);
				p.SetMaxRespMsgSize(size);
				Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "Performed a get max msg size command");
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to get max msg size from the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", we);
				throw we;
			}
			finally
			{
				if (p != null && localProgrammer)
				{
					p.Dispose();
				}
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.GetMaxMsgSize", "EXIT");
			return size;
		}
		/// <summary>
		/// Pings a registered programmer and returns the command's boolean result. An unknown
		/// handle ends in a ProgrammerException that wraps a LoginHandleException, and a command
		/// failure dumps the firmware log first.
		/// </summary>
		bool ISharc2Programmer.Ping(uint LoginHandle)
		{
			bool vibe = false;
            USBProgrammer p = null;
			Logger.Instance.Log(ClassName, "IProgrammer.Ping", "ENTER");
			try
			{
				LockMutex();
				p = Programmers.Get(LoginHandle);
				if (p != null)
				{
					PingProgrammerCommand c = new PingProgrammerCommand();
					vibe = c.Ping(p);
				}
				else
				{
					Logger.Instance.Log(ClassName, "IProgrammer.Ping", "Unable to locate programmer: Invalid login handle -> " + LoginHandle.ToString(CultureInfo.InvariantCulture));
					LoginHandleException l = new LoginHandleException("Invalid login handle - Unable to locate corresponding programmer", LoginHandle);
					Logger.Instance.Log(ClassName, "IProgrammer.Ping", l);
					throw l;
				}
			}
			catch (Exception e)
			{
				ProgrammerException we = new ProgrammerException("Failed to ping the USB wireless programmer", e);
				Logger.Instance.Log(ClassName, "IProgrammer.Ping", we);
                LogProgrammerLog(p);
				throw we;
			}
			finally
			{
				UnlockMutex();
			}
			Logger.Instance.Log(ClassName, "IProgrammer.Ping", "EXIT");
			return vibe;
		}
	}
}
