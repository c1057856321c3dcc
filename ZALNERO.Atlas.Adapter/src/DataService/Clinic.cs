/*
 * Client-side shape of a clinic row of the host's data service, queried through Entities.Clinic.
 * Nullable columns stay nullable here, and the AtlasDatabase Clinic wrapper turns them into
 * defaults.
 */
using System;
using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    /// <summary>
    /// Id is the key the client uses to identify and track each clinic.
    /// </summary>
    [DataServiceKey("Id")]
    public class Clinic
    {
        public int Id { get; set; }
        public Guid? UniqueId { get; set; }
        public string Name { get; set; }
        public string VatNo { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public int? CountryId { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string CreateDate { get; set; }
    }
}
