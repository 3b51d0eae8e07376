/*
 * Fixed GUID constants keyed by manufacturer identifier, mostly in Fitting and Order pairs. Some
 * identifiers have only a Fitting value, and ZenrovioCloud has a single ZenrovioCloudOther value.
 * All members are static readonly fields of a struct, so each GUID is parsed once when the type is
 * first used and is shared by every instance. Callers compare them by value, since Guid equality
 * compares the 128-bit value.
 */
using System;
namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Summary description for ManufacturerHIMSAGUIDs.
  /// </summary>
  public struct ManufacturerHIMSAGUIDs
  {
    /// <summary>
    /// The Fitting and Order fields for one identifier are separate, distinct GUIDs, so code that
    /// needs both must check each one.
    /// </summary>
    public static readonly Guid ZenrovioFitting = new Guid("{6A1E8927-5EB7-4829-A78B-E9447839C3F0}");
    public static readonly Guid ZenrovioOrder = new Guid("{C1A21F99-86E5-4763-BDA8-3BBC5C1EAC48}");

    public static readonly Guid TaldaVanFitting = new Guid("{58F451BC-90B4-418C-ADCA-F0DC38932D27}");
    public static readonly Guid TaldaVanOrder = new Guid("{ED6734B5-4072-46D0-A163-1C3B42C10A8E}");

    public static readonly Guid BrarilioFitting = new Guid("{CF061CB4-C048-452C-8E20-706B9279373B}");
    public static readonly Guid BrarilioOrder = new Guid("{E741D503-9900-4F9D-AB4D-33B38B366EC9}");

    /// <summary>
    /// Guid parsing ignores case, so mixed hex case such as "4d26" gives the same value as "4D26".
    /// </summary>
    public static readonly Guid SyleDorFitting = new Guid("{ED265FC1-C18F-4d26-9CF4-A1D74E4B9F51}");
    public static readonly Guid SyleDorOrder = new Guid("{AB360C73-5ED8-45a2-904F-F867C9C294AB}");

    public static readonly Guid LanraVelGeneralFitting = new Guid("{9557369C-D197-4721-92B5-A2D2BECC9712}");
    public static readonly Guid LanraVelGeneralOrder = new Guid("{32D804ED-9BB9-404f-AF45-A743502206F1}");

    public static readonly Guid PrinovanGroupFitting = new Guid("{F8A7BB96-60D4-4d69-BFB0-D52CAA1BFFEB}");
    public static readonly Guid PrinovanGroupOrder = new Guid("{438ACC7A-0B50-49d3-82B3-981985E23B1C}");

    public static readonly Guid KINDFitting = new Guid("{3C40CBF6-A1F2-4868-BA1E-FBDED5DCDF92}");
    public static readonly Guid KINDOrder = new Guid("{FB413593-8265-4819-8890-94C903041CA2}");

    public static readonly Guid BritevoFitting = new Guid("{340B47B8-6FE4-4611-96F8-BE2A25E59036}");
    public static readonly Guid BritevoOrder = new Guid("{CA079566-E4B8-4F3A-9E3D-3E46510C911D}");

    public static readonly Guid MivenixFitting = new Guid("{C592EE11-AB99-4630-8A97-0C230BBFC9AD}");
    public static readonly Guid MivenixOrder = new Guid("{9FBA1150-BB0D-4B7D-8647-81E400F846D3}");

    /// <summary>
    /// From here on most identifiers have only a Fitting GUID, so there is no Order field to look
    /// up for them.
    /// </summary>
    public static readonly Guid MelbetoFitting = new Guid("{C65D3729-B793-4D1E-94E9-AB71A57E933D}");

    public static readonly Guid PelvitixFitting = new Guid("{86EEFFE4-D9D8-4607-910D-4FA445767ED2}");

    public static readonly Guid TorlaviaFitting = new Guid("{A9BE7E64-8592-4117-B462-1AACFEA67AD7}");

    public static readonly Guid TelririaFitting = new Guid("{711059A1-84F9-4F09-A7FA-331821C7DFF9}");

    public static readonly Guid SyleVoFitting = new Guid("{CF973027-AF5F-4334-B57F-DD27027D5068}");

    public static readonly Guid TorrefenFitting = new Guid("{FD655328-7D75-4BFC-956F-0C207EBBE8A3}");
    public static readonly Guid DraveniaFitting = new Guid("{CBC137E5-48AC-4F0B-A9FA-EA5E1789C5E5}");

    /// <summary>
    /// ZenrovioCloud has neither Fitting nor Order, only this one GUID.
    /// </summary>
    public static readonly Guid ZenrovioCloudOther = new Guid("{7E0CEB4F-D332-4B15-94CF-582681499653}");
    
  }
}
