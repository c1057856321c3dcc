namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetFileObject hands out for a t_file row; no caller uses a member through it.
    /// </summary>
    public interface IFile
    {
    }
}
