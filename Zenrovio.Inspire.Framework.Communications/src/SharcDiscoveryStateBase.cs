/*
 * Runs wireless discovery as a chain of states, where each state's Enter does its work and returns
 * the next state, or null when it has none. The base class keeps an abort flag under a lock and
 * clears it on each Enter. The collect state gathers discovery results from the agent adapter,
 * keeps either the targeted addresses or the catalog-compatible devices, and passes them to the
 * shared context. It then hands off to the pause state, which sleeps and returns the collect
 * state. The cycle stops on an exception, on an abort, when every targeted side is found, or when
 * the active-loop counter runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;

namespace Zenrovio.Inspire.Framework.Communications
{
    public class SharcDiscoveryStateBase : IDiscoveryState
    {
        /// <summary>
        /// Abort, IsAborted and Enter all read or write _isAborted under this one lock.
        /// </summary>
        private readonly object _abortLock = new object();
        private bool _isAborted = false;

        public SharcDiscoveryStateBase(SharcDiscoveryStateContext context)
        {
            StateContext = context;
        }

        protected SharcDiscoveryStateContext StateContext { get; private set; }

        public virtual IDiscoveryState Enter()
        {
            lock (_abortLock)
            {
                // Without this reset, an abort from an earlier entry of the same instance would
                // carry over and end this pass at once.
                _isAborted = false; // We need to reset the abort state here.
            }

            // Derived states call base.Enter() only for the reset and return their own next state.
            return null;
        }

        public void Abort()
        {
            lock (_abortLock)
            {
                _isAborted = true;
            }
        }

        public bool IsAborted
        {
            get
            {
                lock (_abortLock)
                {
                    return _isAborted;
                }
            }
        }
    }


    public class SharcCollectDiscoveryResultsState : SharcDiscoveryStateBase
    {
        private System.Threading.AutoResetEvent _autoResetEvent = new System.Threading.AutoResetEvent(false);

        public SharcCollectDiscoveryResultsState(SharcDiscoveryStateContext stateMachine)
            : base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();

            // This stays true unless a side with a target address was not matched, and only then
            // does it block the early return for a targeted search.
            bool parseAllResults = true;

            try
            {
                // Use a lambda for the stop condition.
                Func<bool> stopCondition = () => StateContext.CommMgr.ShouldProceedWithDiscovery;
                // A zero time span is passed, and the stop condition is read again from CommMgr on
                // each evaluation.
                List<WirelessAidDiscoveryInfo> lastRssiList =
                    StateContext.AgentAdapter.CollectDiscoveryResults(TimeSpan.FromMilliseconds(0), true, stopCondition);

                // With the super profile, first-pass results are tagged with the current temporary
                // band, then the band is flipped and a second collection runs; UnitedStates
                // becomes Europe, and Europe or any other band becomes UnitedStates.
                if (StateContext.IsUsingSuperProfile)
                {
                    FrequencyBand tmpFrequencyBand = (FrequencyBand)StateContext.AgentAdapter.GetTemporaryFrequencyBand();
                    int i;
                    for (i = 0; i < lastRssiList.Count; ++i)
                    {
                        lastRssiList[i].RequiredFrequencyBand = tmpFrequencyBand;
                    }

                    FrequencyBand switchFreqBandTo = tmpFrequencyBand == FrequencyBand.UnitedStates ? FrequencyBand.Europe : FrequencyBand.UnitedStates;
                    StateContext.AgentAdapter.SetTemporaryFrequencyBand((byte)switchFreqBandTo);
                    StateContext.AgentAdapter.CollectDiscoveryResults(TimeSpan.FromMilliseconds(0), true, stopCondition);
                }
                List<WirelessAidDiscoveryInfo> rssiList = new List<WirelessAidDiscoveryInfo>();

                // insert the info for the targeted devices
                if (StateContext.IsTargeted)
                {
                    lock (StateContext._targetedAddrsLock)
                    {
                        foreach (Side side in EnumExtensions.GetSingleSideIterator(Side.Binaural))
                        {
                            string targetAddr = StateContext.TargetedAddrs.GetValue(side);
                            // The string "0", null and empty all mean that side has no target.
                            if (targetAddr != "0" && !String.IsNullOrEmpty(targetAddr))
                            {
                                // Only the first result with a matching node address is taken; an
                                // unmatched side leaves TargetedAddrsFound unchanged for that
                                // side.
                                WirelessAidDiscoveryInfo disInfo = lastRssiList.FirstOrDefault(r => r.NodeAddress == targetAddr);
                                if (disInfo != null)
                                {
                                    rssiList.Add(disInfo);
                                    StateContext.TargetedAddrsFound.SetValue(side, targetAddr);
                                }
                            }
                        }

                        // if we have both emitters from the targeted addresses, we're done.
                        // otherwise, keep going and try to find them.
                        foreach (Side side in EnumExtensions.GetSingleSideIterator(Side.Binaural))
                        {
                            string targetAddr = StateContext.TargetedAddrs.GetValue(side);

                            if (targetAddr != "0" && !String.IsNullOrEmpty(targetAddr))
                            {
                                // Example: Left target "A" was found but Right target "B" was not,
                                // so parseAllResults becomes false and the search continues.
                                if (targetAddr != StateContext.TargetedAddrsFound.GetValue(side))
                                {
                                    parseAllResults = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else // if not targeted, add any device that's compatible with the current catalog
                {
                    // Without targeting, every result that passes
                    // IsDiscoveryInfoCompatibleWithCatalog is kept.
                    foreach (WirelessAidDiscoveryInfo aidInfo in lastRssiList)
                    {
                        if (IsDiscoveryInfoCompatibleWithCatalog(aidInfo))
                        {
                            rssiList.Add(aidInfo);
                        }
                    }
                }

                StateContext.AddOrUpdateWirelessAidDiscoveryInfos(rssiList);
            }
            catch (Exception)
            {
                // Any failure in collection or filtering ends the chain here, before the abort,
                // targeting and loop-counter checks.
                StateContext.Log("Exception caught in SharcCollectDiscoveryResultsState");
                return null;
            }
            

            if (IsAborted)
            {
                return null;
            }

            // if we are targeted and have attached to the correct targeted devices,
            // we are done.  Map the RSSI into the correct sides and return.
            if (StateContext.IsTargeted & parseAllResults)
            {
                // Reached only when targeting is on and every side with a target address was
                // matched in this pass.
                return null;
            }


            // PassiveNoFilter always loops back through the pause state and never decrements
            // ActiveDiscoveryLoopCtr, so it ends only on an abort, an exception or a complete
            // targeted match.
            if (StateContext.WirelessDiscoveryMethod == WirelessDiscoveryMethod.PassiveNoFilter)
            {
                return StateContext.GetStateFromType(typeof(SharcPauseBetweenCollectionsState));
            }

            // Example: with the counter at 2, two more pause-and-collect rounds run, and the third
            // pass that reaches here returns null.
            if (StateContext.ActiveDiscoveryLoopCtr > 0)
            {
                --StateContext.ActiveDiscoveryLoopCtr;
                return StateContext.GetStateFromType(typeof(SharcPauseBetweenCollectionsState));
            }

            return null;
        }

        /// <summary>
        /// Checks run in order: the any-Inspire flag, then a blank product line, then a product
        /// line with no data, then catalog compatibility and serial number, then a serial-number
        /// override.
        /// </summary>
        public static bool IsDiscoveryInfoCompatibleWithCatalog(WirelessAidDiscoveryInfo discoveryInfo)
        {
            IManufacturerUpdateService manufacturerUpdateService = ManufacturerUpdateServiceFactory.GetManufacturerUpdateService();

            if (discoveryInfo.AllowedToBeReadByAnyZenrovioInspire)
            {
                return true;
            }

            // A blank product line passes only through the Inspire catalog lookup; otherwise it
            // falls through to the final false.
            if (manufacturerUpdateService.IsProductLineBlank(discoveryInfo.ProductLine))
            {
                //device doesn't have a serial number on it... this is OK if it's an Inspire Catalog entry.
                if (ProductLineIDExistsForInspireCatalogID(discoveryInfo))
                {
                    return true;
                }
            }
            else if (!manufacturerUpdateService.DoesProductLineDataExist(discoveryInfo.ProductLine))
            {
                return false; //no catalog here
            }
            else
            {
                // AreInstrumentAndCatalogCompatible also returns the catalog to use, which decides
                // between the Inspire-catalog shortcut and the serial-number check.
                int catalogId = AudiologyIdentityMdaV1.ConvertProductLineIDToCatalogID(discoveryInfo.ProductLine);
                ICatalogDef overriddenCatalog;
                bool catalogsAreCompatible = CatalogService.Default.AreInstrumentAndCatalogCompatible(catalogId, out overriddenCatalog);
                if (catalogsAreCompatible)
                {
                    if (overriddenCatalog.IsInspireCatalogID)
                    {
                        return true;
                    }
                    if (CatalogService.Default.IsSerialNumberValid(overriddenCatalog.CatalogID, discoveryInfo.SerialNumber))
                    {
                        return true;
                    }
                }

                //Check to see if we have a serial number override.  If we do use that instead of the manufacturerUpdateService
                if (CatalogService.Default.IsSerialNumberOverrideValid(discoveryInfo.SerialNumber))
                {
                    // The override is tried whenever the catalog path did not already accept the
                    // device, including when the catalogs are incompatible.
                    return true;
                }
            }

            return false;
        }

        private static bool ProductLineIDExistsForInspireCatalogID(WirelessAidDiscoveryInfo discoveryInfo)
        {
            // Builds a lookup from the first catalog flagged as Inspire and the device's family,
            // circuit, design group, style, peak output and matrix values, then accepts the device
            // if the manufacturer service maps it to a valid product line ID.
            ICatalogDef inspireCatalog = CatalogService.Default.CatalogList.FirstOrDefault(c => c.IsInspireCatalogID);

            int inspireCatalogId = inspireCatalog.CatalogID;
            //the manufacturer service needs to translate the inspire catalog into some other catalog
            LookupDataForProductLineID lookup = new LookupDataForProductLineID(
                inspireCatalogId,
                discoveryInfo.ProductFamilyID,
                discoveryInfo.CircuitFeaturePackageID,
                discoveryInfo.DesignGroupID,
                discoveryInfo.Style,
                discoveryInfo.PeakOutput,
                discoveryInfo.MatrixGain,
                discoveryInfo.MatrixSlope);

            IManufacturerUpdateService catalogService = ManufacturerUpdateServiceFactory.GetManufacturerUpdateService();
            int productLineId = catalogService.GetProductLineIdFromProductCatalog(lookup);


            return catalogService.IsProductLineIDValid(productLineId);
        }
    }

    public class SharcPauseBetweenCollectionsState : SharcDiscoveryStateBase
    {
        public SharcPauseBetweenCollectionsState(SharcDiscoveryStateContext stateMachine)
            : base(stateMachine)
        {
        }

        public override IDiscoveryState Enter()
        {
            base.Enter();

            // Waits twice as long with the super profile, 2000 ms instead of 1000 ms, because each
            // collect pass then runs two collections.
            int discoveryInterval = StateContext.IsUsingSuperProfile ? 2000 : 1000;

            System.Threading.Thread.Sleep(discoveryInterval);

            // Returning the collect state closes the loop, and Enter on that state decides whether
            // to come back here.
            return StateContext.GetStateFromType(typeof(SharcCollectDiscoveryResultsState));
        }
    }
}
