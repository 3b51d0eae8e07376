using Zenrovio.Rpc.Config;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Specifies the network proxy type.
	/// </summary>
	public enum ProxyType
	{
		/// <summary>
		/// Use no proxy.
		/// </summary>
		None = 0,

		/// <summary>
		/// Use the system proxy credentials.
		/// </summary>
		Automatic = 1,

		/// <summary>
		/// Uses the proxy settings defined in this class.
		/// </summary>
		Manual = 2
	}

	/// <summary>
	/// Network proxy settings.
	/// </summary>
	public class NetworkProxySettings
	{
		/// <summary>
		/// Initializes a new instance of the NetworkProxySettings class.
		/// </summary>
		public NetworkProxySettings()
		{
			// Defaults mean no proxy is used until ProxyType is changed, even if an address is
			// set.
			ProxyType = ProxyType.None;
			Address = string.Empty;
			BypassList = string.Empty;
			UserName = string.Empty;
			Password = string.Empty;
			// Defaults to true, so local addresses skip the proxy unless this is turned off.
			BypassOnLocal = true;
		}

		/// <summary>
		/// Gets or sets the proxy address.
		/// </summary>
		public string Address
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a semicolon separated list of urls that should not be used with the proxy.
		/// </summary>
		public string BypassList
		{
			// Split on ';' by the channel only when not empty; an empty list sets no bypass
			// entries.
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the proxy username.
		/// </summary>
		public string UserName
		{
			// When empty, the channel attaches no proxy credentials, leaving the system defaults
			// for Automatic mode.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the proxy password.
		/// </summary>
		public string Password
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets whether to bypass the proxy on local urls.
		/// </summary>
		public bool BypassOnLocal
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the proxy type.
		/// </summary>
		public ProxyType ProxyType
		{
			get;
			set;
		}

		public void CopyFrom(ProxySettingsConfig config)
		{
			// Values are copied field by field, so later config changes do not affect this
			// instance.
			this.ProxyType = config.ProxyType;
			this.Address = config.Address;
			this.BypassList = config.BypassList;
			this.BypassOnLocal = config.BypassOnLocal;
			this.UserName = config.UserName;
			this.Password = config.Password;
		}

		/// <summary>
		/// Copies all six fields; the caller passes non-null settings, since a null one throws
		/// here.
		/// </summary>
		public void CopyFrom(NetworkProxySettings settings)
		{
			this.ProxyType = settings.ProxyType;
			this.Address = settings.Address;
			this.BypassList = settings.BypassList;
			this.BypassOnLocal = settings.BypassOnLocal;
			this.UserName = settings.UserName;
			this.Password = settings.Password;
		}
	}
}
