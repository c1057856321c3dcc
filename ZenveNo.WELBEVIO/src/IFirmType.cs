namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetFirmTypeObject hands out for a t_firm_types row; no caller uses a member through it.
    /// </summary>
    public interface IFirmType
    {
    }
}
