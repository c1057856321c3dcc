namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Data-access contract for one examiner; Id keys Load.
    /// </summary>
    public interface IExaminer
    {
        void Load();
        int Id { get; set; }
        string Initials { get; set; }
    }
}
