/*
 * Keeps a TCP link to a device, sends framed requests and matches each one to a reply that arrives
 * on an asynchronous receive loop. ConnectTo connects within a 2-second bound, turns on keep-alive
 * and starts BeginReceive. ReceiveCallBack splits each read into frames using the 4-byte length at
 * offset 6 and hands each frame to RecvAndPclData. That method raises Evt_ReceiveData for a fixed
 * set of group/command pairs and stores every other frame in comon_data, which SendAndReceive
 * polls under thisobj until its reply arrives or recvTimeout passes. A zero-byte read, a socket
 * error on receive, or a send that finds the link gone starts StartReConnect, which retries on a
 * background task every 3 seconds while ReConSign stays true.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// TcpClient 网络连接实例类
    /// </summary>
    internal class TcpConn : Conn
    {
         /// <summary>
         /// Lock taken around every read and write of comon_data, separate from obj, so the receive
         /// thread can store a frame while a request holds obj for its whole exchange.
         /// </summary>
         private object thisobj = new object();

         /// <summary>
         /// The single slot for the latest frame that is not a pushed event. RecvAndPclData writes
         /// it and SendAndReceive consumes it by setting it back to null, so a newer frame replaces
         /// one that has not been read yet.
         /// </summary>
         private byte[] comon_data=null;

         /// <summary>
         /// Set by the reconnect loop while it runs and cleared when it succeeds; every caller
         /// starts StartReConnect only when this is false.
         /// </summary>
         private bool ReconStartSign = false;

         /// <summary>
         /// Bytes of a frame not yet complete at the end of a read, prepended to the next read.
         /// </summary>
         private List<byte> recvRemain = new List<byte>();

         /// <summary>
         /// Group and command bytes of the last request that timed out, so its late reply can be
         /// discarded rather than returned to the next caller, until that command is sent again.
         /// </summary>
         private int[] TimeOutData=null;

         /// <summary>
         /// Raised on the receive thread with the whole pushed frame, header included, and the
         /// device IP.
         /// </summary>
         public event DelReceiveData Evt_ReceiveData;

         /// <summary>
         /// When this is false, the reconnect loop stops at the top of its next iteration.
         /// </summary>
         public bool ReConSign=true;

         public delegate void DelReceiveData(byte[] data,string ip);

         /// <summary>
         /// Raised after each reconnect attempt with the attempt count, the IP and whether the
         /// attempt succeeded; raised with 0 and false when the loop stops because ReConSign is
         /// false.
         /// </summary>
         public event DelSocketReConInfo Evt_SocketReConInfo;

         public delegate void DelSocketReConInfo(int count,string ip,bool sign);

        /// <summary>
        /// Connect errors inside the task are swallowed, so a failure shows only as the task not
        /// finishing within 2000 ms or the socket not being connected. Either case throws an
        /// SDKException whose text is chosen by ConfigHelper.Lang; on success the receive loop is
        /// started.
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

                // The receive loop starts only after a confirmed connect; PushRevice returns false
                // without calling BeginReceive if the socket is not connected.
                PushRevice();
                
                return socket.Connected;
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        /// <summary>
        /// 建立网络通信异步接收的信息回调方法
        /// </summary>
        private bool PushRevice()
        {
            if (socket.Connected)
            {
                // 设置Socket的状态监测Keep-Alive实现. IOControl, which sets the 2 s / 1 s timings,
                // works only on Windows; elsewhere the system's keep-alive timings apply.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    socket.IOControl(IOControlCode.KeepAliveValues, GetKeepAliveData(1, 2000, 1000), null);
                }
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

              

                // ReceiveCallBack starts each next read itself, so this single call begins a chain
                // of reads into Buf that lasts until a read fails or returns zero.
                socket.BeginReceive(Buf, 0, Buf.Length, SocketFlags.None, ReceiveCallBack, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Packs three 32-bit ints in machine byte order into the 12-byte block that IOControl
        /// takes for KeepAliveValues: on/off at offset 0, idle time in ms at 4 and probe interval
        /// in ms at 8.
        /// </summary>
        private byte[] GetKeepAliveData(int onOff, int keepAliveTime, int keepAliveInterval)
        {
            // KeepAlive 实现的原理是利用TCP 的 SO_KEEPALIVE   的定时机制,当连续的几次超时都没有响应时,认为断线
            byte[] buf = new byte[12];
            BitConverter.GetBytes(onOff).CopyTo(buf, 0);
            BitConverter.GetBytes(keepAliveTime).CopyTo(buf, 4);
            BitConverter.GetBytes(keepAliveInterval).CopyTo(buf, 8);
            return buf;
        }

        /// <summary>
        /// 断开网络通信
        /// </summary>
        public override void Close()
        {
            // Shutdown and Disconnect run only while the socket is connected; Close and Dispose
            // run either way, and the field still refers to the closed socket afterward.
            if (socket != null)
            {
                if (socket.Connected)
                {
                    socket.Shutdown(SocketShutdown.Both);
                    socket.Disconnect(false);
                }

                socket.Close();
                socket.Dispose();
            }   
        }

        /// <summary>
        /// 异步通信指令执行
        /// </summary>
        /// <param name="ar"></param>
        private void ReceiveCallBack(IAsyncResult ar)
        {
            // Each completed read is joined to leftover bytes, split, dispatched, and then the
            // next read is started. An exception before that last step ends the chain, and only a
            // SocketException starts reconnecting.
            try
            {
                int EndReceiveLen = socket.EndReceive(ar);
               
                // Zero bytes means the peer closed the connection. No new read is started here;
                // StartReConnect issues BeginReceive again once a reconnect succeeds.
                if (EndReceiveLen == 0)
                {
                    if (!this.ReconStartSign)
                    {
                        this.StartReConnect();
                    }
                    return;
                }

                byte[] datas = new byte[EndReceiveLen];
                Array.Copy(Buf, 0, datas, 0, EndReceiveLen);
                if (recvRemain.Count > 0)
                {
                    datas = recvRemain.Concat(datas).ToArray();
                    EndReceiveLen = datas.Length;
                    recvRemain.Clear();
                }

                byte[] package_len = new byte[4];
                // Fast path: the read is exactly one frame when its length at bytes 6..9 plus the
                // 10-byte header equals the byte count. For example, a 14-byte read with length 4
                // is dispatched whole. A 30-byte read holding a 14-byte and a 16-byte frame goes
                // to the splitter.
                if (EndReceiveLen >= 10)
                {
                    Array.Copy(datas, 6, package_len, 0, 4);
                }
                if(EndReceiveLen < 10 || ByteUtil.Bytes4ToInt(package_len, true) + 10 != EndReceiveLen)
                {
                    List<byte[]> vs=new List<byte[]>();
                    List<byte> data2=new List<byte>(datas);

                    // Frames start with 0xEB followed by 0xA6; bytes before the first 0xEB are
                    // skipped so splitting starts on a frame boundary.
                    int First = data2.IndexOf(0xEB);

                    // If no 0xEB is present, First stays -1 and nothing from this read is
                    // dispatched or kept, because both the loop and the leftover check need First
                    // == 0.
                    if(First > -1 && First != 0)
                    {
                        MyLog.Logger_Error("出现不是粘包不是从头开始的情况...", LogType.SDK);
                        data2.RemoveRange(0, First);
                        First = 0;
                    }
                  
                    // Example: a 14-byte frame with length 4, followed by 6 bytes of the next
                    // frame. The first pass takes 14 bytes, 0xEB is then found at index 0, the
                    // loop stops because only 6 bytes remain, and those 6 bytes go to recvRemain.
                    // If the next 0xEB is not at index 0, the remaining bytes are discarded.
                    while(First == 0 && data2.Count >= 10)
                    {
                        // A 0xEB at the start that is not followed by 0xA6 ends splitting, and the
                        // rest of the read is not kept.
                        if (data2[First + 1] == 0xA6)
                        {
                            int count = ByteUtil.Bytes4ToInt(data2.Skip(6).Take(4).ToArray(), true);
                            // A truncated or negative length stops the split. A truncated frame
                            // is kept for the next read.
                            if (count < 0 || count > data2.Count - 10)
                            {
                                if (count >= 0)
                                {
                                    recvRemain.AddRange(data2);
                                }
                                break;
                            }
                            byte[] newData = data2.Take(10 + count).ToArray();
                            vs.Add(newData.ToArray());
                            data2.RemoveRange(0,10 + count);
                            First = data2.IndexOf(0xEB);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // A frame cut inside its 10-byte header is kept for the next read as well.
                    if (First == 0 && data2.Count > 0 && data2.Count < 10)
                    {
                        recvRemain.AddRange(data2);
                    }

                    // Frames are dispatched in arrival order only after the whole read has been
                    // split; each frame that is not an event replaces the previous content of
                    // comon_data.
                    foreach(byte[] tmpdata in vs)
                    {
                        RecvAndPclData(tmpdata);
                    }

                }
                else
                {
                    RecvAndPclData(datas);
                }

                // Evt_ReceiveData handlers run before this line, so an exception thrown by one
                // lands in the catch blocks below and no further read is started.
                socket.BeginReceive(Buf, 0, Buf.Length, SocketFlags.None, ReceiveCallBack, null);
            }
            catch (SocketException)
            {
                // The other exception types below are swallowed without starting a new read.
                if (!this.ReconStartSign)
                {
                    this.StartReConnect();
                }
            }
            catch(NullReferenceException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 发送 接收信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public override byte[] SendAndReceive(byte[] req,int recvTimeout=5000)
        {
            // Holding obj for the whole exchange means only one request waits for comon_data at a
            // time; the reply itself is delivered by the receive thread.
            lock (obj)
            {
                try
                {
                        // When the link is lost, the request fails at once and reconnect begins.
                        if (IsSocketLost())
                        {
                              if (!this.ReconStartSign)
                            {
                                this.StartReConnect();
                            }

                            throw new SDKException(ErrorType.NetworkError, "Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + " 发送失败，网络中断,已启动断线重连...");
                        }
                        lock (thisobj)
                        {
                            // The same command sent again cannot tell the timed-out request's late
                            // reply from its own, so the marker ends here and a reply already
                            // waiting is dropped.
                            if (TimeOutData != null && TimeOutData[0] == req[2] && TimeOutData[1] == req[3])
                            {
                                TimeOutData = null;
                                comon_data = null;
                            }
                        }
                        // The result of Send is only logged; a short send still goes on to wait
                        // for a reply.
                        if (socket.Send(req) == req.Length)
                        {
                            MyLog.Logger_Debug("Send->Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + ",Data:" + ByteUtil.Join(req, " "), LogType.SDK);
                        }
                        else
                        {
                            MyLog.Logger_Error("Send Data Fail:Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + ",Data:" + ByteUtil.Join(req, " "), LogType.SDK);
                        }

                        byte[] recv_data = null;

                        // Polls every 10 ms against wall-clock time; with the default recvTimeout
                        // of 5000 that is about 500 polls. On timeout the group and command are
                        // recorded in TimeOutData so a later request can discard this late reply.
                        DateTime time1 = DateTime.Now;
                        TimeSpan tt;
                        while (true)
                        {
                            tt= DateTime.Now - time1;
                            if (tt.TotalMilliseconds >= (double)recvTimeout)
                            {
                                comon_data = null;
                                TimeOutData = new int[] { req[2],req[3] };
                                break;
                            }

                            lock (thisobj)
                            {
                                if (comon_data != null)
                                {
                                    recv_data = new byte[comon_data.Length];
                                    Array.Copy(comon_data, 0, recv_data, 0, comon_data.Length);

                                     if(req[2] != recv_data[2] && req[3] != recv_data[3])
                                    {
                                        MyLog.Logger_Error(String.Format("数据异常：----------->req:{0}-{1}------>resp:{2} - {3}",
                                        req[2],req[3].ToString("X2"), recv_data[2], recv_data[3].ToString("X2")
                                        ), LogType.SDK);

                                        recv_data = null;

                                        comon_data = null;

                                        continue;
                                    }
                                    else if(TimeOutData!= null && recv_data[2] == TimeOutData[0] && recv_data[3] == TimeOutData[1])
                                    {
                                         recv_data = null;
                                         comon_data = null;
                                         TimeOutData = null;
                                         continue;
                                    }
                                    else
                                    {
                                        // Clearing the slot here gives the frame to this caller
                                        // alone.
                                        comon_data = null;

                                        break;
                                    }
                                }

                            }

                            Thread.Sleep(10);
                        }

                    
                    // recv_data is null only when the loop ended by timeout.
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
                    // The catch blocks wrap every failure as a NetworkError SDKException with the
                    // original as inner exception, including the SDKExceptions thrown above.
                    throw new SDKException(ErrorType.NetworkError, sex.Message, sex);
                }
                catch (System.Exception e)
                {
                    throw new SDKException(ErrorType.NetworkError, e.Message, e);
                }
            }
        }

         /// <summary>
         /// Uses the same lost-link check and reconnect trigger as SendAndReceive but does not wait
         /// for or consume a reply. It returns whether the whole request was written, and any
         /// answer lands in comon_data or Evt_ReceiveData.
         /// </summary>
         public bool Send(byte[] req)
        {
            lock (obj)
            {
                if (IsSocketLost())
                {
                    if (!this.ReconStartSign)
                    {
                        this.StartReConnect();
                    }
                    throw new SDKException(ErrorType.NetworkError, "Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + " 发送失败，网络中断,已启动断线重连...");
                }
                if (socket.Send(req) == req.Length)
                {
                    MyLog.Logger_Debug("Send->Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + ",Data:" + ByteUtil.Join(req, " "), LogType.SDK);
                    return true;
                }
                else
                {
                    MyLog.Logger_Error("Send Data Fail:Group:" + req[2].ToString("X2") + ",Cmd:" + req[3].ToString("X2") + ",Data:" + ByteUtil.Join(req, " "), LogType.SDK);
                    return false;
                }
            }
        }

        private bool IsSocketLost()
        {
            // Poll waits up to 3000 microseconds and reports readable also when the peer has
            // closed; readable with nothing available means closed. Otherwise the answer falls
            // back to Connected, which reflects the last socket operation.
            if(  socket.Poll(3000, SelectMode.SelectRead) && socket.Available == 0)
            {
                return true;
            }
            else
            {
                return !socket.Connected;
            }
        }

        /// <summary>
        /// Clears the timeout marker and any partial frame, since neither applies to a new
        /// connection. It then connects like ConnectTo but returns false instead of throwing and
        /// does not start reading; StartReConnect calls BeginReceive after a true result.
        /// </summary>
        private bool ReConnect()
        {
            try
            {
                TimeOutData = null;
                recvRemain.Clear();

                Close();
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Task tnew = Task.Run(()=>
                {
                    try
                    {
                         socket.Connect(IPAddress.Parse(IP), Port);
                    }
                    catch (System.Exception)
                    {
                    }
                   
                });

                tnew.Wait(2000);
                // If the 2000 ms wait runs out, the result is whatever Connected reports at that
                // moment.
                if (!tnew.IsCompleted)
                {
                    return socket.Connected;
                }
                else
                {
                    if (socket.Connected)
                    {
                        //设置Socket的状态监测Keep-Alive实现 (timings on Windows only, as in PushRevice)
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                        {
                            socket.IOControl(IOControlCode.KeepAliveValues, GetKeepAliveData(1, 2000, 1000), null);
                        }
                        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                    }
                    return socket.Connected;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        

        /// <summary>
        /// Routes a frame by its bytes 2 and 3, which are the group and command in the log texts.
        /// The five listed pairs go to Evt_ReceiveData on the receive thread; all other frames go
        /// to the comon_data slot.
        /// </summary>
        private void RecvAndPclData(byte[] data)
        {
            byte Group = data[2];
            byte Cmd = data[3];

            if((Group == 0x02 && Cmd == 0x21)
                || (Group == 0x01 && Cmd == 0x20)
                || (Group == 0x01 && Cmd == 0x21)
                || (Group == 0x01 && Cmd == 0x05)
                || (Group == 0x03 && Cmd == 0x20))
            {
                if(Evt_ReceiveData!=null)
                {
                   Evt_ReceiveData(data,IP);
                }
              }
            else
            {
                // The new array is assigned before it is filled, so the lock keeps SendAndReceive
                // from reading it while it is still zeroed.
                lock(thisobj)
                {
                    comon_data = new byte[data.Length];

                    Array.Copy(data, 0, comon_data, 0, data.Length);
                }
                
            }


        }

        /// <summary>
        /// Runs on a thread-pool task, counting attempts and sleeping 3000 ms after each failure.
        /// For example, two failures and then a success raise (1, false), (2, false) and (3, true).
        /// After a success a new read is started before the event is raised.
        /// </summary>
        private void StartReConnect()
        {
             Task.Run(()=>
                  {
                      int count = 0;
                       while(true)
                       {
                        this.ReconStartSign = true;
                        if(!ReConSign)
                        {
                             if(Evt_SocketReConInfo!=null)
                                   {
                                       Evt_SocketReConInfo(0, IP, false);
                                   }
                            
                            break;
                        }
                        bool isSuccess = this.ReConnect();
                       
                       count += 1;
                        if (isSuccess)
                        {
                            this.ReconStartSign = false;

                            socket.BeginReceive(Buf, 0, Buf.Length, SocketFlags.None, ReceiveCallBack, null);

                            if (Evt_SocketReConInfo != null)
                            {
                                Evt_SocketReConInfo(count, IP, isSuccess);
                            }

                            break;
                        }
                        else
                        {
                            if (Evt_SocketReConInfo != null)
                            {
                                Evt_SocketReConInfo(count, IP, false);
                            }

                            Thread.Sleep(3000);
                        }


                     }
                    
                });
        }
    }
}
