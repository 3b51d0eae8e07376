namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using Common;
    using Zenrovio.Framework;

    /// <summary>
    /// This token allows modules to launch actions in other modules. An example of where this might
    /// be used is with an Prescription of an Audiogram and a Audiology module that saves it's
    /// prescription as an Action then an integration Placeholder module that has a setting
    /// that allows the placeholder module to launch an Audioligy module Audiogram view and give
    /// that module the Action that was placed into the Audiology module.
    /// </summary>
    /// <!-- PatientBase  -->
    
    public class PatientBaseActionToken : IPatientBaseActionToken
    {
       #region IPatientBaseActionToken Members

        #endregion
       
    }
}
