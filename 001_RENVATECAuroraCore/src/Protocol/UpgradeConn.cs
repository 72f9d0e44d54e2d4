/*
 * Blocking TCP request/reply channel. Its ConnectTo uses the same 2-second bounded connect and
 * localized errors as TcpConn but starts no background receive and sets no keep-alive, so
 * SendAndReceive reads the reply on the calling thread. Each exchange holds obj, fails at once if
 * IsSocketLost reports the link down, sends the request, and keeps reading until the reply's own
 * 2-byte length field says the reply is complete.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// UpgradeConn 网络连接实例类
    /// </summary>
    internal class UpgradeConn : Conn
    {
        /// <summary>
        /// Connect errors inside the task are swallowed; a connect that does not finish within 2000
        /// ms or leaves the socket unconnected throws an SDKException with text chosen by
        /// ConfigHelper.Lang.
        /// </summary>
        public override bool ConnectTo(string ip, int port)
        {
            try
            {
                Close();
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.IP = ip;
                this.Port = port;
                Task tnew = Task.Run(()=>
                {
                    try
                    {
                         socket.Connect(IPAddress.Parse(ip), port);
                    }
                    catch (System.Exception)
                    {
                    }
                   
                });
                tnew.Wait(2000);
                if (!tnew.IsCompleted)
                {
                    if (ConfigHelper.Lang == "zh-CN")
                    {
                        throw new SDKException(ErrorType.NetworkError, "网络连接超时，请重试...");
                    }
                    else
                    {
                        throw new SDKException(ErrorType.NetworkError, "Network Time Out，Please try again...");
                    }
                }
                if (!socket.Connected)
                {
                    if (ConfigHelper.Lang == "zh-CN")
                    {
                        throw new SDKException(ErrorType.NetworkError, "网络连接超时，请重试...");
                    }
                    else
                    {
                        throw new SDKException(ErrorType.NetworkError, "Network Time Out，Please try again...");
                    }
                }
                return socket.Connected;


                
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// 发送 接收信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public override byte[] SendAndReceive(byte[] req,int recvTimeout= 2000)
        {
            lock (obj)
            {
                try
                {
                    if (IsSocketLost())
                    {
                        throw new SDKException(ErrorType.NetworkError, "Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + " Send faild，break...");
                    }

                    // The value Send returns is not inspected; the variable is reused for the
                    // receive length.
                    int ReceiveLen = socket.Send(req);

                    byte[] recv_data = null;
                        // The timeout stays set on the socket after the call and covers both
                        // ReceiveFrom and the Receive calls in the loop. A stalled reply therefore
                        // throws a SocketException, which becomes a NetworkError SDKException.
                        socket.ReceiveTimeout = recvTimeout;

                        EndPoint tmpRemote = (EndPoint)new IPEndPoint(IPAddress.Any, 0);

                        // A reply split across reads is read on until the length in bytes 3..4
                        // (counting from byte 5, before the XOR byte) is in.
                        ReceiveLen = socket.ReceiveFrom(Buf, ref tmpRemote);
                        int readLen = ReceiveLen;
                        // Short-circuiting keeps the length bytes unread until at least 5 bytes
                        // are in. Example: the first read returns 4 bytes, so reading continues;
                        // if the length then reads 20, reading goes on until 26 bytes are in. A
                        // read of 0 stops the loop with whatever has arrived.
                        while (readLen > 0 && (ReceiveLen < 5 || ReceiveLen < ByteUtil.Bytes2ToInt(new byte[] { Buf[3], Buf[4] }, false) + 6))
                        {
                            // Each read appends at offset ReceiveLen and is limited to the space
                            // left in Buf.
                            readLen = socket.Receive(Buf, ReceiveLen, Buf.Length - ReceiveLen, SocketFlags.None);
                            ReceiveLen += readLen;
                        }
                        recv_data = new byte[ReceiveLen];
                        Array.Copy(Buf, 0, recv_data, 0, ReceiveLen);
                    if (recv_data == null)
                    {
                        throw new SDKException(ErrorType.NetworkError, String.Format("req:{0}-{1} Receive Data Timeout....", req[2], req[3].ToString("X2")));
                    }
                    else
                    {
                        MyLog.Logger_Debug("Recv->Group:" + recv_data[2].ToString("X2") + ",Cmd:" + recv_data[3].ToString("X2") + ",Data:" + ByteUtil.Join(recv_data, " "), LogType.SDK);
                        return recv_data;
                    }
                }
                catch (SocketException sex)
                {
                    // Every failure, including the lost-link SDKException above, is rewrapped as a
                    // NetworkError SDKException with the original as inner exception.
                    throw new SDKException(ErrorType.NetworkError, sex.Message, sex);
                }
                catch (System.Exception e)
                {
                    throw new SDKException(ErrorType.NetworkError, e.Message, e);
                }
            }
        }

        /// <summary>
        /// A 3 ms read poll with no bytes available means the peer closed; otherwise the result
        /// falls back to Connected.
        /// </summary>
        private bool IsSocketLost()
        {
            if (socket.Poll(3000, SelectMode.SelectRead) && socket.Available == 0)
            {
                return true;
            }
            else
            {
                return !socket.Connected;
            }
        }
    }
}
