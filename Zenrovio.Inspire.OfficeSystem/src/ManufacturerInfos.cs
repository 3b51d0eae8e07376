/*
 * Holds a fixed table of module descriptions and answers lookups on it. Each entry ties together a
 * HIMSA document-type GUID, a module ID, a private data format code, a manufacturer name and Noah
 * 4 display settings. ManufacturerInfos is a lazily created singleton whose constructor fills the
 * table once. AllEvenDeadManufacturerInfos is a second, separate singleton that holds the same
 * entries plus two Ototronix ones. The Get methods each search the table by one key, and the Set
 * methods store a result as the active InspireManufacturerInfo. Lookups by GUID, module ID or data
 * format code return a new default object when nothing matches, while the name lookups fall back
 * to a Zenrovio fitting lookup instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// Extends the standard table with two Ototronix entries whose GUIDs are written inline rather
    /// than taken from ManufacturerHIMSAGUIDs. It has its own _Instance and Instance, so
    /// ManufacturerInfos.Instance and AllEvenDeadManufacturerInfos.Instance are two different
    /// objects. Each has its own table, its own active entry and its own additional list, and code
    /// reached through the base Instance never sees the Ototronix entries.
    /// </summary>
    public class AllEvenDeadManufacturerInfos : ManufacturerInfos
    {
        #region Singleton implementation

        /// <summary>
        /// Separate from the base class's _Instance, so creating this singleton neither creates nor
        /// replaces the base one.
        /// </summary>
        private static AllEvenDeadManufacturerInfos _Instance;
        /// <summary>
        /// The new modifier hides the base Instance, so which object a caller gets depends only on
        /// which class name the caller writes before .Instance.
        /// </summary>
        public static new AllEvenDeadManufacturerInfos Instance 
        {
            get
            {
                // Builds the object on the first read and returns that same object afterwards. The
                // private constructor makes this property the only way to obtain one.
                return _Instance ?? (_Instance = new AllEvenDeadManufacturerInfos());
            }
        }

        /// <summary>
        /// The protected base constructor runs first and adds the standard entries, so the
        /// Ototronix entries always come after them and Items[0] stays the Zenrovio fitting entry.
        /// </summary>
        private AllEvenDeadManufacturerInfos()
        {
            // Runs after the base constructor has added its 26 entries, so the two Ototronix
            // entries land at indices 26 and 27, after the hidden Zenrovio Remote Programming
            // Other entry.
            AddDeadManufacturersToManufacturerInfoCollection();
        }

        /// <summary>
        /// Both entries set Manufacturer to Unknown, so within this class they are found by GUID,
        /// module ID, data format code or the name "Ototronix". The fitting entry is added first,
        /// which makes it the one GetByManufacturerName("Ototronix") returns.
        /// </summary>
        private void AddDeadManufacturersToManufacturerInfoCollection()
        {
            //Add inspire Ototronix manufacturer info
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = new Guid("{B7DBAC1A-FBAC-4C7C-A7DA-FF3FD85CCD49}"),
                ModuleID = 589984,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6750,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Ototronix Fitting",
                ManufacturerName = "Ototronix",
                Manufacturer = Manufacturer.Unknown,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            // Like every order entry, this one sets no Noah 4 category or show flag, so those
            // properties keep whatever ManufacturerInfo gives them by default.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = new Guid("{EB495003-C02C-4617-988D-E4142661D221}"),
                ModuleID = 589985,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6751,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Ototronix Order",
                ManufacturerName = "Ototronix",
                Manufacturer = Manufacturer.Unknown,
            });
        }
        #endregion      
    }

    /// <summary>
    /// Stores its entries in a Collection whose order matters for the name lookups. Add is public
    /// through Collection, so entries can still be added after construction. A second entry with an
    /// existing GUID, module ID or data format code would make the matching Get method throw,
    /// because those methods use SingleOrDefault.
    /// </summary>
    public class ManufacturerInfos : Collection<IManufacturerInfo>, IManufacturerInfos
    {
        #region Singleton Implementation
        /// <summary>
        /// Holds only the base singleton; the derived class keeps its own in a separate field, and
        /// reading one Instance never creates the other.
        /// </summary>
        private static ManufacturerInfos _Instance;
        public static ManufacturerInfos Instance
        {
            get
            {
                // Creates the object on the first read of Instance. The constructor is protected,
                // so outside this class and its subclass this property is the only way to obtain
                // an instance.
                return _Instance ?? (_Instance = new ManufacturerInfos());
            }
        }

        /// <summary>
        /// Protected so that AllEvenDeadManufacturerInfos can chain to it. Every instance, base or
        /// derived, therefore starts with the same standard entries in the same order.
        /// </summary>
        protected ManufacturerInfos()
        {
            // Fills the table inside the constructor, before any subclass constructor body runs,
            // so Items[0] already exists when the first lookup is made.
            CreateManufacturerInfoCollection();
        }

        /// <summary>
        /// Readonly fixes which list object this is for the life of the instance, but its contents
        /// still change through the public getter and
        /// AddAdditionalManufacturerInfoForFilteringSessions.
        /// </summary>
        private readonly List<IManufacturerInfo> _AdditionalManufacturerInfo = new List<IManufacturerInfo>();
       
        /// <summary>
        /// Order matters: the Zenrovio fitting entry must stay first, because GetByManufacturerName
        /// falls back to Items[0]. Within each brand the fitting entry comes before the order
        /// entry, so a lookup by name returns the fitting module.
        /// </summary>
        private void CreateManufacturerInfoCollection()
        {
            //Add inspire Zenrovio manufacturer info
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.ZenrovioFitting,
                ModuleID = 589836,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6723,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Zenrovio Fitting",
                ManufacturerName = "Zenrovio",
                Manufacturer = Manufacturer.Zenrovio,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });
            // In every brand that has an order entry, the order entry's ModuleID and
            // DataFormatCodePrivate are one above its fitting entry's. For example, Zenrovio
            // fitting is 589836/6723 and Zenrovio order is 589837/6724.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.ZenrovioOrder,
                ModuleID = 589837,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6724,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Zenrovio Order",
                ManufacturerName = "Zenrovio",
                Manufacturer = Manufacturer.Zenrovio,
            });

            //Add inspire TaldaVan manufacturer info
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.TaldaVanFitting,
                ModuleID = 2752555,
                ManufacturerCode = 42,
                DataFormatCodePrivate = 6727,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "TaldaVan Fitting",
                ManufacturerName = "TaldaVan",
                Manufacturer = Manufacturer.TaldaVan,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });
            // ManufacturerCode is shared within a brand and across brands (9 for most, 42 here, 45
            // and 164 below), so no Get method uses it as a key.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.TaldaVanOrder,
                ModuleID = 2752556,
                ManufacturerCode = 42,
                DataFormatCodePrivate = 6728,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "TaldaVan Order",
                ManufacturerName = "TaldaVan",
                Manufacturer = Manufacturer.TaldaVan,
            });

            //Add inspire Brarilio manufacturer info
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.BrarilioFitting,
                ModuleID = 589934,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6731,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Brarilio Fitting",
                ManufacturerName = "Brarilio",
                Manufacturer = Manufacturer.Brarilio,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });
            // Brarilio shares ManufacturerCode 9 with Zenrovio, so the two brands are told apart
            // only by GUID, module ID, data format code or name.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.BrarilioOrder,
                ModuleID = 589935,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6732,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Brarilio Order",
                ManufacturerName = "Brarilio",
                Manufacturer = Manufacturer.Brarilio,
            });

            //Add inspire SyleDor manufacturer info
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.SyleDorFitting,
                ModuleID = 2949184,
                ManufacturerCode = 45,
                DataFormatCodePrivate = 6733,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "SyleDor Fitting",
                ManufacturerName = "SyleDor",
                Manufacturer = Manufacturer.SyleDor,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });
            // ManufacturerName is "SyleDor" while the display text says "SyleDor". Lookups by
            // name must use the hyphenated form.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.SyleDorOrder,
                ModuleID = 2949185,
                ManufacturerCode = 45,
                DataFormatCodePrivate = 6734,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "SyleDor Order",
                ManufacturerName = "SyleDor",
                Manufacturer = Manufacturer.SyleDor,
            });

            // ManufacturerName and VersionDisplayText here do not match the Manufacturer value.
            // GetByManufacturerName therefore has to be given "AudioSync General", the exact
            // ManufacturerName string.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.LanraVelGeneralFitting,
                ModuleID = 10747905,
                ManufacturerCode = 164,
                DataFormatCodePrivate = 6741,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "AudioSync General Fitting",
                ManufacturerName = "AudioSync General",
                Manufacturer = Manufacturer.LanraVelGeneral,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.LanraVelGeneralOrder,
                ModuleID = 10747906,
                ManufacturerCode = 164,
                DataFormatCodePrivate = 6742,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "AudioSync General Order",
                ManufacturerName = "AudioSync General",
                Manufacturer = Manufacturer.LanraVelGeneral,
            });

            // Shares ManufacturerCode 164 with the AudioSync General pair but has its own
            // Manufacturer value, GUIDs, module IDs and data format codes.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.PrinovanGroupFitting,
                ModuleID = 10747908,
                ManufacturerCode = 164,
                DataFormatCodePrivate = 6743,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Audigy Group Fitting",
                ManufacturerName = "Audigy Group",
                Manufacturer = Manufacturer.PrinovanGroup,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.PrinovanGroupOrder,
                ModuleID = 10747909,
                ManufacturerCode = 164,
                DataFormatCodePrivate = 6744,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Audigy Group Order",
                ManufacturerName = "Audigy Group",
                Manufacturer = Manufacturer.PrinovanGroup,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.KINDFitting,
                ModuleID = 589986,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6752,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "KIND Fitting",
                ManufacturerName = "KIND",
                Manufacturer = Manufacturer.KIND,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.KINDOrder,
                ModuleID = 589987,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6753,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "KIND Order",
                ManufacturerName = "KIND",
                Manufacturer = Manufacturer.KIND,
            });

            // A name lookup for this brand uses "Audika", the ManufacturerName string, not the
            // Manufacturer value Britevo.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.BritevoFitting,
                ModuleID = 589988,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6754,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Audika Fitting",
                ManufacturerName = "Audika",
                Manufacturer = Manufacturer.Britevo,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.BritevoOrder,
                ModuleID = 589989,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6755,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Audika Order",
                ManufacturerName = "Audika",
                Manufacturer = Manufacturer.Britevo,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.MivenixFitting,
                ModuleID = 589992,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6758,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Visaudio Fitting",
                ManufacturerName = "Visaudio",
                Manufacturer = Manufacturer.Mivenix,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.MivenixOrder,
                ModuleID = 589993,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6759,
                ModuleType = ModuleType.Order,
                VersionDisplayText = "Visaudio Order",
                ManufacturerName = "Visaudio",
                Manufacturer = Manufacturer.Mivenix,
            });

            // From here through the Ouiezen entry, each brand has a fitting entry only. A name
            // lookup for these brands returns that fitting entry, and there is no order module ID
            // in the table for them.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.MelbetoFitting,
                ModuleID = 589994,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6760,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Lisound Fitting",
                ManufacturerName = "Lisound",
                Manufacturer = Manufacturer.Melbeto,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.PelvitixFitting,
                ModuleID = 589995,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6761,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Medtronic Fitting",
                ManufacturerName = "Medtronic",
                Manufacturer = Manufacturer.Pelvitix,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            // Module ID 589996 lies between Medtronic's 589995 and this 589997 but belongs to the
            // hidden entry added last, so table order does not follow module ID order.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.TorlaviaFitting,
                ModuleID = 589997,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6763,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Horex Fitting",
                ManufacturerName = "Horex",
                Manufacturer = Manufacturer.Torlavia,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.TelririaFitting,
                ModuleID = 589998,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6764,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Telriria Fitting",
                ManufacturerName = "Telriria",
                Manufacturer = Manufacturer.Telriria,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            // The name lookup needs the exact string "Miracle Ear", including the space and
            // capitals, because the comparison is ordinal.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.SyleVoFitting,
                ModuleID = 589999,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6765,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Miracle Ear Fitting",
                ManufacturerName = "Miracle Ear",
                Manufacturer = Manufacturer.SyleVo,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.TorrefenFitting,
                ModuleID = 590000,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6766,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Afflelou Fitting",
                ManufacturerName = "Afflelou",
                Manufacturer = Manufacturer.Torrefen,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.DraveniaFitting,
                ModuleID = 590003,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6767,
                ModuleType = ModuleType.Fitting,
                VersionDisplayText = "Ouiezen Fitting",
                ManufacturerName = "Ouiezen",
                Manufacturer = Manufacturer.Dravenia,
                Noah4ModuleCategory = Noah4ModuleCategory.Fitting,
                Noah4ShowModuleFlag = true,
            });

            // Shares ManufacturerName "Zenrovio" with the first entry, but it comes last, so a
            // lookup by that name still returns the Zenrovio fitting entry. Its ModuleType is
            // Unknown and it is hidden, with a replacement module name.
            this.Add(new ManufacturerInfo
            {
                DocumentType_HIMSA_GUID = ManufacturerHIMSAGUIDs.ZenrovioCloudOther,
                ModuleID = 589996,
                ManufacturerCode = 9,
                DataFormatCodePrivate = 6762,
                ModuleType = ModuleType.Unknown,
                VersionDisplayText = "Zenrovio Remote Programming Other",
                ManufacturerName = "Zenrovio",
                Manufacturer = Manufacturer.ZenrovioCloud,
                Noah4ModuleCategory = Noah4ModuleCategory.Other,
                Noah4ShowModuleFlag = false,
                Noah4ModuleNameOverride = "Hearing Care Dashboard"
            });
        }
        #endregion 

        /// <summary>
        /// Null until one of the three Set methods runs, since neither constructor assigns it. Each
        /// Set call replaces the previous choice. The base singleton and the derived singleton each
        /// keep their own value.
        /// </summary>
        public IManufacturerInfo InspireManufacturerInfo { get; private set; }
    
        /// <summary>
        /// Returns the live list rather than a copy, so callers can add, remove or clear items
        /// directly, and those changes are seen by every user of the same instance.
        /// </summary>
        public List<IManufacturerInfo> AdditionalManufacturerInfo
        {
            get { return _AdditionalManufacturerInfo; }
        }

        public IManufacturerInfo GetByDocumentType_HIMSA_GUID(Guid DocumentType_HIMSA_GUID)
        {
            // SingleOrDefault returns the one match, returns null when nothing matches, and throws
            // InvalidOperationException when two entries share the GUID. A null result is replaced
            // by a new ManufacturerInfo that is not in the table, so each miss returns a different
            // object.
            return this.Items.SingleOrDefault(mi => mi.DocumentType_HIMSA_GUID == DocumentType_HIMSA_GUID) ?? new ManufacturerInfo();
        }

        public IManufacturerInfo GetByDataFormatCodePrivate(int DataFormatCodePrivate)
        {
            // The data format codes added by the constructors are all distinct. For example, 6723
            // gives the Zenrovio fitting entry, while 6750 finds Ototronix fitting only on the
            // AllEvenDeadManufacturerInfos instance and gives a new default object on the base
            // instance.
            return this.Items.SingleOrDefault(mi => mi.DataFormatCodePrivate == DataFormatCodePrivate) ?? new ManufacturerInfo();
        }

        public IManufacturerInfo GetByModuleID(int ModulueID)
        {
            // The module IDs added by the constructors are all distinct, so this throws only if a
            // duplicate is added later. For example, 589837 returns the Zenrovio order entry,
            // while 589838 matches nothing and returns a new ManufacturerInfo.
            return this.Items.SingleOrDefault(mi => mi.ModuleID == ModulueID) ?? new ManufacturerInfo();
        }

        public IManufacturerInfo GetByModuleName(string moduleName)
        {
            // A null, empty or unknown name makes Enum.Parse throw, and the catch falls back to
            // the Zenrovio fitting module. An enum value with no matching entry does not throw; it
            // yields the default object from GetByModuleID.
            try
            {
                // The case-insensitive parse turns a ModuleIDEnum member name into its number,
                // which is then used as a ModuleID. Enum.Parse also accepts a numeric string
                // whether or not a member has that value. So "589984" returns the Ototronix
                // fitting entry on the AllEvenDeadManufacturerInfos instance but a default object
                // on the base instance.
                return this.GetByModuleID((int)Enum.Parse(typeof(ModuleIDEnum), moduleName, true));
            }
            catch (Exception)
            {
                // Catching Exception also covers an InvalidOperationException thrown by a
                // duplicate ModuleID inside the try. This call sits outside the try, so anything
                // it throws reaches the caller.
                return this.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
            }
        }

        /// <summary>
        /// FirstOrDefault rather than SingleOrDefault, because fitting and order entries share a
        /// name. The match is exact and case-sensitive. An unknown or null name yields Items[0],
        /// the Zenrovio fitting entry, not a default object.
        /// </summary>
        public IManufacturerInfo GetByManufacturerName(string manufacturerName)
        {
            // Example: "TaldaVan" matches both TaldaVan entries and returns the fitting entry at
            // index 2, while "taldavan" matches nothing and returns Items[0]. Items[0] exists
            // because the constructor fills the table first; it would be out of range only if the
            // collection were cleared afterwards.
            return this.Items.FirstOrDefault(mi => mi.ManufacturerName == manufacturerName) ?? this.Items[0];
        }

        /// <summary>
        /// An unrecognised name sets the Zenrovio fitting entry as active, never a blank one.
        /// </summary>
        public void SetInspireManufacturerInfoByModuleName(string moduleName)
        {
            // A name that parses to a module ID absent from the table still stores a new default
            // object here, because GetByModuleName passes that ID on to GetByModuleID.
            InspireManufacturerInfo = GetByModuleName(moduleName);
        }

        public void SetInspireManufacturerInfoByModuleID(int moduleID)
        {
            // An unknown module ID stores a new default ManufacturerInfo rather than a Zenrovio
            // entry, so after this call the active info can be an object that is not in the table.
            InspireManufacturerInfo = GetByModuleID(moduleID);
        }

        public void SetInspireManufacturerInfoByManufacturerGUID(Guid manufacturerGUID)
        {
            // Follows the same rule as the module ID setter. An unmatched GUID stores a new
            // default object. A GUID shared by two entries throws before the assignment, leaving
            // the previous active entry in place.
            InspireManufacturerInfo = GetByDocumentType_HIMSA_GUID(manufacturerGUID);
        }

        /// <summary>
        /// An unknown name adds the Zenrovio fitting entry. Adding the same name twice adds the same
        /// entry twice.
        /// </summary>
        public void AddAdditionalManufacturerInfoForFilteringSessions(string manufacturerName)
        {
            // GetByManufacturerName returns table entries themselves, so this list holds
            // references to the same objects the table holds. Nothing in this class removes items
            // from it; removing them has to go through the list returned by
            // AdditionalManufacturerInfo.
            AdditionalManufacturerInfo.Add(GetByManufacturerName(manufacturerName));
        }
    }
}
