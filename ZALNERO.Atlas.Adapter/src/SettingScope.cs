namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// Where a setting is kept: the application's settings file, the database's global settings,
    /// or the user's settings.
    /// </summary>
    public enum SettingScope
    {
        Application,
        Database,
        UserGlobal,
        UserLocal
    }
}
