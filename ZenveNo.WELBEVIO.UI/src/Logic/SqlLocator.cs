using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZenveNo.WELBEVIO.Logic
{
    /// <summary>
    /// Finds the SQL Server instances on the local network by asking the SQL Server Browser
    /// service (UDP port 1434), as SqlDataSourceEnumerator does where it is available.
    /// </summary>
    public class SqlLocator
    {
        private const int browserPort = 1434;

        /// <summary>
        /// Broadcasts one request and collects the answers for two seconds. Each instance is
        /// returned as "server\instance", a default instance as "server".
        /// </summary>
        public object[] GetServers()
        {
            ArrayList servers = new ArrayList();

            using (UdpClient udp = new UdpClient())
            {
                udp.EnableBroadcast = true;
                udp.Client.ReceiveTimeout = 2000;
                udp.Send(new byte[] { 0x02 }, 1, new IPEndPoint(IPAddress.Broadcast, browserPort));

                try
                {
                    IPEndPoint sender = null;

                    while (true)
                    {
                        // An answer is 0x05, a two-byte length, then per instance
                        // "ServerName;S;InstanceName;I;IsClustered;No;Version;V;tcp;1433;;".
                        byte[] answer = udp.Receive(ref sender);
                        string text = Encoding.ASCII.GetString(answer, 3, answer.Length - 3);

                        foreach (string instance in text.Split(new string[] { ";;" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] fields = instance.Split(';');
                            servers.Add(fields[3] == "MSSQLSERVER" ? fields[1] : fields[1] + "\\" + fields[3]);
                        }
                    }
                }
                catch (SocketException)
                {
                    // The timeout ends the wait for further answers.
                }
            }

            return servers.ToArray();
        }
    }
}
