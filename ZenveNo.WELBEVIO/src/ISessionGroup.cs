/*
 * Declares the contract for a session group record: an assigned connection, date and description
 * fields, load, list, save and delete operations, and a client id lookup.
 */
namespace ZenveNo.WELBEVIO
{
    using System.Data;

    public interface ISessionGroup
    {
        void Load();
        void SaveNew();
        void Save();
        DataSet List();
        void Delete();
        string ToString();
        int GetClientId();
        object Connection { set; }
        string CreateDate { get; set; }
        string Description { get; set; }
        int Id { get; set; }
        string UpdateDate { get; set; }
    }
}
