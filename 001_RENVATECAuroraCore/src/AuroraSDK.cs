/*
 * Static device SDK core: it keeps the table of open device connections keyed by a generated
 * string, finds devices by UDP query, wraps system-configuration, language, export/import,
 * monitoring and firmware-upgrade requests, and turns pushed frames into typed events.
 * Aurora_Initiate opens a TCP connection, reads the protocol version and stores a ProtocalInfo in
 * Dic_Coon under a new key that every wrapper needs; Aurora_CleanUp removes entries again. Pushed
 * frames travel from a TcpConn event through Conn_Evt_ReceiveData into the recv_datas queue. The
 * CheckPushInfo loop, started by the static constructor, decodes them and raises
 * Evt_ReceivePushData. Frames are queued only after Aurora_RegistPushService has been called for a
 * key.
 */
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.Core.Protocol;
using RENVATEC.Aurora.Core.Structs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace RENVATEC.Aurora.Core
{
	/// <summary>
	/// SDK方法集合
	/// </summary>
	public partial class AuroraSDK
    {
		/// <summary>
		/// 接收推送数据结果委托
		/// </summary>
		/// <param name="ex">异常</param>
		/// <param name="push_info">推送的级联箱信息</param>
		/// <param name="ip">推送来源IP</param>
		public delegate void DelReceiveData(Exception ex, object push_info, string ip);
		/// <summary>
		/// 重连情况反馈
		/// </summary>
		/// <param name="count">重连次数</param>
		/// <param name="ip">重连地址</param>
		/// <param name="sign">重连状态</param>
		public delegate void DelSocketReConInfo(int count,string ip,bool sign);
		/// <summary>
		/// 推送数据接收队列
		/// </summary>
		private static ConcurrentQueue<object[]> recv_datas = new ConcurrentQueue<object[]>();
		/// <summary>
		/// 已初始化的连接
		/// </summary>
		internal static Dictionary<string, ProtocalInfo> Dic_Coon = new Dictionary<string, ProtocalInfo>();
		/// <summary>
		/// 启动推送数据处理线程
		/// </summary>
		static AuroraSDK()
		{
			// The static constructor runs once, before the first use of AuroraSDK in any of its
			// partial parts, and hands CheckPushInfo to the thread pool. That loop never returns,
			// so it keeps one pool thread busy for the life of the process.
			ThreadPool.QueueUserWorkItem(new WaitCallback(CheckPushInfo));
		}
		/// <summary>
		/// 接收推送数据事件
		/// </summary>
        public static event DelReceiveData Evt_ReceivePushData;
		/// <summary>
		/// 重连情况反馈事件
		/// </summary>
		public static event DelSocketReConInfo Evt_SocketReConInfo;
		/// <summary>
		/// 返回级联箱所有设备信息
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetBoxInfo(string Key)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				// Dic_Coon is a plain Dictionary. Apart from the callers' threads, CheckPushInfo
				// also reads it from its pool thread while decoding time pushes.
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The device list from GetDevicesInfo is placed in Data unchecked. Sign true
					// says only that no exception was raised.
					msg.Data = group.GetDevicesInfo(pro.MainConn);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if(ex is SDKException)
                {
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
                else
                {
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
        }
		/// <summary>
		/// 组播搜索机箱设备
		/// </summary>
		/// <param name="localAddr">选择组播的网口IP,为null时自动选择，为""时表示默认所有</param>
		/// <returns></returns>
		public static ReMsgInfo SearchDevice(string localAddr = null)
		{
			// Discovery sends one query, then collects replies for five seconds, so this call
			// always blocks about that long, even if the network is silent. The query goes to the
			// multicast group unless discovery.conf or AURORA_DISCOVERY_TARGET names another
			// target (DiscoveryConf); a malformed setting throws here, before the try.
			ReMsgInfo msg = new ReMsgInfo();
			// Parsed replies collect here, and duplicates for the same box address are removed
			// after the collection window ends.
			List<BoxInfo> data = new List<BoxInfo>();
			// remoteEP is also passed by ref to Receive below, which overwrites it with each
			// reply's sender. The single query is sent before that happens, so it always goes to
			// the configured or default target.
			IPEndPoint remoteEP = DiscoveryConf.GetTarget() ?? new IPEndPoint(IPAddress.Parse(Protocol.Cmd.Multi_IP), Protocol.Cmd.Multi_Port);
			IPAddress add = remoteEP.Address;
			bool isMulticast = (add.GetAddressBytes()[0] & 0xF0) == 0xE0;
			// The socket binds its local side to Multi_Port as well. If that port is already
			// taken, the constructor throws outside the try below, so the exception reaches the
			// caller instead of becoming a ReMsgInfo.
			using (UdpClient udpClinet = new UdpClient(Protocol.Cmd.Multi_Port))
			{
				try
				{
					// With EnableBroadcast set, Send also accepts a broadcast address as the
					// target.
					udpClinet.EnableBroadcast = true;
					// Only a multicast target is joined. There a null localAddr also enters this
					// branch, and IPAddress.Parse(null) throws; the outer catch then reports a
					// failed search. Only "" joins on the default interface.
					if (isMulticast && localAddr != "")
					{
						IPAddress localAdd = IPAddress.Parse(localAddr);
						udpClinet.JoinMulticastGroup(add, localAdd);
					}
					else if (isMulticast)
					{
						udpClinet.JoinMulticastGroup(add);
					}
					// Each Receive waits at most Multi_TimeOut milliseconds. A timeout throws
					// SocketException, which the inner catch swallows so the loop can check the
					// deadline again.
					udpClinet.Client.ReceiveTimeout = Protocol.Cmd.Multi_TimeOut;
					// The query is packed with the two header values 0x01, 0x01, logged below as
					// group and command, and with no payload.
					byte[] send_bytes = Protocol.Cmd.PackData(0x01, 0x01, null);
					udpClinet.Send(send_bytes, send_bytes.Length, remoteEP);
					MyLog.Logger_Debug("Send->Group:" + send_bytes[2].ToString("X2") + ",Cmd:" + send_bytes[3].ToString("X2") + ",Data:" + ByteUtil.Join(send_bytes, " "), LogType.SDK);
					DateTime start_time = DateTime.Now;
					while (true)
					{
						// The deadline is checked only between receives, so the call can run past
						// 5000 ms by up to one Multi_TimeOut plus the 10 ms pause.
						if ((DateTime.Now - start_time).TotalMilliseconds > 5000)
						{
							break;
						}
						else
						{
							try
							{
								byte[] recv = udpClinet.Receive(ref remoteEP);
								MyLog.Logger_Debug("Recv->Group:" + recv[2].ToString("X2") + ",Cmd:" + recv[3].ToString("X2") + ",Data:" + ByteUtil.Join(recv, " "), LogType.SDK);
								// Frames of 12 bytes or fewer are ignored without parsing; longer
								// ones are unpacked to their payload.
								if (recv.Length > 12)
								{
									// This local recv_datas holds only the unpacked payload of
									// this reply, and inside this block it hides the static push
									// queue of the same name.
									byte[] recv_datas = Protocol.Cmd.UpackDatas(recv);
									byte recv_index = 0;
									BoxInfo box = new BoxInfo();
									// Only a first payload byte of 0x10 sets BoxType. Any other
									// value leaves BoxType at the default of a new BoxInfo.
									if (recv_datas[recv_index] == 0x10)
									{
										box.BoxType = BoxType.AURORA16001U;
									}
									recv_index++;
									// After the type byte comes the name length, then the name
									// bytes, then fixed fields. With a 5-byte name, the name sits
									// at indices 2 to 6 and the protocol version starts at index
									// 7.
									byte boxNameLenght = recv_datas[recv_index];
									byte[] boxName = new byte[boxNameLenght];
									Array.Copy(recv_datas, 2, boxName, 0, boxName.Length);
									box.BoxName = ByteUtil.UTF8_BytesToString(boxName);
                                    // recv_index is a byte, so this offset is exact only for name
                                    // lengths up to 253, where 253 + 2 = 255.
                                    recv_index = (byte)(boxNameLenght + 2);
									// The protocol version is two single bytes shown as
									// "major.minor": the values 1 and 3 give "1.3".
									box.ProtocalVersion = $"{ recv_datas[recv_index]}.{recv_datas[recv_index+1]}";
                                    recv_index+=2;
									box.BoxIP = $"{recv_datas[recv_index]}.{recv_datas[recv_index+1]}.{recv_datas[recv_index + 2]}.{recv_datas[recv_index + 3]}";
                                    recv_index+=4;
                                    box.BoxMask = $"{recv_datas[recv_index]}.{recv_datas[recv_index + 1]}.{recv_datas[recv_index + 2]}.{recv_datas[recv_index + 3]}";
                                    recv_index+=4;
                                    box.BoxGateway = $"{recv_datas[recv_index]}.{recv_datas[recv_index + 1]}.{recv_datas[recv_index + 2]}.{recv_datas[recv_index + 3]}";
                                    recv_index+=4;
                                    // The firmware version is two single bytes followed by one
                                    // two-byte value read by ByteUtil.Bytes2ToInt, so it spans
                                    // four bytes.
                                    box.FirmwareVersion = $"{recv_datas[recv_index]}.{recv_datas[recv_index + 1]}.{ByteUtil.Bytes2ToInt(new byte[] { recv_datas[recv_index+2], recv_datas[recv_index + 3] }, true)}";
                                    recv_index+=4;
                                    box.FPGAVersion = $"{ByteUtil.Bytes2ToInt(new byte[] { recv_datas[recv_index], recv_datas[recv_index + 1] }, true) }." + $"{ByteUtil.Bytes2ToInt(new byte[] { recv_datas[recv_index + 2], recv_datas[recv_index + 3] }, true)}";
                                    recv_index+=4;
                                    // The kernel version takes five bytes, three single bytes and
                                    // one two-byte value, which is why the index then advances by
                                    // 5 instead of 4.
                                    box.KernelVersion = $"{ recv_datas[recv_index]}.{recv_datas[recv_index + 1]}" +
									$".{recv_datas[recv_index + 2]}.{ByteUtil.Bytes2ToInt(new byte[] { recv_datas[recv_index + 3], recv_datas[recv_index + 4] }, true)}";
									recv_index+=5;
									// The last field is one byte, one byte and a two-byte value.
									// The fixed part after the name is 31 bytes in all, so a
									// payload shorter than name length + 33 throws
									// IndexOutOfRangeException, which is caught below, and that
									// reply is dropped.
									box.QtVersion = $"{ recv_datas[recv_index]}" +
									$".{recv_datas[recv_index + 1]}.{ByteUtil.Bytes2ToInt(new byte[] { recv_datas[recv_index + 2], recv_datas[recv_index + 3] }, true)}";
									recv_index+=4;
									data.Add(box);
								}
							}
							catch
							{
							}
							// The 10 ms pause runs after every receive attempt, whether it
							// succeeded, timed out or failed to parse.
							Thread.Sleep(10);
						}
					}
					msg.Sign = true;
					// Replies are grouped by BoxIP, and the first reply for each address is kept.
					// A box that answers twice appears once, and two boxes reporting the same IP
					// collapse into one entry.
					var result = data.GroupBy(s => s.BoxIP).Select(g => g.First()).ToList();//过滤重复的
					msg.Data = result;
					return msg;
				}
				catch (Exception ex)
				{
					msg.ErrorMsg = ex.Message;
					msg.Sign = false;
					if(ex is SDKException)
                    {
						MyLog.Logger_Error(ex.Message, LogType.SDK);
					}
                    else
                    {
						MyLog.Logger_Error(ex, LogType.SDK);
					}
					return msg;
				}
				finally
				{
					// A multicast group is left on every exit path, including failures after the
					// join. If the join itself failed, DropMulticastGroup may throw from here.
					if (isMulticast)
					{
						udpClinet.DropMulticastGroup(add);
					}
				}
			}
		}
		#region 系统配置
		/// <summary>
		/// 获取系统语言配置信息
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetSystemLanguage(string Key)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The language code comes back through the out byte. Data is set only when the
					// call returns true, and a false result gives Sign false with no ErrorMsg.
					if (group.GetSystemLanguage(pro.MainConn, out byte info))
					{
						msg.Data = info;
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取系统日期格式
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetSystemDataFormat(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The public name says DataFormat, but the Group1 call is GetSystemDateFormat.
					// On success the date-format code arrives as a byte in Data.
					if (group.GetSystemDateFormat(pro.MainConn, out byte info))
					{
						msg.Data = info;
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取TSL
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetTSLInfo(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The TSL object from the device is returned in Data unchecked, with Sign
					// true.
					TSL info = group.GetTSLInfo(pro.MainConn);
					msg.Data = info;
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取报警状态检测频率
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetAlarmRate(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The rate byte reaches Data only on a true return. A false return leaves Data
					// unset and gives no error text.
					if (group.GetAlarmRate(pro.MainConn, out byte info))
					{
						msg.Data = info;
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取色域
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetWCGInfo(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The colour-gamut settings returned by GetWCGInfo go straight into Data.
					msg.Data = group.GetWCGInfo(pro.MainConn);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取视频输出
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="canvas_id">画布id,VLC版本传0xFF,Lut2版本传0;现无分类接口</param>
		/// <returns></returns>
		public static ReMsgInfo GetVideoOutInfo(string Key,byte canvas_id)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// canvas_id is forwarded unchanged, and the output information comes back in
					// Data.
					msg.Data = group.GetVideoOutInfo(pro.MainConn, canvas_id);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置设备名称
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="BoxName"></param>
		/// <returns></returns>
		public static ReMsgInfo SetBoxName(string Key, string BoxName)
        {
			ReMsgInfo msg = new ReMsgInfo();
            try
            {
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The if/else copies the bool into Sign, and no ErrorMsg is set on a false
					// reply. BoxName is forwarded without a length or null check here.
					if (group.SetBoxName(pro.MainConn, BoxName))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置TSL
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="tsl"></param>
		/// <returns></returns>
		public static ReMsgInfo SetBoxTSLInfo(string Key, TSL tsl)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The TSL object is sent as given, and Sign reports SetTSLInfo's bool.
					if (group.SetTSLInfo(pro.MainConn, tsl))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置机箱网络信息
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="ip"></param>
		/// <param name="mask"></param>
		/// <param name="gateway"></param>
		/// <returns></returns>
		public static ReMsgInfo SetBoxNetwork(string Key, string ip, string mask, string gateway)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// ip, mask and gateway are forwarded as strings, with no parsing in this
					// method. The stored connection keeps its old address; Aurora_EditNetWork is
					// the call that changes the IP held by the TcpConn.
					if (group.SetDeviceNetwork(pro.MainConn, ip, mask, gateway))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置系统语言
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="lan_id"></param>
		/// <returns></returns>
		public static ReMsgInfo SetSystemLanguage(string Key,byte lan_id)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// lan_id is sent unchecked, and Sign reflects the device's acceptance as
					// returned by SetSystemLanguage.
					if (group.SetSystemLanguage(pro.MainConn, lan_id))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置系统日期格式
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="dateformat"></param>
		/// <returns></returns>
		public static ReMsgInfo SetSystemDateFormat(string Key, byte dateformat)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The date-format byte is forwarded as is, with Sign from the bool result.
					if (group.SetSystemDateFormat(pro.MainConn, dateformat))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置系统时间
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		public static ReMsgInfo SetSystemTime(string Key, DateTime dateTime)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// dateTime is passed as given, with no conversion between local time and UTC
					// in this method, and the third argument is always false here.
					if (group.SetSystemTime(pro.MainConn, dateTime, false))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置报警状态检测频率
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="alarm_rate">频率ms整数值</param>
		/// <returns></returns>
		public static ReMsgInfo SetAlarmRate(string Key, byte alarm_rate)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// alarm_rate is a byte, so values above 255 cannot be expressed through this
					// wrapper. Sign mirrors the bool result.
					if (group.SetAlarmRate(pro.MainConn, alarm_rate))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置画布信息
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="info"></param>
		/// <returns></returns>
		public static ReMsgInfo SetVideoOutInfo(string Key, CanvasInfo info)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The whole CanvasInfo is sent through Group1.SetVideoInfo, and Sign mirrors
					// the result.
					if (group.SetVideoInfo(pro.MainConn, info))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取音频输出设置信息
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetAudioInfoService(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The audio output settings from GetAudioInfo are returned in Data with Sign
					// true.
					msg.Data = group.GetAudioInfo(pro.MainConn);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置音频输出设置信息
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="audioOutSetting">音频设置信息</param>
		/// <returns></returns>
		public static ReMsgInfo SetAudioInfoService(string Key, AudioOutSetting audioOutSetting)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The AudioOutSetting object is forwarded whole, and only the bool result is
					// reported.
					if (group.SetAudioInfo(pro.MainConn, audioOutSetting))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置色域
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="hd_wcg"></param>
		/// <param name="uhd_wcg"></param>
		/// <returns></returns>
		public static ReMsgInfo SetWCGInfo(string Key, byte hd_wcg, byte uhd_wcg)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Both gamut values go in one request, so changing one of them needs the
					// current value of the other.
					if (group.SetWCGInfo(pro.MainConn, hd_wcg, uhd_wcg))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 设置机箱LCD面板显示内容
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="datas">7字节数据固定，0x1a 0x00 0x01 0x20 0x06 第6字节0x01启用，0x00关闭
		/// 第7字节设备模式</param>
		/// <returns></returns>
		public static ReMsgInfo SetLCDFUNC(string Key,byte[] datas)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The bool returned by SetLCDFUNC is not used; only resp decides the outcome.
					// A resp of -2 gives Sign false with the unsupported text and no log line, and
					// every other resp gives Sign true.
					group.SetLCDFUNC(pro.MainConn, datas, out int resp);
					if (resp == -2)
					{
						msg.Sign = false;
						msg.ErrorMsg = "机箱不支持设置此功能...";
						return msg;
					}
					else
					{
						msg.Sign = true;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取语言支持的种类
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetLanguageCount(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The language count from the device is returned in Data.
					msg.Data = group.GetLanguageCount(pro.MainConn);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 保存自定义语言字典文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="DicFilePath">文件路径</param>
		/// <returns></returns>
		public static ReMsgInfo SaveLanguageDicFile(string Key, string DicFilePath)
		{
			ReMsgInfo msg = new ReMsgInfo();
			// File.Exists also returns false for a null or empty path, so those cases end here
			// with the not-found message before any key check or network traffic.
			if (!File.Exists(DicFilePath))
			{
				msg.Sign = false;
				msg.ErrorMsg = "字典文件不存在...";
				return msg;
			}
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The language count is requested and its result discarded before the upload
					// starts.
					group.GetLanguageCount(pro.MainConn);
					// Uploads always target language id 2, the value the dictionary getters below
					// document as the device's custom language.
					byte lang_id = 2;
					string filestr = string.Empty;
					// StreamReader decodes the file as UTF-8 unless a byte-order mark names
					// another encoding, and it consumes that mark. The text is then turned back
					// into bytes by ByteUtil.UTF8_StringToBytes, so the bytes sent need not equal
					// the file's bytes.
					using (StreamReader reader = new StreamReader(DicFilePath))
					{
						filestr = reader.ReadToEnd();
					}
					byte[] all_datas = ByteUtil.UTF8_StringToBytes(filestr);
					int packageCount = 0;
                    if (all_datas.Length % 1024 == 0)
                    {
						packageCount = all_datas.Length / 1024;
					}
                    else
                    {
						packageCount = all_datas.Length / 1024 + 1;
					}
					group.SaveLanguageDicInfoStart(pro.MainConn, lang_id, packageCount);
					for (int i = 0; i < packageCount; i++)
					{
						// A new 1024-byte array is allocated for every package here, and the last
						// one is sized to the remainder: 1500 bytes give packages of 1024 and 476
						// bytes.
						byte[] data = new byte[1024];
						if (i == packageCount - 1)
						{
							data = new byte[all_datas.Length - i * 1024];
						}
						Array.Copy(all_datas, i * 1024, data, 0, data.Length);
						group.SaveLanguageDicInfoContinue(pro.MainConn, lang_id, i, data);
					}
					// End is sent after the last package, and its result is not checked. Sign is
					// then set true.
					group.SaveLanguageDicInfoEnd(pro.MainConn, lang_id);
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 保存自定义语言字库文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="FontFilePath">字体文件绝对路径</param>
		/// <param name="action">进度反馈</param>
		/// <returns></returns>
		public static ReMsgInfo SaveLanguageFontFile(string Key, string FontFilePath, string FileName, Action<string> action)
		{
			ReMsgInfo msg = new ReMsgInfo();
			if (!File.Exists(FontFilePath))
			{
				msg.Sign = false;
				msg.ErrorMsg = "字库文件不存在...";
				return msg;
			}
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					byte lang_id = 2;
					// The font file is read wholly into memory before any traffic.
					byte[] pic_datas = File.ReadAllBytes(FontFilePath);
					int packageCount = 0;
					if (pic_datas.Length % 1024 == 0)
					{
						packageCount = pic_datas.Length / 1024;
					}
					else
					{
						packageCount = pic_datas.Length / 1024 + 1;
					}
                    // action is called without a null check. A null callback throws here, after
                    // the file was read but before Start, and the catch reports it.
                    action.Invoke("Upload Start...");
					group.SaveLanguageFontInfoStart(pro.MainConn, lang_id, FileName, packageCount);
					for (int i = 0; i < packageCount; i++)
					{
						byte[] data = new byte[1024];
						if (i == packageCount - 1)
						{
							data = new byte[pic_datas.Length - i * 1024];
						}
						Array.Copy(pic_datas, i * 1024, data, 0, data.Length);
						group.SaveLanguageFontInfoContinue(pro.MainConn, lang_id, i, data);
                        // Progress is i / packageCount after package i was sent, so with 4
                        // packages the texts read 0.00%, 25.00%, 50.00% and 75.00%. "f2" formats
                        // two decimals in the current culture.
                        action.Invoke("Upload " + ((double)i / packageCount * 100).ToString("f2") + "%...");
					}
					group.SaveLanguageFontInfoEnd(pro.MainConn, lang_id);
					// After End, the callback receives the same text as before the upload started.
					action.Invoke("Upload Start...");
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 删除指定的自定义语言
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="lang_id"></param>
		/// <returns></returns>
		public static ReMsgInfo DelectCustomLanguage(string Key,byte lang_id)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// lang_id is sent unchecked, and Sign mirrors DelectLanguage's bool.
					msg.Sign = group.DelectLanguage(pro.MainConn, lang_id);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		#endregion
		#region 固件升级
		/// <summary>
		/// 固件升级
		/// </summary>
		/// <param name="box_ip"></param>
		/// <param name="fw_bins"></param>
		/// <returns></returns>
		public static ReMsgInfo FirmwareUpgrade(string box_ip, byte[] fw_bins, Action<string> action)
        {
			ReMsgInfo msg = new ReMsgInfo();
			// Empty or null firmware is rejected before any connection is opened.
			if (fw_bins == null || fw_bins.Length == 0)
			{
				msg.ErrorMsg = "文件数据不正确...";
				msg.Sign = false;
				return msg;
			}
			// The upgrade uses its own connection to Upgrade_Port, independent of Dic_Coon, which
			// is why this method takes an IP address instead of a key.
			Conn conn = new UpgradeConn();
            try
            {
				conn.ConnectTo(box_ip, Cmd.Upgrade_Port);
			}
            catch (Exception)
            {
				conn.Close();
				// If the UpgradeConn connect throws, that connection is closed and a UdpConn to
				// the same port is tried. This second ConnectTo is outside any try, so its
				// exception goes to the caller, and the finally below is never reached.
				conn = new UdpConn();
				conn.ConnectTo(box_ip, Cmd.Upgrade_Port);
			}
			try
			{
				action.Invoke("Prepare Start...");
				// Four phases follow in a fixed order on one connection: Prepare with a 2 s
				// timeout, Erase with 10 s, one write per packet with 10 s each, and End with 60
				// s. A null reply counts as a timeout and returns without a log entry.
				byte[] cmd = Cmd.UpgradePackData(UpgradeOpreateType.Prepare, UpgradeTargetType.Firmware, null);
				byte[] recv = conn.SendAndReceive(cmd, 2000);
				if (recv == null)
				{
					msg.ErrorMsg = "Prepare TimeOut...";
					msg.Sign = false;
					return msg;
				}
				byte[] datas = Cmd.UpgradeUpPackData(recv);
				// The first byte of the unpacked reply is the status. 0x80 continues, and any
				// other value is turned into text by SwitchErrorStr and logged.
				if (datas[0] != 0x80)
				{
					msg.ErrorMsg = SwitchErrorStr(datas[0]);
					msg.Sign = false;
					MyLog.Logger_Error(msg.ErrorMsg, LogType.SDK);
					return msg;
				}
				else
				{
                    action.Invoke("Prepare End...");
				}
				action.Invoke("Erase Start...");
				cmd = Cmd.UpgradePackData(UpgradeOpreateType.Erase, UpgradeTargetType.Firmware, null);
				recv = conn.SendAndReceive(cmd, 10000);
				if (recv == null)
				{
					msg.ErrorMsg = "Erase TimeOut...";
					msg.Sign = false;
					return msg;
				}
				datas = Cmd.UpgradeUpPackData(recv);
				if (datas[0] != 0x80)
				{
					msg.ErrorMsg = SwitchErrorStr(datas[0]);
					msg.Sign = false;
					MyLog.Logger_Error(msg.ErrorMsg, LogType.SDK);
					return msg;
				}
				else
				{
                    action.Invoke("Erase End...");
				}
				action.Invoke("Upload Start...");
				// SubPackage splits the image into 1450-byte packets. The first packet goes out as
				// WriteBlock and every later one as WriteContinue.
				List<byte[]> subPackages = SubPackage(fw_bins);
				for (int i = 0; i < subPackages.Count; i++)
				{
					if (i == 0)
					{
						cmd = Cmd.UpgradePackData(UpgradeOpreateType.WriteBlock, UpgradeTargetType.Firmware, subPackages[i]);
						recv = conn.SendAndReceive(cmd, 10000);
						if (recv == null)
						{
							msg.ErrorMsg = "WriteBlock TimeOut...";
							msg.Sign = false;
							return msg;
						}
						datas = Cmd.UpgradeUpPackData(recv);
						if (datas[0] == 0x80)
						{
                            // For WriteBlock, progress is reported only after a good status. With
                            // 3 packets the texts read 0.00%, 33.33% and 66.67%, so 100% is never
                            // reported during the upload.
                            action.Invoke("Upload " + ((double)i / subPackages.Count * 100).ToString("f2") + "%...");
							continue;
						}
						else
						{
							msg.ErrorMsg = SwitchErrorStr(datas[0]);
							msg.Sign = false;
							MyLog.Logger_Error(msg.ErrorMsg, LogType.SDK);
							return msg;
						}
					}
					else
					{
						cmd = Cmd.UpgradePackData(UpgradeOpreateType.WriteContinue, UpgradeTargetType.Firmware, subPackages[i]);
						recv = conn.SendAndReceive(cmd, 10000);
						if (recv == null)
						{
							msg.ErrorMsg = "WriteContinue TimeOut...";
							msg.Sign = false;
							return msg;
						}
						datas = Cmd.UpgradeUpPackData(recv);
                        // Here progress is reported before the status check, so a failing packet
                        // still produces its percentage text.
                        action.Invoke("Upload " + ((double)i / subPackages.Count * 100).ToString("f2") + "%...");
						if (datas[0] != 0x80)
						{
							msg.ErrorMsg = SwitchErrorStr(datas[0]);
							msg.Sign = false;
							MyLog.Logger_Error(msg.ErrorMsg, LogType.SDK);
							return msg;
						}
						else
						{
                            
							continue;
						}
					}
				}
                action.Invoke("Upgrade Start...");
				cmd = Cmd.UpgradePackData(UpgradeOpreateType.End, UpgradeTargetType.Firmware, null);
				recv = conn.SendAndReceive(cmd, 60000);
				// End also treats an empty reply as a timeout, whereas the earlier phases check
				// only for null.
				if (recv == null || recv.Length == 0)
				{
					msg.ErrorMsg = "End TimeOut...";
					msg.Sign = false;
					return msg;
				}
				datas = Cmd.UpgradeUpPackData(recv);
				if (datas[0] != 0x80)
				{
					msg.ErrorMsg = SwitchErrorStr(datas[0]);
					msg.Sign = false;
					MyLog.Logger_Error(msg.ErrorMsg, LogType.SDK);
					return msg;
				}
				else
				{
                    action.Invoke("Upgrade End...");
					// ErrorMsg is set to an empty string on success.
					msg.ErrorMsg = "";
					msg.Sign = true;
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
			finally
			{
				// The finally closes the connection in use on success, on a failed status and on
				// an exception alike.
				conn.Close();
			}
		}
		#endregion
		#region 自定义多语言设置
		/// <summary>
		/// 获取语言字典文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="dic_id">2为设备自定义语言字典</param>
		/// <returns>返回string类型的字典文件内容</returns>
		public static ReMsgInfo GetLangDicFile(string Key, byte dic_id)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Start reports the file name and the package count for dic_id. Packages 0
					// through count − 1 are then fetched and concatenated, and End closes the
					// read.
					group.GetLanguageDicInfoStart(pro.MainConn, dic_id, out string file_name, out int packageCount);
					List<byte> s = new List<byte>();
					for (int i = 0; i < packageCount; i++)
					{
						group.GetLanguageDicInfoContinue(pro.MainConn, dic_id, i, out byte[] info);
						s.AddRange(info);
					}
					group.GetLanguageDicInfoEnd(pro.MainConn, dic_id);
					msg.Sign = true;
					// Data is object[] { file name, List<byte> }, the same shape GetTempleteSnap
					// returns, and the dictionary bytes are left undecoded.
					msg.Data = new object[] { file_name, s };
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取语言字库文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="dic_id">2为设备自定义语言字典</param>
		/// <returns>返回List&byte类型的字库文件内容</returns>
		public static ReMsgInfo GetLangFontFile(string Key, byte dic_id)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The font file is read with the same Start, Continue, End sequence as the
					// dictionary, and Data has the same two-element shape.
					group.GetLanguageFontInfoStart(pro.MainConn, dic_id, out string file_name, out int packageCount);
					List<byte> s = new List<byte>();
					for (int i = 0; i < packageCount; i++)
					{
						group.GetLanguageFontInfoContinue(pro.MainConn, dic_id, i, out byte[] info);
						s.AddRange(info);
					}
					group.GetLanguageFontInfoEnd(pro.MainConn, dic_id);
					msg.Sign = true;
					msg.Data = new object[] { file_name, s };
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
        #endregion
        #region 系统配置管理
		/// <summary>
		/// 导出系统配置文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="is_sys"></param>
		/// <param name="is_isset"></param>
		/// <param name="is_layout"></param>
		/// <returns></returns>
		public static ReMsgInfo ExportSystemConfigService(string Key,
			byte is_sys, byte is_isset, byte is_layout)
        {
			ReMsgInfo msg = new ReMsgInfo();
            try
            {
				if (Dic_Coon.ContainsKey(Key))
				{
					List<byte> all_datas = new List<byte>();
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Each stage's bool is honoured: a false Start, Continue or End gives Sign
					// false with no ErrorMsg. A failing Continue returns at once without sending
					// End.
					if(group.ExportSystemConfigStart(pro.MainConn, is_sys, is_isset, is_layout,out int packageCount))
					{
						for (int i = 0; i < packageCount; i++)
						{
							if(group.ExportSystemConfigContinue(pro.MainConn, i, out byte[] package_datas))
							{
								all_datas.AddRange(package_datas);
							}
							else
							{
								msg.Sign = false;
								return msg;
							}
						}
						if (group.ExportSystemConfigEnd(pro.MainConn))
						{
							// The export bytes are handed back only after End succeeded. Until
							// then the collected list is discarded on any failure.
							msg.Data = all_datas;
							msg.Sign = true;
						}
						else
						{
							msg.Sign = false;
						}
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导出系统配置文件开始
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="is_sys"></param>
		/// <param name="is_isset"></param>
		/// <param name="is_layout">为选中时需要传入UMD类型，0为M类型，1为S类型</param>
		/// <returns></returns>
		public static ReMsgInfo ExportSystemConfigStart(string Key,
			byte is_sys, byte is_isset, byte is_layout)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The step-wise variants let a caller drive the same export package by
					// package. Start returns packageCount in Data, Continue returns one package's
					// bytes, and End closes; indices 0 through count − 1 must be used in order.
					if (group.ExportSystemConfigStart(pro.MainConn, is_sys, is_isset, is_layout, out int packageCount))
					{
						msg.Sign = true;
						msg.Data = packageCount;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导出系统配置文件继续
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="cur_packageNo">number of package</param>
		/// <returns></returns>
		public static ReMsgInfo ExportSystemConfigContinue(string Key,
			int cur_packageNo)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Data is the byte[] of package cur_packageNo, and it is set only when the
					// call returns true.
					if (group.ExportSystemConfigContinue(pro.MainConn,cur_packageNo, out byte[] package_datas))
					{
						msg.Sign = true;
						msg.Data = package_datas;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导出系统配置文件结束
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo ExportSystemConfigEnd(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// End only reports a bool, and no data is returned.
					if (group.ExportSystemConfigEnd(pro.MainConn))
					{
						msg.Sign = true;
					}
					else
					{
						msg.Sign = false;
					}
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导入系统配置文件
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="all_datas"></param>
		/// <returns></returns>
		public static ReMsgInfo ImportSystemConfigService(string Key,
			 byte[] all_datas)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					// The ceiling division tests the remainder first, unlike the other uploads,
					// but gives the same result: 1025 bytes give 2 packages.
					int packageCount = 0;
                    if (all_datas.Length % 1024 != 0)
                    {
						packageCount = (all_datas.Length / 1024) + 1;
					}
                    else
                    {
						packageCount = (all_datas.Length / 1024);
					}
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// A false Start stops the import before any data is sent.
					if (group.ImportSystemConfigStart(pro.MainConn, packageCount))
					{
						for (int i = 0; i < packageCount; i++)
						{
							// A buffer is allocated per package, and the last one is sized to the
							// remainder, so 1025 bytes give packages of 1024 and 1 byte.
							byte[] part_datas = new byte[1024];
							if (i == packageCount - 1)
							{
								part_datas = new byte[all_datas.Length - i * 1024];
							}
							Array.Copy(all_datas, i * 1024, part_datas, 0, part_datas.Length);
							// The first refused package ends the import with Sign false, and End
							// is not sent.
							if (!group.ImportSystemConfigContinue(pro.MainConn, i, part_datas))
							{
								msg.Sign = false;
								return msg;
							}
						}
						// Sign is End's result, so a transfer whose packages all went through can
						// still report false if the device refuses at End.
						msg.Sign = group.ImportSystemConfigEnd(pro.MainConn);
						return msg;
					}
					else
					{
						msg.Sign = false;
						return msg;
					}
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导入系统配置文件开始
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="packageCount">packageCount</param>
		/// <returns></returns>
		public static ReMsgInfo ImportSystemConfigStart(string Key,int packageCount)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// In this manual variant the caller supplies packageCount and then sends each
					// package with ImportSystemConfigContinue and finishes with
					// ImportSystemConfigEnd. The Service method above cuts 1024-byte packages.
					msg.Sign =  group.ImportSystemConfigStart(pro.MainConn, packageCount);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导入系统配置文件继续
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="cur_packageNo"></param>
		/// <param name="send_part_datas"></param>
		/// <returns></returns>
		public static ReMsgInfo ImportSystemConfigContinue(string Key,
			 int cur_packageNo,byte[] send_part_datas)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// send_part_datas is forwarded as is, with no size limit applied in this
					// method.
					msg.Sign = group.ImportSystemConfigContinue(pro.MainConn, cur_packageNo, send_part_datas);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 导入系统配置文件结束
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo ImportSystemConfigEnd(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// The import is closed with End, and Sign holds its bool.
					msg.Sign = group.ImportSystemConfigEnd(pro.MainConn);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}

		/// <summary>
		/// 还原出厂设置
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo RestFactory(string Key)
		{
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Sign mirrors RestFactory's bool. The connection entry in Dic_Coon is kept as
					// it was.
					msg.Sign = group.RestFactory(pro.MainConn);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		#endregion
        #region 机箱状态监控
		/// <summary>
		/// 获取机箱当前温度
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetBoxTemperature(string Key)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Only a bool comes back, and no temperature value is placed in Data by this
					// wrapper. Pushed temperatures arrive through Evt_ReceivePushData as
					// PushBoxTemperature.
					msg.Sign = group.GetBoxTemperature(pro.MainConn);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
        /// <summary>
        /// 获取风扇状态
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static ReMsgInfo GetFanInfos(string Key)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Only the request's bool is returned. Fan states reach callers as a
					// List<PushFanInfo> through Evt_ReceivePushData.
					msg.Sign = group.GetFanInfos(pro.MainConn);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
		/// <summary>
		/// 获取机箱系统时间
		/// </summary>
		/// <param name="Key"></param>
		/// <returns></returns>
		public static ReMsgInfo GetSystemTime(string Key)
        {
			ReMsgInfo msg = new ReMsgInfo();
			try
			{
				if (Dic_Coon.ContainsKey(Key))
				{
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group1 group = pro.GetGroup1();
					// Sign reflects only whether the request succeeded. A pushed time arrives as a
					// DateTime through Evt_ReceivePushData.
					msg.Sign = group.GetSystemTime(pro.MainConn);
					return msg;
				}
				else
				{
					msg.Sign = false;
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
			catch (Exception ex)
			{
				msg.ErrorMsg = ex.Message;
				msg.Sign = false;
				if (ex is SDKException)
				{
					MyLog.Logger_Error(ex.Message, LogType.SDK);
				}
				else
				{
					MyLog.Logger_Error(ex, LogType.SDK);
				}
				return msg;
			}
		}
        #endregion
        #region 私有方法
        /// <summary>
        /// 分包
        /// </summary>
        /// <param name="fw_bins"></param>
        /// <returns></returns>
        static List<byte[]> SubPackage(byte[] fw_bins)
		{
			List<byte[]> packages = new List<byte[]>();
			// Firmware packets are 1450 bytes, unlike the 1024-byte chunks used by the other
			// uploads.
			int pack_size = 1450;
			int pack_count = 0;
			if (fw_bins.Length % pack_size == 0)
			{
				pack_count = fw_bins.Length / pack_size;
			}
			else
			{
				pack_count = fw_bins.Length / pack_size + 1;
			}
			for (int i = 0; i < pack_count; i++)
			{
				// Every packet, including the last, is a full 1450-byte array, with the last one
				// zero-padded. 3000 bytes give 3 packets, the third holding 100 data bytes
				// followed by 1350 zeros.
				byte[] data = new byte[pack_size];
				if (i == pack_count - 1)
				{
					Array.Copy(fw_bins, i * pack_size, data, 0, fw_bins.Length - i * pack_size);
				}
				else
				{
					Array.Copy(fw_bins, i * pack_size, data, 0, data.Length);
				}
				packages.Add(data);
			}
			return packages;
		}

        /// <summary>
        /// Maps an upgrade status byte to text; any value outside 0x80 to 0x86 gives "Unknown
        /// Error". Callers here reach it only with a status other than 0x80.
        /// </summary>
        private static string SwitchErrorStr(int v)
        {
            switch (v)
            {
				case 0x80:
					return "OK from MCU UPDATE";
				case 0x81:
					return "ERROR from MCU UPDATE";
				case 0x82:
					return "WAIT from MCU APP";
				case 0x83:
					return "ERROR For main ACK or output ACK";
				case 0x84:
					return "Timeout For main ACK or output ACK";
				case 0x85:
					return "ERROR For InputCard ACk";
				case 0x86:
					return "Timeout For InputCard Ack";
				default:
					return "Unknown Error";
			}
        }
        /// <summary>
        /// 检查推送报警事件
        /// </summary>
        /// <param name="state"></param>
        private static void CheckPushInfo(object state)
        {
            // Runs forever on the pool thread. Each pass dequeues at most one frame and then
            // sleeps 100 ms, so at most about ten pushes per second are decoded.
            while (true)
            {
                // Frames stay queued while Evt_ReceivePushData has no subscriber, and they are
                // decoded once one subscribes.
                if (recv_datas.Count > 0 && Evt_ReceivePushData != null)
                {
                    if (recv_datas.TryDequeue(out object[] info))
                    {
                        // Each queue item is { raw frame, sender IP }, as built by
                        // Conn_Evt_ReceiveData.
                        byte[] recv = (byte[])info[0];
                        string ip = (string)info[1];
                        try
                        {
                            byte cur = recv[2];
                            byte cmd = recv[3];
                            byte[] data = Cmd.UpackDatas(recv);
                            // recv[2] and recv[3] select the message type, at the same positions
                            // the search code logs as group and command. Pairs not listed below
                            // are dequeued and dropped without an event.
                            if (recv[2] == 2 && recv[3] == 33)
                            {
                                    List<Entity.PushAlarmInfo> infos = new List<Entity.PushAlarmInfo>();
                                    // Alarm list: the entry count is in data[0] and entries start
                                    // at data[2], two bytes each, first the input source id and
                                    // then a flag byte. Flags 0b101 set VideoMissAlarm and
                                    // VideoBlackAlarm and leave AudioMissAlarm false.
                                    byte count = data[0];
                                    int index = 2;
                                    for (byte i = 0; i < count; i++)
                                    {
                                        Entity.PushAlarmInfo alarm = new Entity.PushAlarmInfo();
                                        alarm.ISID = data[index];
                                        index++;
                                        alarm.PushAlarmState.VideoMissAlarm = ((data[index] >> 0) & 1) == 1 ? true : false;
                                        alarm.PushAlarmState.AudioMissAlarm = ((data[index] >> 1) & 1) == 1 ? true : false;
                                        alarm.PushAlarmState.VideoBlackAlarm = ((data[index] >> 2) & 1) == 1 ? true : false;
                                        infos.Add(alarm);
                                        index++;
                                    }
                                    Evt_ReceivePushData(null, infos, ip);
                                
                            }
                            else if(recv[2] == 1 && recv[3] == 32)
                            {
                                PushBoxTemperature temperature = new PushBoxTemperature();
                                // Three two-byte values are read in order: BoxT, BoxP0 and BoxP1.
                                temperature.BoxT = ByteUtil.Bytes2ToInt(new byte[] { data[0], data[1] }, true);
                                temperature.BoxP0 = ByteUtil.Bytes2ToInt(new byte[] { data[2], data[3] }, true);
                                temperature.BoxP1 = ByteUtil.Bytes2ToInt(new byte[] { data[4], data[5] }, true);
                                Evt_ReceivePushData(null, temperature, ip);
                            }
                            else if(recv[2] == 1 && recv[3] == 33)
                            {
                                    List<PushFanInfo> infos = new List<PushFanInfo>();
                                    // Fan list: the count is in data[0], followed from data[2] by
                                    // pairs of fan id and state.
                                    byte count = data[0];
                                    int index = 2;
                                    for (byte i = 0; i < count; i++)
                                    {
                                        PushFanInfo fan = new PushFanInfo();
                                        fan.FanID = data[index];
                                        index++;
                                        fan.FansState = data[index];
                                        infos.Add(fan);
                                        index++;
                                    }
                                    Evt_ReceivePushData(null, infos, ip);
                                
                            }
                            else if (recv[2] == 1 && recv[3] == 5)
                            {
                                // Time push: the year is in two bytes, followed by month, day,
                                // hour, minute and second as single bytes.
                                int sys_y = ByteUtil.Bytes2ToInt(new byte[] { data[0], data[1] }, true);
                                int sys_mo = data[2];
                                int sys_d = data[3];
                                int sys_h = data[4];
                                int sys_mi = data[5];
                                int sys_s = data[6];
                                int sys_msec = data[7];
                                // The sender IP selects the stored connection whose protocol
                                // version is read. If no entry matches, pair.Value is null and
                                // reading the version throws, which ends in the catch and an event
                                // carrying the exception.
                                var pair = Dic_Coon.FirstOrDefault(s => s.Value.MainConn.IP == ip);
                                // The version string is parsed with the invariant culture, so
                                // "1.3" is read with a dot on any system locale. Versions 1.3 and
                                // above take milliseconds from data[8] and data[9]; lower versions
                                // build the time without milliseconds.
                                double ver = double.Parse(pair.Value.ProtocalVersion, System.Globalization.CultureInfo.InvariantCulture);
                                    if(ver >= 1.3)
                                    {
                                        int ms = ByteUtil.Bytes2ToInt(new byte[] { data[8], data[9] }, true);
                                        // The DateTime constructor throws for impossible values
                                        // such as month 13 or milliseconds over 999, and the catch
                                        // turns that into an error event.
                                        DateTime date = new DateTime(sys_y, sys_mo, sys_d, sys_h, sys_mi, sys_s, ms);
                                        Evt_ReceivePushData(null, date, ip);
                                    }
                                    else
                                    {
                                        DateTime date = new DateTime(sys_y, sys_mo, sys_d, sys_h, sys_mi, sys_s);
                                        Evt_ReceivePushData(null, date, ip);
                                    }
                                
                            }
                            else if(recv[2] == 3 && recv[3] == 32)
                            {
                                    PushStaticUMDInfo pushStaticUMD = new PushStaticUMDInfo();
                           
                                    // Static UMD: window id, input source id and switch are in
                                    // data[0] to data[2], then come the source name and the window
                                    // name, each a length byte followed by its bytes. With a
                                    // 4-byte source name, the window name's length byte is at
                                    // data[8].
                                    pushStaticUMD.umd_win_id = data[0];
                                    pushStaticUMD.umd_is_id = data[1];
                                    pushStaticUMD.umd_switch = data[2];
                                    int index = 3;
                                    byte[] a_source_name = new byte[data[index]];
                                    index++;
                                    Array.Copy(data, index, a_source_name, 0, a_source_name.Length);
                                    pushStaticUMD.umd_sourceName = ByteUtil.UTF8_BytesToString(a_source_name);
                                    index += a_source_name.Length;
                                    byte[] a_win_name = new byte[data[index]];
                                    index++;
                                    Array.Copy(data, index, a_win_name, 0, a_win_name.Length);
                                    pushStaticUMD.umd_winName = ByteUtil.UTF8_BytesToString(a_win_name);
                                    Evt_ReceivePushData(null, pushStaticUMD, ip);                                
                            }
                        }
                        catch (Exception ex)
                        {
                            // Decode errors, and exceptions thrown by a handler during the calls
                            // above, are passed to the same event with null data and an empty ip.
                            Evt_ReceivePushData(ex, null, "");
                        }
                    }
                }
                Thread.Sleep(100);
            }
        }
        /// <summary>
        /// 初始化与机箱的连接返回key
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static ReMsgInfo Aurora_Initiate(string ip, int port)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                ProtocalInfo pro = new ProtocalInfo();
                pro.ResetConn();
                // The connection is requested as TCP. ReConSign is switched on only for a TcpConn,
                // the same type for which Aurora_CleanUp later switches it off.
                Conn conn = pro.GetConn(ProtocolType.Tcp);
                if (conn is TcpConn)
                {
                    ((TcpConn)conn).ReConSign = true;
                }
                // ConnectTo's bool becomes Sign. When it is false no key is created, Data stays
                // unset and no ErrorMsg is written.
                msg.Sign = conn.ConnectTo(ip, port);
                if (msg.Sign == true)
                {
                    pro.MainConn = conn;
                    // The v1 Group1 implementation is used here for every device. Its reply
                    // supplies ProtocalVersion, which CheckPushInfo later parses for time pushes,
                    // and a null reply leaves the version unset.
                    Protocol.v1.Group1Impl g1 = new Protocol.v1.Group1Impl();
                    var boxinfo = g1.GetDevicesInfo(pro.MainConn);
					if (boxinfo != null)
					{
                        pro.ProtocalVersion = boxinfo.ProtocalVersion;
                    }
                    // The key is a new GUID in "N" format, 32 hex digits without hyphens. The
                    // ContainsKey test only guards against a collision.
                    string key = Guid.NewGuid().ToString("N");
                    if (!Dic_Coon.ContainsKey(key))
                    {
                        Dic_Coon.Add(key, pro);
                        msg.Data = key;
                    }
                }
                return msg;
            }
            catch (Exception ex)
            {
                // On an exception Data is set to an empty string, so a caller that reads Data as
                // the key gets "" rather than null. Aurora_CleanUp treats "" as a call that does
                // nothing.
                msg.Data = string.Empty;
                msg.ErrorMsg = ex.Message;
                msg.Sign = false;
                if (ex is SDKException)
                {
                    MyLog.Logger_Error(ex.Message, LogType.SDK);
                }
                else
                {
                    MyLog.Logger_Error(ex, LogType.SDK);
                }
                return msg;
            }

        }
        /// <summary>
        /// 启动报警推送服务
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static void Aurora_RegistPushService(string key)
        {
            // An unknown key or a non-TCP connection is ignored without any report.
            if (Dic_Coon.ContainsKey(key))
            {
                ProtocalInfo pro = Dic_Coon[key];
                if (pro.MainConn is TcpConn)
                {
                    TcpConn conn = pro.MainConn as TcpConn;
                    // Subscribing twice for the same key adds the handler twice, and every pushed
                    // frame is then queued twice.
                    conn.Evt_ReceiveData += Conn_Evt_ReceiveData;
                }
            }
        }
		/// <summary>
		/// 获取tcp重连状态
		/// </summary>
		/// <param name="key"></param>
		public static void Aurora_RegistPushSocketError(string key)
        {
			if (Dic_Coon.ContainsKey(key))
			{
				ProtocalInfo pro = Dic_Coon[key];
				if (pro.MainConn is TcpConn)
				{
					TcpConn conn = pro.MainConn as TcpConn;
					// As with push registration, a repeated call adds a second handler, and each
					// reconnection report is then forwarded twice.
					conn.Evt_SocketReConInfo += Conn_Evt_SocketError;
				}
			}
		}
		/// <summary>
		/// 获取tcp重连结果
		/// </summary>
		/// <param name="count">重连次数</param>
		/// <param name="ip">重连地址</param>
		/// <param name="sign">重连结果</param>
		private static void Conn_Evt_SocketError(int count, string ip, bool sign)
        {
			// Reconnection reports from every registered connection funnel into the single static
			// Evt_SocketReConInfo, and the ip argument tells them apart.
			if (Evt_SocketReConInfo != null)
            {
				Evt_SocketReConInfo(count, ip, sign);
            }
        }
        /// <summary>
        /// 接收数据事件
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ip"></param>
        private static void Conn_Evt_ReceiveData(byte[] data, string ip)
        {
            // Runs on whatever thread the TcpConn raises its event on and only queues the frame
            // with its sender, so decoding happens later on the CheckPushInfo thread.
            recv_datas.Enqueue(new object[] { data, ip });        
        }
        /// <summary>
        /// 断开连接并清理资源
        /// </summary>
        /// <param name="key"></param>
        public static bool Aurora_CleanUp(string key)
        {
            // A null key means all connections, "" means none and any other string means one key.
            // Every path returns true, including an unknown key.
            if (key == null)
            {
                foreach (var item in Dic_Coon)
                {
                    ProtocalInfo pro = item.Value;
                    // In this branch ReConSign is left as it is before ResetConn. Non-TCP entries
                    // are not reset, only dropped by the Clear below.
                    if (pro.MainConn is TcpConn)
                    {
                        TcpConn conn = pro.MainConn as TcpConn;
                        conn.Evt_ReceiveData -= Conn_Evt_ReceiveData;
						conn.Evt_SocketReConInfo -= Conn_Evt_SocketError;
						pro.ResetConn();
                    }
                }
                Dic_Coon.Clear();
            }
            else
            {
                if (key == "") return true;
                if (Dic_Coon.ContainsKey(key))
                {
                    ProtocalInfo pro = Dic_Coon[key];
                    if (pro.MainConn is TcpConn)
                    {
                        // ReConSign is turned off first, then both handlers are removed and
                        // ResetConn runs. Removing a handler that was never added has no effect.
                        TcpConn conn = pro.MainConn as TcpConn;
                        ((TcpConn)conn).ReConSign = false;
						conn.Evt_ReceiveData -= Conn_Evt_ReceiveData;
                        conn.Evt_SocketReConInfo -= Conn_Evt_SocketError;
						pro.ResetConn();
                    }
                    // The entry is removed whatever its connection type, and later calls with this
                    // key get the not-initialized result.
                    Dic_Coon.Remove(key);
                }

            }
            return true;
        }
        /// <summary>
        /// 手动编辑IP地址
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ip"></param>
        public static void Aurora_EditNetWork(string key, string ip)
        {
            if (Dic_Coon.ContainsKey(key))
            {
                ProtocalInfo pro = Dic_Coon[key];
                if (pro.MainConn is TcpConn)
                {
                    TcpConn conn = pro.MainConn as TcpConn;
                    // Only the IP property changes. Nothing in this method reconnects or touches
                    // Dic_Coon, and an unknown key or a non-TCP connection is ignored.
                    conn.IP = ip;
                }

            }
        }
        /// <summary>
        /// 手动刷新协议版本
        /// </summary>
        /// <param name="key"></param>
        public static ReMsgInfo Aurora_EditProtocalVerson(string key)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(key))
                {
                    ProtocalInfo pro = Dic_Coon[key];
                    Protocol.v1.Group1Impl g1 = new Protocol.v1.Group1Impl();
                    // Re-reads the device information through the v1 Group1 implementation, as
                    // Aurora_Initiate does, and replaces ProtocalVersion when a reply arrives.
                    var mbox = g1.GetDevicesInfo(pro.MainConn);
					if (mbox != null)
					{
                        pro.ProtocalVersion = mbox.ProtocalVersion;
                        msg.Sign = true;
                    }
                }
            }
            catch (Exception ex)
            {
                msg.Data = string.Empty;
                msg.ErrorMsg = ex.Message;
                msg.Sign = false;
                if (ex is SDKException)
                {
                    MyLog.Logger_Error(ex.Message, LogType.SDK);
                }
                else
                {
                    MyLog.Logger_Error(ex, LogType.SDK);
                }
                return msg;
            }
            // With an unknown key or a null reply the method falls through to here with Sign as
            // constructed and no ErrorMsg.
            return msg;
        }
        #endregion
    }
}
