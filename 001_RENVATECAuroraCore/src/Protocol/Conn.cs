/*
 * Abstract base for a socket link to a device: subclasses implement ConnectTo and SendAndReceive,
 * while the base holds the socket, a 10240-byte buffer, a lock object and the endpoint, and tears
 * the socket down on Close or disposal.
 */
using System.Net.Sockets;

namespace RENVATEC.Aurora.Core.Protocol
{
    internal abstract class Conn : AbstractDispose
    {
        protected byte[] Buf = new byte[10240];
        protected object obj = new object();
        protected Socket socket;

        public Conn()
        {
        }

        public string IP { get; set; }

        public int Port { get; protected set; }

        /// <summary>
        /// Disconnects only while the socket still reports Connected, then closes and disposes it;
        /// any exception is logged, not thrown.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                if (socket != null)
                {
                    if (socket.Connected)
                    {
                        socket.Disconnect(false);
                    }
                    socket.Close();
                    socket.Dispose();
                }
            }
            catch (System.Exception e)
            {
                MyLog.Logger_Error(e, LogType.SDK);
            }
        }

        public abstract bool ConnectTo(string ip, int port);
        public abstract byte[] SendAndReceive(byte[] req, int recvTimeout = 2000);

        protected override void DisposeManagedResource()
        {
            IP = null;
            Port = 0;
            obj = null;
        }

        protected override void DisposeUNmanagedResource()
        {
            Close();
        }
    }
}
