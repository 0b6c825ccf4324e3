/*
 * Holds a read-only snapshot of one native TCP or UDP table row: protocol, connection state,
 * owning process ID, and local and remote endpoints. One of two constructors builds it, and its
 * values are exposed through getters only.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Net;

namespace BandwidthGuard
{
    public class TcpUdpConnection
    {
        public TcpUdpConnection(IpHelper.MIB_TCPROW_OWNER_PID tcpRow)
        {
            _protocolType = ProtocolType.Tcp;
            _state = tcpRow.dwState;
            _processId = (int)tcpRow.dwOwningPid;
            // dwLocalAddr is passed to IPEndPoint as a long address as it stands; the port is taken
            // without reordering.
            _localEndPoint = new IPEndPoint(tcpRow.dwLocalAddr, tcpRow.dwLocalPort);
            _remoteEndPoint = new IPEndPoint(tcpRow.dwRemoteAddr, tcpRow.dwRemotePort);

        }

        public TcpUdpConnection(IpHelper.MIB_UDPROW_OWNER_PID udpRow)
        {
            _protocolType = ProtocolType.Udp;
            _state = TcpState.Unknown;
            _processId = (int)udpRow.dwOwningPid;
            _localEndPoint = new IPEndPoint(udpRow.dwLocalAddr, udpRow.dwLocalPort);
            _remoteEndPoint = new IPEndPoint(0, 0);
        }

        private ProtocolType _protocolType;

        public ProtocolType ProtocolType
        {
            get { return _protocolType; }
        }

        private IPEndPoint _localEndPoint;

        public IPEndPoint LocalEndPoint
        {
            get { return _localEndPoint; }
        }

        private IPEndPoint _remoteEndPoint;

        public IPEndPoint RemoteEndPoint
        {
            get { return _remoteEndPoint; }
        }

        private TcpState _state;

        public TcpState State
        {
            get { return _state; }
        }

        private int _processId;
        public int ProcessId
        {
            get { return _processId; }
        }

        /// <summary>
        /// LocalPort and RemotePort read the port from the stored endpoints instead of keeping
        /// separate fields.
        /// </summary>
        public int LocalPort
        {
            get { return _localEndPoint.Port; }
        }

        public int RemotePort
        {
            get { return _remoteEndPoint.Port; }
        }
    }
}
