/*
 * Posts JSON to the updates web service with a WebClient kept in a static field, created on first
 * use with the service base URL and disposed after each request. Each public request first checks
 * connectivity through the Windows wininet InternetGetConnectedState call and throws
 * NoInternetConnectionException when offline.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.InteropServices;
using System.Net;

namespace Zenrovio.Updater2.Common
{
	public static class WebUtilities
	{
		private static WebClient _client;

		[DllImport("wininet.dll")]
		private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

		public static bool AreProxyCredentialsRequired(Uri requestUri)
		{
			return false;
		}

		public static bool IsConnectedToInternet()
		{
			// Check if the machine has internet connection
			int Desc;
			return InternetGetConnectedState(out Desc, 0);
		
		}

		/// <summary>
		/// The base address is set only when the client is created; since each request disposes it,
		/// every request rebuilds it with its own URL.
		/// </summary>
		private static WebClient GetClient(string baseAddress)
		{
			if (_client == null)
			{
				_client = new WebClient();
				_client.BaseAddress = baseAddress;
				_client.Headers[HttpRequestHeader.ContentType] = "application/json";
			}

			return _client;
		}

		private static void Dispose()
		{
			if (_client != null)
			{
				_client.Dispose();
				_client = null;
			}
		}

		/// <summary>
		/// UploadString sends the serialized model as a POST to "Update" relative to the base
		/// address, and the reply is unwrapped from its UpdateWrapper.
		/// </summary>
		public static UpdateBase GetUpdate(CheckUpdatesModel checkUpdatesModel, string webServiceUrl)
		{
			if (!IsConnectedToInternet())
			{
				throw new NoInternetConnectionException("Cannot check for Updates without internet connection.");
			}

			string url = "Update";

			try
			{
				var client = GetClient(webServiceUrl);
				string json = JsonConvert.SerializeObject(checkUpdatesModel);
				string response = client.UploadString(url, json);
				UpdateWrapper updateWrapper = JsonConvert.DeserializeObject<UpdateWrapper>(response);
				return updateWrapper.Update;
			}
			finally
			{
				Dispose();
			}
		}

		public static void LogEvent2(LogEvent2Model logEvent2Model, string webServiceUrl)
		{
			if (!IsConnectedToInternet())
			{
				throw new NoInternetConnectionException("Cannot check for Updates without internet connection.");
			}

			string url = "Log/LogEvent2";

			try
			{
				var client = GetClient(webServiceUrl);
				string json = JsonConvert.SerializeObject(logEvent2Model);
				client.UploadString(url, json);
			}
			finally
			{
				Dispose();
			}
		}
	}
}
