/*
 * One test within a session; every property except Id can be set.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface ITest
    {
        int Id { get; }
        string Name { get; set; }
        string Settings { get; set; }
        byte[] Data { get; set; }
        string PublicData { get; set; }
        int StatusId { get; set; }
        string PathologyInfo { get; set; }
        int EarSideId { get; set; }
    }
}
