/*
 * Exposes the name, description, type, MAC address, speed and IPv4 byte counters of the first
 * interface that is up and not loopback. The interface is picked once, when the object is built;
 * without one, every property returns an empty string or zero.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace VALMEVIO
{
    /// <summary>
    /// 稼働中の(ループバック以外の)最初のネットワークアダプタの情報
    /// </summary>
    public class class_NetworkInformation
    {
        private readonly NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        public string str_Name => nic?.Name ?? "";
        public string str_Description => nic?.Description ?? "";
        public string str_Type => nic?.NetworkInterfaceType.ToString() ?? "";
        /// <summary>
        /// Each address byte becomes two upper-case hex digits joined by hyphens, e.g. bytes 0x0A,
        /// 0x1B give "0A-1B".
        /// </summary>
        public string str_MACaddress => nic == null ? "" : string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        public long lng_Speed => nic?.Speed ?? 0;
        /// <summary>
        /// IPv4 statistics are fetched anew on each property read, so two reads can differ.
        /// </summary>
        public long lng_BytesRecv => nic?.GetIPv4Statistics().BytesReceived ?? 0;
        public long lng_BytesSend => nic?.GetIPv4Statistics().BytesSent ?? 0;
    }
}
