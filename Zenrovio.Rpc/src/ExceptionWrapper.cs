using System;
using System.Reflection;
using Zenrovio.Framework.Logging;
using Zenrovio.Rpc.Messages;

namespace Zenrovio.Rpc
{
	public static class ExceptionWrapper
	{
		private static readonly IBasicLog _log;

		static ExceptionWrapper()
		{
			_log = BasicLogManager.GetLogger(typeof(RpcHeader));
			// The handler only searches assemblies already loaded, returning null when none
			// defines the type.
			AppDomain.CurrentDomain.TypeResolve += new ResolveEventHandler(CurrentDomain_TypeResolve);
		}

		/// <summary>
		/// Custom Serialization assembly load, handles invalid/unhandled load errors.
		/// </summary>
		private static Assembly CurrentDomain_TypeResolve(object sender, ResolveEventArgs args)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.GetType(args.Name) != null)
				{
					return asm;
				}
			}

			return null;
		}

		/// <summary>
		/// Only the full type name, the short assembly name and the message are kept; stack trace
		/// and inner exceptions are not carried across.
		/// </summary>
		public static RpcException WrapException(Exception ex)
		{
			string type = ex.GetType().FullName + ", " + ex.GetType().Assembly.GetName().Name;

			//Send message and class type
			RpcException.Builder exception = RpcException.CreateBuilder();
			exception.SetType(type);
			exception.SetMessage(ex.Message);
			return exception.Build();
		}

		public static Exception UnwrapException(RpcException e)
		{
			if (e == null)
				return null;

			try
			{
				// The resolver matches loaded assemblies by simple name only, ignoring version and
				// key, so no new assembly is loaded here.
				Type type = Type.GetType(e.Type, ResolveLoadedAssembly, null, false);

				// Only public, concrete Exception types are rebuilt, and they need a constructor
				// taking one string argument.
				if (type != null && type.IsPublic && !type.IsAbstract && typeof(Exception).IsAssignableFrom(type))
					return (Exception)Activator.CreateInstance(type, new object[] { e.Message });
			}
			catch (Exception ex)
			{
				//Could not create unknown exception type, log and return.
				_log.Error(ex.Message, ex);
			}

			// Used when the type is missing, unsuitable or fails to construct, so the message
			// survives either way.
			return new UnknownException(e.Message);
		}

		/// <summary>
		/// Resolves an assembly name against the assemblies already loaded in the current domain.
		/// </summary>
		private static Assembly ResolveLoadedAssembly(AssemblyName name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (string.Equals(asm.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase))
					return asm;
			}

			return null;
		}
	}
}
