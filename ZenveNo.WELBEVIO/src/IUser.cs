namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetUserObject hands out for a t_person_user row; no caller uses a member through it.
    /// </summary>
    public interface IUser
    {
    }
}
