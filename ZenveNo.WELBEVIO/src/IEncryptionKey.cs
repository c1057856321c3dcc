namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetEncryptionKeyObject hands out for a t_key row; no caller uses a member through it.
    /// </summary>
    public interface IEncryptionKey
    {
    }
}
