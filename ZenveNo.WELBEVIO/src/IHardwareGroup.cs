namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Data-access contract for one t_hardware_group row (a software module): the set properties
    /// filter Load.
    /// </summary>
    public interface IHardwareGroup
    {
        void Load();
        int Id { get; set; }
        string GroupName { get; set; }
    }
}
