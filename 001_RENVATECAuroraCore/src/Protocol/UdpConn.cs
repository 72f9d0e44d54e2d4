/*
 * Sends each request as one UDP datagram to a fixed endpoint and returns the first datagram
 * received within the timeout. ConnectTo only records the address and creates a fresh socket.
 * SendAndReceive holds obj, applies recvTimeout to the receive, puts the earlier ReceiveTimeout
 * back in finally, and on a socket error recreates the socket through ConnectTo before throwing.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// UdpClient 网络连接实例类
    /// </summary>
    internal class UdpConn : Conn
    {
        /// <summary>
        /// Destination of every SendTo; set by ConnectTo.
        /// </summary>
        private IPEndPoint dstAddr;

        public override bool ConnectTo(string ip, int port)
        {
            Close();
            this.IP = ip;
            this.Port = port;
            dstAddr = new IPEndPoint(IPAddress.Parse(ip), port);
            socket= new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            return true;
        }
        /// <summary>
        /// 发送 接收信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public override byte[] SendAndReceive(byte[] req,int recvTimeout=2000)
        {
            lock (obj)
            {
                int old_timeout = socket.ReceiveTimeout;
                try
                {
                    // Because the lock is held, consecutive requests are spaced at least 5 ms
                    // apart.
                    Thread.Sleep(5);
                    int tmp_len = socket.SendTo(req, dstAddr);
                    if (req.Length != tmp_len)
                    {
                        MyLog.Logger_Error("发送包长度错误:" + req.Length.ToString() + "!=" + tmp_len.ToString(), LogType.SDK);
                    }

                    EndPoint recv_Remote = (EndPoint)new IPEndPoint(IPAddress.Any, 0);
                    socket.ReceiveTimeout = recvTimeout;
                    // ReceiveFrom accepts a datagram from any address; the sender is not compared
                    // with dstAddr.
                    tmp_len = socket.ReceiveFrom(Buf, ref recv_Remote);
                    byte[] data = new byte[tmp_len];
                    Array.Copy(Buf, 0, data, 0, tmp_len);

                    return data;
                }
                catch (SocketException sex)
                {
                    ConnectTo(IP, Port);
                    MyLog.Logger_Error(sex, LogType.SDK);
                    // An expired ReceiveTimeout surfaces as SocketError.TimedOut and is reported
                    // as NetworkError; other socket errors become RecvDataError.
                    if (sex.SocketErrorCode == SocketError.TimedOut)
                    {
                        throw new SDKException(ErrorType.NetworkError, "Receive Data Timeout....", sex);
                    }
                    else
                    {
                        throw new SDKException(ErrorType.RecvDataError, sex.Message, sex);
                    }
                }
                finally
                {
                    socket.ReceiveTimeout = old_timeout;
                }
            }
        }
    }
}
