/*
 * Record that describes a data change: the user, creation date, machine, operation, permission
 * object, patient and object ids, and the application. CreateDate is held as a string.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface IHaveChanged
    {
        int Id { get; set; }
        
        string CreateDate { get; set; }
        
        int Crud { get; set; }
        
        int UserId { get; set; }
        
        string MachineName { get; set; }
        
        int PatientId { get; set; }
        
        string EventInfo { get; set; }
        
        int PermissionObjectId { get; set; }

        int ObjectId { get; set; }
        
        string ApplicationId { get; set; }

    }
}
