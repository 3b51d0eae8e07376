/*
 * Builds lookup tables that tie each volume-control beep-tone adjustment name to a firmware
 * parameter, chosen by the instrument's current volume-control position, and resolves one name
 * against them. Each table maps an adjustment key to five pairs, one per VCPositionByReserveGain
 * value, each naming the ParamIdentifier to use at that position. PopulateGridUsingVC3 and
 * PopulateGridUsingVC4 fill a caller-supplied dictionary with two different key sets.
 * GetFirmwareParameterBasedOnVCIndexAndAdj takes the map and the current position from two helpers
 * in the same class, finds the adjustment's list, then picks the pair for that position. Anything
 * not found comes back as (ParamIdentifier)(-1).
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public partial class CommonAdjustmentFunctions
    {
        #region Private methods needed for the static dictionaries

        #region Volume control general
        /// <summary>
        /// Adds fifteen keys, three (Enabled, Level, Index) for each of the VCMax, VCIncrease,
        /// VolumeControl, VCDecrease and VCMin groups. Dictionary.Add throws ArgumentException on a
        /// key already present, so the grid must not already hold any of these names; this includes
        /// a grid already filled by PopulateGridUsingVC4, which uses some of the same keys. Within
        /// each group the three lists vary at the same positions, so an edit to one of them usually
        /// needs the same edit in its two siblings.
        /// </summary>
        private static void PopulateGridUsingVC3(Dictionary<string, List<VCIndexAndFirmwareParameter>> grid)
        {
            // At VCAtMinimumGain this group takes the parameters that the VCIncrease group uses at
            // its other positions, and VCIncrease takes this group's usual ones there. At
            // VCAtTargetGains it swaps with VolumeControl in the same way. Lookup example:
            // "VCMaxBeepTonesEnabled" at VCAtMaximumMPO gives HW3_SDATrace2l, but at
            // VCAtTargetGains it gives HW3_Balancingl.
            grid.Add("VCMaxBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_Balancingl)
            });

            grid.Add("VCMaxBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_Levelsi)
            });

            // The Index list follows the same position pattern as the Enabled and Level lists
            // above. For example, at VCAtMinimumGain the three lists give HW3_GainDeltah,
            // HW3_SDAIncColori and HW3_SIalg32, which is the triple VCIncrease uses everywhere
            // except at that position.
            grid.Add("VCMaxBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_MaxCr0l)
            });

            // Four of the five positions share one parameter. Only VCAtMinimumGain differs, and
            // there it uses the triple the VCMax group uses at most positions.
            grid.Add("VCIncreaseBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_GainDeltah)
            });

            grid.Add("VCIncreaseBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDAIncColori)
            });

            grid.Add("VCIncreaseBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg32)
            });

            // VCAtMaximumMPO, VCAtMinimumCR and VCAtMinimumGain share HW3_Balancingl, HW3_Levelsi
            // and HW3_MaxCr0l. VCAtMaximumReserveGain swaps with the VCMin group, and
            // VCAtTargetGains swaps with the VCMax group.
            grid.Add("VolumeControlBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDADecColorl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_Balancingl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_Balancingl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_Balancingl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDATrace2l)
            });
            grid.Add("VolumeControlBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg31),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_Levelsi),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_Levelsi),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_Levelsi),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDADecColori)
            });

            // Example: "VolumeControlBeepTonesIndex" at VCAtMaximumReserveGain resolves to
            // HW3_SIalg30, which is the parameter VCMinBeepTonesIndex uses at its common
            // positions.
            grid.Add("VolumeControlBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg30),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_MaxCr0l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_MaxCr0l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_MaxCr0l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg)
            });

            // Only VCAtMaximumMPO differs here. It takes the triple HW3_SDADecColorl, HW3_SIalg31
            // and HW3_SIalg30, which the VCMin group uses at its common positions.
            grid.Add("VCDecreaseBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg24),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDADecColorl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg24),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg24),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg24)
            });

            grid.Add("VCDecreaseBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg23),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg31),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg23),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg23),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg23)
            });

            grid.Add("VCDecreaseBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg22),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg30),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg22),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg22),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg22)
            });

            // VCAtMinimumCR, VCAtMinimumGain and VCAtTargetGains share one parameter.
            // VCAtMaximumReserveGain swaps with VolumeControl, and VCAtMaximumMPO swaps with
            // VCDecrease. This makes the five groups of this table a set of position-dependent
            // exchanges, so changing one cell usually means changing its partner cell in another
            // group.
            grid.Add("VCMinBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_Balancingl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg24),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDADecColorl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDADecColorl),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDADecColorl)
            });

            grid.Add("VCMinBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_Levelsi),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg23),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg31),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg31),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg31)
            });

            grid.Add("VCMinBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_MaxCr0l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg22),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg30),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg30),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg30)
            });
        }
        /// <summary>
        /// Adds twelve keys: the VCMax, VolumeControl, VCIntermediate and VCMin groups, each with
        /// Enabled, Level and Index. It has no VCIncrease or VCDecrease entries, and the VC3 table
        /// has no VCIntermediate entries. A lookup of a name from the other key set therefore
        /// returns the -1 sentinel. As in the VC3 table, Dictionary.Add throws if a key is already
        /// in the grid.
        /// </summary>
        private static void PopulateGridUsingVC4(Dictionary<string, List<VCIndexAndFirmwareParameter>> grid)
        {
            // In this table every list maps all five positions to the same parameter, so the
            // result of a lookup depends only on the adjustment name. The VCMax group uses the
            // same HW3 parameters that the VC3 table uses for VCMax at most positions.
            grid.Add("VCMaxBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDATrace2l),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDATrace2l)
            });

            grid.Add("VCMaxBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDADecColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDADecColori)
            });

            grid.Add("VCMaxBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg)
            });

            // The VolumeControl group uses the HW4 "Dec" parameters and the VCIntermediate group
            // below uses the matching HW4 "Inc" parameters. Their Enabled, Level and Index entries
            // correspond one to one.
            grid.Add("VolumeControlBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_BeepToneVC_DecVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_BeepToneVC_DecVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_BeepToneVC_DecVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_BeepToneVC_DecVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_BeepToneVC_DecVCEnabled)
            });
            grid.Add("VolumeControlBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_VC_DecVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_VC_DecVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_VC_DecVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_VC_DecVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_VC_DecVCLevel)
            });

            grid.Add("VolumeControlBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_VC_DecVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_VC_DecVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_VC_DecVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_VC_DecVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_VC_DecVCToneFreq)
            });

            grid.Add("VCIntermediateBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_BeepToneVC_IncVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_BeepToneVC_IncVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_BeepToneVC_IncVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_BeepToneVC_IncVCEnabled),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_BeepToneVC_IncVCEnabled)
            });

            grid.Add("VCIntermediateBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_VC_IncVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_VC_IncVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_VC_IncVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_VC_IncVCLevel),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_VC_IncVCLevel)
            });

            grid.Add("VCIntermediateBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW4_VC_IncVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW4_VC_IncVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW4_VC_IncVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW4_VC_IncVCToneFreq),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW4_VC_IncVCToneFreq)
            });

            // VCMin here reuses HW3_GainDeltah, HW3_SDAIncColori and HW3_SIalg32, the triple the
            // VC3 table gives to VCIncrease at most positions. It does not use the VC3 table's
            // VCMin parameters.
            grid.Add("VCMinBeepTonesEnabled", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_GainDeltah),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_GainDeltah)
            });

            grid.Add("VCMinBeepTonesLevel", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SDAIncColori),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SDAIncColori)
            });

            grid.Add("VCMinBeepTonesIndex", new List<VCIndexAndFirmwareParameter>
            {
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumReserveGain, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMaximumMPO, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumCR, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtMinimumGain, ParamIdentifier.HW3_SIalg32),
                new VCIndexAndFirmwareParameter(VCPositionByReserveGain.VCAtTargetGains, ParamIdentifier.HW3_SIalg32)
            });
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns the firmware parameter for the adjustment adjName at the instrument's current
        /// volume-control position, or (ParamIdentifier)(-1) when either the name or the position
        /// has no entry. The map and the position are both fetched again on every call, and the
        /// search is linear. adjName must not be null, since Equals is called on it. Example with
        /// the VC3 table: "VCMaxBeepTonesIndex" at VCAtMinimumGain returns HW3_SIalg32. With the
        /// VC4 table, "VCDecreaseBeepTonesLevel" returns -1.
        /// </summary>
        public static ParamIdentifier GetFirmwareParameterBasedOnVCIndexAndAdj(IAudiologyInstrument m_parentInstrument, string adjName)
        {
            // Which key set this holds (VC3 style, VC4 style or another) is decided by this helper
            // from the instrument. The rest of the method works on whatever map it returns.
            Dictionary<string, List<VCIndexAndFirmwareParameter>> settingsBasedOnAdj = GetVCIndexAndFirmwareParameterMapForVCAdjustments(m_parentInstrument);
            // The position is read once before the search, so every comparison in the inner loop
            // uses the same value.
            VCPositionByReserveGain vcIndex = GetVCPositionByReserveGain(m_parentInstrument);
            // -1 is cast into the enum as a "not found" result. Callers can detect a failed lookup
            // by comparing against this cast value before passing the result on as a real
            // parameter.
            ParamIdentifier firmwareParameter = (ParamIdentifier)(-1);
            // The loop walks every pair and compares keys by hand instead of using a keyed lookup.
            // Because of this a missing key returns the sentinel rather than throwing.
            foreach (KeyValuePair<string, List<VCIndexAndFirmwareParameter>> pair in settingsBasedOnAdj)
            {
                // string.Equals here is an ordinal, case-sensitive comparison.
                // "vcmaxbeeptonesenabled" would not match "VCMaxBeepTonesEnabled" and would give
                // the sentinel.
                if (adjName.Equals(pair.Key))
                {
                    List<VCIndexAndFirmwareParameter> gridData = pair.Value;
                    // The list is scanned in order and the first pair whose position matches wins.
                    // Each table in this class lists every position once per key, so the order
                    // only matters if duplicates are added.
                    foreach (VCIndexAndFirmwareParameter tuple in gridData)
                    {
                        // This compares enum values, so the position must be one of the five
                        // values used in the tables. Any other value falls through and leaves the
                        // sentinel in place.
                        if (vcIndex.Equals(tuple.VCIndex))
                        {
                            firmwareParameter = tuple.FirmwareParameter;
                            // This break leaves only the inner loop. The break after the inner
                            // loop then stops the outer search.
                            break;
                        }
                    }
                    // The search ends once the key matches, even if no position matched.
                    // Dictionary keys are unique, so no other pair could match anyway, and the
                    // sentinel stays when the position is absent.
                    break;
                }
            }
            // The result is either the parameter from the first matching pair or the -1 sentinel.
            // The method never throws for an unknown name or position.
            return firmwareParameter;
        }
    }
}
