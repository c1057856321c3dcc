namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetPermissionItemObject hands out for a t_permission row; no caller uses a member through it.
    /// </summary>
    public interface IPermissionItem
    {
    }
}
