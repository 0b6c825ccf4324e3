using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace BandwidthGuard
{
    /// <summary>
    /// The IP Helper API's extended TCP and UDP tables with their owning processes.
    /// </summary>
    public static class IpHelper
    {
        public enum TCP_TABLE_CLASS
        {
            TCP_TABLE_BASIC_LISTENER,
            TCP_TABLE_BASIC_CONNECTIONS,
            TCP_TABLE_BASIC_ALL,
            TCP_TABLE_OWNER_PID_LISTENER,
            TCP_TABLE_OWNER_PID_CONNECTIONS,
            TCP_TABLE_OWNER_PID_ALL,
            TCP_TABLE_OWNER_MODULE_LISTENER,
            TCP_TABLE_OWNER_MODULE_CONNECTIONS,
            TCP_TABLE_OWNER_MODULE_ALL
        }

        public enum UDP_TABLE_CLASS
        {
            UDP_TABLE_BASIC,
            UDP_TABLE_OWNER_PID,
            UDP_TABLE_OWNER_MODULE
        }

        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, int ipVersion, TCP_TABLE_CLASS tblClass, int reserved);

        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern uint GetExtendedUdpTable(IntPtr pUdpTable, ref int dwOutBufLen, bool sort, int ipVersion, UDP_TABLE_CLASS tblClass, int reserved);

        /// <summary>
        /// The table's entry count; the rows follow it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_TCPTABLE_OWNER_PID
        {
            public uint dwNumEntries;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_UDPTABLE_OWNER_PID
        {
            public uint dwNumEntries;
        }

        /// <summary>
        /// Addresses are in network byte order, as IPAddress takes them; the ports are given in
        /// host order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_TCPROW_OWNER_PID
        {
            public TcpState dwState;
            public uint dwLocalAddr;
            private uint _localPort;
            public uint dwRemoteAddr;
            private uint _remotePort;
            public uint dwOwningPid;

            public ushort dwLocalPort
            {
                get { return ToHostOrder(_localPort); }
            }

            public ushort dwRemotePort
            {
                get { return ToHostOrder(_remotePort); }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MIB_UDPROW_OWNER_PID
        {
            public uint dwLocalAddr;
            private uint _localPort;
            public uint dwOwningPid;

            public ushort dwLocalPort
            {
                get { return ToHostOrder(_localPort); }
            }
        }

        /// <summary>
        /// A port as the table holds it (network order in the low 16 bits) in host order
        /// </summary>
        private static ushort ToHostOrder(uint port)
        {
            return (ushort)IPAddress.NetworkToHostOrder((short)port);
        }
    }
}
