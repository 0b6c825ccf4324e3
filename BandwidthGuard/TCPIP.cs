/*
 * Lists the machine's IPv4 TCP and UDP endpoints together with the id of the owning process.
 * GetConnections calls the extended-table functions through the IpHelper wrappers: first a size
 * query, then a fill call into unmanaged memory. It then walks the returned rows and wraps each
 * one in a TcpUdpConnection. TcpUdpConnection does not change after construction and gives both
 * protocols one shape; UDP rows get an empty remote endpoint and an Unknown state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BandwidthGuard
{    
    public class TcpUdpConnection
    {
        ProtocolType _protocolType;
        IPEndPoint _localEndPoint;
        IPEndPoint _remoteEndPoint;
        TcpState _state;
        int _processId;

        /// <summary>
        /// A TCP row carries both endpoints, a connection state and the owning pid, all copied from
        /// the native row into IPEndPoint and field values.
        /// </summary>
        public TcpUdpConnection(IpHelper.MIB_TCPROW_OWNER_PID tcpRow)
        {
            _protocolType = ProtocolType.Tcp;
            _state = tcpRow.dwState;
            _processId = (int)tcpRow.dwOwningPid;
            _localEndPoint = new IPEndPoint(tcpRow.dwLocalAddr, tcpRow.dwLocalPort);
            _remoteEndPoint = new IPEndPoint(tcpRow.dwRemoteAddr, tcpRow.dwRemotePort);
        }

        public TcpUdpConnection(IpHelper.MIB_UDPROW_OWNER_PID udpRow)
        {
            _protocolType = ProtocolType.Udp;
            _state = TcpState.Unknown;
            _processId = (int)udpRow.dwOwningPid;
            _localEndPoint = new IPEndPoint(udpRow.dwLocalAddr, udpRow.dwLocalPort);
            // UDP is connectionless and its row has no remote side, so the remote endpoint is set
            // to address 0, port 0.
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

        /// <summary>
        /// LocalPort and RemotePort return the Port values of the endpoints, so RemotePort is
        /// always 0 for UDP entries.
        /// </summary>
        public int LocalPort
        {
            get
            {
                return _localEndPoint.Port;
            }
        }

        public int RemotePort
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
        /// TCP rows are collected before UDP rows, so all TCP entries come first in the list. The
        /// third argument asks for a sorted table, and AddressFamily.InterNetwork limits both
        /// queries to IPv4. If a fill call returns nonzero, for example because the table grew
        /// after the size query, that protocol adds no rows and nothing is thrown.
        /// </summary>
        public static List<TcpUdpConnection> GetConnections()
        {
            List<TcpUdpConnection> connections = new List<TcpUdpConnection>();
            IntPtr tcpTable = IntPtr.Zero;
            int tcpTableLength = 0;

            // Get Tcp

            uint result = IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0);
            // The first call passes no buffer, so it fails and writes the needed size in bytes
            // into tcpTableLength.
            if (result != 0)
            {
                try
                {
                    // The buffer is sized from the length the size query reported, and the finally
                    // block frees it even if marshalling a row throws.
                    tcpTable = Marshal.AllocHGlobal(tcpTableLength);

                    if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0) == 0)
                    {
                        IpHelper.MIB_TCPTABLE_OWNER_PID table = (IpHelper.MIB_TCPTABLE_OWNER_PID)Marshal.PtrToStructure(tcpTable, typeof(IpHelper.MIB_TCPTABLE_OWNER_PID));
                        // The native table holds its entry count followed directly by the row
                        // array, so the first row starts Marshal.SizeOf(dwNumEntries) bytes in,
                        // which is 4 bytes for a 32-bit count.
                        IntPtr tableRowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(table.dwNumEntries));

                        for (int counter = 0; counter < table.dwNumEntries; counter++)
                        {
                            IpHelper.MIB_TCPROW_OWNER_PID tcpRow = (IpHelper.MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(tableRowPtr, typeof(IpHelper.MIB_TCPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(tcpRow));
                            // Rows are contiguous, so the pointer moves forward by one marshalled
                            // row size per entry. The arithmetic goes through long so that 64-bit
                            // addresses are not cut short.
                            tableRowPtr = (IntPtr)((long)tableRowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_TCPROW_OWNER_PID)));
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

            // Get Udp

            IntPtr udpTable = IntPtr.Zero;
            // The first UDP call is again a pure size query.
            int udpTableLength = 0;

            // The UDP_TABLE_OWNER_PID class gives only the local endpoint and the owning pid,
            // which is all the UDP constructor reads.
            result = IpHelper.GetExtendedUdpTable(udpTable, ref udpTableLength, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0);
            if (result != 0)
            {
                try
                {
                    udpTable = Marshal.AllocHGlobal(udpTableLength);

                    if (IpHelper.GetExtendedUdpTable(udpTable, ref udpTableLength, true, (int)System.Net.Sockets.AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0) == 0)
                    {
                        IpHelper.MIB_UDPTABLE_OWNER_PID table = (IpHelper.MIB_UDPTABLE_OWNER_PID)Marshal.PtrToStructure(udpTable, typeof(IpHelper.MIB_UDPTABLE_OWNER_PID));
                        // The same layout walk as for the TCP table, stepping by the UDP row size.
                        IntPtr tableRowPtr = (IntPtr)((long)udpTable + Marshal.SizeOf(table.dwNumEntries));

                        for (int counter = 0; counter < table.dwNumEntries; counter++)
                        {
                            IpHelper.MIB_UDPROW_OWNER_PID udpRow = (IpHelper.MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(tableRowPtr, typeof(IpHelper.MIB_UDPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(udpRow));
                            tableRowPtr = (IntPtr)((long)tableRowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_UDPROW_OWNER_PID)));
                        }
                    }
                }
                finally
                {
                    if (udpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(udpTable);
                        udpTable = IntPtr.Zero;
                    }
                }
            }

            return connections;
        }        
    }
}
