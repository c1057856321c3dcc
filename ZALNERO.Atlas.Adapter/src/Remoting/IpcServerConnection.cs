/*
 * Gives the process one lazily created IPC remoting host. Start must succeed first: it registers a
 * channel whose port is named after the application and remembers the service name. Host<T> then
 * publishes T under that service name as a well-known type in singleton or single-call mode. Stop
 * unregisters every channel in the process. Failures are written to Debug and leave IsRunning
 * false.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace ZALNERO.Atlas.Adapter.Remoting
{
    public class IpcServerConnection
    {
        private static IpcServerConnection serverConnection;
        private string serviceAddress;

        public static IpcServerConnection Instance => serverConnection ?? (serverConnection = new IpcServerConnection());

        public enum InstanceType
        {
            Singleton,
            SingleCall
        }

        public bool IsRunning { get; private set; }
        public IpcChannel Channel { get; private set; }

        protected IpcServerConnection()
        {
            IsRunning = false;
        }

        public void Host<T>(InstanceType instanceType)
        {
            var serverEntry = RemotingConfiguration.GetRegisteredWellKnownServiceTypes().FirstOrDefault(o => o.ObjectType == typeof(T));

            // Hosting is skipped when T is already registered or Start has not succeeded, so
            // calling Host before Start does nothing.
            if (serverEntry != null || !IsRunning)
                return;

            if (RemotingConfiguration.GetRegisteredWellKnownServiceTypes().Count(o => o.ObjectType == typeof(T)) != 0)
                return;

            try
            {
                // Singleton mode serves every call from one instance, while SingleCall creates a
                // new instance for each call.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(T), serviceAddress, instanceType == InstanceType.Singleton ? WellKnownObjectMode.Singleton : WellKnownObjectMode.SingleCall);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Hosting type: " + typeof(T) + " failed with exception: " + ex);
            }

        }

        public void Start(string applicationName, string serviceName)
        {
            try
            {
                serviceAddress = serviceName;
                var outBinary = new BinaryClientFormatterSinkProvider();
                var inBinary = new BinaryServerFormatterSinkProvider();
                inBinary.TypeFilterLevel = TypeFilterLevel.Full;

                IDictionary ipcProps = new Hashtable();
                ipcProps["name"] = serviceName;
                ipcProps["portName"] = applicationName;
                ipcProps["authorizedGroup"] = "Users";
                ipcProps["exclusiveAddressUse"] = false;
                ipcProps["tokenImpersonationLevel"] = TokenImpersonationLevel.Delegation;
                ipcProps["secure"] = true;

                var channel = new IpcChannel(ipcProps, outBinary, inBinary);

                ChannelServices.RegisterChannel(channel, true);

                RemotingConfiguration.ApplicationName = applicationName;
                IsRunning = true;
            }
            catch (Exception ex)
            {
                IsRunning = false;
                Debug.WriteLine("Remoting exception occurred: " + ex);
            }
        }

        public void Stop()
        {
            // Registered service types are not removed. After Stop, a later Start and Host<T> for
            // the same T returns early, and the existing registration stays in effect.
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
                ChannelServices.UnregisterChannel(channel);

            IsRunning = false;
        }

    }
}
