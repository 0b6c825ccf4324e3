using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BandwidthGuard
{    
    /// <summary>
    /// Snapshot of one IPv4 TCP or UDP table row; the values are fixed at construction.
    /// </summary>
    public class TcpUdpConnection
    {
        ProtocolType _protocolType;
        IPEndPoint _localEndPoint;
        IPEndPoint _remoteEndPoint;
        TcpState _state;
        int _processId;

        public TcpUdpConnection(IpHelper.MIB_TCPROW_OWNER_PID tcpRow)
        {
            _protocolType = ProtocolType.Tcp;
            _state = tcpRow.dwState;
            _processId = (int)tcpRow.dwOwningPid;
            _localEndPoint = new IPEndPoint(tcpRow.dwLocalAddr, (int)tcpRow.dwLocalPort);
            _remoteEndPoint = new IPEndPoint(tcpRow.dwRemoteAddr, (int)tcpRow.dwRemotePort);
        }

        public TcpUdpConnection(IpHelper.MIB_UDPROW_OWNER_PID udpRow)
        {
            _protocolType = ProtocolType.Udp;
            _state = TcpState.Unknown;
            _processId = (int)udpRow.dwOwningPid;
            _localEndPoint = new IPEndPoint(udpRow.dwLocalAddr, (int)udpRow.dwLocalPort);
            _remoteEndPoint = new IPEndPoint(0, 0);
        }

        public ProtocolType ProtocolType
        {
            get
            {
                return _protocolType;
            }
        }

        public IPEndPoint LocalEndPoint
        {
            get
            {
                return _localEndPoint;
            }
        }

        public IPEndPoint RemoteEndPoint
        {
            get
            {
                return _remoteEndPoint;
            }
        }

        public TcpState State
        {
            get
            {
                return _state;
            }
        }

        public int ProcessId
        {
            get
            {
                return _processId;
            }
        }

        public int LocalPort
        {
            get
            {
                return _localEndPoint.Port;
            }
        }

        /// <summary>
        /// Remote port; always 0 for UDP entries.
        /// </summary>
        public int RemovePort
        {
            get
            {
                return _remoteEndPoint.Port;
            }
        }
    }    

    public static class ManagedIpHelper
    {
        
        /// <summary>
        /// Lists IPv4 TCP connections in every state, then IPv4 UDP endpoints, each with its owning
        /// process id. A table that cannot be read contributes no rows and raises no error.
        /// </summary>
        public static List<TcpUdpConnection> GetConnections()
        {
            List<TcpUdpConnection> connections = new List<TcpUdpConnection>();
            IntPtr tcpTable = IntPtr.Zero;
            int tcpTableRecordsCount = 0;

            // Get Tcp

            uint result = IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableRecordsCount, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);
            // The first call passes no buffer, so it fails and writes the needed size in bytes
            // into tcpTableRecordsCount, despite the name.
            if (result != 0)
            {
                try
                {
                    tcpTable = Marshal.AllocHGlobal(tcpTableRecordsCount);

                    // If the table grew between the two calls, this call fails and no TCP rows are
                    // added.
                    if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableRecordsCount, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0) == 0)
                    {
                        IpHelper.MIB_TCPTABLE_OWNER_PID tcpTable_Entries = (IpHelper.MIB_TCPTABLE_OWNER_PID)Marshal.PtrToStructure(tcpTable, typeof(IpHelper.MIB_TCPTABLE_OWNER_PID));
                        // Rows start right after the leading entry count.
                        IntPtr tableRowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(tcpTable_Entries.dwNumEntries));

                        for (int counter = 0; counter < tcpTable_Entries.dwNumEntries; counter++)
                        {
                            IpHelper.MIB_TCPROW_OWNER_PID Entiies = (IpHelper.MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(tableRowPtr, typeof(IpHelper.MIB_TCPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(Entiies));
                            // Steps by one native row; the managed row layout must match the
                            // native one or every later row is misread.
                            tableRowPtr = (IntPtr)((long)tableRowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_TCPROW_OWNER_PID)));
                        }
                    }
                }
                finally
                {
                    // Frees the buffer even if marshaling throws.
                    if (tcpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tcpTable);
                        tcpTable = IntPtr.Zero;
                    }
                }
            }

            // Get Udp

            tcpTable = IntPtr.Zero;
            // Reset so the first UDP call is again a pure size query.
            tcpTableRecordsCount = 0;

            result = IpHelper.GetExtendedUdpTable(tcpTable, ref tcpTableRecordsCount, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);
            if (result != 0)
            {
                try
                {
                    tcpTable = Marshal.AllocHGlobal(tcpTableRecordsCount);

                    if (IpHelper.GetExtendedUdpTable(tcpTable, ref tcpTableRecordsCount, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0) == 0)
                    {
                        IpHelper.MIB_UDPTABLE_OWNER_PID tcpTable_Entries = (IpHelper.MIB_UDPTABLE_OWNER_PID)Marshal.PtrToStructure(tcpTable, typeof(IpHelper.MIB_UDPTABLE_OWNER_PID));
                        IntPtr tableRowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(tcpTable_Entries.dwNumEntries));

                        for (int counter = 0; counter < tcpTable_Entries.dwNumEntries; counter++)
                        {
                            IpHelper.MIB_UDPROW_OWNER_PID Entiies = (IpHelper.MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(tableRowPtr, typeof(IpHelper.MIB_UDPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(Entiies));
                            tableRowPtr = (IntPtr)((long)tableRowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_UDPROW_OWNER_PID)));
                        }
                    }
                }
                finally
                {
                    if (tcpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tcpTable);
                        tcpTable = IntPtr.Zero;
                    }
                }
            }

            // TCP entries come before UDP entries.
            return connections;
        }        
    }
}
