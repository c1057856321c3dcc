namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Data-access contract for one t_test row; Id keys Load, Save and Delete.
    /// </summary>
    public interface ITest
    {
        void Load();
        void SaveNew();
        void Save();
        void Delete();
        int Id { get; set; }
        int SessionId { get; set; }
        byte[] TestData { get; set; }
        string TestName { get; set; }
    }
}
