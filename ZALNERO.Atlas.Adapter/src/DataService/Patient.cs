/*
 * The patient entity as the host's data service sends and receives it; Entities queries it through
 * its Patient set, and AtlasDatabase wraps each one as an IPatient.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    /// <summary>
    /// Id is the entity key the data service uses to address a single patient.
    /// </summary>
    [DataServiceKey("Id")]
    public class Patient
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Dates travel as strings; AtlasDatabase parses BirthDate with FromISO8601String.
        /// </summary>
        public string BirthDate { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string ZipCode { get; set; }
        /// <summary>
        /// Nullable, so a stored patient may have no country or gender.
        /// </summary>
        public int? CountryId { get; set; }
        public string CreateDate { get; set; }
        public string UpdateDate { get; set; }
        public int? GenderId { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string XmlInfo { get; set; }
        /// <summary>
        /// Starts as an empty collection, so it is not null on a new instance.
        /// </summary>
        public Collection<Session> Sessions { get; set; } = new Collection<Session>();
    }
}
