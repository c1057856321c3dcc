/*
 * A patient record as IDatabase returns it: read-only personal, address and contact fields, the
 * patient's sessions, and Save to persist changes.
 */
using System;
using System.Collections.Generic;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IPatient
    {
        int Id { get; }
        string FirstName { get; }
        string LastName { get; }
        DateTime BirthDate { get; }
        string SocialSecurityNumber { get; }
        string Address { get; }
        string Address2 { get; }
        string City { get; }
        string State { get; }
        string County { get; }
        string ZipCode { get; }
        int CountryId { get; }
        DateTime CreateDate { get; }
        Gender Gender { get; }
        string Phone { get; }
        string Mobile { get; }
        string Fax { get; }
        string Email { get; }
        /// <summary>
        /// XmlInfo is the only property a caller can change through this interface.
        /// </summary>
        string XmlInfo { get; set; }

        /// <summary>
        /// Sessions has no setter; callers can enumerate it but not replace it.
        /// </summary>
        IEnumerable<ISession> Sessions { get; }

        /// <summary>
        /// ISession gives a new, unsaved session of this patient.
        /// </summary>
        T GetInstance<T>() where T : class;

        void Save(bool isLogging);
    }
}
