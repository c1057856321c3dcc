namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetLogObject hands out for a t_log row; no caller uses a member through it.
    /// </summary>
    public interface ILog
    {
    }
}
