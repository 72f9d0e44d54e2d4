/*
 * Implements the box's basic-information command group by turning each call into one request frame
 * on the given connection. Most methods build their payload bytes and wrap them with Cmd.PackData
 * under Group1.GroupID and the method's own command code. They then send the frame through
 * Conn.SendAndReceive, using the timeout TimeoutMap gives for that same group and command, and
 * strip the reply with Cmd.UpackDatas before reading fields by position. Getters decode fixed byte
 * layouts into BoxInfo, CanvasInfo, AudioOutSetting, WCG and TSL objects, while most setters
 * return true once the exchange returns, without inspecting the reply. Language dictionaries,
 * fonts and system configuration move in packages through a Start, then one Continue per package,
 * then End sequence, and Continue replies must echo the requested id or package number or an
 * SDKException is thrown.
 */
using System;
using System.Linq;
using System.Text;
using RENVATEC.Aurora.Core.Entity;
namespace RENVATEC.Aurora.Core.Protocol.v1
{
    /// <summary>
    /// 盒子基础信息
    /// </summary>
    internal class Group1Impl : Group1
    {
        /// <summary>
        /// 获得设备信息
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        internal override BoxInfo GetDevicesInfo(Conn con)
        {
            //收数据
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetDevicesInfo);
            // The reply is unpacked once and then read strictly in order, with start_index as a
            // cursor. Every field after the name depends on the name length byte, so changing the
            // width of any field shifts all later offsets.
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetDevicesInfo)));
            int start_index = 0;
            BoxInfo devicesInfo = new BoxInfo();
            // Reply layout is type, name length, name, then fixed-width fields totalling 31 more
            // bytes, so 33 plus the name length in all. With a 5-byte name, protocol version sits
            // at 7–8, IP at 9–12, mask 13–16, gateway 17–20, firmware 21–24, FPGA 25–28, kernel
            // 29–33 and Qt 34–37.
            devicesInfo.BoxType = (BoxType)datas[start_index]; start_index++;
            // The name length is a single byte, so the name takes 0 to 255 bytes. A length of 0
            // copies nothing, gives an empty name, and moves the cursor straight to the protocol
            // version.
            int len = datas[start_index]; start_index++;
            byte[] devicesNamebs = new byte[len];
            Array.Copy(datas, start_index, devicesNamebs, 0, len);
            devicesInfo.BoxName = ByteUtil.UTF8_BytesToString(devicesNamebs);
            start_index += len;
            // Two single bytes become major.minor, so bytes 1 and 2 give "1.2".
            devicesInfo.ProtocalVersion = string.Format("{0}.{1}", datas[start_index], datas[start_index + 1]);
            start_index += 2;
            // Each address is four raw bytes joined with dots in the order they arrive, so bytes
            // b0..b3 become "b0.b1.b2.b3". Mask and gateway use the same form.
            devicesInfo.BoxIP = string.Format("{0}.{1}.{2}.{3}", datas[start_index], datas[start_index + 1], datas[start_index + 2], datas[start_index + 3]);
            start_index += 4;
            devicesInfo.BoxMask = string.Format("{0}.{1}.{2}.{3}", datas[start_index], datas[start_index + 1], datas[start_index + 2], datas[start_index + 3]);
            start_index += 4;
            devicesInfo.BoxGateway = string.Format("{0}.{1}.{2}.{3}", datas[start_index], datas[start_index + 1], datas[start_index + 2], datas[start_index + 3]);
            start_index += 4;
            // Firmware is two single bytes plus a two-byte number decoded by Bytes2ToInt. Bytes 3
            // and 1 with a two-byte value of 12 give "3.1.12".
            devicesInfo.FirmwareVersion = string.Format("{0}.{1}.", datas[start_index], datas[start_index + 1])
                                        + string.Format("{0}", ByteUtil.Bytes2ToInt(new byte[] { datas[start_index + 2], datas[start_index + 3] }, true));
            start_index += 4;
            // The FPGA version is made of two two-byte numbers, so values 2 and 7 give "2.7". This
            // differs from the firmware field, whose first two parts are single bytes.
            devicesInfo.FPGAVersion = string.Format("{0}.", ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true))
                                      + string.Format("{0}", ByteUtil.Bytes2ToInt(new byte[]{ datas[start_index + 2], datas[start_index + 3] }, true));
            start_index += 4;
            // The kernel version takes five bytes: three single bytes and a trailing two-byte
            // number. That is why the cursor moves by 5 here but by 4 for the neighbouring fields.
            devicesInfo.KernelVersion = string.Format("{0}.{1}.{2}.{3}", datas[start_index], datas[start_index + 1], datas[start_index + 2], ByteUtil.Bytes2ToInt(new byte[] { datas[start_index + 3], datas[start_index + 4] }, true));
            start_index += 5;
            // The Qt version is two single bytes plus a two-byte number, giving three dotted
            // parts.
            devicesInfo.QtVersion = string.Format("{0}.{1}.{2}", datas[start_index], datas[start_index + 1], ByteUtil.Bytes2ToInt(new byte[] { datas[start_index + 2], datas[start_index + 3] }, true));
            start_index += 4;

            return devicesInfo;
        }

        /// <summary>
        /// 获得盒子系统语言
        /// </summary>
        internal override bool GetSystemLanguage(Conn con, out byte languageKind)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetSystemLanguage);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetSystemLanguage)));
            // The reply's first byte is the language code and is passed out without any range
            // check. True is returned whenever the exchange returns.
            languageKind = datas[0];
            return true;
        }

        /// <summary>
        /// 设置盒子系统语言
        /// </summary>
        internal override bool SetSystemLanguage(Conn con, byte languageKind)
        {
            byte[] values = new byte[] { languageKind };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemLanguage, values);
            // The single payload byte is the language code as given. The reply is unpacked but not
            // inspected, so true is returned whenever the exchange returns.
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemLanguage)));
            return true;
        }

        /// <summary>
        /// 同步系统时间 监听盒子返回
        /// </summary>
        internal override bool GetSystemTime(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetSystemTime);
            // Only a TcpConn sends this request, and only with a plain Send, so this method reads
            // no reply. Any other Conn type returns false without sending anything.
            if (con is TcpConn tcpcon)
            {
                return tcpcon.Send(data);
            }
            return false;
        }

        /// <summary>
        /// 获取盒子机内温度 监听盒子返回
        /// </summary>
        internal override bool GetBoxTemperature(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetBoxTemperature);
            // Same send-only pattern as GetSystemTime: only a TcpConn sends, and the method
            // returns Send's result without reading a reply.
            if (con is TcpConn tcpcon)
            {
                return tcpcon.Send(data);
            }
            return false;
        }

        /// <summary>
        /// 获取风扇信息 监听盒子返回
        /// </summary>
        internal override bool GetFanInfos(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetBoxFanInfo);
            // Same send-only pattern: any non-TCP connection returns false, and the fan data is
            // not read here.
            if (con is TcpConn tcpcon)
            {
                return tcpcon.Send(data);
            }
            return false;
        }


        /// <summary>
        /// 设置盒子时间
        /// </summary>
        internal override bool SetSystemTime(Conn con, DateTime cur_datetime, bool IsDate = false)
        {
            // The payload is 7 bytes: the year as two bytes from IntTo2Bytes, then month, day,
            // hour, minute and second as one byte each.
            byte[] values = new byte[7];
            //年
            byte[] bs = ByteUtil.IntTo2Bytes(cur_datetime.Year, true);
            values[0] = bs[0];
            values[1] = bs[1];
            //月 日
            values[2] = (byte)cur_datetime.Month;
            values[3] = (byte)cur_datetime.Day;
            //时 分 秒
            if (IsDate)
            {
                // With IsDate set, the three time bytes are 0xFF in place of hour, minute and
                // second, so only the date part of cur_datetime is carried.
                values[4] = 0xFF; values[5] = 0xFF; values[6] = 0xFF;
            }
            else
            {
                // Hour, minute and second are taken from cur_datetime as is. Sub-second parts are
                // not sent.
                values[4] = (byte)cur_datetime.Hour;
                values[5] = (byte)cur_datetime.Minute;
                values[6] = (byte)cur_datetime.Second;
            }
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemTime, values);
            // The reply is unpacked but not read, so true means only that the exchange returned.
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemTime)));
            return true;
        }

        /// <summary>
        /// 获得盒子系统日期格式
        /// </summary>
        internal override bool GetSystemDateFormat(Conn con, out byte dataFormat)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetSystemDateFormat);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetSystemDateFormat)));
            // The reply's first byte is the date format code, passed out unchecked.
            dataFormat = datas[0];
            return true;
        }

        /// <summary>
        /// 设置盒子系统日期格式
        /// </summary>
        internal override bool SetSystemDateFormat(Conn con, byte dataFormat)
        {
            byte[] values = new byte[] { dataFormat };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemDateFormat, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetSystemDateFormat)));
            return true;
        }

        /// <summary>
        /// 设置盒子名字
        /// </summary>
        internal override bool SetBoxName(Conn con, string device_name)
        {
            // The name is encoded as UTF-8 and prefixed with its byte length in one byte. This is
            // the same length-then-bytes form GetDevicesInfo reads back for BoxName. The prefix
            // counts bytes, not characters, so multi-byte characters use more of it.
            byte[] devicesNamebs = ByteUtil.UTF8_StringToBytes(device_name);
            byte[] values = new byte[devicesNamebs.Length + 1];
            values[0] = (byte)devicesNamebs.Length;
            Array.Copy(devicesNamebs, 0, values, 1, devicesNamebs.Length);             
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetBoxName, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetBoxName)));
            return true;
        }

        /// <summary>
        /// 设置设备网络
        /// </summary>
        internal override bool SetDeviceNetwork(Conn con, string ip, string mask, string gateway)
        {
            // The payload is 12 bytes: IP, mask and gateway, four bytes each, in the same order
            // GetDevicesInfo reads them.
            byte[] values = new byte[12];
            // Each address must split into at least four dot-separated parts, each parsing as
            // 0–255. byte.Parse throws on other text or out-of-range values, and fewer than four
            // parts throws IndexOutOfRangeException, both before anything is sent. Parts after the
            // fourth are ignored.
            string[] iplist = ip.Split('.');
            values[0] = byte.Parse(iplist[0]);
            values[1] = byte.Parse(iplist[1]);
            values[2] = byte.Parse(iplist[2]);
            values[3] = byte.Parse(iplist[3]);
            string[] masklist = mask.Split('.');
            values[4] = byte.Parse(masklist[0]);
            values[5] = byte.Parse(masklist[1]);
            values[6] = byte.Parse(masklist[2]);
            values[7] = byte.Parse(masklist[3]);
            string[] gatewaylist = gateway.Split('.');
            values[8] = byte.Parse(gatewaylist[0]);
            values[9] = byte.Parse(gatewaylist[1]);
            values[10] = byte.Parse(gatewaylist[2]);
            values[11] = byte.Parse(gatewaylist[3]);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetDeviceNetwork, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetDeviceNetwork)));
            return true;
        }

        /// <summary>
        /// 获得通知报警频率
        /// </summary>
        internal override bool GetAlarmRate(Conn con, out byte alarm_rate)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetAlarmRate);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetAlarmRate)));
            // The reply's first byte is the alarm rate, passed out unchecked.
            alarm_rate = datas[0];
            return true;
        }

        /// <summary>
        /// 设置通知报警频率
        /// </summary>
        internal override bool SetAlarmRate(Conn con, byte alarm_rate)
        {
            // The rate is sent as one byte. The reply is not inspected.
            byte[] values = new byte[] { alarm_rate };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetAlarmRate, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetAlarmRate)));
            return true;
        }

        /// <summary>
        /// 获得宽色域信息
        /// </summary>
        internal override WCG GetWCGInfo(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetWCGInfo);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetWCGInfo)));
            // The reply holds the HD type at byte 0 and the UHD type at byte 1. Each byte is cast
            // to WCGType without checking that it names a defined member.
            WCG obj = new WCG() { hd_wcgType = (WCGType)datas[0], uhd_wcgType = (WCGType)datas[1] };
            return obj;
        }

        /// <summary>
        /// 设置宽色域
        /// </summary>
        internal override bool SetWCGInfo(Conn con, byte hd_wcg, byte uhd_wcg)
        {
            // The byte order matches GetWCGInfo: HD first, then UHD.
            byte[] values = new byte[] { hd_wcg, uhd_wcg };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetWCGInfo, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetWCGInfo)));
            return true;
        }

        /// <summary>
        /// 获得视频输出信息
        /// </summary>
        internal override CanvasInfo GetVideoOutInfo(Conn con, byte canvas_id)
        {
            // The requested canvas id is the only payload byte, and the reply must echo it in its
            // first byte.
            byte[] values = new byte[] { canvas_id };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetVideoOutInfo, values);
            byte[] rdatas = con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetVideoOutInfo));
            byte[] re_datas = Cmd.UpackDatas(rdatas);

            int start_index = 0;
            // A reply for a different canvas is rejected with an SDKException of type
            // RecvDataError instead of being returned.
            if (re_datas[start_index] == canvas_id)
            {
                CanvasInfo canvas = new CanvasInfo();
                canvas.CanvasID = canvas_id;
                start_index++;
                // Width and height are two-byte numbers. After them come screen count, rows and
                // columns, one byte each.
                canvas.CanvasWidth = ByteUtil.Bytes2ToInt(new byte[] { re_datas[start_index], re_datas[start_index + 1] }, true);
                start_index += 2;
                canvas.CanvasHeight = ByteUtil.Bytes2ToInt(new byte[] { re_datas[start_index], re_datas[start_index + 1] }, true);
                start_index += 2;
                canvas.ScreenCount = re_datas[start_index];
                start_index++;
                canvas.ScreenRow = re_datas[start_index];
                start_index++;
                canvas.ScreenClounm = re_datas[start_index];
                start_index++;

                // This byte is skipped; SetVideoInfo fills the same offset with 3. The per-screen
                // entries begin right after it.
                start_index++;
                // Each screen takes three bytes: id, output mode and resolution id. ScreenCount
                // drives the loop, so a count of 2 reads bytes 9–14 and a count of 0 adds no
                // screens.
                for (int i = 0; i < canvas.ScreenCount; i++)
                {
                    ScreenInfo screen = new ScreenInfo();
                    screen.CanvasID = canvas_id;//对当前所属的画布id赋值
                    screen.ScreenID = re_datas[start_index];
                    start_index++;
                    screen.OutputMode = (OutputMode)re_datas[start_index];
                    start_index++;
                    // A resolution id with no match in Resolution.Defines falls back to
                    // Defines[0]. SingleOrDefault throws InvalidOperationException if two
                    // definitions share the id.
                    screen.OutputResolution = Resolution.Defines.SingleOrDefault(s => s.ID == (byte)re_datas[start_index]) ?? Resolution.Defines[0];//这里的赋值值为null则给默认值
                    start_index++;
                    canvas.ScreenInfos.Add(screen);
                }
                return canvas;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data canvas_id error ...");
            }
        }

        /// <summary>
        /// 设置视频输出信息
        /// </summary>
        internal override bool SetVideoInfo(Conn con, CanvasInfo canvas)
        {
            // The size is 9 header bytes (id, two for width, two for height, count, rows, columns
            // and the constant 3) plus 3 per screen, so a ScreenCount of 4 gives 21 bytes.
            byte[] values = new byte[(canvas.ScreenCount * 3) + 9];
            int start_index = 0;
            values[start_index] = canvas.CanvasID;
            start_index++;
            byte[] canvas_width = ByteUtil.IntTo2Bytes(canvas.CanvasWidth, true);
            Array.Copy(canvas_width, 0, values, start_index, canvas_width.Length);
            start_index += 2;
            byte[] canvas_height = ByteUtil.IntTo2Bytes(canvas.CanvasHeight, true);
            Array.Copy(canvas_height, 0, values, start_index, canvas_height.Length);
            start_index += 2;
            // ScreenCount is cast to one byte, so it must stay within 0–255 to be sent as given.
            values[start_index] = (byte)canvas.ScreenCount;
            start_index++;
            values[start_index] = canvas.ScreenRow;
            start_index++;
            values[start_index] = canvas.ScreenClounm;
            start_index++;
            // The constant 3 fills the byte that GetVideoOutInfo skips, placed just before the
            // per-screen entries.
            values[start_index] = 3;
            start_index++;
            // The loop walks ScreenInfos, but the array is sized from ScreenCount. More entries
            // than ScreenCount throw IndexOutOfRangeException; fewer leave zero bytes at the end.
            foreach (var item in canvas.ScreenInfos)
            {
                values[start_index] = item.ScreenID;
                start_index++;
                values[start_index] = (byte)item.OutputMode;
                start_index++;
                // Only the resolution's ID goes on the wire, as one byte. GetVideoOutInfo maps it
                // back through Resolution.Defines.
                values[start_index] = (byte)item.OutputResolution.ID;
                start_index++;
            }
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetVideoInfo, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetVideoInfo)));
            return true;
        }

        /// <summary>
        /// 获得音频输出信息(音量)
        /// </summary>
        internal override AudioOutSetting GetAudioInfo(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetAudioInfo);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetAudioInfo)));
            AudioOutSetting audio = new AudioOutSetting();
            // Reply byte 1 is the volume. Byte 0 packs the channel choice in bit 0 and the source
            // group in the bits above it.
            audio.volume = datas[1];
            // Bit 0 clear means CH1_2 and set means CH3_4, so exactly one of the two flags comes
            // back true. For example, a byte of 5 gives CH3_4 true and source group 2.
            audio.audioChannel.CH1_2 = (datas[0] & 0x01) == 0 ? true : false;
            audio.audioChannel.CH3_4 = (datas[0] & 0x01) == 0x01 ? true : false;
            audio.sourceGroup = (SourceGroup)(datas[0] >> 1);
            return audio;
        }

        /// <summary>
        /// 设置音频输出信息(音量)
        /// </summary>
        internal override bool SetAudioInfo(Conn con, AudioOutSetting audio)
        {
            // Only CH1_2 is consulted: true encodes bit 0 as 0, otherwise 1. CH3_4 is implied and
            // never read.
            byte ch = audio.audioChannel.CH1_2 ? (byte)0 : (byte)1;
            // The source group goes into the upper bits and the channel into bit 0, the inverse of
            // GetAudioInfo. Group 2 with CH3_4 gives (2<<1)+1 = 5. The byte cast drops any group
            // bits shifted past bit 7.
            byte audio_sourch = (byte)(((byte)audio.sourceGroup << 1) + ch);
            byte[] values = new byte[] { audio_sourch, audio.volume };
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetAudioInfo, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetAudioInfo)));
            return true;
        }

        /// <summary>
        /// 获得TSL配置信息
        /// </summary>
        internal override TSL GetTSLInfo(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetTSLInfo);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetTSLInfo)));
            TSL tsl = new TSL();
            // Reply layout is protocol, baud rate and parity, one byte each, then the port as a
            // two-byte number at bytes 3–4. Each byte is cast to its enum unchecked.
            tsl.TSLProtocol = (TSLProtocolVesion)datas[0];
            tsl.comBaudRate = (ComBaudRate)datas[1];
            tsl.comParity = (ComParity)datas[2];
            tsl.Port = ByteUtil.Bytes2ToInt(new byte[] { datas[3], datas[4] }, true);
            return tsl;
        }

        /// <summary>
        /// 设置TSL配置信息
        /// </summary>
        internal override bool SetTSLInfo(Conn con, TSL tsl)
        {
            // The payload uses the same five-byte layout GetTSLInfo reads: three enum bytes
            // followed by the two port bytes.
            byte[] port = ByteUtil.IntTo2Bytes(tsl.Port, true);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetTSLInfo
                                     , new byte[] { (byte)tsl.TSLProtocol
                                                  , (byte)tsl.comBaudRate
                                                  , (byte)tsl.comParity
                                                  , port[0]
                                                  , port[1]});
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetTSLInfo)));
            return true;
        }

        /// <summary>
        /// LCD按钮盘功能设置
        /// </summary>
        internal override bool SetLCDFUNC(Conn con, byte[] datas,out int ErrorValue)
        {
            ErrorValue = -2;
            return false;
        }

        /// <summary>
        /// 获得语言个数
        /// </summary>
        internal override byte GetLanguageCount(Conn con)
        {
            // An empty payload is passed explicitly. The reply's first byte is returned as the
            // count, so at most 255 languages can be reported.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLanguageCount, new byte[] { });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLanguageCount)));
            return datas[0];
        }

        /// <summary>
        /// 获得语言词典开始
        /// </summary>
        internal override bool GetLanguageDicInfoStart(Conn con, byte lang_dic_id, out string lang_dic_name, out int packageCount)
        {
            // Start of a dictionary read: the payload is the Start phase and the dictionary id.
            // The reply echoes the id, then gives a one-byte name length, the UTF-8 name, and a
            // two-byte package count telling the caller how many Continue calls to make.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo, new byte[] { (byte)GetLangDicDataKind.Start, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo)));
            // A reply echoing a different dictionary id throws SDKException instead of filling the
            // out values.
            if (datas[0] == lang_dic_id)
            {
                int start_index = 1;
                byte ldin_len = datas[start_index];
                start_index++;
                byte[] ldinbs = new byte[ldin_len];
                Array.Copy(datas, start_index, ldinbs, 0, ldin_len);
                lang_dic_name = ByteUtil.UTF8_BytesToString(ldinbs);
                start_index += ldin_len;
                // The package count follows the name directly, so a 4-byte name puts it at bytes
                // 6–7.
                packageCount = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id error ...");
            }
        }

        /// <summary>
        /// 获得语言词典过程
        /// </summary>
        internal override bool GetLanguageDicInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, out byte[] re_part_datas)
        {
            // Continue requests one package by number. The reply must echo both the dictionary id
            // and the package number, then gives a two-byte data length and that many data bytes,
            // which are copied out for the caller.
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNO, true);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo
                                     , new byte[] { (byte)GetLangDicDataKind.Continue
                                                  , lang_dic_id
                                                  , packageNObs[0]
                                                  , packageNObs[1] });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo)));
            int start_index = 0;
            int temp_lang_dic_id = datas[start_index];
            start_index++;
            int temp_packageno = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
            start_index += 2;
            // A reply for another dictionary or package number throws SDKException, so a package
            // is never handed back under the wrong number.
            if (temp_lang_dic_id == lang_dic_id && temp_packageno == cur_packageNO)
            {
                // The chunk length comes from the reply itself, and a length of 0 yields an empty
                // array.
                int temp_dic_datalen = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
                start_index += 2;
                re_part_datas = new byte[temp_dic_datalen];
                Array.Copy(datas, start_index, re_part_datas, 0, temp_dic_datalen);
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id | cur_packageNO error ...");
            }
        }

        /// <summary>
        /// 获得语言词典结束
        /// </summary>
        internal override bool GetLanguageDicInfoEnd(Conn con, byte lang_dic_id)
        {
            // End closes the read. The reply's first byte must be the dictionary id, or
            // SDKException is thrown.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo, new byte[] { (byte)GetLangDicDataKind.End, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangDicInfo)));
            if (datas[0] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id  error ...");
            }
        }

        /// <summary>
        /// 保存语言词典开始.
        /// </summary>
        internal override bool SaveLanguageDicInfoStart(Conn con, byte lang_dic_id, int packageCount)
        {
            // Save starts by announcing the package count as two bytes. The reply is not
            // inspected.
            byte[] packageCountbs = ByteUtil.IntTo2Bytes(packageCount, true);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo
                                     , new byte[] { (byte)SetLangDicDataKind.Start
                                                  , lang_dic_id
                                                  , packageCountbs[0]
                                                  , packageCountbs[1]});
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo)));
            return true;
        }

        /// <summary>
        /// 保存语言词典过程
        /// </summary>
        internal override bool SaveLanguageDicInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, byte[] send_part_datas)
        {
            // Each Continue payload is 6 header bytes (phase, dictionary id, two-byte package
            // number, two-byte chunk length) plus the chunk, so a 512-byte chunk gives 518 bytes.
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNO, true);
            byte[] dataslenbs = ByteUtil.IntTo2Bytes(send_part_datas.Length, true);
            byte[] values = new byte[send_part_datas.Length + 6];
            values[0] = (byte)SetLangDicDataKind.Continue;
            values[1] = lang_dic_id;
            values[2] = packageNObs[0];
            values[3] = packageNObs[1];
            values[4] = dataslenbs[0];
            values[5] = dataslenbs[1];
            Array.Copy(send_part_datas, 0, values, 6, send_part_datas.Length);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo)));
            // Unlike the read replies, save replies carry the dictionary id at byte 1, not byte 0.
            // A mismatch throws SDKException.
            if (datas[1] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id error ...");
            }
        }

        /// <summary>
        /// 保存语言词典结束
        /// </summary>
        internal override bool SaveLanguageDicInfoEnd(Conn con, byte lang_dic_id)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo, new byte[] { (byte)SetLangDicDataKind.End, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangDicInfo)));
            // As with the save Continue, the id is checked at byte 1 of the reply.
            if (datas[1] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id error ...");
            }
        }

        /// <summary>
        /// 获得语言字库开始
        /// </summary>
        internal override bool GetLanguageFontInfoStart(Conn con, byte lang_dic_id, out string lang_font_name, out int packageCount)
        {
            // Font reads mirror the dictionary reads byte for byte, but use the GetLangFontInfo
            // command code while still taking the phase values from GetLangDicDataKind.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo, new byte[] { (byte)GetLangDicDataKind.Start, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo)));
            if (datas[0] == lang_dic_id)
            {
                int start_index = 1;
                byte ldin_len = datas[start_index];
                start_index++;
                byte[] ldinbs = new byte[ldin_len];
                Array.Copy(datas, start_index, ldinbs, 0, ldin_len);
                lang_font_name = ByteUtil.UTF8_BytesToString(ldinbs);
                start_index += ldin_len;
                packageCount = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_font_id error ...");
            }
        }

        /// <summary>
        /// 获得语言字库内容
        /// </summary>
        internal override bool GetLanguageFontInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, out byte[] re_part_datas)
        {
            // The request is the same as the dictionary Continue. The reply must echo both the id
            // and the package number before its length-prefixed chunk is copied out.
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNO, true);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo
                                     , new byte[] { (byte)GetLangDicDataKind.Continue
                                                  , lang_dic_id
                                                  , packageNObs[0]
                                                  , packageNObs[1] });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo)));
            int start_index = 0;
            int temp_lang_dic_id = datas[start_index];
            start_index++;
            int temp_packageno = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
            start_index += 2;
            if (temp_lang_dic_id == lang_dic_id && temp_packageno == cur_packageNO)
            {
                int temp_dic_datalen = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
                start_index += 2;
                re_part_datas = new byte[temp_dic_datalen];
                Array.Copy(datas, start_index, re_part_datas, 0, temp_dic_datalen);
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id | cur_packageNO error ...");
            }
        }

        /// <summary>
        /// 获得语言字库结束
        /// </summary>
        internal override bool GetLanguageFontInfoEnd(Conn con, byte lang_dic_id)
        {
            // End of a font read: the reply's first byte must match the id.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo, new byte[] { (byte)GetLangDicDataKind.End, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.GetLangFontInfo)));
            if (datas[0] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id  error ...");
            }
        }

        /// <summary>
        /// 保存语言字库开始.
        /// </summary>
        internal override bool SaveLanguageFontInfoStart(Conn con, byte lang_dic_id, string filename, int packageCount)
        {
            // The file name is sent as UTF-8 with a one-byte length. Names longer than 255 encoded
            // bytes are refused with SDKException (ServerError) before anything is sent; a
            // 255-byte name is still accepted.
            byte[] lang_filenameBytes = Encoding.UTF8.GetBytes(filename);
            int lang_filename_len = lang_filenameBytes.Length;
            if (lang_filename_len > 255)
            {
                throw new SDKException(ErrorType.ServerError, "error:filename len is too long ...");
            }

            byte[] packageCountbs = ByteUtil.IntTo2Bytes(packageCount, true);
            // The payload is phase, id, name length, name bytes, then the two-byte package count,
            // which is the name length plus 5 in all. A 5-byte name such as "a.ttf" gives 10
            // bytes, with the count at 8–9.
            byte[] _data = new byte[lang_filename_len + 5];
            _data[0] = (byte)SetLangDicDataKind.Start;
            _data[1] = lang_dic_id;
            _data[2] = (byte)lang_filename_len;

            int _indata_index = 3;
            Array.Copy(lang_filenameBytes, 0, _data, _indata_index, lang_filename_len);
            _indata_index += lang_filename_len;
            Array.Copy(packageCountbs, 0, _data, _indata_index, packageCountbs.Length);

            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo, _data);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo)));
            return true;
        }

        /// <summary>
        /// 保存语言字库过程
        /// </summary>
        internal override bool SaveLanguageFontInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, byte[] send_part_datas)
        {
            // Same 6-byte header plus chunk as SaveLanguageDicInfoContinue, sent under the font
            // command code.
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNO, true);
            byte[] dataslenbs = ByteUtil.IntTo2Bytes(send_part_datas.Length, true);
            byte[] values = new byte[send_part_datas.Length + 6];
            values[0] = (byte)SetLangDicDataKind.Continue;
            values[1] = lang_dic_id;
            values[2] = packageNObs[0];
            values[3] = packageNObs[1];
            values[4] = dataslenbs[0];
            values[5] = dataslenbs[1];
            Array.Copy(send_part_datas, 0, values, 6, send_part_datas.Length);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo)));
            // The id is checked at byte 1 of the reply, as in the dictionary save.
            if (datas[1] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id error ...");
            }
        }

        /// <summary>
        /// 保存语言字库结束
        /// </summary>
        internal override bool SaveLanguageFontInfoEnd(Conn con, byte lang_dic_id)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo, new byte[] { (byte)SetLangDicDataKind.End, lang_dic_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.SetLangFontInfo)));
            // End of a font save: the id must appear at byte 1 of the reply, or SDKException is
            // thrown.
            if (datas[1] == lang_dic_id)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data lang_dic_id error ...");
            }
        }

        /// <summary>
        /// 删除语言
        /// </summary>
        internal override bool DelectLanguage(Conn con, byte lang_id)
        {
            // The payload is the single language id. The reply is not inspected.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.DelectLanguage, new byte[] { lang_id });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.DelectLanguage)));
            return true;
        }

        /// <summary>
        /// 输出系统设置开始
        /// </summary>
        internal override bool ExportSystemConfigStart(Conn con, byte is_sys, byte is_isset, byte is_layout, out int packageCount)
        {
            // Export start sends three flag bytes as given and reads the package count as a
            // two-byte number at the head of the reply.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig, new byte[] { (byte)ExportDataKind.Start, is_sys, is_isset, is_layout });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig)));
            int start_index = 0;
            packageCount = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
            return true;
        }

        /// <summary>
        /// 输出系统设置过程
        /// </summary>
        internal override bool ExportSystemConfigContinue(Conn con, int cur_packageNo, out byte[] re_part_datas)
        {
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNo, true);
            // The Continue payload is the phase byte plus the two-byte package number. The reply
            // echoes the number at bytes 0–1, then gives a two-byte length and the data.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig, new byte[] { (byte)ExportDataKind.Continue, packageNObs[0], packageNObs[1] });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig)));
            int start_index = 0;
            int temp_packageNo = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
            start_index += 2;
            // A reply for a different package number throws SDKException instead of returning
            // data.
            if (temp_packageNo == cur_packageNo)
            {
                int datalen = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
                start_index += 2;
                re_part_datas = new byte[datalen];
                Array.Copy(datas, start_index, re_part_datas, 0, datalen);
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data cur_packageNo error ...");
            }
        }

        /// <summary>
        /// 输出系统设置结束
        /// </summary>
        internal override bool ExportSystemConfigEnd(Conn con)
        {
            // End carries only the phase byte. The reply is not inspected.
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig, new byte[] { (byte)ExportDataKind.End });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ExportSystemConfig)));
            return true;
        }

        /// <summary>
        /// 输入系统设置开始
        /// </summary>
        internal override bool ImportSystemConfigStart(Conn con, int packageCount)
        {
            // Import starts by announcing the package count. The reply is not inspected, so the
            // count is not confirmed here.
            byte[] countbs = ByteUtil.IntTo2Bytes(packageCount, true);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig, new byte[] { (byte)ImportDataKind.Start, countbs[0], countbs[1] });
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig)));
            return true;
        }

        /// <summary>
        /// 输入系统设置过程
        /// </summary>
        internal override bool ImportSystemConfigContinue(Conn con, int cur_packageNo, byte[] send_part_datas)
        {
            int sendlen = send_part_datas.Length;
            byte[] sendlenbs = ByteUtil.IntTo2Bytes(sendlen, true);
            byte[] packageNObs = ByteUtil.IntTo2Bytes(cur_packageNo, true);
            // The payload is 5 header bytes (phase, two-byte package number, two-byte chunk
            // length) plus the chunk. Unlike the language transfers, there is no id byte.
            byte[] values = new byte[sendlen + 5];
            values[0] = (byte)ImportDataKind.Continue;
            values[1] = packageNObs[0];
            values[2] = packageNObs[1];
            values[3] = sendlenbs[0];
            values[4] = sendlenbs[1];
            Array.Copy(send_part_datas, 0, values, 5, sendlen);
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig, values);
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig)));
            // The reply's package number is read from bytes 1–2, skipping byte 0, and must equal
            // cur_packageNo or SDKException is thrown.
            int start_index = 1;
            int temp_packageNo = ByteUtil.Bytes2ToInt(new byte[] { datas[start_index], datas[start_index + 1] }, true);
            if (temp_packageNo == cur_packageNo)
            {
                return true;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data cur_packageNo error ...");
            }
        }

        /// <summary>
        /// 输入系统设置结束
        /// </summary>
        internal override bool ImportSystemConfigEnd(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig, new byte[] { (byte)ImportDataKind.End });
            // End carries only the phase byte, and true is returned once the exchange returns.
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.ImportSystemConfig)));
            return true;
        }

        /// <summary>
        /// 系统恢复出厂
        /// </summary>
        internal override bool RestFactory(Conn con)
        {
            byte[] data = Cmd.PackData(Group1.GroupID, (byte)Group1.Group1CmdType.RestFactory);
            // Factory reset is a bare command with no payload. True is returned once the exchange
            // returns, and the reply is unpacked but not read.
            byte[] datas = Cmd.UpackDatas(con.SendAndReceive(data, TimeoutMap.GetTimeout(Group1.GroupID, (byte)Group1.Group1CmdType.RestFactory)));
            return true;
        }
    }
}
