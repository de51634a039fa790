// Stand-in for the maker's Elneto.Utilities library, which no registry serves.
// It holds only the members the MLS common library calls; what the real library reads from the
// machine's installation is read here from the application's appSettings.
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace Elneto.Utilities
{
    public static class ServiceNameCollection
    {
        public const string MessageLogServerToMRCCommunications = "MessageLogServerToMRCCommunications";
        public const string MessageLogServerExternalForMRCCommunications = "MessageLogServerExternalForMRCCommunications";
    }

    public class PortProperties
    {
        public int StartSendPort { get; set; }
    }

    public static class NetworkUtils
    {
        /// <summary>
        /// Gets the port set for a service in appSettings, keyed by the service name; null when none is set.
        /// </summary>
        public static PortProperties GetPortForService(string serviceName)
        {
            string port = ConfigurationManager.AppSettings[serviceName];
            return string.IsNullOrEmpty(port) ? null : new PortProperties { StartSendPort = int.Parse(port) };
        }

        /// <summary>
        /// Gets the IPv4 addresses DNS gives for a host.
        /// </summary>
        public static List<IPAddress> GetRemoteIPAddressList(string host)
        {
            return Dns.GetHostAddresses(host).Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToList();
        }
    }

    public static class ElnetoUtils
    {
        private const string DefaultInsiteServerKey = "DefaultInsiteServer";

        private const string InsiteDataPathKey = "InsiteDataPath";

        private const string StarAssemblyName = "Elneto.Star.LogManagement.LogClient";

        /// <summary>
        /// Gets whether the running program is the Star log client.
        /// </summary>
        public static bool IsStarApplication
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null && entry.GetName().Name == StarAssemblyName;
            }
        }

        public static string GetDefaultInsiteServer()
        {
            return ConfigurationManager.AppSettings[DefaultInsiteServerKey];
        }

        public static string GetInsiteDataPath()
        {
            return ConfigurationManager.AppSettings[InsiteDataPathKey];
        }
    }
}
