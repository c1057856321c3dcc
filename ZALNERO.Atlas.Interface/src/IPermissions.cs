/*
 * Permission queries. GetPermission returns the combined Crud flags for an object, and the Has
 * methods test one right at a time.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface IPermissions
    {
        Crud GetPermission(PermissionObject obj);
        
        bool HasRead(PermissionObject obj);
        
        bool HasCreate(PermissionObject obj);
        
        bool HasUpdate(PermissionObject obj);
        
        bool HasDelete(PermissionObject obj);
        
        bool HasCurrentUserPermissionGroup();
    }
}
