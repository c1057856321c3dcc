/*
 * Declares the contract for a session record on an SqlConnection. The field properties hold stored
 * values and also act as the filter that GetWhereSqlAllFields turns into SQL. GetTestList returns
 * the tests that belong to the session.
 */
namespace ZenveNo.WELBEVIO
{
    using System.Data;
    using System.Data.SqlClient;

    public interface ISession
    {
        void Load();
        void SaveNew();
        void Save();
        DataSet List();
        DataSet GetTestList();
        void Delete();
        string ToString();
        string GetWhereSqlAllFields();
        SqlConnection Connection { set; }
        string CreateDate { get; set; }
        int ExaminerId { get; set; }
        int Id { get; set; }
        int SessionGroupId { get; set; }
        int SessionInstrumentId { get; set; }
        int HardwareId { get; set; }
        int HardwareGroupId { get; set; }
        string SessionSettings { get; set; }
        string SessionDescription { get; set; }
        string SessionName { get; set; }
        string UpdateDate { get; set; }
    }
}
