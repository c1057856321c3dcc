namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetScheduleTypeObject hands out for a t_schedule_type row; no caller uses a member through it.
    /// </summary>
    public interface IScheduleType
    {
    }
}
