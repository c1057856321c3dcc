namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// What IMia.GetLogObject hands out for a t_log row; LogView lists the rows through it.
    /// </summary>
    public interface ILog
    {
        System.Data.DataSet List();
    }
}
