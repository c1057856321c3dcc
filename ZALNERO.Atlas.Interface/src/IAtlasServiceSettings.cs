/*
 * Read-only connection and configuration values for the service: control port, addresses, name,
 * timeout, settings path and data-source strings. ReStart is its only operation.
 */
namespace ZALNERO.Atlas.Interface
{
    public interface IAtlasServiceSettings
    {
        int ControlPortNumber { get; }
        
        string ControlServiceAddress { get; }
        
        string DataServiceAddress { get; }
        
        string ServiceName { get; }
        
        int ServiceTimeout { get; }
        
        string SettingsPath { get; }
        
        string DsnString { get; }
        
        string DsnAdminString { get; }

        void ReStart();

    }

}
