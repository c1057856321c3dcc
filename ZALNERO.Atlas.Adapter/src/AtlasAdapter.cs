using System;
using System.Diagnostics;
using System.Linq;
using ZALNERO.Atlas.Adapter.Remoting;
using ZALNERO.Atlas.Interface;

namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// Connects an application to the Atlas host: the host's IApplicationServer is reached over the
    /// IPC client connection, the application is looked up there by its guid, licensed and
    /// connected, and the data service is opened at the address of the host's service settings.
    /// Any failure leaves ConnectionError set and Entities null.
    /// </summary>
    public class AtlasAdapter : EternalMarshalByRefObject, IAtlasAdapter
    {
        /// <summary>
        /// IPC port and service name the host serves its application server under
        /// (IpcServerConnection.Start(ServerName, ServiceName)).
        /// </summary>
        public const string ServerName = "Atlas";
        public const string ServiceName = "ApplicationServer";

        public event EventHandler<IHaveChanged> DataChanged;

        public DataService.Entities Entities { get; private set; }

        public ConnectionError ConnectionError { get; private set; }

        public IApplicationServer Service { get; private set; }

        public IApplication Application { get; private set; }

        public DataService.Examiner CurrentExaminer
        {
            get
            {
                var examinerId = Service.CurrentExaminerId;
                return Entities.Examiner.Where(e => e.Id == examinerId).FirstOrDefault();
            }
        }

        public AtlasAdapter(string applicationGuid)
        {
            var connection = IpcClientConnection.Instance;
            connection.Connect(ServerName, ServiceName, applicationGuid);
            if (!connection.IsConnected)
            {
                ConnectionError = ConnectionError.ServiceIsUnavailable;
                return;
            }

            try
            {
                Service = connection.GetRemoteObject<IApplicationServer>();
                Application = Service.GetApplication(applicationGuid);

                if (Application == null)
                    ConnectionError = ConnectionError.ApplicationNotInstalled;
                else if (!Application.IsEnabled)
                    ConnectionError = ConnectionError.ApplicationDisabled;
                else if (!IsLicensed())
                    ConnectionError = ConnectionError.NotLicensed;
                else if (!Service.ConnectApplication(Application))
                    ConnectionError = ConnectionError.Unknown;
                else
                {
                    Entities = new DataService.Entities(new Uri(Service.GetInterface<IAtlasServiceSettings>().DataServiceAddress));
                    Service.DataChanged += ServiceOnDataChanged;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Connecting to the host failed with exception: " + ex);
                ConnectionError = ConnectionError.ServiceIsUnavailable;
            }
        }

        /// <summary>
        /// Only a licence the host validates as valid and not blocked lets the application connect.
        /// </summary>
        private bool IsLicensed()
        {
            var license = Service.GetInterface<ILicense>();
            if (license == null)
                return false;

            var result = license.ValidateLicense();
            return result.State == LicenseState.Valid && !result.IsBlocked;
        }

        /// <summary>
        /// Called by the host over remoting, hence public.
        /// </summary>
        public void ServiceOnDataChanged(object sender, GenericEventArgs<IHaveChanged> e)
        {
            DataChanged?.Invoke(this, e.Parameter);
        }

        public void Disconnect()
        {
            try
            {
                if (ConnectionError == ConnectionError.None)
                {
                    Service.DataChanged -= ServiceOnDataChanged;
                    Service.DisconnectApplication(Application.Guid);
                }
            }
            finally
            {
                IpcClientConnection.Instance.Disconnect();
            }
        }
    }
}
