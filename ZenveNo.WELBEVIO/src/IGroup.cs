namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetGroupObject hands out for a t_group row; no caller uses a member through it.
    /// </summary>
    public interface IGroup
    {
    }
}
