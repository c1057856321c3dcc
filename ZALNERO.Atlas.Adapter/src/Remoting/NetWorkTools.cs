/*
 * Builds the machine's fully qualified name by appending the IP domain name to the host name,
 * unless the domain is empty or already contained, for example "pc1" with "corp.local" giving
 * "pc1.corp.local".
 */
using System.Net;
using System.Net.NetworkInformation;

namespace ZALNERO.Atlas.Adapter.Remoting
{
    public static class NetWorkTools
    {
        public static string  GetFQDN() {
            var domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            var hostName = Dns.GetHostName();
            var fqdn = "";
            if (!hostName.Contains(domainName) && domainName != "")
                fqdn = hostName + "." + domainName;
            else
                fqdn = hostName;
            return fqdn;
        }
    }
}
