/*
 * Produces an Excel workbook of every client row returned for export and writes it into a new
 * in-memory stream. Client rows come from the SQL data provider, and a dictionary pairs each
 * exported field name with its translated header text; both go to CreateExcelDocument together
 * with the stream. Any failure is logged at debug level with its message only and then rethrown,
 * so callers get the original exception rather than a stream.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ExportToExcel;
using System.Collections.Generic;
using System.IO;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Export
{
    public class ExportLauncher
    {
        public static MemoryStream ExportClientsToStream()
        {
            // Created outside the try so that the instance CreateExcelDocument fills is the same
            // one returned.
            var stream = new MemoryStream();
            try
            {
                var dataProv = new SqlPatientBaseDataProvider();
                var clients = dataProv.GetClientsForExport();
                // Keys name the client fields to export and values are the column titles shown to
                // the user, looked up in the current translation; Dictionary.Add throws on a
                // repeated key, so each field can appear only once.
                var colHeaders = new Dictionary<string, string>();
                colHeaders.Add("FirstName", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.FirstName));
                colHeaders.Add("LastName", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.LastName));
                colHeaders.Add("HomePhone", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.HomeLabel));
                colHeaders.Add("MobilePhone", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.MobileLabel));
                colHeaders.Add("WorkPhone", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.WorkLabel));
                colHeaders.Add("Gender", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Gender));
                colHeaders.Add("BirthDate", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Birthdate));
                // The social security column uses the short label text.
                colHeaders.Add("SocialSecurityNumber", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SocialSecurityNumberShort));
                colHeaders.Add("Occupation", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Occupation));
                colHeaders.Add("AddressLine1", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Address1Label));
                colHeaders.Add("AddressLine2", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Address2Label));
                colHeaders.Add("City", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.City));
                colHeaders.Add("State", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.State));
                colHeaders.Add("PostalCode", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.PostalCode));
                colHeaders.Add("Country", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Country));
                colHeaders.Add("EmailAddress", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EmailLabel));
                colHeaders.Add("Comments", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Comments));

                // The workbook is written into stream; nothing after this call in this method
                // changes the stream's position.
                CreateExcelFile.CreateExcelDocument(clients, stream, colHeaders);
            }
            catch (System.Exception ex)
            {
                var logger = BasicLogManager.GetLogger(typeof(ExportLauncher));
                logger.Debug(string.Format("PB ExportLauncher.ExportClientsToStream() - Error message = {0}", ex.Message));
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }

            return stream;
        }
    }
}
