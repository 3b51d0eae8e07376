/*
 * Runs firmware, product and tier upgrades for both ears and answers whether any of them is
 * available or required. Each upgrade kind gets a lazily built FeatureCommandExecutor over a
 * binaural proxy that wraps one monaural proxy per ear, and every monaural proxy holds a reference
 * back to this manager. The product and tier proxies read UpgradeCode and TierUpdateSelected from
 * it, so the Begin methods store those values before starting. The availability queries walk
 * single sides and consult per-ear upgrade info, which is fetched from a live instrument once and
 * then reused.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Drives firmware, product and tier upgrades for both ears and caches per-ear upgrade info.
    /// </summary>
    public class FirmwareUpgradeManager
    {
        /// <summary>
        /// Only the reference is kept; instruments and comm services are looked up through it when
        /// a downloader is first built or upgrade info is first needed.
        /// </summary>
        public FirmwareUpgradeManager(FittingDataManager fittingDataManager)
        {
            _FittingDataManager = fittingDataManager;
        }

        /// <summary>
        /// Read by the product upgrade proxies; BeginProductUpdate sets it before starting.
        /// </summary>
        public Dictionary<Side, UInt32> UpgradeCode { get; set; }

        /// <summary>
        /// Read by the tier update proxies; BeginTierUpdate sets it before starting.
        /// </summary>
        public Dictionary<Side, UInt32> TierUpdateSelected { get; set; }

        /// <summary>
        /// Each downloader is created once, taking the instruments bound at first use.
        /// </summary>
        public FeatureCommandExecutor FirmwareDownloader
        {
            get
            {
                if (this._FirmwareDownloader == null)
                {
                    // The firmware proxies receive only their side and this manager, while the
                    // product proxies below also receive the instrument.
                    this._FirmwareDownloader = new FeatureCommandExecutor(_FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left), _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right), new BinauralFeatureCommandProxy(new MonauralFirmwareUpgradeCommandProxy(Side.Left, this), new MonauralFirmwareUpgradeCommandProxy(Side.Right, this)), _FittingDataManager.CommServices);
                }

                return this._FirmwareDownloader;
            }
        }

        public FeatureCommandExecutor ProductDownloader
        {
            get
            {
                if (this._ProductDownloader == null)
                {
                    var fiLeft = _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left);
                    var fiRight = _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right);
                    // The same two instrument objects go to both the executor and the product
                    // proxies, so each proxy matches the instrument its executor is bound to.
                    this._ProductDownloader = new FeatureCommandExecutor(fiLeft, fiRight, new BinauralFeatureCommandProxy(new MonauralProductUpgradeCommandProxy(Side.Left, this, fiLeft), new MonauralProductUpgradeCommandProxy(Side.Right, this, fiRight)), _FittingDataManager.CommServices);
                }

                return this._ProductDownloader;
            }
        }

        public FeatureCommandExecutor TierDownloader
        {
            get
            {
                if (this._TierDownloader == null)
                {
                    this._TierDownloader = new FeatureCommandExecutor(_FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Left), _FittingDataManager.GetInstrument(Zenrovio.Hia.Audiology.Side.Right), new BinauralFeatureCommandProxy(new MonauralTierUpdateCommandProxy(Side.Left, this), new MonauralTierUpdateCommandProxy(Side.Right, this)), _FittingDataManager.CommServices);
                }

                return this._TierDownloader;
            }
        }

        public void BeginFirmwareUpdate(Side side)
        {
            // Reading FirmwareDownloader here builds the executor on the first call, binding
            // whichever instruments are current at that moment.
            this.FirmwareDownloader.Begin(side);
        }

        public void BeginProductUpdate(Side side, Dictionary<Side, UInt32> upgradeCode)
        {
            // The codes must be stored before Begin, because the proxies read them from this
            // manager.
            this.UpgradeCode = upgradeCode;
            this.ProductDownloader.Begin(side);
        }

        public void BeginTierUpdate(Side side, Dictionary<Side, UInt32> tierUpdateSelected)
        {
            // Stored before Begin for the same reason as UpgradeCode.
            this.TierUpdateSelected = tierUpdateSelected;
            this.TierDownloader.Begin(side);
        }

        public HAFirmwareFieldUpgradeInfo GetUpgradeInfo(Side side)
        {
            FittingInstrument fi = this._FittingDataManager.GetInstrument(side);
            // A side with no bound instrument returns null here instead of reaching the internal
            // overload, which dereferences fi.
            if (fi == null)
            {
                return null;
            }
            return this.GetUpgradeInfo(fi);
        }

        public bool IsWaitingOnReads(Side side)
        {
            // Only the product downloader's pending reads are consulted, and calling this builds
            // that downloader if it does not exist yet.
            return this.ProductDownloader.IsWaitingOnReads(side);
        }

        internal HAFirmwareFieldUpgradeInfo GetUpgradeInfo(FittingInstrument fi)
        {
            // Cached info is returned even when the instrument is no longer live, and the cache is
            // never cleared here.
            if (fi.Side == Side.Left && this._leftUpgradeInfoCache != null)
            {
                return this._leftUpgradeInfoCache;
            }
            if (fi.Side == Side.Right && this._rightUpgradeInfoCache != null)
            {
                return this._rightUpgradeInfoCache;
            }

            // Nothing is cached while offline, so a later call queries again once the instrument
            // is live.
            if (!fi.CanCommunicateWithLiveInstrument)
            {
                return null;
            }
            // A side other than Left or Right is neither cached nor queried, and it falls through
            // to null.
            if (fi.Side == Side.Left)
            {
                // If the service returns null, the cache stays empty and the next call asks the
                // instrument again.
                this._leftUpgradeInfoCache = fi.SideCommServices.GetInterface<IFittingInstrumentFirmwareUpgradeInfoServices>().GetUpgradeInfo();
                return this._leftUpgradeInfoCache;
            }
            if (fi.Side == Side.Right)
            {
                this._rightUpgradeInfoCache = fi.SideCommServices.GetInterface<IFittingInstrumentFirmwareUpgradeInfoServices>().GetUpgradeInfo();
                return this._rightUpgradeInfoCache;
            }
            return null;
        }

        /// <summary>
        /// Half baked means an update is available and also required on some ear; any single ear is
        /// enough.
        /// </summary>
        public bool IsHalfBakedFirmwareUpdate(Side side)
        {
            // Returns on the first matching ear, so a binaural query is true when either ear
            // matches. An ear with no bound instrument, or one that is offline with nothing
            // cached, yields null info and is skipped.
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                if (info != null && info.UpdateAvailable && info.UpdateRequired)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsFirmwareUpdateAvailable(Side side)
        {
            // Any single ear is enough. For example, left UpdateAvailable true and right false
            // gives true for a binaural side.
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                if (info != null && info.UpdateAvailable)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsHalfBakedFirmwareProductUpgrade(Side side)
        {
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                // This case needs the combined firmware and product flag together with
                // UpdateRequired on the same ear.
                if (info != null && info.UpgradeBothFirmwareAndProduct && info.UpdateRequired)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsFirmwareProductUpgradeAvailable(Side side)
        {
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                if (info != null && info.UpgradeBothFirmwareAndProduct)
                {
                    return true;
                }
            }
            return false;
        }
        
        public bool IsHalfBakedProductUpgrade(Side side)
        {
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                // This case needs a product upgrade that is required on the same ear. A required
                // firmware-only update does not count here.
                if (info != null && info.ProductUpgradeAvailable && info.UpdateRequired)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsProductUpgradeAvailable(Side side)
        {
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                if (info != null && info.ProductUpgradeAvailable)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsTierUpdateAvailable(Side side)
        {
            foreach (Side s in new SideHelper(side).SingleSideIterator)
            {
                HAFirmwareFieldUpgradeInfo info = this.GetUpgradeInfo(s);
                // Tier availability is read from the same cached per-ear info as the firmware and
                // product checks, so it reflects the first successful live query.
                if (info != null && info.TierUpdateAvailable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the firmware downloader is disposed here.
        /// </summary>
        internal void Dispose()
        {
            // The field is checked rather than the property, so disposing never builds a
            // downloader just to dispose it.
            if (_FirmwareDownloader != null)
            {
                _FirmwareDownloader.Dispose();
            }
        }

        internal void HandleException(Exception ex, Side side)
        {
            // Throws if no instrument is bound to the side.
            this._FittingDataManager.GetInstrument(side).SideCommServices.GetInterface<ISideErrorAndExceptionServices>().HandleException(ex);
        }

        private readonly FittingDataManager _FittingDataManager;
        /// <summary>
        /// Each executor field stays null until its property is first read.
        /// </summary>
        private FeatureCommandExecutor _FirmwareDownloader;
        private FeatureCommandExecutor _ProductDownloader;
        private FeatureCommandExecutor _TierDownloader;
        /// <summary>
        /// Set by the internal GetUpgradeInfo on the first non-null answer from a live instrument.
        /// After that, the instrument is not asked again for that ear.
        /// </summary>
        private HAFirmwareFieldUpgradeInfo _leftUpgradeInfoCache;
        private HAFirmwareFieldUpgradeInfo _rightUpgradeInfoCache;
    }
}
