/*
 * Named permission entries, numbered from 0 in declaration order. They are plain values, not bit
 * flags, so they cannot be combined like PermissionObject.
 */
namespace ZALNERO.Atlas.Interface
{
    public enum PermissionsDisplayName
    {
        DataBaseBackup,
        DataBaseRestore,
        ReadPatient,
        AdministerPatient,
        ReadSession,
        AdministerSession,
        AdministerUsers,
        AdministerSettings,
        AdministerLicense,
        AdministerModules,
        AdministerLogs,
        AdministerDataExchange,
        ViewLog
    }
}
