/*
 * A read-only clinic record, returned by IDatabase.SelectedClinic; it offers identity, address and
 * contact fields but no way to change or save them.
 */
using System;

namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IClinic
    {
        /// <summary>
        /// Two identities: the numeric Id and the Guid UniqueId.
        /// </summary>
        int Id { get; }
        Guid UniqueId { get; }
        string Name { get; }
        string VatNo { get; }
        string Address { get; }
        string Address2 { get; }
        string City { get; }
        string State { get; }
        string ZipCode { get; }
        int CountryId { get; }
        string Telephone { get; }
        string Fax { get; }
        string Email { get; }
        DateTime CreateDate { get; }
    }
}
