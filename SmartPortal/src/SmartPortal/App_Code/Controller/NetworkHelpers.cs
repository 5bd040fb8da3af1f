using System.Net;
using System.Net.Sockets;

namespace SmartPortal.App_Code.Controller
{
    /// <summary>
    /// Address checks for NetworkOriginMiddleware: tells whether a request comes from this machine
    /// or from a private network.
    /// </summary>
    public static class NetworkHelpers
    {
        /// <summary>
        /// True for loopback, private (10/8, 172.16/12, 192.168/16), link-local, and IPv6
        /// unique-local or site-local addresses. A null address is not local.
        /// </summary>
        public static bool IsLocalOrPrivate(IPAddress Address)
        {
            if (Address == null)
            {
                return false;
            }
            if (Address.IsIPv4MappedToIPv6)
            {
                Address = Address.MapToIPv4();
            }
            if (IPAddress.IsLoopback(Address))
            {
                return true;
            }
            if (Address.AddressFamily == AddressFamily.InterNetwork)
            {
                byte[] Bytes = Address.GetAddressBytes();
                return Bytes[0] == 10
                    || (Bytes[0] == 172 && Bytes[1] >= 16 && Bytes[1] <= 31)
                    || (Bytes[0] == 192 && Bytes[1] == 168)
                    || (Bytes[0] == 169 && Bytes[1] == 254);
            }
            if (Address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                byte[] Bytes = Address.GetAddressBytes();
                return Address.IsIPv6LinkLocal || Address.IsIPv6SiteLocal || (Bytes[0] & 0xFE) == 0xFC;
            }
            return false;
        }
    }
}
