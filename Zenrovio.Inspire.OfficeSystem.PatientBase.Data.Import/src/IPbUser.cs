/*
 * User read for import, adding a source id, a password, and who last modified it and when.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public interface IPbUser : IPbDataItem, IPatientBaseUser
    {
        string Password { get; set; }
        Guid LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
    }
}
