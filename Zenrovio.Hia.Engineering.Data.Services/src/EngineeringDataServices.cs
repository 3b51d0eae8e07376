/*
 * Reads platforms, platform and firmware revisions, firmware, model revisions, shells, parts and
 * part packages from a data source and turns each reader row into an item object; it also builds
 * instrument configurations. Callers narrow a selection step by step through write-only properties
 * (platform, then platform revision, firmware and firmware revision), and each query checks that
 * the selections it depends on are set, throwing EngineeringException otherwise. Part types and
 * the full model-revision list are read once and cached in fields for later lookups.
 * GetEngineeringConfig either assembles a config from the current selection and any packages added
 * to PartPackages, or rebuilds one entirely from an existing instrument ID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class EngineeringDataServices
    {
        #region Fields
        /// <summary>
        /// Query source created once by the constructor and used by the public queries;
        /// GetAllModelRevisions and the two private lookup helpers obtain their own instances from
        /// the factory instead.
        /// </summary>
        IEngineeringDataServices m_oSelector;

        /// <summary>
        /// Current selection. It is written only through the setters below and read by the queries
        /// and config builders that require it.
        /// </summary>
        Platform m_oSelectedPlatform;
        PlatformRevision m_oSelectedPlatformRevision;
        Firmware m_oSelectedFirmware;
        /// <summary>
        /// Selected firmware revision. Its Version string is sent to the model-revision query and
        /// parsed to an int for FirmwareDatabaseVersion.
        /// </summary>
        FirmwareRevision m_oSelectedFirmwareDatabaseVersion;
        ModelRevision m_oSelectedModelRevision;
        /// <summary>
        /// Packages the caller wants in an acoustic-model config. The list starts empty, so without
        /// additions GetEngineeringConfig builds an electrical model.
        /// </summary>
        List<PartPackage> m_oSelectedPartPackages = new List<PartPackage>();
        Shell m_oSelectedShell;

        /// <summary>
        /// Cache of every model revision. It is filled by the first instrument-based package lookup
        /// and never refreshed afterwards.
        /// </summary>
        ModelRevisions m_oAllModelRevisions;
        /// <summary>
        /// Cache of part types, filled by the first GetPartTypes call and shared by the part
        /// queries to resolve each row's type ID.
        /// </summary>
        DSPartTypes m_oPartTypes;
        #endregion

        #region Properties
        /// <summary>
        /// Selections are write-only, and setting one does not clear the others, so after the
        /// platform changes the previously set revision and firmware stay in place.
        /// </summary>
        public Platform Platform
        {
            set { m_oSelectedPlatform = value; }
        }
        public PlatformRevision PlatformRevision
        {
            set { m_oSelectedPlatformRevision = value; }
        }
        public Firmware Firmware
        {
            set { m_oSelectedFirmware = value; }
        }
        public FirmwareRevision FirmwareRevision
        {
            set { m_oSelectedFirmwareDatabaseVersion = value; }
        }
        public ModelRevision ModelRevision
        {
            set { m_oSelectedModelRevision = value; }
        }
        public Shell Shell
        {
            set { m_oSelectedShell = value; }
        }
        /// <summary>
        /// Hands out the live list: callers add or remove packages on it directly, and
        /// GetEngineeringConfig reads it as it stands at that moment.
        /// </summary>
        public List<PartPackage> PartPackages
        {
            get
            {
                return m_oSelectedPartPackages;
            }
        }
        #endregion Properties

        public EngineeringDataServices()
        {
            // The factory returns an object for the requested interface name, and the explicit
            // cast throws InvalidCastException if that object does not implement
            // IEngineeringDataServices.
            m_oSelector = (IEngineeringDataServices)new EngineeringDataFactory().Create("IEngineeringDataServices");
        }

        public Platforms GetPlatforms()
        {
            Platforms rPlatforms = new Platforms();
            Platform oPlatform;
            IDataReader rdr = null;

            try
            {
                // Needs no prior selection, so this query can run before any property is set.
                rdr = m_oSelector.GetAllPlatforms();

                while (rdr.Read())
                {
                    // ID and VERSION are parsed with the invariant culture. A DBNull or
                    // non-numeric value throws here, and the finally block then closes the reader.
                    oPlatform = new Platform(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        Convert.ToInt32(rdr["VERSION"], CultureInfo.InvariantCulture));
                    rPlatforms.Add(oPlatform);
                }

                // Closing the reader and then nulling it on success keeps the finally block from
                // closing it a second time. The queries below follow the same pattern.
                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rPlatforms;

        }

        public PlatformRevisions GetPlatformRevisions()
        {
            // Revisions are looked up by the selected platform's ID, so Platform must be set
            // first.
            if (m_oSelectedPlatform == null)
            {
                throw new EngineeringException("Platform must be set first");
            }
            PlatformRevisions rPlatformRevisions = new PlatformRevisions();
            PlatformRevision oPlatformRevision;
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetPlatformRevisions(m_oSelectedPlatform.ID);

                while (rdr.Read())
                {
                    // Unlike Platform, the revision keeps VERSION as text, which GetFirmwares
                    // later compares and GetFirmwareConfig parses.
                    oPlatformRevision = new PlatformRevision(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        rdr["VERSION"].ToString());
                    rPlatformRevisions.Add(oPlatformRevision);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rPlatformRevisions;
        }

        public Firmwares GetFirmwares()
        {
            // Both selections feed the query: the platform supplies its ID and the revision
            // supplies its Version string.
            if (m_oSelectedPlatform == null ||
                m_oSelectedPlatformRevision == null)
            {
                throw new EngineeringException("Platform and PlatformRevision must be set first");
            }

            Firmware oFirmware;
            Firmwares rFirmwares = new Firmwares();
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetFirmwareByPlatform(m_oSelectedPlatform.ID, m_oSelectedPlatformRevision.Version);

                while (rdr.Read())
                {
                    oFirmware = new Firmware(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        Convert.ToInt32(rdr["VERSION"], CultureInfo.InvariantCulture),
                        m_oSelectedPlatform);
                    // Rows are filtered again by comparing text. A platform revision Version of
                    // "3" keeps a firmware with integer Version 3, but "03" keeps none, because 3
                    // formats as "3".
                    if (m_oSelectedPlatformRevision.Version == oFirmware.Version.ToString(CultureInfo.InvariantCulture))
                    {
                        rFirmwares.Add(oFirmware);
                    }
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rFirmwares;
        }

        public FirmwareRevisions GetFirmwareRevisions()
        {
            // The query takes the platform ID, the platform revision's Version and the firmware
            // ID, so all three selections are required.
            if (m_oSelectedPlatform == null ||
                m_oSelectedPlatformRevision == null ||
                m_oSelectedFirmware == null)
            {
                throw new EngineeringException("Platform, PlatformRevision, and Firmware must be set first");
            }

            FirmwareRevision oFirmwareRevision;
            FirmwareRevisions rFirmwareRevisions = new FirmwareRevisions();
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetFirmwareRevisionsByPlatformFirmware(m_oSelectedPlatform.ID,
                    m_oSelectedPlatformRevision.Version,
                    m_oSelectedFirmware.ID);

                while (rdr.Read())
                {
                    oFirmwareRevision = new FirmwareRevision(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        rdr["VERSION"].ToString());
                    rFirmwareRevisions.Add(oFirmwareRevision);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rFirmwareRevisions;
        }

        public ModelRevisions GetModelRevisions()
        {
            // Only the firmware and its revision are required here; the platform selections are
            // not consulted.
            if (
                m_oSelectedFirmware == null ||
                m_oSelectedFirmwareDatabaseVersion == null)
            {
                throw new EngineeringException("Firmware and FirmwareRevision must first be set");
            }

            ModelRevision oModelRevision;
            ModelRevisions rModelRevisions = new ModelRevisions();
            IDataReader rdr = null;

            try
            {
                // Passes the firmware revision's Version string, not its ID.
                rdr = m_oSelector.GetModelRevisionsByFirmware(m_oSelectedFirmware.ID, m_oSelectedFirmwareDatabaseVersion.Version);

                while (rdr.Read())
                {
                    oModelRevision = new ModelRevision(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString());
                    rModelRevisions.Add(oModelRevision);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rModelRevisions;
        }

        public Shells GetShells()
        {
            Shell oShell;
            Shells rShells = new Shells();
            IDataReader rdr = null;

            try
            {
                // Shells need no selection, and every row the source returns becomes a Shell.
                rdr = m_oSelector.GetAllShellCodes();

                while (rdr.Read())
                {
                    oShell = new Shell(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString());
                    rShells.Add(oShell);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rShells;
        }

        public DSPartTypes GetPartTypes()
        {
            DSPartType oPartType;
            IDataReader rdr = null;

            // Part types are read only on the first call. Later calls return the same cached list,
            // so rows added to the source afterwards are not seen.
            if (m_oPartTypes == null)
            {
                m_oPartTypes = new DSPartTypes();

                try
                {
                    rdr = m_oSelector.GetPartTypes();

                    while (rdr.Read())
                    {
                        oPartType = new DSPartType(
                            Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                            rdr["NAME"].ToString());
                        m_oPartTypes.Add(oPartType);
                    }

                    rdr.Close();
                    rdr = null;
                }
                finally
                {
                    if (rdr != null)
                    {
                        rdr.Close();
                    }
                }
            }
            return m_oPartTypes;
        }

        public DSParts GetParts()
        {
            // Loads or reuses the cached part types so that each row's type ID resolves to a
            // shared DSPartType instance.
            DSPartTypes oTypes = GetPartTypes();
            DSPartType oDSType;
            DSPart oDSPart;
            DSParts rDSParts = new DSParts();
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetAllParts();

                while (rdr.Read())
                {
                    // A MODELPARTTYPE value missing from the cached types makes GetByKey throw
                    // EngineeringException, which ends the whole query. The finally block then
                    // closes the reader.
                    oDSType = oTypes.GetByKey(Convert.ToInt32(rdr["MODELPARTTYPE"], CultureInfo.InvariantCulture));
                    oDSPart = new DSPart(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        oDSType);
                    rDSParts.Add(oDSPart);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rDSParts;
        }

        public DSParts GetParts(Platform platform, PlatformRevision platformRevision, Firmware firmware, FirmwareRevision firmwareRevision)
        {
            // This overload takes its filters as arguments and ignores the selected fields.
            if (firmware == null || firmwareRevision == null ||
                platform == null || platformRevision == null)
            {
                throw new EngineeringException("Firmware, FirmwareRevision, Platform and PlatformRevision can't be null");
            }

            DSPartTypes oTypes = GetPartTypes();
            DSPartType oDSType;
            DSPart oDSPart;
            DSParts rDSParts = new DSParts();
            IDataReader rdr = null;

            try
            {
                // The revision arguments contribute their Version strings, and the platform and
                // firmware contribute their IDs.
                rdr = m_oSelector.GetPartsByPlatformAndFirmware(platform.ID, platformRevision.Version, firmware.ID, firmwareRevision.Version);

                while (rdr.Read())
                {
                    oDSType = oTypes.GetByKey(Convert.ToInt32(rdr["MODELPARTTYPE"], CultureInfo.InvariantCulture));
                    oDSPart = new DSPart(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        oDSType);
                    rDSParts.Add(oDSPart);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rDSParts;
        }

        public DSParts GetParts(Platform platform, PlatformRevision platformRevision)
        {
            // Null arguments are rejected before any part type or part is read.
            if (platform == null || platformRevision == null)
            {
                throw new EngineeringException("Platform and PlatformRevision can't be null");
            }

            DSPartTypes oTypes = GetPartTypes();
            DSPartType oDSType;
            DSPart oDSPart;
            DSParts rDSParts = new DSParts();
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetPartsByPlatform(platform.ID, platformRevision.Version);

                while (rdr.Read())
                {
                    // Rows from this query carry the type ID in a PARTTYPE column rather than
                    // MODELPARTTYPE.
                    oDSType = oTypes.GetByKey(Convert.ToInt32(rdr["PARTTYPE"], CultureInfo.InvariantCulture));
                    oDSPart = new DSPart(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        oDSType);
                    rDSParts.Add(oDSPart);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rDSParts;
        }

        public DSParts GetParts(DSPartType partType)
        {
            DSPart oDSPart;
            DSParts rDSParts = new DSParts();
            IDataReader rdr = null;

            try
            {
                rdr = m_oSelector.GetPartsByPartType(partType.ID);

                while (rdr.Read())
                {
                    // Attaches the caller's type object to every part instead of resolving it from
                    // the cached part types.
                    oDSPart = new DSPart(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString(),
                        partType);
                    rDSParts.Add(oDSPart);
                }

                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rDSParts;
        }

        public PartPackages GetPartPackages()
        {
            IDataReader rdr = null;
            PartPackage oPart;
            PartPackages rPartPackages = new PartPackages();
            // Collects the packages of every part, with one query per part, so the number of
            // queries grows with the number of parts.
            DSParts oDSParts = GetParts();
            try
            {
                foreach (DSPart oDSPart in oDSParts)
                {
                    // The reader is replaced for each part and closed and nulled after each one,
                    // so the finally block only closes a reader left open by an exception.
                    rdr = m_oSelector.GetPartPackagesByPart(oDSPart.ID);
                    while (rdr.Read())
                    {
                        int iPartPackageID = Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture);
                        // A package linked to several parts is kept once, with the name from its
                        // first row. For example, package 9 found under parts 1 and 4 appears a
                        // single time.
                        if (rPartPackages.ContainsKey(iPartPackageID) == false)
                        {
                            oPart = new PartPackage(iPartPackageID, rdr["NAME"].ToString());
                            // Each package is tagged with the currently selected model revision,
                            // which is null if none has been set.
                            oPart.ModelRevision = m_oSelectedModelRevision;
                            rPartPackages.Add(oPart);
                        }
                    }
                    rdr.Close();
                    rdr = null;
                }
                // Returning inside try still runs finally, and after a complete pass rdr is null
                // there.
                return rPartPackages;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }

        }

        public PartPackages GetPartPackages(DSPart part)
        {
            if (part == null)
            {
                throw new EngineeringException("Part can't be null");
            }
            IDataReader rdr = null;
            PartPackage oPart;
            PartPackages rPartPackages = new PartPackages();
            try
            {
                // Unlike the all-parts version, rows here are not checked for duplicate package
                // IDs.
                rdr = m_oSelector.GetPartPackagesByPart(part.ID);
                while (rdr.Read())
                {
                    oPart = new PartPackage(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString());
                    oPart.ModelRevision = m_oSelectedModelRevision;
                    rPartPackages.Add(oPart);
                }
                rdr.Close();
                rdr = null;
                return rPartPackages;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
        }

        public PartPackages GetPartPackages(DSPartType partType)
        {
            if (partType == null)
            {
                throw new EngineeringException("PartType can't be null");
            }
            IDataReader rdr = null;
            PartPackage oPart;
            PartPackages rPartPackages = new PartPackages();
            try
            {
                // Filters packages by part type ID in a single query rather than going through the
                // parts of that type.
                rdr = m_oSelector.GetPartPackagesByPartType(partType.ID);
                while (rdr.Read())
                {
                    oPart = new PartPackage(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString());
                    oPart.ModelRevision = m_oSelectedModelRevision;
                    rPartPackages.Add(oPart);
                }
                rdr.Close();
                rdr = null;
                return rPartPackages;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
        }

        public PartPackages GetPartPackages(int EngineeringInstrumentID)
        {
            PartPackages rPartPackages;
            IDataReader rdr = null;
            PartPackage oPartPackage;
            int iFirmwareID = Constants.ID_UNDEFINED;
            int iFirmwareRevision = Constants.ID_UNDEFINED;
            int iPlatformID = Constants.ID_UNDEFINED;
            int iModelRevisionID = Constants.ID_UNDEFINED;
            int iHardwareConfigurationID = Constants.ID_UNDEFINED;

            // Only negative IDs are rejected, so zero proceeds to the lookup.
            if (EngineeringInstrumentID < 0)
            {
                throw new EngineeringException("EngineeringInstrumentID must be greater than zero");
            }

            // get the identity fields of the Engineering Instrument so that we can search on them.
            GetIdentityFieldsFromEngineeringInstrumentID(
                EngineeringInstrumentID,
                ref iFirmwareID,
                ref iFirmwareRevision,
                ref iPlatformID,
                ref iModelRevisionID,
                ref iHardwareConfigurationID);
            ModelRevision oModelRevision;
            // Uses the cached full list and loads it from the data source on first use.
            ModelRevisions oModelRevisions = GetAllModelRevisions();
            // GetByKey throws EngineeringException if the instrument's model revision ID is not in
            // the full list, so in that case no package query runs.
            oModelRevision = oModelRevisions.GetByKey(iModelRevisionID);


            try
            {
                rPartPackages = new PartPackages();
                rdr = m_oSelector.GetPartPackagesByEngineeringInstrumentID(EngineeringInstrumentID);
                while (rdr.Read())
                {
                    oPartPackage = new PartPackage(
                        Convert.ToInt32(rdr["ID"], CultureInfo.InvariantCulture),
                        rdr["NAME"].ToString());
                    // Packages here take the instrument's model revision, not the selected one.
                    oPartPackage.ModelRevision = oModelRevision;
                    rPartPackages.Add(oPartPackage);
                }
                rdr.Close();
                rdr = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                }
            }
            return rPartPackages;
        }

        public FirmwareConfig GetFirmwareConfig()
        {
            // All four selections are needed because each one supplies a field of the firmware
            // config.
            if (m_oSelectedPlatform == null||
                m_oSelectedPlatformRevision == null ||
                m_oSelectedFirmware == null ||
                m_oSelectedFirmwareDatabaseVersion == null)
            {
                throw new EngineeringException("Platform, PlatformRevision, Firmware, and FirmwareRevision must be set");
            }

            FirmwareConfig FWConfig = new FirmwareConfig();

            // PlatformID and FirmwareID receive the Version numbers of the selected platform and
            // firmware, not their IDs.
            FWConfig.PlatformID = m_oSelectedPlatform.Version;
            // Revision Version strings are parsed as integers. For example, "7" gives 7, while an
            // empty or non-numeric string throws FormatException.
            FWConfig.PlatformVersion = Convert.ToInt32(m_oSelectedPlatformRevision.Version, CultureInfo.InvariantCulture);
            FWConfig.FirmwareID = m_oSelectedFirmware.Version;
            FWConfig.FirmwareDatabaseVersion = Convert.ToInt32(m_oSelectedFirmwareDatabaseVersion.Version, CultureInfo.InvariantCulture);
            return FWConfig;
        }

        public IEngineeringInstrumentConfig GetEngineeringConfig()
        {
            // The firmware config is built first, so a missing platform or firmware selection is
            // reported before the ModelRevision check.
            FirmwareConfig FWConfig = GetFirmwareConfig();
            int i;
            EngineeringInstrumentConfigElectricalModel oConfigElectricalModel;
            EngineeringInstrumentConfigAcousticModel oConfigAcousticModel;

            if (this.m_oSelectedModelRevision == null)
            {
                throw new EngineeringException("ModelRevision must first be set");
            }

            // there are PartPackages, hence we need to make an AM
            if (m_oSelectedPartPackages.Count > 0)
            {
                // A shell is required only when packages are present.
                if (m_oSelectedShell == null)
                {
                    throw new EngineeringException("Shell must be set first or remove the PartPackages");
                }

                oConfigAcousticModel = new EngineeringInstrumentConfigAcousticModel();
                oConfigAcousticModel.FirmwareConfig = FWConfig;
                oConfigAcousticModel.ModelRevisionId = this.m_oSelectedModelRevision.ID;
                // Each selected package's ID is added in list order.
                for (i = 0; i < this.m_oSelectedPartPackages.Count; i++)
                {
                    oConfigAcousticModel.ModelPartPackageIds.Add(m_oSelectedPartPackages[i].ID);
                }
                return oConfigAcousticModel;
            }

            // no PartPackages, so make an EM
            oConfigElectricalModel = new EngineeringInstrumentConfigElectricalModel();
            oConfigElectricalModel.FirmwareConfig = FWConfig;
            oConfigElectricalModel.ModelRevisionId = this.m_oSelectedModelRevision.ID;

            return oConfigElectricalModel;
        }

        /// <summary>
        /// Rebuilds a config from a stored instrument alone and ignores every selection field. It
        /// always returns an acoustic model, even when the instrument has no packages.
        /// </summary>
        public IEngineeringInstrumentConfig GetEngineeringConfig(int EngineeringInstrumentID)
        {
            EngineeringInstrumentConfigAcousticModel oConfigAcousticModel;
            FirmwareConfig oFirmwareConfig;
            ShellCode oShellCode;
            PartPackages oPartPackages;
            int iFirmwareID = Constants.ID_UNDEFINED;
            int iFirmwareRevision = Constants.ID_UNDEFINED;
            int iPlatformID = Constants.ID_UNDEFINED;
            int iModelRevisionID = Constants.ID_UNDEFINED;
            int iHardwareConfigurationID = Constants.ID_UNDEFINED;
            int iPlatformRevisionID = Constants.ID_UNDEFINED;

            // get the identity fields of the Engineering Instrument so that we can search on them.
            oShellCode = LookupShellCode(EngineeringInstrumentID);
            // The shell code is fetched before the identity fields. Negative instrument IDs are
            // only rejected later, inside GetPartPackages.
            GetIdentityFieldsFromEngineeringInstrumentID(
                EngineeringInstrumentID,
                ref iFirmwareID,
                ref iFirmwareRevision,
                ref iPlatformID,
                ref iModelRevisionID,
                ref iHardwareConfigurationID);

            // The platform version number comes from EngineeringInstrumentBuilder, using the
            // firmware ID, firmware revision and platform ID just looked up.
            iPlatformRevisionID = EngineeringInstrumentBuilder.GetPlatformRevisionFromConfigFile(iFirmwareID, iFirmwareRevision, iPlatformID);

            // This repeats the identity lookup for the same instrument ID and also rejects
            // negative IDs.
            oPartPackages = GetPartPackages(EngineeringInstrumentID);

            oConfigAcousticModel = new EngineeringInstrumentConfigAcousticModel();
            oFirmwareConfig = new FirmwareConfig();
            // Here PlatformID and FirmwareID carry the looked-up identity values directly, whereas
            // GetFirmwareConfig fills them from Version numbers.
            oFirmwareConfig.PlatformID = iPlatformID;
            oFirmwareConfig.FirmwareID = iFirmwareID;
            oFirmwareConfig.FirmwareDatabaseVersion = iFirmwareRevision;
            oFirmwareConfig.PlatformVersion = iPlatformRevisionID;
            oConfigAcousticModel.FirmwareConfig = oFirmwareConfig;
            oConfigAcousticModel.ModelRevisionId = iModelRevisionID;
            oConfigAcousticModel.ShellCode = oShellCode;
            foreach (PartPackage oPackage in oPartPackages)
            {
                oConfigAcousticModel.ModelPartPackageIds.Add(oPackage.ID);
            }

            return oConfigAcousticModel;
        }
        
        private ShellCode LookupShellCode(int EngineeringInstrumentID)
        {
            // Each call creates a new builder-data accessor, which is not kept in a field.
            IEngineeringBuilderData oSelector = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            ShellCode oShell = oSelector.LocateShellCode(EngineeringInstrumentID);
            oSelector = null;
            return oShell;
        }

        /// <summary>
        /// The ref arguments are passed on to the lookup, which overwrites whatever the caller
        /// stored in them.
        /// </summary>
        private void GetIdentityFieldsFromEngineeringInstrumentID(int EngineeringInstrumentID,
            ref int FirmwareID,
            ref int FirmwareRevision,
            ref int PlatformID,
            ref int ModelRevisionID,
            ref int HardwareConfigurationID)
        {
            // Like LookupShellCode, each call obtains a fresh builder-data accessor.
            IEngineeringBuilderData oSelector = (IEngineeringBuilderData)new EngineeringDataFactory().Create("IEngineeringBuilderData");
            bool bIsSuccess = oSelector.EngineeringIDToIdentityFields(EngineeringInstrumentID,
                ref FirmwareID,
                ref FirmwareRevision,
                ref PlatformID,
                ref ModelRevisionID,
                ref HardwareConfigurationID);
            oSelector = null;
        }

        private ModelRevisions GetAllModelRevisions()
        {
            IEngineeringDataServices oSelector;
            ModelRevision oModelRevision;
            IDataReader rdr=null;

            // The list is loaded once, and later calls reuse the cached instance.
            if (m_oAllModelRevisions == null)
            {
                m_oAllModelRevisions = new ModelRevisions();
                // Takes its own accessor from the factory rather than using the constructor's
                // m_oSelector.
                oSelector = (IEngineeringDataServices)new EngineeringDataFactory().Create("IEngineeringDataServices");

                try
                {

                    rdr = oSelector.GetAllModelRevisions();

                    while (rdr.Read())
                    {
                        // Reads columns by position: column 0 is the ID and column 1 is the name.
                        oModelRevision = new ModelRevision(Convert.ToInt32(rdr[0], CultureInfo.InvariantCulture), rdr[1].ToString());
                        m_oAllModelRevisions.Add(oModelRevision);
                    }

                    rdr.Close();
                    rdr = null;
                }
                finally
                {
                    if (rdr != null)
                    {
                        rdr.Close();
                    }
                }
            }
            return m_oAllModelRevisions;
        }
    }
}
