/*
 * Read-only IClinic view over a data-service clinic entity. Each property reads the entity on
 * every call, so changes to the wrapped entity show through. Nullable columns become defaults, and
 * the date string becomes a DateTime.
 */
using System;
using SELDAVEX.Common.DatabaseInterface;

namespace ZALNERO.Database.AtlasDatabase
{
    /// <summary>
    /// Wraps a data-service clinic entity as IClinic.
    /// </summary>
    public class Clinic : EternalMarshalByRefObject, IClinic
    {
        /// <summary>
        /// Held as given, and every property reads from it, so a null entity fails on the first
        /// property read.
        /// </summary>
        readonly ZALNERO.Atlas.Adapter.DataService.Clinic clinic;

        public Clinic(ZALNERO.Atlas.Adapter.DataService.Clinic clinic)
        {
            this.clinic = clinic;
        }

        public int Id { get { return clinic.Id; } }

        /// <summary>
        /// A null UniqueId reads as Guid.Empty, and a null CountryId below reads as 0.
        /// </summary>
        public Guid UniqueId { get { return clinic.UniqueId ?? Guid.Empty; } }

        public string Name { get { return clinic.Name; } }

        public string VatNo { get { return clinic.VatNo; } }

        public string Address { get { return clinic.Address; } }

        public string Address2 { get { return clinic.Address2; } }

        public string City { get { return clinic.City; } }

        public string State { get { return clinic.State; } }

        public string ZipCode { get { return clinic.ZipCode; } }

        public int CountryId { get { return clinic.CountryId ?? 0; } }

        public string Telephone { get { return clinic.Telephone; } }

        public string Fax { get { return clinic.Fax; } }

        public string Email { get { return clinic.Email; } }

        public DateTime CreateDate { get { return clinic.CreateDate.FromISO8601String(); } }
    }
}
