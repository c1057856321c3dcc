/*
 * Exposes an application's guid, as a string, for reading only.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IApplicationCommunication
    {
        string ApplicationGuid { get; }
    }
}
