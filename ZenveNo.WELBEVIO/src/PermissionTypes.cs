namespace ZenveNo.WELBEVIO
{
    using System;

    /// <summary>
    /// The rights a group grants on a permission (the bit columns of t_group_permissions).
    /// </summary>
    [Flags]
    public enum PermissionTypes
    {
        Create = 1,
        Read = 2,
        Update = 4,
        Delete = 8
    }
}
