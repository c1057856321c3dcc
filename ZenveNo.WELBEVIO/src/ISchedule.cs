/*
 * Declares the contract for a schedule record: a caller assigns a connection and field values,
 * then loads, lists, inserts, updates, deletes or finds the next schedule.
 */
namespace ZenveNo.WELBEVIO
{
    using System.Data;

    public interface ISchedule
    {
        void GetNextSchedule();
        void Load();
        void SaveNew();
        void Save();
        DataSet List();
        void Delete();
        string ToString();
        object Connection { set; }
        string EndDate { get; set; }
        int ExaminerId { get; set; }
        int Id { get; set; }
        int PersonId { get; set; }
        int ResourceId { get; set; }
        string StartDate { get; set; }
        int TypeId { get; set; }
    }
}
