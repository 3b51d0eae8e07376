// Stand-in declaration of Apple's Bonjour SDK interop types (enums and event delegates), which no registry serves: as Zenrovio.Inspire.FittingViews.WPF embedded them, plus the names it and Zenrovio.Inspire.Utility.BonjourBrowser call.
namespace Bonjour
{
	using System.Runtime.InteropServices;
	using System;

	// Summary:
	//     Address Family constants. Specifies whether the _IDNSSDEvents_AddressFoundEventHandler
	//     callback parameter 'address' is an IPv4 or IPv6 address.
	public enum DNSSDAddressFamily
	{
		/// <summary>
		/// Values match the native address-family codes the COM event delivers; renumbering breaks
		/// the marshalled addressFamily value.
		/// </summary>
		kDNSSDAddressFamily_IPv4 = 1,
		kDNSSDAddressFamily_IPv6 = 2
	}

	// Summary:
	//     DNSServiceErrorType
	public enum DNSSDError
	{
		/// <summary>
		/// These mirror the native DNS service error codes and must keep their exact values: they
		/// arrive through OperationFailed as raw integers. -65546 has no member, so that code shows
		/// only as a number.
		/// </summary>
		kDNSSDError_NoError = 0,
		kDNSSDError_Unknown = -65537,
		kDNSSDError_NoSuchName = -65538,
		kDNSSDError_NoMemory = -65539,
		kDNSSDError_BadParam = -65540,
		kDNSSDError_BadReference = -65541,
		kDNSSDError_BadState = -65542,
		kDNSSDError_BadFlags = -65543,
		kDNSSDError_Unsupported = -65544,
		kDNSSDError_NotInitialized = -65545,
		kDNSSDError_AlreadyRegistered = -65547,
		kDNSSDError_NameConflict = -65548,
		kDNSSDError_Invalid = -65549,
		kDNSSDError_Firewall = -65550,
		kDNSSDError_Incompatible = -65551,
		kDNSSDError_BadInterfaceIndex = -65552,
		kDNSSDError_Refused = -65553,
		kDNSSDError_NoSuchRecord = -65554,
		kDNSSDError_NoAuth = -65555,
		kDNSSDError_NoSuchKey = -65556,
		kDNSSDError_NATTraversal = -65557,
		kDNSSDError_DoubleNAT = -65558,
		kDNSSDError_BadTime = -65559,
		kDNSSDError_BadSig = -65560,
		kDNSSDError_BadKey = -65561,
		kDNSSDError_Transient = -65562,
		kDNSSDError_ServiceNotRunning = -65563,
		kDNSSDError_NATPortMappingUnsupported = -65564,
		kDNSSDError_NATPortMappingDisabled = -65565,
		kDNSSDError_NoRouter = -65566,
		kDNSSDError_PollingMode = -65567
	}

	// Summary:
	//     Specifies flags to be passed into DNSSDService::Browse() to control
	//     optional behavior.
	public enum DNSSDFlags
	{
		/// <summary>
		/// Bit values meant to be OR-ed together; each must stay a distinct power of two. Value 2
		/// has no member.
		/// </summary>
		None = 0,
		kDNSSDFlagsMoreComing = 1,
		kDNSSDFlagsDefault = 4,
		kDNSSDFlagsNoAutoRename = 8,
		kDNSSDFlagsShared = 16,
		kDNSSDFlagsUnique = 32,
		kDNSSDFlagsBrowseDomains = 64,
		kDNSSDFlagsRegistrationDomains = 128,
		kDNSSDFlagsLongLivedQuery = 256,
		kDNSSDFlagsAllowRemoteQuery = 512,
		kDNSSDFlagsForceMulticast = 1024,
		ForceMulticast = kDNSSDFlagsForceMulticast,
		kDNSSDFlagsForce = 2048,
		kDNSSDFlagsReturnIntermediates = 4096,
		kDNSSDFlagsNonBrowsable = 8192
	}

	// Summary:
	//     Delegate for the AddressFound event
	public delegate void _IDNSSDEvents_AddressFoundEventHandler([In][MarshalAs(UnmanagedType.Interface)] DNSSDService service, [In] DNSSDFlags flags, [In] uint ifIndex, [In][MarshalAs(UnmanagedType.BStr)] string hostname, [In] DNSSDAddressFamily addressFamily, [In][MarshalAs(UnmanagedType.BStr)] string address, [In] uint ttl);

	// Summary:
	//     Delegate for the OperationFailed event
	public delegate void _IDNSSDEvents_OperationFailedEventHandler([In][MarshalAs(UnmanagedType.Interface)] DNSSDService service, [In] DNSSDError error);

	// Summary:
	//     DNS record types that Reconfirm asks for (RFC 1035 values).
	public enum DNSSDATypes
	{
		kDNSSDType_A = 1
	}

	// Summary:
	//     DNS record classes that Reconfirm asks for (RFC 1035 values).
	public enum DNSSDClasses
	{
		kDNSSDClass_IN = 1
	}

	// Summary:
	//     Delegate for the ServiceFound event
	public delegate void _IDNSSDEvents_ServiceFoundEventHandler(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain);

	// Summary:
	//     Delegate for the ServiceLost event
	public delegate void _IDNSSDEvents_ServiceLostEventHandler(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain);

	// Summary:
	//     Delegate for the ServiceResolved event
	public delegate void _IDNSSDEvents_ServiceResolvedEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullname, string hostname, ushort port, TXTRecord record);
}
