namespace ZenveNo.WELBEVIO
{
    using System.Data;

    /// <summary>
    /// Data-access contract for one client (t_person with its t_person_client row), as the
    /// modules and the GDT import use it: the set properties filter List, and Id keys Load and Save.
    /// </summary>
    public interface IClient
    {
        void Load();
        void Save();
        DataSet List();
        /// <summary>
        /// Returns the sessions of every session group linked to this client.
        /// </summary>
        DataSet GetSessionList();
        int GetLastSessionGroupId();
        void AddSessionGroup(int sessionGroupId, int examinerId);
        int Id { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string PersonNumber { get; set; }
        string BirthDate { get; set; }
        string Address { get; set; }
        string Address2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string ZipCode { get; set; }
        int CountryId { get; set; }
        string CreateDate { get; set; }
        bool? Male { get; set; }
        string Telephone { get; set; }
        string Email { get; set; }
        string XmlInfo { get; set; }
    }
}
