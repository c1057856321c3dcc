/*
 * Gives the process one lazily created client for .NET Remoting over IPC. Connect registers a
 * named IPC channel with binary formatting and remembers the server URL, and GetRemoteObject then
 * returns proxies for types at that URL. While connected, a WPF dispatcher hook turns unhandled
 * WebException and SocketException errors into the ConnectionLost event. Disconnect unregisters
 * every channel in the process. Failures are written to Debug and reported through IsConnected or
 * a default value, not thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using System.Collections;

namespace ZALNERO.Atlas.Adapter.Remoting
{
    public class IpcClientConnection
    {
        private static IpcClientConnection clientConnection;
        private string serverAddress;
        public EventHandler ConnectionLost;

        /// <summary>
        /// Created on first access. The constructor is protected, so other code reaches the
        /// instance through this property or a subclass.
        /// </summary>
        public static IpcClientConnection Instance => clientConnection ?? (clientConnection = new IpcClientConnection());

        public bool IsConnected { get; private set; }

        protected IpcClientConnection()
        {
            IsConnected = false;
        }

        public T GetRemoteObject<T>()
        {
            try
            {
                // Activator.GetObject only builds a proxy and does not contact the server, so an
                // unreachable server shows up on the first call through the proxy rather than
                // here.
                return (T)Activator.GetObject(typeof(T), serverAddress);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Getting type: " + typeof(T) + " failed with exception: " + ex);
            }

            return default(T);
        }

        public void Connect(string serverUrl, string clientGuid)
        {
            try
            {
                var outBinary = new BinaryClientFormatterSinkProvider();
                var inBinary = new BinaryServerFormatterSinkProvider();
                // Full filtering on the incoming sink lets by-reference objects and callbacks sent
                // from the server be deserialized.
                inBinary.TypeFilterLevel = TypeFilterLevel.Full;

                IDictionary ipcProps = new Hashtable();
                // The channel name comes from the executable's file name, and the port name comes
                // from clientGuid, so each client gets its own IPC port.
                ipcProps["name"] = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
                ipcProps["portName"] = clientGuid;
                // Only members of this group may open the client's port. exclusiveAddressUse false
                // lets the port be shared.
                ipcProps["authorizedGroup"] = "Users";
                ipcProps["exclusiveAddressUse"] = false;
                ipcProps["tokenImpersonationLevel"] = TokenImpersonationLevel.Delegation;
                ipcProps["secure"] = true;

                var channel = new IpcChannel(ipcProps, outBinary, inBinary);

                serverAddress = serverUrl;

                // RegisterChannel throws if a channel of this name is already registered, which
                // happens when Connect runs again without Disconnect. IsConnected then ends up
                // false even though serverAddress has already been replaced.
                ChannelServices.RegisterChannel(channel, true);
                AssignConnectionLostEventHandler();
                IsConnected = true;
            }
            catch (Exception ex)
            {
                IsConnected = false;
                Debug.WriteLine("Remoting exception occured: " + ex);
            }
        }

        public void Connect(string server, string serviceName, string clientGuid)
        {
            string serverUrl = $"ipc://{server}/{serviceName}";
            Connect(serverUrl, clientGuid);
        }

        public void Disconnect()
        {
            // Removes every registered channel in the process, including any that
            // IpcServerConnection registered.
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
                ChannelServices.UnregisterChannel(channel);

            IsConnected = false;
            RemoveConnectionLostEventHandler();
        }

        protected void AssignConnectionLostEventHandler()
        {
            // Outside a WPF application Application.Current is null, so no hook is added and
            // ConnectionLost is never raised.
            if (Application.Current != null) Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
        }

        protected void RemoveConnectionLostEventHandler()
        {
            if (Application.Current != null) Application.Current.DispatcherUnhandledException -= CurrentDispatcherUnhandledException;
        }

        protected void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled keeps the dispatcher running. Exceptions of other
            // types are left for other handlers.
            if (e.Exception is WebException)
            {
                InvokeConnectionLost();
                Debug.WriteLine("Connection lost...");
                e.Handled = true;
            }

            if (e.Exception is SocketException)
            {
                InvokeConnectionLost();
                Debug.WriteLine("Connection lost...");
                e.Handled = true;
            }
        }

        protected virtual void InvokeConnectionLost()
        {
            ConnectionLost?.Invoke(this, new EventArgs());
        }
    }
}
