/*
 * Reads instrument-building data: the circuit features in a package, the design row matching a
 * full instrument configuration, and a two-step validation of a configuration. The two reader
 * methods format their SQL and hand back an open IDataReader from the base class's
 * CreateDataReader. GetInstrumentConfigError checks that the design group exists and only then
 * checks the circuit feature package within that group. It returns an empty string when both are
 * found, or a message naming the failing id.
 */
using System;
using System.Data;
using System.Globalization;
using Zenrovio.Framework;
using Zenrovio.Framework.Data.Sql;
using Zenrovio.Hia.Audiology.Definition;
using System.Reflection;
using Zenrovio.Hia.Audiology.Data.Sql;

namespace Zenrovio.Hia.Audiology.Data.Sql
{
    #region SqlLassenInstrumentBuilderData

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class SqlLassen1InstrumentBuilderData : SqlGenericDataBase, ILassenInstrumentBuilderData
    {
        #region Constants

        private const string SELECTION_DATA_INTERFACE = @"IAudiologyProductSelectionData";
        private const string SIDE_MESSAGE_LEFT_RIGHT = @"Side must be either left or right";
        private const string SIDE_MESSAGE_BINURIAL = @"Side must be either left, right, or binaural";
        private const string CIRCUIT_SELECTION_MESSAGE = @"CircuitGroup must be selected first.";

        /// <summary>
        /// {5} sits inside a double-quoted literal because SLOPE is compared as text; the other
        /// placeholders take the numeric ids and matrix values. The nested parenthesised joins link
        /// HEARINGINSTRUMENT to DESIGN to AUDIOLOGYINSTRUMENT.
        /// </summary>
        private const string HearingInstrument =
            @"SELECT AUDIOLOGYINSTRUMENT.DESIGN, HEARINGINSTRUMENT.PRODUCTFAMILY, HEARINGINSTRUMENT.STYLE, HEARINGINSTRUMENT.PEAKOUTPUT, HEARINGINSTRUMENT.GAIN, HEARINGINSTRUMENT.SLOPE, AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE FROM HEARINGINSTRUMENT INNER JOIN (DESIGN INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN) ON HEARINGINSTRUMENT.ID = DESIGN.HEARINGINSTRUMENT WHERE (((DESIGN.DESIGNGROUP)={0}) AND ((HEARINGINSTRUMENT.PRODUCTFAMILY)={1}) AND ((HEARINGINSTRUMENT.STYLE)={2}) AND ((HEARINGINSTRUMENT.PEAKOUTPUT)={3}) AND ((HEARINGINSTRUMENT.GAIN)={4}) AND ((HEARINGINSTRUMENT.SLOPE)=""{5}"") AND ((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={6}))";

        private const string CircuitFeatureByProduct =
            @"SELECT AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE FROM DESIGN INNER JOIN AUDIOLOGYINSTRUMENT ON DESIGN.ID = AUDIOLOGYINSTRUMENT.DESIGN WHERE (((AUDIOLOGYINSTRUMENT.CIRCUITFEATUREPACKAGE)={0}) AND ((DESIGN.DESIGNGROUP)=@DesignGroup))";
        #endregion

        /// <summary>
        /// Virtual, so a subclass can supply different SQL; {0} must remain the package id filter,
        /// because GetCircuitFeaturesByPackage formats it with one argument.
        /// </summary>
        protected virtual string CircuitFeaturesByProductIdQuery
        {
            get
            {
                return
					@"SELECT CIRCUITFEATURE.ID
						FROM CIRCUITFEATURE
						INNER JOIN CIRCUITFEATUREPACKAGEITEM ON CIRCUITFEATURE.ID = CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATURE
						INNER JOIN CIRCUITFEATUREPACKAGE ON CIRCUITFEATUREPACKAGE.ID = CIRCUITFEATUREPACKAGEITEM.CIRCUITFEATUREPACKAGE
						WHERE CIRCUITFEATUREPACKAGE.ID={0}";
            }
        }

        #region ILassenInstrumentBuilderData Members

        /// <summary>
        /// The argument fills CIRCUITFEATUREPACKAGE.ID, so the reader yields one CIRCUITFEATURE.ID
        /// per feature item in that package. The reader is returned open.
        /// </summary>
        public IDataReader GetCircuitFeaturesByPackage(int circuitFeatureID)
        {
            // get circuit feature list
            string query = string.Format(CultureInfo.InvariantCulture, CircuitFeaturesByProductIdQuery, circuitFeatureID);

            return CreateDataReader(query, CommandBehavior.SingleResult);
        }

        /// <summary>
        /// return a reader over the hearing instrument matching the configuration
        /// </summary>
        public IDataReader GetHearingInstrumentConfig(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            // Doubles embedded double quotes so the slope text cannot end its quoted literal
            // early. For example, a slope text of 2"x becomes 2""x.
            string slope = Convert.ToString(audiologyInstrumentConfig.Matrix.Slope, CultureInfo.InvariantCulture).Replace("\"", "\"\"");

            string query = string.Format(CultureInfo.InvariantCulture, HearingInstrument,
                                         audiologyInstrumentConfig.DesignGroupID,
                                         audiologyInstrumentConfig.ProductFamilyID,
                                         audiologyInstrumentConfig.StyleID,
                                         audiologyInstrumentConfig.Matrix.Output,
                                         audiologyInstrumentConfig.Matrix.Gain,
                                         slope,
                                         audiologyInstrumentConfig.CircuitFeaturePackageID);

            return CreateDataReader(query, CommandBehavior.SingleResult);
        }

        public string GetInstrumentConfigError(AudiologyInstrumentConfig audiologyInstrumentConfig)
        {
            IDataReader validationTableReader = null;
            IDataReader circuitIDTableReader = null;
            string validationMessage = string.Empty;

            string query = string.Format(CultureInfo.InvariantCulture, "SELECT DESIGN.DESIGNGROUP FROM DESIGN WHERE (((DESIGN.DESIGNGROUP)={0}))", audiologyInstrumentConfig.DesignGroupID);

            try
            {
                validationTableReader = CreateDataReader(query, CommandBehavior.SingleResult);

                // No row means no DESIGN has this group, so the package check is skipped.
                // Returning here still closes the reader in finally.
                if (validationTableReader.Read() == false)
                {
                    return "The DesignGroupID was not found: " + audiologyInstrumentConfig.DesignGroupID;
                }

                // This check matches the package within the given design group.
                query = string.Format(CultureInfo.InvariantCulture, CircuitFeatureByProduct, audiologyInstrumentConfig.CircuitFeaturePackageID);

                // The design group goes in as a parameter; the reader closes the connection it opens.
                IDbCommand command = CreateCommand(query, EstablishConnection());
                // The design group is bound as a value rather than formatted into the text,
                // filling the @DesignGroup placeholder.
                IDbDataParameter designGroup = command.CreateParameter();
                designGroup.ParameterName = "@DesignGroup";
                designGroup.Value = audiologyInstrumentConfig.DesignGroupID;
                command.Parameters.Add(designGroup);
                // CloseConnection ties the connection opened just above to this reader, so closing
                // the reader in finally also closes that connection.
                circuitIDTableReader = command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection);

                if (circuitIDTableReader.Read() == false)
                {
                    // Reached when no DESIGN in the given group uses the package, even if the
                    // package exists under other groups.
                    return "The CircuitFeatureID was not part of this design group: " + audiologyInstrumentConfig.CircuitFeaturePackageID;
                }

                // validationMessage is never changed, so success returns an empty string.
                return validationMessage;
            }
            finally
            {
				// Either reader may be null if an earlier step threw, or already closed, hence
				// both checks before each Close.
				if (validationTableReader != null && !validationTableReader.IsClosed)
                {
                    validationTableReader.Close();
                }

				if (circuitIDTableReader != null && !circuitIDTableReader.IsClosed)
                {
                    circuitIDTableReader.Close();
                }
            }
        }
        #endregion


    }

    #endregion
}
