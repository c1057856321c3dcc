/*
 * Database audit logging: each entry records a Crud operation, a permission object, an optional
 * object id and a formatted message.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface IDbLog
    {
        void Info(Crud operation, PermissionObject referenceObject, string message, params object[] args);
        
        void Info(Crud operation, PermissionObject referenceObject, int objectId, string message, params object[] args);

    }

}
