using System;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// IPatient interface
    /// </summary>
    public interface IPatient
    {
        #region Properties

        /// <summary>
        /// Gets the birth date.
        /// </summary>
        /// <value>
        /// The birth date.
        /// </value>
        DateTime BirthDate { get; }

        /// <summary>
        /// Gets the name of the first.
        /// </summary>
        /// <value>
        /// The name of the first.
        /// </value>
        string FirstName { get; }

        /// <summary>
        /// Gets the name of the middle.
        /// </summary>
        /// <value>
        /// The name of the middle.
        /// </value>
        string MiddleName { get; }

        /// <summary>
        /// Gets the name of the last.
        /// </summary>
        /// <value>
        /// The name of the last.
        /// </value>
        string LastName { get; }

        /// <summary>
        /// Gets the gender.
        /// </summary>
        /// <value>
        /// The gender.
        /// </value>
        Patient.GenderEnum Gender { get; }

        /// <summary>
        /// Gets the patient id.
        /// </summary>
        /// <value>
        /// The patient id.
        /// </value>
        int PatientId { get; }

        /// <summary>
        /// Gets the sessions.
        /// </summary>
        /// <value>
        /// The sessions.
        /// </value>
        ISessions Sessions { get; }

        /// <summary>
        /// Gets the age.
        /// </summary>
        /// <value>
        /// The age.
        /// </value>
        int Age { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Determines whether this instance is set.
        /// </summary>
        /// <returns>True if set, False otherwise</returns>
        bool IsSet();

        #endregion
    }
}
