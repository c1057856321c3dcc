namespace ZALNERO.Atlas.Adapter
{
    public delegate void DatabseSettingsChangedDelegate(object sender, string id);

    public delegate void LocalUserSettingsChangedDelegate(object sender, string id);

    public delegate void GlobalUserSettingsChangedDelegate(object sender, string id);

    public interface ISettingsHelper
    {
    }
}
