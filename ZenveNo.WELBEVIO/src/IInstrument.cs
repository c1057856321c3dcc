namespace ZenveNo.WELBEVIO
{
    /// <summary>
    /// Data-access contract for one t_instrument row; Id keys Load.
    /// </summary>
    public interface IInstrument
    {
        void Load();
        int Id { get; set; }
        string InstrumentName { get; set; }
        int Comport { get; set; }
        /// <summary>
        /// 0 means USB.
        /// </summary>
        int BaudRate { get; set; }
        bool Usb { get; set; }
        int HardwareId { get; set; }
    }
}
