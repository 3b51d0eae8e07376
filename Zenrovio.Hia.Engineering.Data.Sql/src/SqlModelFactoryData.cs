/*
 * Runs read-only lookups over the engineering model database for instruments, their firmware and
 * hardware configurations, model measurement sets, scalars, receivers and acoustic plumbing items.
 * Each public method formats one of the constant query templates, using invariant-culture numbers
 * and quote-doubled strings, and passes the SQL text to CreateDataReader or ExecuteScalarQuery
 * from the base class. Methods that return IDataReader hand an open reader to the caller, who owns
 * it and must close it. The id, gain and plumbing methods read their rows and close the reader
 * themselves. Plumbing rows are mapped by column name through PopulateOneAcousticPlumbingItem, and
 * GetAvailableAcousticPlumbingItems keeps its results in a process-wide static cache that starts
 * with one preset entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Engineering;
using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;
using System.Reflection;

namespace Zenrovio.Hia.Engineering.Data.Sql
{
    /// <summary>
    /// SQL implementation of the IModelFactoryData interface.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlModelFactoryData : SqlGenericDataBase, IModelFactoryData
    {
        #region Generic Queries
        /// <summary>
        /// Template for GetScalars, where {0} is the engineering instrument id. It follows the
        /// instrument to its instrument configuration, firmware configuration and model revision,
        /// then selects every scalar mapped to that revision through MODELREVISIONSCALARMAP.
        /// MEASUREMENTUNIT adds no column; joining it only drops scalars whose unit row is missing.
        /// The query has no DISTINCT, so a scalar mapped twice to the same revision comes back
        /// twice.
        /// </summary>
        private const string LOCATE_SCALARS_QUERY = 
            @"SELECT MODELMEASUREMENTSCALAR.ID, MODELMEASUREMENTTYPE.ID AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION, MODELMEASUREMENTSCALAR.VALUE, 
 MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSCALAR.VERSION FROM MODELMEASUREMENTTYPE, MEASUREMENTUNIT, MODELMEASUREMENTSCALAR, MODELREVISIONSCALARMAP, 
 ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, MODELREVISION WHERE MODELMEASUREMENTSCALAR.ID=MODELREVISIONSCALARMAP.MODELMEASUREMENTSCALAR 
 AND MEASUREMENTUNIT.ID=MODELMEASUREMENTSCALAR.MEASUREMENTUNIT 
 AND MODELMEASUREMENTTYPE.ID=MODELMEASUREMENTSCALAR.MODELMEASUREMENTTYPE 
 AND ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION=INSTRUMENTCONFIGURATION.ID 
 AND INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION=FIRMWARECONFIGURATION.ID 
 AND FIRMWARECONFIGURATION.MODELREVISION=MODELREVISION.ID 
 AND MODELREVISIONSCALARMAP.MODELREVISION=MODELREVISION.ID 
 AND ENGINEERINGINSTRUMENT.ID={0}";

        /// <summary>
        /// Template for GetScalarsByIndentifyFields. Its only placeholder is {0}, the model
        /// revision id, so scalars are chosen by revision alone and no instrument, firmware or
        /// platform table takes part. DISTINCT folds the duplicate rows that repeated scalar
        /// mappings would otherwise produce.
        /// </summary>
        private const string LOCATE_SCALARS_BY_IDENTITY_QUERY = 
            @"SELECT DISTINCT MODELMEASUREMENTSCALAR.ID, MODELMEASUREMENTTYPE.ID AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION, MODELMEASUREMENTSCALAR.VALUE, 
 MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSCALAR.VERSION FROM MODELMEASUREMENTTYPE, MEASUREMENTUNIT, MODELMEASUREMENTSCALAR, MODELREVISIONSCALARMAP, 
 MODELREVISION WHERE MODELMEASUREMENTSCALAR.ID=MODELREVISIONSCALARMAP.MODELMEASUREMENTSCALAR 
 AND MEASUREMENTUNIT.ID=MODELMEASUREMENTSCALAR.MEASUREMENTUNIT 
 AND MODELMEASUREMENTTYPE.ID=MODELMEASUREMENTSCALAR.MODELMEASUREMENTTYPE 
 AND MODELREVISION.ID = {0}";

        /// <summary>
        /// Template for GetModelMeasurementSets, where {0} is the engineering instrument id. It
        /// follows the same chain to the model revision, then selects the measurement sets mapped
        /// to that revision through MODELPARTPACKAGEMEASURESETMAP, along with the type name. The
        /// map row id is one of the selected columns, so a set mapped to several packages still
        /// appears once per mapping despite DISTINCT.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_QUERY = 
            @"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID AS MODELPARTPACKAGEMEASURESETMAP, 
 MODELMEASUREMENTSET.NAME, MODELMEASUREMENTSET.MODELMEASUREMENTTYPE AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION, 
 MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSET.VERSION FROM ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, MODELREVISION, 
 MODELMEASUREMENTSET, MODELMEASUREMENTTYPE, MODELPARTPACKAGEMEASURESETMAP WHERE ENGINEERINGINSTRUMENT.ID={0} 
 AND ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION=INSTRUMENTCONFIGURATION.ID 
 AND INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION=FIRMWARECONFIGURATION.ID 
 AND FIRMWARECONFIGURATION.MODELREVISION=MODELREVISION.ID 
 AND MODELMEASUREMENTSET.ID=MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET 
 AND MODELMEASUREMENTSET.MODELMEASUREMENTTYPE = MODELMEASUREMENTTYPE.ID 
 AND MODELREVISION.ID=MODELPARTPACKAGEMEASURESETMAP.MODELREVISION ";

        /// <summary>
        /// Template for GetModelMeasurementSetsByIndentifyFields. {0} and {2} receive integer ids
        /// but sit inside quotes, so they are compared as text with FIRMWARE.VERSION and
        /// DSPPLATFORM.VERSION. {1} and {3} receive revision strings that have already been
        /// quote-doubled, and {4} is the model revision id. Sets must be mapped to that revision,
        /// and the revision must belong to a firmware configuration whose firmware and platform
        /// match.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_BY_IDENTITY_QUERY = 
            @"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID AS MODELPARTPACKAGEMEASURESETMAP, 
 MODELMEASUREMENTSET.NAME, MODELMEASUREMENTSET.MODELMEASUREMENTTYPE AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION, 
 MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSET.VERSION FROM INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, MODELREVISION, MODELMEASUREMENTSET, 
 MODELMEASUREMENTTYPE, MODELPARTPACKAGEMEASURESETMAP, HARDWARECONFIGITEM, 
 PLATFORMREVISION, DSPPLATFORM, FIRMWARE, FIRMWAREREVISION WHERE INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION=FIRMWARECONFIGURATION.ID 
 AND FIRMWARECONFIGURATION.MODELREVISION=MODELREVISION.ID 
 AND MODELMEASUREMENTSET.ID=MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET 
 AND MODELMEASUREMENTSET.MODELMEASUREMENTTYPE = MODELMEASUREMENTTYPE.ID 
 AND MODELREVISION.ID=MODELPARTPACKAGEMEASURESETMAP.MODELREVISION 
 AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM 
 AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE 
 AND FIRMWARE.PLATFORM = DSPPLATFORM.ID 
 AND FIRMWAREREVISION.ID = FIRMWARECONFIGURATION.FIRMWAREREVISION 
 AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION 
 AND FIRMWARE.VERSION = '{0}' AND FIRMWAREREVISION.VERSION = '{1}' 
 AND DSPPLATFORM.VERSION = '{2}' AND PLATFORMREVISION.VERSION = '{3}' 
 AND MODELREVISION.ID = {4} ";

        /// <summary>
        /// This template is never executed on its own. GetModelMeasurementSets_ElectricalUseCase
        /// formats it and places the resulting SELECT text inside the IN list of another query,
        /// where it runs as a subquery. {0} is the platform id, compared as text with
        /// DSPPLATFORM.VERSION, and {1} is the escaped platform revision. The inner GROUP BY with
        /// HAVING COUNT(*) = 1 keeps only packages that have exactly one item joined to a
        /// MODELPART, so packages with several parts are left out.
        /// </summary>
        private const string LOCATE_MODELPARTPACKAGEID_FROM_PLATFORMREVISION =
@"SELECT MODELPARTPACKAGE.ID FROM MODELPARTPACKAGE, MODELPARTPLATFORMREVMAP, MODELPARTPACKAGEITEM, PLATFORMREVISION, DSPPLATFORM WHERE MODELPARTPLATFORMREVMAP.PLATFORMREVISION = PLATFORMREVISION.ID 
 AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM 
 AND DSPPLATFORM.VERSION = '{0}' 
 AND PLATFORMREVISION.VERSION = '{1}' 
 AND MODELPARTPLATFORMREVMAP.MODELPART = MODELPARTPACKAGEITEM.PART 
 AND MODELPARTPACKAGE.ID = MODELPARTPACKAGEITEM.MODELPARTPACKAGE 
 AND MODELPARTPACKAGE.ID IN ( 
    SELECT MODELPARTPACKAGE.ID 
    FROM MODELPARTPACKAGE, MODELPARTPACKAGEITEM, MODELPART 
    WHERE MODELPARTPACKAGE.ID = MODELPARTPACKAGEITEM.MODELPARTPACKAGE 
      AND MODELPART.ID = MODELPARTPACKAGEITEM.PART 
    GROUP BY MODELPARTPACKAGE.ID 
    HAVING  COUNT(*) = 1)";

        /// <summary>
        /// The identity query above plus one more filter: {5} goes inside IN (...) and is either a
        /// comma-separated list of model part package ids or a complete subquery. Callers never
        /// leave {5} empty. When there are no packages they pass -1, which matches no package and
        /// produces an empty result.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_BY_IDENTITY_PARTS_LIMIT_QUERY = 
            @"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID AS MODELPARTPACKAGEMEASURESETMAP, MODELMEASUREMENTSET.NAME, 
 MODELMEASUREMENTSET.MODELMEASUREMENTTYPE AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION, 
 MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSET.VERSION FROM INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, MODELREVISION, MODELMEASUREMENTSET, 
 MODELMEASUREMENTTYPE, MODELPARTPACKAGEMEASURESETMAP, HARDWARECONFIGITEM, 
 PLATFORMREVISION, FIRMWAREREVISION, FIRMWARE, DSPPLATFORM WHERE INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION=FIRMWARECONFIGURATION.ID 
 AND FIRMWARECONFIGURATION.MODELREVISION=MODELREVISION.ID 
 AND MODELMEASUREMENTSET.ID=MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET 
 AND MODELMEASUREMENTSET.MODELMEASUREMENTTYPE = MODELMEASUREMENTTYPE.ID 
 AND MODELREVISION.ID=MODELPARTPACKAGEMEASURESETMAP.MODELREVISION 
 AND FIRMWAREREVISION.ID = FIRMWARECONFIGURATION.FIRMWAREREVISION 
 AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION 
 AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE 
 AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM 
 AND FIRMWARE.PLATFORM = DSPPLATFORM.ID 
 AND FIRMWARE.VERSION = '{0}' 
 AND FIRMWAREREVISION.VERSION = '{1}' 
 AND DSPPLATFORM.VERSION = '{2}' 
 AND PLATFORMREVISION.VERSION = '{3}' 
 AND MODELREVISION.ID = {4} 
 AND MODELPARTPACKAGEMEASURESETMAP.MODELPARTPACKAGE in ({5}) ";

        /// <summary>
        /// Template for GetModelMeasurementSet, where {0} is the measurement set id. It returns
        /// each measurement's id, its KEY renamed FREQUENCY, its VALUE and the owning set. Rows are
        /// ordered by KEY, so readers see keys in ascending order.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSET_QUERY = 
            @"SELECT MODELMEASUREMENT.ID, MODELMEASUREMENT.KEY AS FREQUENCY, MODELMEASUREMENT.VALUE, 
 MODELMEASUREMENT.MODELMEASUREMENTSET FROM MODELMEASUREMENTSET, MODELMEASUREMENT WHERE MODELMEASUREMENT.MODELMEASUREMENTSET={0} 
 AND MODELMEASUREMENTSET.ID = MODELMEASUREMENT.MODELMEASUREMENTSET ORDER BY MODELMEASUREMENT.KEY";

        /// <summary>
        /// Template for GetFirmwareIDFromEngineeringInstrumentID, where {0} is the engineering
        /// instrument id. It goes from the instrument through the instrument configuration and
        /// firmware configuration to the firmware revision and its firmware. It selects FIRMWARE.ID
        /// first and FIRMWARE.NAME second.
        /// </summary>
        private const string LOCATE_FIRMWAREID_FROM_ENGINEERINGINSTRUMENTID = 
@"SELECT FIRMWARE.ID, FIRMWARE.NAME FROM ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, FIRMWARE, FIRMWAREREVISION WHERE ENGINEERINGINSTRUMENT.ID = {0} 
 AND ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION = INSTRUMENTCONFIGURATION.ID 
 AND INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION = FIRMWARECONFIGURATION.ID 
 AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE 
 AND FIRMWARECONFIGURATION.FIRMWAREREVISION = FIRMWAREREVISION.ID";

        /// <summary>
        /// Template for GetEngineeringIDFromIdentityFields, with seven placeholders. {0} (firmware
        /// id) and {2} (platform id) are compared as quoted text with the VERSION columns. {1} and
        /// {3} are escaped revision strings, and {4} is the model revision id. {5} is the hardware
        /// configuration id and {6} is the firmware feature package id, matched against an
        /// unqualified FIRMWAREFEATUREPACKAGE column. Because of DISTINCT, more than one row comes
        /// back only when more than one instrument matches.
        /// </summary>
        private const string LOCATE_ENGINEERINGINSTRUMENTID_FROM_IDENTIFY = 
            @"SELECT DISTINCT ENGINEERINGINSTRUMENT.ID FROM ENGINEERINGINSTRUMENT, INSTRUMENTCONFIGURATION, FIRMWARECONFIGURATION, 
 FIRMWARE, FIRMWAREREVISION, DSPPLATFORM, PLATFORMREVISION, 
 HARDWARECONFIGITEM, MODELREVISION WHERE FIRMWARE.VERSION = '{0}' AND FIRMWAREREVISION.VERSION = '{1}' 
 AND DSPPLATFORM.VERSION = '{2}' AND PLATFORMREVISION.VERSION = '{3}' 
 AND MODELREVISION.ID = {4} 
 AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = {5} 
 AND FIRMWAREFEATUREPACKAGE = {6} 
 AND ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION = INSTRUMENTCONFIGURATION.ID 
 AND INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION = FIRMWARECONFIGURATION.ID 
 AND INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION = HARDWARECONFIGITEM.HARDWARECONFIGURATION 
 AND FIRMWARE.ID = FIRMWAREREVISION.FIRMWARE 
 AND DSPPLATFORM.ID = PLATFORMREVISION.PLATFORM 
 AND FIRMWARE.PLATFORM = DSPPLATFORM.ID 
 AND FIRMWARECONFIGURATION.FIRMWAREREVISION = FIRMWAREREVISION.ID
AND FIRMWARECONFIGURATION.MODELREVISION = MODELREVISION.ID ";
        #endregion

        #region 2.0 Queries
        /// <summary>
        /// Template for GetModelMeasurementSets_ManufactoringUseCase, where {0} is the engineering
        /// instrument id. From the instrument configuration it reaches two things: the firmware
        /// configuration, which supplies the model revision, and the hardware configuration items,
        /// which supply the part packages. It keeps the measurement sets mapped to those packages
        /// at that revision. The INNER JOIN on MODELMEASUREMENT drops sets that have no measurement
        /// rows, and DISTINCT folds the one-row-per-measurement output of that join.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_VER2 =
@"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID 
	  AS MODELPARTPACKAGEMEASURESETMAP, MODELMEASUREMENTSET.NAME, 
	  MODELMEASUREMENTTYPE.ID AS MODELMEASUREMENTTYPE, MODELPARTPACKAGEMEASURESETMAP.MODELREVISION, 
	  MODELMEASUREMENTTYPE.NAME as TYPENAME, MODELMEASUREMENTSET.VERSION 
	FROM MODELMEASUREMENTTYPE 
		INNER JOIN MODELMEASUREMENTSET ON MODELMEASUREMENTTYPE.ID = MODELMEASUREMENTSET.MODELMEASUREMENTTYPE
		INNER JOIN MODELMEASUREMENT  ON MODELMEASUREMENTSET.ID = MODELMEASUREMENT.MODELMEASUREMENTSET
		INNER JOIN FIRMWARECONFIGURATION 
		INNER JOIN MODELPARTPACKAGEMEASURESETMAP ON MODELMEASUREMENT.MODELMEASUREMENTSET = MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET
			AND FIRMWARECONFIGURATION.MODELREVISION = MODELPARTPACKAGEMEASURESETMAP.MODELREVISION
		INNER JOIN HARDWARECONFIGITEM ON MODELPARTPACKAGEMEASURESETMAP.MODELPARTPACKAGE = HARDWARECONFIGITEM.MODELPARTPACKAGE
		INNER JOIN INSTRUMENTCONFIGURATION ON FIRMWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.FIRMWARECONFIGURATION
                  AND HARDWARECONFIGITEM.HARDWARECONFIGURATION = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION
		INNER JOIN ENGINEERINGINSTRUMENT ON INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION

	WHERE (((ENGINEERINGINSTRUMENT.ID)={0}))";

        /// <summary>
        /// Template for GetPreAmpGainByInstrumentID, where {0} is the engineering instrument id. It
        /// returns the PREAMP column of the hardware configuration used by the instrument's
        /// configuration. It returns no row when the instrument or any link in the chain is
        /// missing.
        /// </summary>
        private const string LOCATE_PREAMPGAIN_FOR_INSTRUMENT =
            @"SELECT        HARDWARECONFIGURATION.PREAMP
			FROM            HARDWARECONFIGURATION 
				INNER JOIN INSTRUMENTCONFIGURATION ON HARDWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION 
				INNER JOIN ENGINEERINGINSTRUMENT ON INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
			WHERE        ((ENGINEERINGINSTRUMENT.ID) = {0})";

        /// <summary>
        /// Template for GetDecimationFilterGainByInstrumentID. It follows the same chain as the
        /// preamp query, from the instrument's configuration to its hardware configuration, and
        /// returns DECIMATIONFILTER instead.
        /// </summary>
        private const string LOCATE_DECIMATIONFILTER_FOR_INSTRUMENT =
            @"SELECT        HARDWARECONFIGURATION.DECIMATIONFILTER
			FROM            HARDWARECONFIGURATION 
				INNER JOIN INSTRUMENTCONFIGURATION ON HARDWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION 
				INNER JOIN ENGINEERINGINSTRUMENT ON INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
			WHERE        ((ENGINEERINGINSTRUMENT.ID) = {0})";

        /// <summary>
        /// Used by GetModelMeasurementSets_AcousticUseCase when a model revision is given. {0} is a
        /// comma-separated list of package ids and {1} is the model revision id. Unlike most set
        /// queries here, it returns no TYPENAME or VERSION column, so code reading this result must
        /// not expect them.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_ACOUSTIC =
            @"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID AS MODELPARTPACKAGEMEASURESETMAP, 
 MODELMEASUREMENTSET.NAME, MODELMEASUREMENTSET.MODELMEASUREMENTTYPE AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION FROM MODELPARTPACKAGEMEASURESETMAP, MODELMEASUREMENTSET, 
 MODELREVISION WHERE MODELMEASUREMENTSET.ID = MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET 
 AND MODELREVISION.ID = MODELPARTPACKAGEMEASURESETMAP.MODELREVISION 
 AND MODELPARTPACKAGEMEASURESETMAP.MODELPARTPACKAGE IN ({0}) 
 AND MODELPARTPACKAGEMEASURESETMAP.MODELREVISION = ({1})";

        /// <summary>
        /// Used when the acoustic caller has no model revision. {0} fills both the outer IN list
        /// and the subquery, so both refer to the same packages. The subquery picks
        /// MAX(MODELREVISION.ID) among the revisions mapped to those packages. For example,
        /// mappings at revisions 3 and 5 return only the sets mapped at 5. When nothing is mapped,
        /// MAX yields NULL, the equality never holds, and the result is empty.
        /// </summary>
        private const string LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_ACOUSTIC_NOMODELREVISION =
            @"SELECT DISTINCT MODELMEASUREMENTSET.ID, MODELPARTPACKAGEMEASURESETMAP.ID AS MODELPARTPACKAGEMEASURESETMAP, 
 MODELMEASUREMENTSET.NAME, MODELMEASUREMENTSET.MODELMEASUREMENTTYPE AS MODELMEASUREMENTTYPE, 
 MODELREVISION.ID AS MODELREVISION FROM MODELPARTPACKAGEMEASURESETMAP, MODELMEASUREMENTSET, 
 MODELMEASUREMENTTYPE, MODELREVISION WHERE MODELMEASUREMENTSET.ID = MODELPARTPACKAGEMEASURESETMAP.MODELMEASUREMENTSET 
 AND MODELREVISION.ID = MODELPARTPACKAGEMEASURESETMAP.MODELREVISION 
 AND MODELPARTPACKAGEMEASURESETMAP.MODELPARTPACKAGE IN ({0}) 
 AND MODELPARTPACKAGEMEASURESETMAP.MODELREVISION = ( 
  SELECT MAX(MODELREVISION.ID) 
  FROM MODELREVISION, MODELPARTPACKAGEMEASURESETMAP 
  WHERE MODELREVISION.ID = MODELPARTPACKAGEMEASURESETMAP.MODELREVISION 
  AND MODELPARTPACKAGEMEASURESETMAP.MODELPARTPACKAGE IN ({0}) )";

        /// <summary>
        /// Template for GetModelMeasurementSetsByHardwareConfig. {0} is the hardware configuration
        /// id and {1} is the model revision id, and each is used twice. Sets are reached through
        /// the configuration's hardware items and their part packages. No package or map column is
        /// selected, so DISTINCT leaves one row per set even when several packages map the same
        /// set.
        /// </summary>
        private const string LOCATE_MEASUREMENTSETS_BY_HARDWARECONFIGURATIONID =
 @"SELECT DISTINCT MMS.ID,  MMS.NAME, MMS.MODELMEASUREMENTTYPE as MODELMEASUREMENTTYPE, 
 MR.ID AS MODELREVISION, 
 MMT.NAME as TYPENAME, MMS.VERSION FROM HARDWARECONFIGURATION HC, HARDWARECONFIGITEM HCI, MODELPARTPACKAGE MPP, 
 MODELPARTPACKAGEMEASURESETMAP MPPMSM, MODELMEASUREMENTTYPE MMT, MODELMEASUREMENTSET MMS, 
 MODELREVISION MR WHERE HC.ID = {0} 
 AND HCI.HARDWARECONFIGURATION = {0} 
 AND HCI.HARDWARECONFIGURATION = HC.ID 
 AND HCI.MODELPARTPACKAGE = MPP.ID 
 AND MPPMSM.MODELPARTPACKAGE = MPP.ID 
 AND HCI.MODELPARTPACKAGE = MPPMSM.MODELPARTPACKAGE 
 AND MPPMSM.MODELMEASUREMENTSET = MMS.ID 
 AND MMS.MODELMEASUREMENTTYPE = MMT.ID 
 AND MR.ID = {1} 
 AND MPPMSM.MODELREVISION = {1} 
 AND MR.ID = MPPMSM.MODELREVISION ";

        /// <summary>
        /// Template for GetReceiverByInstrumentID, where {0} is the engineering instrument id. It
        /// picks model parts with MODELPARTTYPE 1 that are the primary part of a package listed in
        /// the instrument's hardware configuration items. It returns the part id, part name and
        /// package name; callers read only the first column.
        /// </summary>
        private const string LOCATE_RECEIVER_BY_ENGINEERINGINSTRUMENTID =
@"SELECT MP.ID, MP.NAME, MPP.NAME as PACKAGENAME FROM ENGINEERINGINSTRUMENT EI, INSTRUMENTCONFIGURATION IC, 
 HARDWARECONFIGITEM HCI, MODELPARTPACKAGEITEM MPPI, 
 MODELPART MP, MODELPARTPACKAGE MPP WHERE MPPI.PART = MP.ID 
 AND MP.ID = MPP.PRIMARYMODELPART 
 AND MPPI.MODELPARTPACKAGE = MPP.ID 
 AND HCI.MODELPARTPACKAGE = MPP.ID 
 AND IC.HARDWARECONFIGURATION = HCI.HARDWARECONFIGURATION 
 AND EI.INSTRUMENTCONFIGURATION = IC.ID 
 AND MP.MODELPARTTYPE=1 
 AND EI.ID={0} ";

        /// <summary>
        /// Same selection as the instrument-based receiver query, but it starts directly from
        /// HARDWARECONFIGITEM, with {0} as the hardware configuration id, instead of from an
        /// instrument.
        /// </summary>
        private const string LOCATE_RECEIVER_BY_HARDWARECONFIGURATIONID =
            @"SELECT MP.ID, MP.NAME, MPP.NAME as PACKAGENAME FROM HARDWARECONFIGITEM HCI, MODELPARTPACKAGEITEM MPPI, 
 MODELPART MP, MODELPARTPACKAGE MPP WHERE MPPI.PART = MP.ID 
 AND MP.ID = MPP.PRIMARYMODELPART 
 AND MPPI.MODELPARTPACKAGE = MPP.ID 
 AND HCI.MODELPARTPACKAGE = MPP.ID 
 AND MP.MODELPARTTYPE=1 
 AND HCI.HARDWARECONFIGURATION={0} ";

        /// <summary>
        /// Template for GetReceiverByPartPackages, where {0} is a comma-separated list of package
        /// ids. It returns the type-1 primary part of those packages. Unlike the other two receiver
        /// queries, it does not require a MODELPARTPACKAGEITEM row.
        /// </summary>
        private const string LOCATE_RECEIVER_BY_MODELPARTPACKAGES =
            @"SELECT MP.ID, MP.NAME, MPP.NAME as PACKAGENAME FROM MODELPARTPACKAGE as MPP, MODELPART MP WHERE MPP.ID in ({0}) 
 AND MPP.PRIMARYMODELPART = MP.ID 
 AND MP.MODELPARTTYPE = 1 ";

        /// <summary>
        /// Template for GetAvailableAcousticPlumbingItems. {0} is the engineering instrument id and
        /// {1} is the escaped firmware configuration string, used in both range checks. Items come
        /// from ACOUSTICPLUMBINGITEMMAP for the instrument's hardware configuration. An empty or
        /// NULL bound always passes, so an item with no parameter set, whose left-joined columns
        /// are NULL, is kept. Non-empty bounds compare as strings, not numbers, so '5.10' sorts
        /// before '5.9'. An item with several matching parameter sets produces one row per set.
        /// </summary>
        private const string LOCATE_AVAILABLE_ACOUSTIC_PLUMBING_ITEMS =
@"
			SELECT ACOUSTICPLUMBINGITEM.*,  
				   ACOUSTICPLUMBINGPARAMETERSET.PARAMETERSETXML,
				   ACOUSTICPLUMBINGITEMCATEGORY.STRINGKEY AS CATEGORYSTRINGKEY
			FROM ACOUSTICPLUMBINGITEM
				 INNER JOIN ACOUSTICPLUMBINGITEMCATEGORY	ON ACOUSTICPLUMBINGITEMCATEGORY.ID = ACOUSTICPLUMBINGITEM.ACOUSTICPLUMBINGITEMCATEGORY     
				 INNER JOIN ACOUSTICPLUMBINGITEMMAP ON ACOUSTICPLUMBINGITEM.ID = ACOUSTICPLUMBINGITEMMAP.ACOUSTICPLUMBINGITEM
				 INNER JOIN HARDWARECONFIGURATION ON HARDWARECONFIGURATION.ID = ACOUSTICPLUMBINGITEMMAP.HARDWARECONFIGURATION
				 INNER JOIN INSTRUMENTCONFIGURATION	ON HARDWARECONFIGURATION.ID = INSTRUMENTCONFIGURATION.HARDWARECONFIGURATION
				 INNER JOIN ENGINEERINGINSTRUMENT ON INSTRUMENTCONFIGURATION.ID = ENGINEERINGINSTRUMENT.INSTRUMENTCONFIGURATION
				 LEFT JOIN ACOUSTICPLUMBINGPARAMETERSETMAP ON ACOUSTICPLUMBINGITEM.ID = ACOUSTICPLUMBINGPARAMETERSETMAP.ACOUSTICPLUMBINGITEM
				 LEFT JOIN ACOUSTICPLUMBINGPARAMETERSET ON ACOUSTICPLUMBINGPARAMETERSET.ID = ACOUSTICPLUMBINGPARAMETERSETMAP.ACOUSTICPLUMBINGPARAMETERSET
			WHERE ENGINEERINGINSTRUMENT.ID = {0} 
			AND (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN <= '{1}' 
				Or ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN = '' 
				Or ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN Is Null) 
			AND (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX >= '{1}' 
				Or ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX = '' 
				Or ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX Is Null)
			ORDER BY ACOUSTICPLUMBINGITEM.DISPLAYORDER
		  ";

        /// <summary>
        /// Template for GetAcousticPlumbingItemFilterData, where {0} is the plumbing item id. It
        /// returns the KEY and VALUE measurements of the item's MODELMEASUREMENTSET, ordered by
        /// KEY.
        /// </summary>
        private const string LOCATE_ACOUSTIC_PLUMBING_ITEM_FILTER_DATA =
                  @"
			SELECT DISTINCT
				  ACOUSTICPLUMBINGITEM.ID, 
				  ACOUSTICPLUMBINGITEM.MODELMEASUREMENTSET, 
				  MODELMEASUREMENT.KEY, MODELMEASUREMENT.VALUE
			FROM  ACOUSTICPLUMBINGITEM, MODELMEASUREMENT
			WHERE ACOUSTICPLUMBINGITEM.MODELMEASUREMENTSET = MODELMEASUREMENT.MODELMEASUREMENTSET
			AND   ACOUSTICPLUMBINGITEM.ID = {0}
			ORDER BY MODELMEASUREMENT.KEY
		";

        /// <summary>
        /// Template for GetAcousticPlumbingItem. {0} is the item id and {1} is the escaped firmware
        /// configuration string. It applies the same empty, NULL or in-range rule as the
        /// available-items query, but with no instrument or hardware configuration filter. Its
        /// column names are the ones PopulateOneAcousticPlumbingItem switches on.
        /// </summary>
        private const string LOCATE_ACOUSTIC_PLUMBING_ITEM_DATA =
                  @"
			SELECT ACOUSTICPLUMBINGITEM.*, 
					ACOUSTICPLUMBINGITEMCATEGORY.STRINGKEY AS CATEGORYSTRINGKEY, 
					ACOUSTICPLUMBINGPARAMETERSET.PARAMETERSETXML
				FROM ACOUSTICPLUMBINGITEMCATEGORY
				INNER JOIN ACOUSTICPLUMBINGITEM 
					ON ACOUSTICPLUMBINGITEMCATEGORY.ID = ACOUSTICPLUMBINGITEM.ACOUSTICPLUMBINGITEMCATEGORY  
				LEFT JOIN ACOUSTICPLUMBINGPARAMETERSETMAP 
					ON ACOUSTICPLUMBINGITEM.ID = ACOUSTICPLUMBINGPARAMETERSETMAP.ACOUSTICPLUMBINGITEM
				LEFT JOIN ACOUSTICPLUMBINGPARAMETERSET 
					ON ACOUSTICPLUMBINGPARAMETERSET.ID = ACOUSTICPLUMBINGPARAMETERSETMAP.ACOUSTICPLUMBINGPARAMETERSET
				WHERE (((ACOUSTICPLUMBINGITEM.ID)={0}) 
				AND ((ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN)<='{1}' 
				Or (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN)=''    
				Or (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMIN) Is Null) 
				AND ((ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX)>='{1}' 
				Or (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX)='' 
				Or (ACOUSTICPLUMBINGPARAMETERSET.FWCONFIGMAX) Is Null))
			";

        /// <summary>
        /// Template for GetAdrsParameters, where {0} is the plumbing item id. It returns KEY and
        /// VALUE pairs from the item's ADRSMODELMEASUREMENTSET, ordered by KEY. An item whose ADRS
        /// set is NULL matches no measurement rows and returns nothing.
        /// </summary>
        private const string LOCATE_ADRS_PARAMETERS =
        @"
			SELECT MODELMEASUREMENT.KEY, 
				   MODELMEASUREMENT.VALUE
			FROM  ACOUSTICPLUMBINGITEM, MODELMEASUREMENT
			WHERE ACOUSTICPLUMBINGITEM.ADRSMODELMEASUREMENTSET = MODELMEASUREMENT.MODELMEASUREMENTSET
				   AND   ACOUSTICPLUMBINGITEM.ID = {0}
			ORDER BY MODELMEASUREMENT.KEY
		";

        #endregion



        /// <summary>
        /// Retrieves a list of all the scalars for the given engineering instrument.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The unique identifier of the engineering instrument for which scalars will be retrieved.</param>
        /// <returns>A data reader containing the scalars.</returns>
        public IDataReader GetScalars(int EngineeringInstrumentID)
        {
            // Integers are formatted with the invariant culture so the SQL text never depends on
            // the current thread culture. The reader is returned open; the caller owns it and must
            // close it.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_SCALARS_QUERY, EngineeringInstrumentID);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves the list of measurement sets for the engineering instrument specified.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The unique identifier of the engineering instrument for which measurement sets will be retrieved.</param>
        /// <returns>A data reader containing the measurement sets.</returns>
        public IDataReader GetModelMeasurementSets(int EngineeringInstrumentID)
        {
            // The reader is returned open and holds one row per set-to-package mapping, so the
            // same set id can appear more than once.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_QUERY, EngineeringInstrumentID);
            return CreateDataReader(commandString);
        }
        /// <summary>
        /// Executes a query against a data source and returns the engineering instrument id with a given set of identity fields.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware.</param>
        /// <param name="FirmwareRevision">The firmware revision.</param>
        /// <param name="PlatformID">The ID of the platform.</param>
        /// <param name="PlatformRevision">The platform revision.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <param name="HardwareConfigurationId">The ID of the hardware configuration.</param>
        /// <param name="FirmwareFeaturePackageId">The ID of the firmware feature package.</param>
        /// <returns> An engineering instrument id representing the engineering instrument retrieved.</returns>
        public int GetEngineeringIDFromIdentityFields(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID, int HardwareConfigurationId, int FirmwareFeaturePackageId)
        {
            // -1 is a sentinel that remains when ExecuteScalarQuery returns null. Any negative
            // result, whether the sentinel or a stored value, ends in the exception below, so
            // callers never receive a negative id.
            int ret = -1;
            object observed;
            // Revision strings go through EscapeSqlLiteral because the template puts them between
            // quotes. FirmwareID and PlatformID, although integers, are also quoted and compared
            // as text with VERSION columns.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_ENGINEERINGINSTRUMENTID_FROM_IDENTIFY, FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), ModelRevisionID, HardwareConfigurationId, FirmwareFeaturePackageId);
            observed = ExecuteScalarQuery(commandString);
            if (observed != null)
            {
                // Convert.ToInt32 goes through IConvertible, so an Int64 or Decimal result from
                // the provider also converts. A DBNull value would throw InvalidCastException.
                ret = Convert.ToInt32(observed, CultureInfo.InvariantCulture);
            }
            if (ret < 0)
            {
                throw new EngineeringException("Unable to locate matching EngineeringInstrumentID from identity fields");
            }
            return ret;
        }

        /// <summary>
        /// Executes a query against a data source and returns the firmware ID with a given engineering instrument id.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The ID of the engineering instrument.</param>
        /// <returns> A firmware id representing the firmware retrieved.</returns>
        public int GetFirmwareIDFromEngineeringInstrumentID(int EngineeringInstrumentID)
        {
            // Same sentinel rule as the identity lookup: if no row is found, or the value is
            // negative, an EngineeringException is thrown instead of returning -1.
            int ret = -1;
            object observed;
            // The template selects FIRMWARE.ID first and FIRMWARE.NAME second. The result of
            // ExecuteScalarQuery is converted to an int below.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_FIRMWAREID_FROM_ENGINEERINGINSTRUMENTID, EngineeringInstrumentID);
            observed = ExecuteScalarQuery(commandString);
            if (observed != null)
            {
                ret = Convert.ToInt32(observed, CultureInfo.InvariantCulture);
            }
            if (ret < 0)
            {
                throw new EngineeringException("Unable to find matching FirmwareID from EngineeringInstrumentID");
            }
            return ret;
        }

        public int GetReceiverByInstrumentID(int EngineeringInstrumentID)
        {
            // Unlike the id lookups above, this method does not throw when nothing matches; it
            // returns -1 and leaves that case to the caller.
            int ret = -1;
            IDataReader oReader = null;
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_RECEIVER_BY_ENGINEERINGINSTRUMENTID, EngineeringInstrumentID);
            try
            {
                // SingleResult | SingleRow lets the provider stop after the first row. When
                // several type-1 parts match, the first row in provider order wins.
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult | CommandBehavior.SingleRow);
                if (oReader.Read())
                {
                    ret = oReader.GetInt32(0);
                }
                return ret;
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack trace intact. The
                // finally block still closes the reader on both paths, including after the return
                // above.
                throw;
            }
            finally
            {
                // oReader stays null when CreateDataReader throws before assigning it, so the
                // guard avoids calling Close on null.
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
        }

        public int GetReceiverByPartPackages(int[] PartPackages)
        {
            // Returns -1 when none of the packages has a type-1 primary part.
            int ret = -1;
            IDataReader oReader = null;
            // An empty PartPackages is replaced with -1, which matches no package, so -1 is
            // returned.
            string partPackageString = IntArrayToString(PartPackages);
            if (partPackageString == string.Empty)
            {
                partPackageString = "-1";
            }
            // For example, PartPackages {12, 40} become "12,40", and the WHERE clause reads MPP.ID
            // in (12,40).
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_RECEIVER_BY_MODELPARTPACKAGES, partPackageString);
            try
            {
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult | CommandBehavior.SingleRow);
                if (oReader.Read())
                {
                    ret = oReader.GetInt32(0);
                }
                return ret;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
        }

        /// <summary>
        /// Executes a query against a data source and returns a data reader.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware.</param>
        /// <param name="FirmwareRevision">The firmware revision.</param>
        /// <param name="PlatformID">The ID of the platform.</param>
        /// <param name="PlatformRevision">The platform revision.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <param name="PartPackageIds">The list of Model Part Package IDs.</param>
        /// <returns>A data reader containing ModelMeasurementSets.</returns>
        public IDataReader GetModelMeasurementSetsByIndentityLimitedByParts(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID, int[] PartPackageIds)
        {
            // For example, {5, 9} becomes "5,9" for the IN list in placeholder {5}. A null array
            // throws in IntArrayToString.
            string partPackageString = IntArrayToString(PartPackageIds);

            if (partPackageString == string.Empty)
            {
                // There are no parts in the instrument so return an empty set from the query
                partPackageString = "-1";
            }

            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_BY_IDENTITY_PARTS_LIMIT_QUERY,
                FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), ModelRevisionID, partPackageString);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves measurement sets with the given search criteria specified for electrical tests.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware.</param>
        /// <param name="FirmwareRevision">The firmware revision.</param>
        /// <param name="PlatformID">The ID of the platform.</param>
        /// <param name="PlatformRevision">The platform revision.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <returns> A data reader containing MeasurementSets.</returns>
        public IDataReader GetModelMeasurementSets_ElectricalUseCase(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID)
        {
            // partPackageString here holds the text of a whole SELECT, not a list of ids.
            // Formatted into {5}, it turns the IN clause into a subquery that runs in the same
            // statement. PlatformID and PlatformRevision are therefore applied both inside the
            // subquery and in the outer filter.
            string partPackageString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELPARTPACKAGEID_FROM_PLATFORMREVISION, PlatformID, EscapeSqlLiteral(PlatformRevision));

            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_BY_IDENTITY_PARTS_LIMIT_QUERY,
                FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), ModelRevisionID, partPackageString);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves measurement sets with the given search criteria specified for acoustic tests.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware.</param>
        /// <param name="FirmwareRevision">The firmware revision.</param>
        /// <param name="PlatformID">The ID of the platform.</param>
        /// <param name="PlatformRevision">The platform revision.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <param name="PartPackageIds">The list of Model Part Package IDs.</param>
        /// <returns> A data reader containing MeasurementSets.</returns>
        public IDataReader GetModelMeasurementSets_AcousticUseCase(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID, int[] PartPackageIds)
        {
            string commandString;
            // A model revision below 1 means "not specified". In that case the query picks the
            // highest revision mapped to these packages. An empty PartPackageIds is replaced
            // with -1, which matches no package.
            string partPackageString = IntArrayToString(PartPackageIds);
            if (partPackageString == string.Empty)
            {
                partPackageString = "-1";
            }
            // Both 0 and negative values take the highest-revision branch.
            if (ModelRevisionID < 1)
            {
                commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_ACOUSTIC_NOMODELREVISION, partPackageString);
            }
            else
            {
                commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_ACOUSTIC, partPackageString, ModelRevisionID);
            }
            // In both branches the reader has no TYPENAME or VERSION column, unlike the other
            // measurement-set readers.
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves measurement sets with the given search criteria specified for manufacturing tests.
        /// </summary>
        /// <param name="EngineeringInstrumentID">The ID of the engineering instrument.</param>
        /// <returns> A data reader containing MeasurementSets.</returns>
        public IDataReader GetModelMeasurementSets_ManufactoringUseCase(int EngineeringInstrumentID)
        {
            // The instrument id alone drives the selection. The model revision comes from its
            // firmware configuration, and the part packages come from its hardware configuration
            // items.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_FOR_PARTPACKAGES_VER2, EngineeringInstrumentID);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves the measurements belonging to the specified measurement set.
        /// </summary>
        /// <param name="SetID">The unique identifier of the measurement set to retrieve.</param>
        /// <returns>A data reader containing the measurements.</returns>
        public IDataReader GetModelMeasurementSet(int SetID)
        {
            // Rows arrive ordered by KEY, exposed as FREQUENCY. The caller owns the reader and
            // must close it.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSET_QUERY, SetID);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Executes a query against a data source and returns a data reader.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware.</param>
        /// <param name="FirmwareRevision">The firmware revision.</param>
        /// <param name="PlatformID">The ID of the platform.</param>
        /// <param name="PlatformRevision">The platform revision.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <returns>A data reader containing the scalars of the model revision.</returns>
        public IDataReader GetScalarsByIndentifyFields(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID)
        {
            // Scalars are chosen through LOCATE_SCALARS_BY_IDENTITY_QUERY, whose only placeholder
            // {0} receives ModelRevisionID.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_SCALARS_BY_IDENTITY_QUERY, ModelRevisionID);
            return CreateDataReader(commandString);
        }

        /// <summary>
        /// Retrieves a list of references to ModelMeasurementSets.
        /// </summary>
        /// <param name="FirmwareID">The ID of the firmware being matched for a measurement.</param>
        /// <param name="FirmwareRevision">The firmware revision being matched for a measurement.</param>
        /// <param name="PlatformID">The ID of the platform being matched for measurement.</param>
        /// <param name="PlatformRevision">The platform revision being matched for a measurement.</param>
        /// <param name="ModelRevisionID">The ID of the model revision.</param>
        /// <returns>A data reader containing the measurement sets belonging to a particular model revision.</returns>
        public IDataReader GetModelMeasurementSetsByIndentifyFields(int FirmwareID, string FirmwareRevision, int PlatformID, string PlatformRevision, int ModelRevisionID)
        {
            // Both revision strings are quote-doubled because the template wraps them in quotes.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MODELMEASUREMENTSETS_BY_IDENTITY_QUERY,
                FirmwareID, EscapeSqlLiteral(FirmwareRevision), PlatformID, EscapeSqlLiteral(PlatformRevision), ModelRevisionID);
            return CreateDataReader(commandString);
        }

        public IDataReader GetModelMeasurementSetsByHardwareConfig(int HardwareConfiguration, int ModelRevision)
        {
            // The template repeats each argument, {0} twice and {1} twice, so both comparisons see
            // the same hardware configuration and revision.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_MEASUREMENTSETS_BY_HARDWARECONFIGURATIONID, HardwareConfiguration, ModelRevision);
            return CreateDataReader(commandString);
        }

        public int GetReceiverByHardwareConfigID(int HardwareConfiguration)
        {
            // Returns -1 when the configuration has no type-1 primary part; the first matching row
            // wins when there are several.
            int ret = -1;
            IDataReader oReader = null;
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_RECEIVER_BY_HARDWARECONFIGURATIONID, HardwareConfiguration);
            try
            {
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult | CommandBehavior.SingleRow);
                if (oReader.Read())
                {
                    ret = oReader.GetInt32(0);
                }
                return ret;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
        }


        /// <summary>
        /// Gets the Preamp Gain from the hardware configuration that is related to an instrument
        /// </summary>
        /// <returns>null if the preamp could not be found OR</returns>
        /// <returns>Double value of the preamp in the hardware configuration associated with that engineering model</returns>
        public double? GetPreAmpGainByInstrumentID(int engineeringInstrumentID)
        {
            // The result stays null when there is no row or when PREAMP is NULL. Any other value
            // is read as a float and widened to double, which exposes float rounding; for example,
            // 0.1f becomes about 0.100000001490116.
            double? returnValue = null;
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_PREAMPGAIN_FOR_INSTRUMENT, engineeringInstrumentID);
            // The using block disposes the reader even if Read or GetFloat throws.
            using (IDataReader oReader = CreateDataReader(commandString, CommandBehavior.SingleRow | CommandBehavior.SingleResult))
            {
                if (oReader.Read() && !oReader.IsDBNull(0))
                {
                    returnValue = Convert.ToDouble(oReader.GetFloat(0));
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Gets the Decimation Filter Gain from the hardware configuration that is related to an instrument
        /// </summary>
        /// <returns>null if the Decimation Filter could not be found OR</returns>
        /// <returns>Double value of the Decimation Filter in the hardware configuration associated with that engineering model</returns>
        public double? GetDecimationFilterGainByInstrumentID(int engineeringInstrumentID)
        {
            // Same null rule and float widening as GetPreAmpGainByInstrumentID, applied to the
            // DECIMATIONFILTER column.
            double? returnValue = null;
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_DECIMATIONFILTER_FOR_INSTRUMENT, engineeringInstrumentID);
            using (IDataReader oReader = CreateDataReader(commandString, CommandBehavior.SingleRow | CommandBehavior.SingleResult))
            {
                if (oReader.Read() && !oReader.IsDBNull(0))
                {
                    returnValue = Convert.ToDouble(oReader.GetFloat(0));
                }
            }
            return returnValue;
        }

        public IDataReader GetAcousticPlumbingItemFilterData(int AcousticPlumbingItemID)
        {
            // Rows are the item's measurements ordered by KEY. The caller owns the reader and must
            // close it.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_ACOUSTIC_PLUMBING_ITEM_FILTER_DATA, AcousticPlumbingItemID);
            return CreateDataReader(commandString);
        }

        public AcousticPlumbingItem GetAcousticPlumbingItem(int acousticPlumbingItemId, string fwconfigString)
        {
            List<AcousticPlumbingItem> items;
            AcousticPlumbingItem[] plumbingItems;
            IDataReader oReader = null;
            // fwconfigString fills both bounds of the range check. A null string stays null after
            // escaping, and string.Format renders null as empty text, so the literal becomes ''.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_ACOUSTIC_PLUMBING_ITEM_DATA, acousticPlumbingItemId, EscapeSqlLiteral(fwconfigString));
            try
            {
                items = new List<AcousticPlumbingItem>();
                // All rows are read, not only the first, so the count check below can see
                // duplicates.
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult);
                while (oReader.Read())
                {
                    AcousticPlumbingItem item = PopulateOneAcousticPlumbingItem(oReader);
                    items.Add(item);
                }
                plumbingItems = items.ToArray();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
            // The check runs after the reader is closed. Zero rows (an unknown id, or no parameter
            // set in range) and several rows (several parameter sets in range) both raise the
            // exception.
            if (plumbingItems.Length != 1)
            {
                throw new EngineeringException("Database inconsistency: only one record should be found!");
            }
            return plumbingItems[0];
        }

        /// <summary>
        /// Two keys are equal when both the integer and the string are equal; strings are compared
        /// with ordinal ==. The hash is the sum of the two component hashes, so equal keys always
        /// hash alike. GetHashCode needs a non-null Item2, and Equals needs non-null tuples.
        /// </summary>
        public class CustomCacheComparer : IEqualityComparer<Tuple<int, string>>
        {
            public bool Equals(Tuple<int, string> x, Tuple<int, string> y)
            {
                return x.Item1 == y.Item1 && x.Item2 == y.Item2;
            }

            public int GetHashCode(Tuple<int, string> obj)
            {
                return obj.Item1.GetHashCode() + obj.Item2.GetHashCode();
            }
        }

        /// <summary>
        /// Holds one static dictionary shared by every instance of every derived class for the life
        /// of the process. Entries are never removed, so a cached pair keeps its result until the
        /// process ends.
        /// </summary>
        static class FastAcousticOptionsGetter
        {
            /// <summary>
            /// The static constructor runs before the first member access, so the preset entry
            /// exists before any lookup.
            /// </summary>
            static FastAcousticOptionsGetter()
            {
                // These two items are stored under the pair given to AddAcousticReturnValue below.
                // A call with exactly that instrument id and string returns them without querying
                // the database. Because the string must match exactly, a different spelling of the
                // same firmware text misses the cache.
                AcousticPlumbingItem[] items = new AcousticPlumbingItem[] { 
                    new AcousticPlumbingItem() 
                    { 
                          Id = 178,
                          Description = "Topaz RIC 10 - Open",
                          ModelMeasurementSet = 421,
                          MdaIndex = 28,
                          EarhookAndFilterValue = 0,
                          Icon = AcousticPlumbingIconType.RIC,
                          AcousticPlumbingItemCategory = 28,
                          DisplayOrder = 28,
                          IsOccluded = false,
                          IsFittingDefault = true,
                          IsMfgDefault = true,
                          IsCategoryDefault = true,
                          IsThinTube = true,
                          SupportsIntegratedRealEarMeasurements = true,
                          OcclusionType = AcousticPlumbingOcclusionType.Open,
                          IsPediatricFittingDefaultGroup1 = true,
                          IsPediatricFittingDefaultGroup2 = true,
                          IsPediatricFittingDefaultGroup3 = true,
                          Connector = AcousticPlumbingConnector.Adapter,
                          CategoryStringKey = "PC_ACOUSTICPLUMBINGITEMCATEGORY_28"
                    },
                    new AcousticPlumbingItem() 
                    { 
                        Id = 179,
                        Description = "Topaz RIC 10 - Occluded",
                        ModelMeasurementSet = 421,
                        MdaIndex = 29,
                        EarhookAndFilterValue = 0,
                        Icon = AcousticPlumbingIconType.RICWithOcclusionPlug,
                        AcousticPlumbingItemCategory = 29,
                        DisplayOrder = 29,
                        IsOccluded = true,
                        IsFittingDefault = false,
                        IsMfgDefault = false,
                        IsCategoryDefault = true,
                        HasAdrsData = false,
                        AdrsModelMeasurementSet = -1,
                        IsThinTube = true,
                        SupportsIntegratedRealEarMeasurements = true,
                        OcclusionType = AcousticPlumbingOcclusionType.Open,
                        IsPediatricFittingDefaultGroup1 = false,
                        IsPediatricFittingDefaultGroup2 = false,
                        IsPediatricFittingDefaultGroup3 = false,
                        Connector = AcousticPlumbingConnector.Adapter,
                        CategoryStringKey = "PC_ACOUSTICPLUMBINGITEMCATEGORY_29"
                    },
                    };
                AddAcousticReturnValue(1526, "5.01.11.04.00", items);
            }
            /// <summary>
            /// The dictionary uses the default comparer. Tuple&lt;int, string&gt; has structural
            /// equality, so a new tuple with the same values finds the entry, and a null string is
            /// a valid key part.
            /// </summary>
            static Dictionary<Tuple<int, string>, AcousticPlumbingItem[]> _cachedAcousticPlumbingItems = new Dictionary<Tuple<int, string>, AcousticPlumbingItem[]>();
            /// <summary>
            /// Returns the stored array itself, not a copy, so every caller shares it, and changing
            /// its elements changes later results. null means a miss.
            /// </summary>
            public static AcousticPlumbingItem[] TryGetFastAcousticItems(int engID, string fw)
            {
                Tuple<int, string> key = new Tuple<int, string>(engID, fw);
                if (_cachedAcousticPlumbingItems.ContainsKey(key))
                {
                    return _cachedAcousticPlumbingItems[key];
                }
                return null;
            }
            /// <summary>
            /// The indexer overwrites an existing entry for the same pair instead of throwing as
            /// Add would.
            /// </summary>
            public static void AddAcousticReturnValue(int engIns, string fwConfigString, AcousticPlumbingItem[] items)
            {
                _cachedAcousticPlumbingItems[new Tuple<int, string>(engIns, fwConfigString)] = items;
            }
        }


        public AcousticPlumbingItem[] GetAvailableAcousticPlumbingItems(int engineeringInstrumentID, string fwconfigString)
        {
            // Only null counts as a miss, so a cached empty array is returned without querying.
            var fastItems = FastAcousticOptionsGetter.TryGetFastAcousticItems(engineeringInstrumentID, fwconfigString);
            if (fastItems != null)
            {
                return fastItems;
            }

            List<AcousticPlumbingItem> items;
            AcousticPlumbingItem[] plumbingItems;
            IDataReader oReader = null;
            // The instrument id and escaped firmware string fill the template. The rows arrive in
            // DISPLAYORDER, and the array keeps that order.
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_AVAILABLE_ACOUSTIC_PLUMBING_ITEMS, engineeringInstrumentID, EscapeSqlLiteral(fwconfigString));
            try
            {
                items = new List<AcousticPlumbingItem>();
                // SingleResult makes the provider return only the first result set; every row of
                // that set is still read.
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult);
                while (oReader.Read())
                {

                    AcousticPlumbingItem item = PopulateOneAcousticPlumbingItem(oReader);
                    items.Add(item);
                }
                plumbingItems = items.ToArray();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
            // The cache is written only after the reader has been read and closed without error,
            // so a failed query caches nothing. Empty results are cached too, so later database
            // changes for the same pair are not seen in this process.
            FastAcousticOptionsGetter.AddAcousticReturnValue(engineeringInstrumentID, fwconfigString, plumbingItems);
            return plumbingItems;
        }

        /// <summary>
        /// Each column is matched by its lower-cased name, so column order and case do not matter
        /// and unknown columns from ACOUSTICPLUMBINGITEM.* are skipped. Members whose column is
        /// absent keep the values of default(AcousticPlumbingItem). Every Y/N flag is upper-cased
        /// before the check, so 'y' reads as true; any other text throws an EngineeringException.
        /// </summary>
        private AcousticPlumbingItem PopulateOneAcousticPlumbingItem(IDataReader oReader)
        {
            AcousticPlumbingItem item = default(AcousticPlumbingItem);
            for (int iColumn = 0; iColumn < oReader.FieldCount; iColumn++)
            {
                string columnName = oReader.GetName(iColumn);
                string columnType = oReader.GetFieldType(iColumn).ToString();
                switch (columnName.ToLower(CultureInfo.InvariantCulture))
                {
                    case "id":
                        item.Id = oReader.GetInt32(iColumn);
                        break;
                    case "description":
                        item.Description = oReader.GetString(iColumn);
                        break;
                    case "modelmeasurementset":
                        item.ModelMeasurementSet = oReader.GetInt32(iColumn);
                        break;
                    case "adrsmodelmeasurementset":
                        // A NULL ADRS set gives HasAdrsData = false with the -1 marker. Any value
                        // sets the id and marks the item as having ADRS data.
                        if (oReader.IsDBNull(iColumn))
                        {
                            item.HasAdrsData = false;
                            item.AdrsModelMeasurementSet = -1;
                        }
                        else
                        {
                            item.HasAdrsData = true;
                            item.AdrsModelMeasurementSet = oReader.GetInt32(iColumn);
                        }
                        break;
                    case "mdaindex":
                        // The database integer is cast to uint for MdaIndex.
                        item.MdaIndex = (uint)oReader.GetInt32(iColumn);
                        break;
                    case "earhookandfiltervalue":
                        item.EarhookAndFilterValue = oReader.GetInt32(iColumn);
                        break;
                    case "icontype":
                        // The enum cast does not check the number, so an icon value with no named
                        // member is kept as it is.
                        int iconNumber = oReader.GetInt32(iColumn);
                        item.Icon = (AcousticPlumbingIconType)iconNumber;
                        break;
                    case "isfittingdefault":
                        // For example, 'n' becomes 'N' and sets false, while 'X' throws.
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsFittingDefault = true; break;
                            case "N": item.IsFittingDefault = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "isthintube":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsThinTube = true; break;
                            case "N": item.IsThinTube = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "ismfgdefault":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsMfgDefault = true; break;
                            case "N": item.IsMfgDefault = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "iscategorydefault":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsCategoryDefault = true; break;
                            case "N": item.IsCategoryDefault = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "isoccluded":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsOccluded = true; break;
                            case "N": item.IsOccluded = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "displayorder":
                        item.DisplayOrder = oReader.GetInt32(iColumn);
                        break;
                    case "stringkey":
                        item.StringKey = oReader.GetString(iColumn);
                        break;
                    case "acousticplumbingitemcategory":
                        item.AcousticPlumbingItemCategory = oReader.GetInt32(iColumn);
                        break;
                    case "categorystringkey":
                        item.CategoryStringKey = oReader.GetString(iColumn);
                        break;
                    case "supportsirem":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.SupportsIntegratedRealEarMeasurements = true; break;
                            case "N": item.SupportsIntegratedRealEarMeasurements = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "acousticplumbingoccludedtype":
                        // NULL maps to None. Any other number is cast to the enum without a range
                        // check.
                        if (oReader.IsDBNull(iColumn))
                        {
                            item.OcclusionType = AcousticPlumbingOcclusionType.None;
                        }
                        else
                        {
                            int occlusionValue = oReader.GetInt32(iColumn);
                            item.OcclusionType = (AcousticPlumbingOcclusionType)occlusionValue;
                        }
                        break;
                    case "parametersetxml":
                        // NULL becomes string.Empty, so ParameterSetXml is never null when the
                        // column is present.
                        if (oReader.IsDBNull(iColumn))
                        {
                            item.ParameterSetXml = string.Empty;
                        }
                        else
                        {
                            item.ParameterSetXml = oReader.GetString(iColumn);
                        }
                        break;
                    case "ispediatricfittingdefaultgrp1":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsPediatricFittingDefaultGroup1 = true; break;
                            case "N": item.IsPediatricFittingDefaultGroup1 = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "ispediatricfittingdefaultgrp2":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsPediatricFittingDefaultGroup2 = true; break;
                            case "N": item.IsPediatricFittingDefaultGroup2 = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "ispediatricfittingdefaultgrp3":
                        switch (oReader.GetString(iColumn).ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "Y": item.IsPediatricFittingDefaultGroup3 = true; break;
                            case "N": item.IsPediatricFittingDefaultGroup3 = false; break;
                            default: throw new EngineeringException("Database field must contain a 'Y' or an 'N'");
                        }
                        break;
                    case "acousticplumbingconnector":
                        // NULL maps to Hearing. Otherwise the stored number is reduced by one, so
                        // a stored 1 becomes enum value 0 and a stored 3 becomes 2.
                        if (oReader.IsDBNull(iColumn))
                        {
                            item.Connector = AcousticPlumbingConnector.Hearing;
                        }
                        else
                        {
                            // The enum value is 1 less than the DB value
                            int connectorValueOnDB = oReader.GetInt32(iColumn);
                            int connectorValue = connectorValueOnDB-1;
                            item.Connector = (AcousticPlumbingConnector)connectorValue;
                        }
                        break;
                    default:
                        break;
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the ADRS values ordered by their integer key, with the keys themselves dropped.
        /// For example, rows (1000, 0.5) and (250, 1.2) give {1.2, 0.5}. No rows give an empty
        /// array.
        /// </summary>
        public double[] GetAdrsParameters(int AcousticPlumbingItemID)
        {
            SortedList<int, double> tempValues;
            double[] ret;
            IDataReader oReader = null;
            string commandString = string.Format(CultureInfo.InvariantCulture, LOCATE_ADRS_PARAMETERS, AcousticPlumbingItemID);
            try
            {
                tempValues = new SortedList<int, double>();
                oReader = CreateDataReader(commandString, CommandBehavior.SingleResult);
                while (oReader.Read())
                {
                    // -1 and NaN mark a column that has not been seen in this row.
                    int key = -1;
                    double value = double.NaN;
                    for (int iColumn = 0; iColumn < oReader.FieldCount; iColumn++)
                    {
                        string columnName = oReader.GetName(iColumn);
                        string columnType = oReader.GetFieldType(iColumn).ToString();
                        switch (columnName.ToLower(CultureInfo.InvariantCulture))
                        {
                            // KEY is read as a double and rounded by Convert.ToInt32 to the
                            // nearest integer, with ties going to the even number: 2.5 becomes 2
                            // and 3.5 becomes 4.
                            case "key": key = Convert.ToInt32(oReader.GetDouble(iColumn)); break;
                            case "value": value = oReader.GetDouble(iColumn); break;
                            default: break;
                        }
                    }
                    // This throws when a row lacks either column, but also when a real key rounds
                    // to -1 or a stored value is NaN.
                    if (key == -1 || double.IsNaN(value))
                    {
                        throw new EngineeringException("Missing key or value in GetAdrsParameters()");
                    }
                    // SortedList.Add throws ArgumentException on a repeated key. For example,
                    // stored keys 1.6 and 2.4 both round to 2.
                    tempValues.Add(key, value);
                }
                // SortedList keeps its Values in ascending key order, so copying by index yields
                // the values sorted by key.
                ret = new double[tempValues.Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = tempValues.Values[i];
                }
            }
            finally
            {
                // There is no catch here: exceptions, including the EngineeringException above,
                // propagate after the reader is closed.
                if (oReader != null)
                {
                    oReader.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Joins the ids with commas for SQL IN lists; for example, {3, 7, 12} becomes "3,7,12". An
        /// empty array gives string.Empty, which callers replace with -1. list must not be null.
        /// </summary>
        private string IntArrayToString(int[] list)
        {
            int iList;
            StringBuilder returnValue = new StringBuilder();
            for (iList = 0; iList < list.Length; iList++)
            {
                returnValue.AppendFormat(CultureInfo.InvariantCulture, "{0},", list[iList]);
            }
            if (returnValue.Length > 0)
            {
                // Shortening the builder by one character removes the trailing comma added after
                // the last id.
                returnValue.Length--;
            }
            return returnValue.ToString();
        }

        /// <summary>
        /// Doubles single quotes so that the value can be placed inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the text stays one literal inside the template's
            // quotes; for example, O'Neil becomes O''Neil. null stays null, which string.Format
            // then writes as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
