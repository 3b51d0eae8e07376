/*
 * Pairs a left and a right instrument into one BinauralInstrument and later tears the pairing
 * down. CanCreateBinauralInstrument decides compatibility by normalising each product family,
 * first dropping the NX variant and then mapping to the PDI equivalent, and comparing the two
 * results. CreateBinauralInstrument walks the left instrument's adjustments, memories, channels
 * and multi-adjustments. For every item whose name or index also exists on the right, it builds a
 * binaural wrapper holding both sides under the keys name+"Left" and name+"Right".
 * DisposeBinauralInstrument disposes those wrappers from the innermost level outward, each before
 * its collection.
 */
using Zenrovio.Hia.Audiology.Definition;
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralInstrumentBuilder
    {
        /// <summary>
        /// A null instrument on either side returns false rather than throwing. Otherwise the
        /// numeric ProductFamilyID of each definition is cast to ProductFamily and compared through
        /// AreProductFamiliesCompatible.
        /// </summary>
        public static bool CanCreateBinauralInstrument(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument)
        {
            if (leftInstrument == null || rightInstrument == null)
            { return false; }
            ProductFamily leftFamily = (ProductFamily)leftInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
            ProductFamily rightFamily = (ProductFamily)rightInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID;
            return AreProductFamiliesCompatible(leftFamily, rightFamily);
        }

        /// <summary>
        /// The NX step runs first, so an NX family is reduced to its base before the PDI mapping.
        /// For example, IX_NX becomes IX and then PDI_IX, and PDI_IX_NX becomes PDI_IX and stays
        /// PDI_IX through the default branch. IX, IX_NX, PDI_IX and PDI_IX_NX therefore all compare
        /// equal. Families absent from both switches are compared as they are.
        /// </summary>
        public static bool AreProductFamiliesCompatible(ProductFamily leftFamily, ProductFamily rightFamily)
        {
            // compare their PDI family equivalents
            ProductFamily leftPDIFamily = GetProductFamilyWithPDI(GetProductFamilyWithoutNX(leftFamily));
            ProductFamily rightPDIFamily = GetProductFamilyWithPDI(GetProductFamilyWithoutNX(rightFamily));
            return (leftPDIFamily == rightPDIFamily);
        }

        /// <summary>
        /// Maps a non-PDI family to its PDI counterpart. Families listed as mapping to themselves,
        /// and anything that reaches the default branch, come back unchanged.
        /// </summary>
        private static ProductFamily GetProductFamilyWithPDI(ProductFamily family)
        {
            ProductFamily productFamilyWithPDI;
            switch (family)
            {
                // PX products
                case ProductFamily.PX_LINEAR: productFamilyWithPDI = ProductFamily.PDI_PX_LINEAR; break;
                case ProductFamily.PX_TWO: productFamilyWithPDI = ProductFamily.PDI_PX_TWO; break;
                case ProductFamily.PX_THREE: productFamilyWithPDI = ProductFamily.PDI_PX_THREE; break;
                case ProductFamily.PX_FOUR: productFamilyWithPDI = ProductFamily.PDI_PX_FOUR; break;
                case ProductFamily.PX_SIX: productFamilyWithPDI = ProductFamily.PDI_PX_SIX; break;
                //Automation PDI products
                case ProductFamily.AUTOMATION_MINI: productFamilyWithPDI = ProductFamily.AUTOMATION_MINI; break;
                case ProductFamily.AUTOMATION_LITE: productFamilyWithPDI = ProductFamily.AUTOMATION_LITE; break;
                case ProductFamily.AUTOMATION_ENERGY: productFamilyWithPDI = ProductFamily.AUTOMATION_ENERGY; break;
                case ProductFamily.AUTOMATION_TECH: productFamilyWithPDI = ProductFamily.AUTOMATION_TECH; break;
                case ProductFamily.ELEMENT_MINI: productFamilyWithPDI = ProductFamily.PDI_ELEMENT_MINI; break;
                case ProductFamily.ELEMENT_LITE: productFamilyWithPDI = ProductFamily.PDI_ELEMENT_LITE; break;
                // The NEUROTECH families fall through to one shared case that returns the input
                // unchanged.
                case ProductFamily.NEUROTECH_19G_HEARING_IX:
                case ProductFamily.NEUROTECH_19G_HEARING_LX:
                case ProductFamily.NEUROTECH_19G_HEARING_SX:
                case ProductFamily.NEUROTECH_19G_HEARING_VX:
                case ProductFamily.NEUROTECH_19G_HEARING_RIC_VX: productFamilyWithPDI = family; break;
                case ProductFamily.RIC_VX: productFamilyWithPDI = ProductFamily.PDI_RIC_VX; break;
                case ProductFamily.VX: productFamilyWithPDI = ProductFamily.PDI_VX; break;
                case ProductFamily.IX: productFamilyWithPDI = ProductFamily.PDI_IX; break;
                case ProductFamily.LX: productFamilyWithPDI = ProductFamily.PDI_LX; break;
                case ProductFamily.SX: productFamilyWithPDI = ProductFamily.PDI_SX; break;
                // SX NX Series
                case ProductFamily.IX_NX: productFamilyWithPDI = ProductFamily.PDI_IX_NX; break;
                case ProductFamily.LX_NX: productFamilyWithPDI = ProductFamily.PDI_LX_NX; break;
                case ProductFamily.SX_NX: productFamilyWithPDI = ProductFamily.PDI_SX_NX; break;
                case ProductFamily.ELEMENT_ENERGY: productFamilyWithPDI = family; break;
                case ProductFamily.MX_LINEAR: productFamilyWithPDI = ProductFamily.PDI_MX_LINEAR; break;
                case ProductFamily.MX_TWO: productFamilyWithPDI = ProductFamily.PDI_MX_TWO; break;
                case ProductFamily.MX_THREE: productFamilyWithPDI = ProductFamily.PDI_MX_THREE; break;
                case ProductFamily.MX_FOUR: productFamilyWithPDI = ProductFamily.PDI_MX_FOUR; break;
                case ProductFamily.MX_SIX: productFamilyWithPDI = ProductFamily.PDI_MX_SIX; break;
                case ProductFamily.RIC_VX_G4: productFamilyWithPDI = ProductFamily.PDI_RIC_VX_G4; break;
                case ProductFamily.VX_G4: productFamilyWithPDI = ProductFamily.PDI_VX_G4; break;
                case ProductFamily.IX_G4: productFamilyWithPDI = ProductFamily.PDI_IX_G4; break;
                case ProductFamily.LX_G4: productFamilyWithPDI = ProductFamily.PDI_LX_G4; break;
                case ProductFamily.SX_G4: productFamilyWithPDI = ProductFamily.PDI_SX_G4; break;
                case ProductFamily.RIC_VX_G2: productFamilyWithPDI = ProductFamily.PDI_RIC_VX_G2; break;
                case ProductFamily.VX_G2: productFamilyWithPDI = ProductFamily.PDI_VX_G2; break;
                case ProductFamily.IX_G2: productFamilyWithPDI = ProductFamily.PDI_IX_G2; break;
                case ProductFamily.LX_G2: productFamilyWithPDI = ProductFamily.PDI_LX_G2; break;
                case ProductFamily.SX_G2: productFamilyWithPDI = ProductFamily.PDI_SX_G2; break;
                case ProductFamily.RIC_VX_G3: productFamilyWithPDI = ProductFamily.PDI_RIC_VX_G3; break;
                case ProductFamily.VX_G3: productFamilyWithPDI = ProductFamily.PDI_VX_G3; break;
                case ProductFamily.IX_G3: productFamilyWithPDI = ProductFamily.PDI_IX_G3; break;
                case ProductFamily.LX_G3: productFamilyWithPDI = ProductFamily.PDI_LX_G3; break;
                case ProductFamily.SX_G3: productFamilyWithPDI = ProductFamily.PDI_SX_G3; break;
                case ProductFamily.QX_LINEAR: productFamilyWithPDI = ProductFamily.PDI_QX_LINEAR; break;
                case ProductFamily.QX_TWO: productFamilyWithPDI = ProductFamily.PDI_QX_TWO; break;
                case ProductFamily.QX_THREE: productFamilyWithPDI = ProductFamily.PDI_QX_THREE; break;
                case ProductFamily.QX_FOUR: productFamilyWithPDI = ProductFamily.PDI_QX_FOUR; break;
                case ProductFamily.QX_SIX: productFamilyWithPDI = ProductFamily.PDI_QX_SIX; break;
                // Any family not listed, including every PDI_ value, is returned unchanged.
                default:
                    productFamilyWithPDI = family;
                    break;
            }
            return productFamilyWithPDI;
        }

        /// <summary>
        /// Reduces only the three NX variants, plain and PDI, to their base family; every other
        /// value returns early through default, unchanged.
        /// </summary>
        private static ProductFamily GetProductFamilyWithoutNX(ProductFamily family)
        {
            ProductFamily familyWithoutNX;
            switch (family)
            {
                case ProductFamily.IX_NX: familyWithoutNX = ProductFamily.IX; break;
                case ProductFamily.PDI_IX_NX: familyWithoutNX = ProductFamily.PDI_IX; break;
                case ProductFamily.LX_NX: familyWithoutNX = ProductFamily.LX; break;
                case ProductFamily.PDI_LX_NX: familyWithoutNX = ProductFamily.PDI_LX; break;
                case ProductFamily.SX_NX: familyWithoutNX = ProductFamily.SX; break;
                case ProductFamily.PDI_SX_NX: familyWithoutNX = ProductFamily.PDI_SX; break;
                default: return family;
            }
            return familyWithoutNX;
        }

        /// <summary>
        /// The left instrument drives the walk: anything present only on the right is ignored, and
        /// a left item with no same-named right item is skipped without any report.
        /// </summary>
        public static BinauralInstrument CreateBinauralInstrument(IAudiologyInstrument leftInstrument, IAudiologyInstrument rightInstrument)
        {
            // The single-string ArgumentNullException constructor takes that string as the
            // parameter name.
            if (leftInstrument == null || rightInstrument == null)
            { throw new System.ArgumentNullException("Right or Left instrument can NOT be null!"); }
            BinauralInstrument binInst = new BinauralInstrument();

            // Reused as a scratch name across every loop below; each loop assigns it before
            // reading it.
            string adjName = string.Empty;
            // atach instrument adjustments
            // if there is a match then we create if not we skip
            foreach (IAdjustment item in leftInstrument.Adjustments)
            {
                adjName = item.Name;

                if (rightInstrument.Adjustments.ContainsKey(adjName))
                {
                    {
                        BinauralAdjustment binAdjustment = new BinauralAdjustment(adjName);
                        // ParentInstrument is set before the wrapper is used, because every step
                        // it takes raises undo events on this instrument.
                        binAdjustment.ParentInstrument = binInst;
                        // Both sides go into the wrapper under suffixed keys; for example, Gain
                        // gives GainLeft and GainRight. The explicit casts throw
                        // InvalidCastException if either adjustment is not an IPositionAdjustment.
                        binAdjustment.Adjustments.Add(adjName + "Left", (IPositionAdjustment)item);
                        binAdjustment.Adjustments.Add(adjName + "Right", (IPositionAdjustment)rightInstrument.Adjustments[adjName]);
                        // Add on this name-keyed dictionary throws ArgumentException if two left
                        // adjustments yield the same name.
                        binInst.BinauralAdjustments.Add(adjName, binAdjustment);
                    }
                }
            }

            // attach memory adjustments and channel adjustments
            // if there is a match then we create, if not skip
            BinauralMemory binMemory = null;
            BinauralChannel binChannel;
            // A memory is paired when the right instrument has any memory with the same
            // MemoryIndex. The binaural memory is then added even if no adjustment or channel
            // inside it matches.
            foreach (IMemory leftMemory in leftInstrument.Memories)
            {
                if ((rightInstrument.Memories.Any(mem => mem.MemoryIndex == leftMemory.MemoryIndex)))
                {
                    binMemory = new BinauralMemory(leftMemory.MemoryIndex);

                    foreach (IAdjustment item in leftMemory.Adjustments)
                    {
                        adjName = item.Name;
                        // GetMemory is called again for each item and is relied on to return the
                        // right memory that the Any check above found.
                        if (rightInstrument.GetMemory(leftMemory.MemoryIndex).Adjustments.ContainsKey(adjName))
                        {
                            {
                                BinauralAdjustment binAdjustment = new BinauralAdjustment(adjName);
                                binAdjustment.ParentInstrument = binInst;
                                binAdjustment.Adjustments.Add(adjName + "Left", (IPositionAdjustment)item);
                                binAdjustment.Adjustments.Add(adjName + "Right", (IPositionAdjustment)rightInstrument.GetMemory(leftMemory.MemoryIndex).Adjustments[adjName]);
                                binMemory.BinauralAdjustments.Add(adjName, binAdjustment);
                            }
                        }
                    }

                    // Multi-adjustments are paired the same way but need no cast, and the right
                    // collection is read into rightMemAdjustments once per item.
                    foreach (IMultiAdjustment item in leftMemory.MultiAdjustments)
                    {
                        adjName = item.Name;
                        var rightMemAdjustments = rightInstrument.GetMemory(leftMemory.MemoryIndex).MultiAdjustments;
                        if (rightMemAdjustments.ContainsKey(adjName))
                        {
                            {
                                // The new wrapper holds the two sides in its MultiAdjustments
                                // collection, keyed name+"Left" and name+"Right".
                                BinauralMultiAdjustment binMultiAdjustment = new BinauralMultiAdjustment(adjName);
                                binMultiAdjustment.ParentInstrument = binInst;
                                binMultiAdjustment.MultiAdjustments.Add(adjName + "Left", item);
                                binMultiAdjustment.MultiAdjustments.Add(adjName + "Right", rightMemAdjustments[adjName]);
                                binMemory.BinauralMultiAdjustments.Add(adjName, binMultiAdjustment);
                            }
                        }
                    }

                    // Channels pair by ChannelIndex rather than by name: a left channel is paired
                    // when the right memory's Channels indexer returns a non-null entry at the
                    // same index.
                    foreach (IChannel leftChannel in leftMemory.Channels)
                    {
                        if (rightInstrument.GetMemory(leftMemory.MemoryIndex).Channels[leftChannel.ChannelIndex] != null)
                        {
                            // Each paired channel gets a new BinauralChannel. It is appended to
                            // the memory after its adjustments and multi-adjustments are filled,
                            // even when none of them matched.
                            binChannel = new BinauralChannel();

                            foreach (IAdjustment item in leftChannel.Adjustments)
                            {
                                adjName = item.Name;
                                if (rightInstrument.GetMemory(leftMemory.MemoryIndex).Channels[leftChannel.ChannelIndex].Adjustments.ContainsKey(adjName))
                                {
                                    adjName = item.Name;
                                    {
                                        BinauralAdjustment binAdjustment = new BinauralAdjustment(adjName);
                                        binAdjustment.ParentInstrument = binInst;
                                        binAdjustment.Adjustments.Add(adjName + "Left", (IPositionAdjustment)item);
                                        binAdjustment.Adjustments.Add(adjName + "Right", (IPositionAdjustment)rightInstrument.GetMemory(leftMemory.MemoryIndex).Channels[leftChannel.ChannelIndex].Adjustments[adjName]);
                                        binChannel.BinauralAdjustments.Add(adjName, binAdjustment);
                                    }
                                }
                            }

                            // Channel multi-adjustments follow the memory-level pattern, with the
                            // right channel's collection read into rightChanAdjustments for each
                            // item.
                            foreach (IMultiAdjustment item in leftChannel.MultiAdjustments)
                            {
                                adjName = item.Name;
                                var rightChanAdjustments = rightInstrument.GetMemory(leftMemory.MemoryIndex).Channels[leftChannel.ChannelIndex].MultiAdjustments;
                                if (rightChanAdjustments.ContainsKey(adjName))
                                {
                                    {
                                        BinauralMultiAdjustment binMultiAdjustment = new BinauralMultiAdjustment(adjName);
                                        binMultiAdjustment.ParentInstrument = binInst;
                                        binMultiAdjustment.MultiAdjustments.Add(adjName + "Left", item);
                                        binMultiAdjustment.MultiAdjustments.Add(adjName + "Right", rightChanAdjustments[adjName]);
                                        binChannel.BinauralMultiAdjustments.Add(adjName, binMultiAdjustment);
                                    }
                                }
                            }
                            binMemory.BinauralChannels.Add(binChannel);
                        }
                    }
                    // The memory is added only after all its channels are built, so
                    // BinauralMemories follows the order of the left instrument's Memories.
                    binInst.BinauralMemories.Add(binMemory);
                }
            }

            // Volume-control pairing runs only when the left instrument has a gain adjustment. The
            // name comes from GetGainAdjustment(true) and is matched against the right
            // instrument's top-level Adjustments, not its memories.
            if (leftInstrument.VolumeControlManager.GainAdjustment != null)
            {
                // now do the volume control... design uses the adjustment name
                adjName = leftInstrument.VolumeControlManager.GetGainAdjustment(true).Name;
                if (rightInstrument.Adjustments.ContainsKey(adjName))
                {
                    BinauralAdjustment binAdjustment = new BinauralAdjustment(adjName);
                    binAdjustment.ParentInstrument = binInst;
                    // The left side uses the GainAdjustment property directly, while the right
                    // side is found by name. The result goes into BinauralVolumeControlAdjustment
                    // rather than BinauralAdjustments, so with no match that property stays null.
                    binAdjustment.Adjustments.Add(adjName + "Left", (IPositionAdjustment)leftInstrument.VolumeControlManager.GainAdjustment);
                    binAdjustment.Adjustments.Add(adjName + "Right", (IPositionAdjustment)rightInstrument.Adjustments[adjName]);
                    binInst.BinauralVolumeControlAdjustment = binAdjustment;
                }
            }
            return binInst;
        }

        /// <summary>
        /// Disposes from the inside out: for each memory, every channel's adjustments and
        /// multi-adjustments, then the memory's own, then the instrument-level ones, and finally
        /// the volume-control wrapper, which may be null. Each wrapper is disposed before its
        /// collection, because BinauralAdjustments.Dispose only clears the dictionary. A null
        /// instrument is ignored.
        /// </summary>
        public static void DisposeBinauralInstrument(BinauralInstrument instrument)
        {
            if (instrument == null) { return; }
            // BinauralMemories and each memory's BinauralChannels list are not cleared here.
            foreach (BinauralMemory memory in instrument.BinauralMemories)
            {
                foreach (BinauralChannel channel in memory.BinauralChannels)
                {
                    foreach (BinauralAdjustment item in channel.BinauralAdjustments)
                    {
                        item.Dispose();
                    }
                    channel.BinauralAdjustments.Dispose();
                    foreach (BinauralMultiAdjustment item in channel.BinauralMultiAdjustments)
                    {
                        item.Dispose();
                    }
                    channel.BinauralMultiAdjustments.Dispose();
                }
                foreach (BinauralAdjustment item in memory.BinauralAdjustments)
                {
                    item.Dispose();
                }
                memory.BinauralAdjustments.Dispose();
                foreach (BinauralMultiAdjustment item in memory.BinauralMultiAdjustments)
                {
                    item.Dispose();
                }
                memory.BinauralMultiAdjustments.Dispose();
            }

            foreach (BinauralAdjustment item in instrument.BinauralAdjustments)
            {
                item.Dispose();
            }
            instrument.BinauralAdjustments.Dispose();
            instrument.BinauralVolumeControlAdjustment?.Dispose();
        }
    }
}
