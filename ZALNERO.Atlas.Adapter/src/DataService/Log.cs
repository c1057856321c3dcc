using System.Data.Services.Common;

namespace ZALNERO.Atlas.Adapter.DataService
{
    /// <summary>
    /// A row of the host's event log; the host reports each new row as a change (IHaveChanged).
    /// </summary>
    [DataServiceKey("Id")]
    public class Log
    {
        public int Id { get; set; }
        public string CreateDate { get; set; }
        public int Crud { get; set; }
        public int UserId { get; set; }
        public string MachineName { get; set; }
        public int PatientId { get; set; }
        public string EventInfo { get; set; }
        public int PermissionObjectId { get; set; }
        public int ObjectId { get; set; }
        public string ApplicationId { get; set; }
    }
}
