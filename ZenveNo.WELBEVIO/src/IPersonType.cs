namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetPersonTypeObject hands out for a t_person_types row; no caller uses a member through it.
    /// </summary>
    public interface IPersonType
    {
    }
}
