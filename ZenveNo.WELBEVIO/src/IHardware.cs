namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Data-access contract for one t_hardware row: the set properties filter Load.
    /// </summary>
    public interface IHardware
    {
        void Load();
        int Id { get; set; }
        string InstrumentName { get; set; }
    }
}
