/*
 * Lists the machine's current TCP and UDP endpoints with their owning process IDs, turning each
 * native table row into a TcpUdpConnection. Each protocol is read the same way. A first call with
 * an empty buffer learns the size needed, that many bytes are allocated unmanaged, and a second
 * call fills them. The code then walks the fixed-size rows and frees the buffer in a finally
 * block. TCP rows are added before UDP rows in the one returned list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BandwidthGuard
{
    /// <summary>
    /// Wraps GetExtendedTcpTable and GetExtendedUdpTable. The address family is InterNetwork, so
    /// only IPv4 endpoints are listed.
    /// </summary>
    public static class ManagedIpHelper
    {
        public static List<TcpUdpConnection> GetConnections()
        {
            List<TcpUdpConnection> connections = new List<TcpUdpConnection>();



            IntPtr tcpTable = IntPtr.Zero;
            int tcpTableLength = 0;
            // With a null buffer and zero length the call fails and writes the required byte count
            // into tcpTableLength. A zero result here skips the TCP part entirely, so the list
            // holds no TCP rows.
            if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, (int)AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0) != 0)
            {
                try
                {
                    tcpTable = Marshal.AllocHGlobal(tcpTableLength);
                    // The table can grow between the two calls. If the second call then fails, the
                    // buffer is still freed and no TCP rows are added.
                    if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, (int)AddressFamily.InterNetwork, IpHelper.TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL, 0) == 0)
                    {
                        IpHelper.MIB_TCPTABLE_OWNER_PID table = (IpHelper.MIB_TCPTABLE_OWNER_PID)Marshal.PtrToStructure(tcpTable, typeof(IpHelper.MIB_TCPTABLE_OWNER_PID));

                        // Rows start right after the dwNumEntries count field, so the first row's
                        // offset is that field's marshaled size.
                        IntPtr rowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(table.dwNumEntries));
                        for (int i = 0; i < table.dwNumEntries; ++i)
                        {
                            IpHelper.MIB_TCPROW_OWNER_PID tcpRow = (IpHelper.MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(IpHelper.MIB_TCPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(tcpRow));
                            // Advancing by the marshaled row size walks rows stored back to back.
                            // The pointer goes through long so the arithmetic holds for 64-bit
                            // addresses.
                            rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_TCPROW_OWNER_PID)));
                        }
                    }
                }
                finally
                {
                    // The finally block frees the buffer even when marshaling or a
                    // TcpUdpConnection constructor throws; the exception still propagates to the
                    // caller.
                    if (tcpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tcpTable);
                        tcpTable = IntPtr.Zero;
                    }
                }
            }

            // The UDP query starts from a null buffer and a zero size too.
            IntPtr udpTable = IntPtr.Zero;
            int udpTableLength = 0;
            if (IpHelper.GetExtendedUdpTable(udpTable, ref udpTableLength, true, (int)AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0) != 0)
            {
                try
                {
                    udpTable = Marshal.AllocHGlobal(udpTableLength);
                    if (IpHelper.GetExtendedUdpTable(udpTable, ref udpTableLength, true, (int)AddressFamily.InterNetwork, IpHelper.UDP_TABLE_CLASS.UDP_TABLE_OWNER_PID, 0) == 0)
                    {
                        IpHelper.MIB_UDPTABLE_OWNER_PID table = (IpHelper.MIB_UDPTABLE_OWNER_PID)Marshal.PtrToStructure(udpTable, typeof(IpHelper.MIB_UDPTABLE_OWNER_PID));

                        IntPtr rowPtr = (IntPtr)((long)udpTable + Marshal.SizeOf(table.dwNumEntries));
                        for (int i = 0; i < table.dwNumEntries; ++i)
                        {
                            IpHelper.MIB_UDPROW_OWNER_PID udpRow = (IpHelper.MIB_UDPROW_OWNER_PID)Marshal.PtrToStructure(rowPtr, typeof(IpHelper.MIB_UDPROW_OWNER_PID));
                            connections.Add(new TcpUdpConnection(udpRow));
                            rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(typeof(IpHelper.MIB_UDPROW_OWNER_PID)));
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
            // If both queries fail the list is empty, but it is never null.
            return connections;
        }
    }
}
