/*
 * Three delegate types sharing one signature, a sender and a string id, and an empty interface.
 */
namespace ZALNERO.Atlas.Adapter
{
    public delegate void DatabaseSettingsChangedDelegate(object sender, string id);

    public delegate void LocalUserSettingsChangedDelegate(object sender, string id);

    public delegate void GlobalUserSettingsChangedDelegate(object sender, string id);

    public interface ISettingsHelper
    {
    }
}
