// ［布局］组 3 协议 v1 —— 报文载荷布局（帧格式见 Cmd.PackData / Cmd.UpackDatas）
// 约定：u16 = 2 字节小端；name = [N][N 字节 UTF-8]（N ≤ 255）；bits = 一个字节 bit0|bit1|bit2；
//       kind = 多包阶段首字节 Start=0 / Continue=1 / End=2；no = 包号 u16，从 0 起；每包数据 ≤ 1024 字节；
//       "x" = 回复中阶段字节的回显（不校验，设备应回送请求的 kind）；"忽略" = 回复内容不解析（可为空）。
//       列表请求 [count][ids…]：count 0 = 全部（ids 为 null 或空）；列表回复 [count][0] 记录×count，
//       第 2 字节（记录长度或 0）被跳过；请求 count≠0 时回复 count 必须相同，否则 RecvDataError。
// 记录：
//   TEMPLETE  = [canvas_id][temp_id][name][type][screen_row][screen_col][width u16][height u16]        (10+N)
//   WINDOW    = [win_id][temp_id][is_id][name][display_mode][layer u16][left u16][top u16][width u16][height u16]
//               [osd_mode][audio_switch][border_switch][border_rel bits][left_tally][right_tally][umd_switch]
//               [umd_rel bits][alarm bits][self_adaption][scale_plate_switch]                                   (26+N)
//   CLOCKHEAD = [clock_id][temp_id][left u16][top u16][width u16][height u16][layer u16][name][name_switch]     (14+N)
//   ANALOG    = CLOCKHEAD [style][mode][offset_h][offset_m][offset_s]                                            (19+N)
//   DIGTAL    = CLOCKHEAD [mode][offset_h][offset_m][offset_s]                                                   (18+N)
//   COUNTDOWN = CLOCKHEAD [year u16][month][day][hour][minute][second]                                         (21+N)
//   border_rel / umd_rel bits: bit0 LeftTallyState, bit1 RightTallyState, bit2 AlarmState
//   alarm bits: bit0 VideoMissAlarm, bit1 AudioMissAlarm, bit2 VideoBlackAlarm
// cid        方法                              请求                                                      回复
// 0x01       ClearAllTemplete                  [canvas]                                                  忽略
// 0x02       GetTempletesInfo                  [canvas]                                                  [count][0] TEMPLETE×count
// 0x03       DeleteTemplete                    [canvas][count][temp_ids…]                                [cur_temp_id]
// 0x04       SaveTemplete                      TEMPLETE                                                  [cur_temp_id]
// 0x05       SetTempleteName                   [canvas][temp][name]                                      忽略
// 0x06       ClearCurTempleteElement           [canvas]                                                  忽略
// 0x07       GetCurTemplete                    [canvas]                                                  [cur_temp_id]（255 = 无）
// 0x08       SwitchTemplete                    [canvas][temp][package_num]                               [total u16][package_num u16][len u16][data]（XML 片段）
// 0x09 Start ApplyDefaultTempleteStart         [0][count u16]                                            忽略
// 0x09 Cont  ApplyDefaultTempleteContinue      [1][no u16][len u16][data]                                [x][no u16]
// 0x09 End   ApplyDefaultTempleteStop          [2]                                                       [x][cur_temp_id]
// 0x0A Start GetTempleteSnapsStart             [0][canvas][temp]                                         [canvas][temp][file name][count u16]
// 0x0A Cont  GetTempleteSnapsContinue          [1][canvas][temp][no u16]                                 [canvas][temp][no u16][len u16][data]
// 0x0A End   GetTempleteSnapsStop              [2][canvas][temp]                                         [canvas][temp]
// 0x0B Start SaveTempleteSnapsStart            [0][canvas][temp][file name][count u16]                   忽略
// 0x0B Cont  SaveTempleteSnapsContinue         [1][canvas][temp][no u16][len u16][data]                  [x][canvas][temp]
// 0x0B End   SaveTempleteSnapsStop             [2][canvas][temp]                                         [x][canvas][temp][cur_temp_id]
// 0x11       GetTempleteWindows                [canvas][temp][count][win_ids…]                           [count][0] WINDOW×count
// 0x12       DeleteCurTempleteWindow           [canvas][win]                                             忽略
// 0x13       SaveWindows                       [canvas] WINDOW                                           忽略
// 0x14       SetCurTempleteWindowSource        [canvas][win][is_id]                                      忽略
// 0x15       SetCurTempleteWindowSize          [canvas][win][display_mode][left u16][top u16][width u16][height u16]  忽略
// 0x16       SetCurTempleteWindowName          [canvas][win][name]                                       忽略
// 0x17       SetCurTempleteWindowOSDInfo       [canvas][win][osd_mode]                                   忽略
// 0x18       SetCurTempleteWindowBorderInfo    [canvas][win][border_switch][border_rel bits]             忽略
// 0x19       SetCurTempleteWindowUMDInfo       [canvas][win][left_tally][right_tally][umd_switch][umd_rel bits]  忽略
// 0x1A       SetCurTempleteWindowAlarmInfo     [canvas][win][alarm bits]                                 忽略
// 0x1B       SetCurTempleteWindowAudioInfo     [canvas][win][audio_switch]                               忽略
// 0x1C       SetCurTempleteWindowSelfAdaption  [canvas][win][self_adaption]                              忽略
// 0x1D       SetCurTempleteWindowScalePlateSwitch [canvas][win][scale_plate_switch]                      忽略
// 0x1E       UpdateMoreWindows*                v1 不发送（ErrorValue = -2）；v1.4 见 Group3ImplV1_4       —
// 0x21       GetTempleteAnalogClocks           [canvas][temp][count][clock_ids…]                         [count][0] ANALOG×count
// 0x22       DeleteAnalogClock                 [canvas][clock]                                           忽略
// 0x23       SaveAnalogClock                   [canvas] ANALOG                                           忽略
// 0x24       SetCurTempleteAnalogClockSize     [canvas][clock][left u16][top u16][width u16][height u16]  忽略
// 0x25       SetCurTempleteAnalogClockName     [canvas][clock][name][name_switch]                        忽略
// 0x26       SetCurTempleteAnalogClockStyle    [canvas][clock][style]                                    忽略
// 0x27       SetCurTempleteAnalogClockMode     [canvas][clock][mode]                                     忽略
// 0x28       SetCurTempleteAnalogClockOffsetTime [canvas][clock][offset_h][offset_m][offset_s]           忽略
// 0x31       GetTempleteDigtalClocks           [canvas][temp][count][clock_ids…]                         [count][0] DIGTAL×count
// 0x32       DeleteDigtalClock                 [canvas][clock]                                           忽略
// 0x33       SaveDigtalClock                   [canvas] DIGTAL                                           忽略
// 0x34       SetCurTempleteDigtalClockSize     [canvas][clock][left u16][top u16][width u16][height u16]  忽略
// 0x35       SetCurTempleteDigtalClockName     [canvas][clock][name][name_switch]                        忽略
// 0x36       SetCurTempleteDigtalClockMode     [canvas][clock][mode]                                     忽略
// 0x37       SetCurTempleteDigtalClockOffsetTime [canvas][clock][offset_h][offset_m][offset_s]           忽略
// 0x41       GetTempleteCountdownClocks        [canvas][temp][count][clock_ids…]                         [count][0] COUNTDOWN×count
// 0x42       DeleteCountdownClock              [canvas][clock]                                           忽略
// 0x43       SaveCountdownClock                [canvas] COUNTDOWN                                        忽略
// 0x44       SetCurTempleteCountdownClockSize  [canvas][clock][left u16][top u16][width u16][height u16]  忽略
// 0x45       SetCurTempleteCountdownClockName  [canvas][clock][name][name_switch]                        忽略
// 0x46       SetCurTempleteCountdownClockTargetTime [canvas][clock][year u16][month][day][hour][minute][second]  忽略
// 0x50 Start ExportTempleteStart               [0][canvas][count][temp_ids…]                             [count u16]
// 0x50 Cont  ExportTempleteContinue            [1][no u16]                                               [no u16][len u16][data]
// 0x50 End   ExportTempleteEnd                 [2]                                                       忽略
// 0x51 Start ImportTempleteStart               [0][count u16]                                            忽略
// 0x51 Cont  ImportTempleteContinue            [1][no u16][len u16][data]                                [x][no u16]
// 0x51 End   ImportTempleteEnd                 [2]                                                       忽略
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Protocol.v1
{
    /// <summary>
    /// 布局（模板、窗口、时钟）v1 实现
    /// </summary>
    internal class Group3Impl : Group3
    {
        /// <summary>
        /// This is the same value as GroupID.UpgradeFunction. Together with the command number it
        /// selects the frame group and the timeout.
        /// </summary>
        private const byte GID = 0x03;
        // 多包传输阶段（与 ExportDataKind / ImportDataKind 取值相同）
        private const byte Start = 0x00, Continue = 0x01, End = 0x02;

        #region 画布 / 模板

        /// <summary>
        /// The device clears every template on this canvas. The method returns true unless sending
        /// or unpacking throws.
        /// </summary>
        internal override bool ClearAllTemplete(Conn con, byte canvas_id)
        {
            return Set(con, 0x01, new Packet().B(canvas_id));
        }

        /// <summary>
        /// Passing req_count 0 skips the reply count check, because this request always asks for
        /// every template.
        /// </summary>
        internal override List<Templete> GetTempletesInfo(Conn con, byte canvas_id)
        {
            return ReadList(Request(con, 0x02, new Packet().B(canvas_id)), 0, ReadTemplete);
        }

        /// <summary>
        /// The reply is the template that is current after the delete. If temp_ids is null, count 0
        /// is packed.
        /// </summary>
        internal override bool DeleteTemplete(Conn con, byte canvas_id, byte[] temp_ids, out byte cur_temp_id)
        {
            cur_temp_id = new Reader(Request(con, 0x03, new Packet().B(canvas_id).Ids(temp_ids))).B();
            return true;
        }

        /// <summary>
        /// Field order here must match ReadTemplete. Failures surface as exceptions, so the method
        /// returns true whenever it returns.
        /// </summary>
        internal override bool SaveTemplete(Conn con, Templete templete, out byte cur_temp_id)
        {
            Packet p = new Packet().B(templete.CanvasID, templete.TempleteID).Name(templete.TempleteName)
                                   .B(templete.TempleteType, templete.SaveScreenRow, templete.SaveScreenClounm)
                                   .U16(templete.SaveValidHActivePixels).U16(templete.SaveValidVActivePixels);
            cur_temp_id = new Reader(Request(con, 0x04, p)).B();
            return true;
        }

        /// <summary>
        /// A name over 255 UTF-8 bytes throws ServerError before anything is sent.
        /// </summary>
        internal override bool SetTempleteName(Conn con, byte canvas_id, byte temp_id, string tem_name)
        {
            return Set(con, 0x05, Elem(canvas_id, temp_id).Name(tem_name));
        }

        internal override bool ClearCurTempleteElement(Conn con, byte canvas_id)
        {
            return Set(con, 0x06, new Packet().B(canvas_id));
        }

        internal override bool GetCurTemplete(Conn con, byte canvas_id, out byte cur_temp_id)
        {
            // A value of 255 in this byte means no template is current.
            cur_temp_id = new Reader(Request(con, 0x07, new Packet().B(canvas_id))).B();
            return true;
        }

        /// <summary>
        /// 切换模板：取第 package_num 包 Aurora1600_4K XML；回复的包号不符时返回 null
        /// </summary>
        internal override DataInfo SwitchTemplete(Conn con, byte canvas_id, byte tem_id, byte package_num)
        {
            // Total, package number and data are all read before the number is compared. A short
            // reply throws, while a wrong package number returns null. For example, asking for
            // package 2 of 5 and getting a reply numbered 3 gives null.
            Reader r = new Reader(Request(con, 0x08, Elem(canvas_id, tem_id).B(package_num)));
            int total = r.U16();
            int no = r.U16();
            byte[] datas = r.Data();
            if (no != package_num)
            {
                return null;
            }
            return new DataInfo { total_package_count = total, cur_datas = datas };
        }

        #endregion

        #region 应用默认模板（0x09）

        internal override bool ApplyDefaultTempleteStart(Conn con, byte PackageCount)
        {
            // PackageCount is a byte but is sent as u16, so at most 255 packages can be announced
            // here.
            return Set(con, 0x09, new Packet().B(Start).U16(PackageCount));
        }

        internal override bool ApplyDefaultTempleteContinue(Conn con, int cur_PackageNo, int cur_PackageLen, byte[] cur_datas)
        {
            // Only the first cur_PackageLen bytes of cur_datas are sent. A length above the array
            // size or 0xFFFF throws ServerError.
            Reader r = new Reader(Request(con, 0x09, new Packet().B(Continue).U16(cur_PackageNo).Data(cur_datas, cur_PackageLen)));
            // This skips the echoed phase byte; its value is not checked.
            r.B();
            return CheckPackageNo(r.U16(), cur_PackageNo);
        }

        internal override bool ApplyDefaultTempleteStop(Conn con, out byte cur_temp_id)
        {
            Reader r = new Reader(Request(con, 0x09, new Packet().B(End)));
            // The echoed phase comes first and is skipped; the byte after it is the current
            // template.
            r.B();
            cur_temp_id = r.B();
            return true;
        }

        #endregion

        #region 模板快照（0x0A 获取，0x0B 保存）

        internal override bool GetTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, out string fileName, out int packageCount)
        {
            // The echoed canvas and template are checked before the file name and package count
            // are read.
            Reader r = EchoReader(Request(con, 0x0A, new Packet().B(Start, canvas_id, temp_id)), canvas_id, temp_id);
            fileName = r.Name();
            packageCount = r.U16();
            return true;
        }

        internal override bool GetTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, out byte[] re_part_datas)
        {
            Reader r = EchoReader(Request(con, 0x0A, new Packet().B(Continue, canvas_id, temp_id).U16(cur_packageNo)), canvas_id, temp_id);
            // A mismatched package number throws, so the bool result does not need to be tested.
            CheckPackageNo(r.U16(), cur_packageNo);
            re_part_datas = r.Data();
            return true;
        }

        internal override bool GetTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id)
        {
            // Only the echo is checked; any bytes after it are ignored.
            EchoReader(Request(con, 0x0A, new Packet().B(End, canvas_id, temp_id)), canvas_id, temp_id);
            return true;
        }

        internal override bool SaveTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, string fileName, int packageCount)
        {
            // The file name follows the same 255-byte UTF-8 limit as other names.
            return Set(con, 0x0B, new Packet().B(Start, canvas_id, temp_id).Name(fileName).U16(packageCount));
        }

        internal override bool SaveTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, byte[] send_part_datas)
        {
            // Null data is sent as length 0 instead of throwing.
            Packet p = new Packet().B(Continue, canvas_id, temp_id).U16(cur_packageNo)
                                   .Data(send_part_datas, send_part_datas == null ? 0 : send_part_datas.Length);
            Reader r = new Reader(Request(con, 0x0B, p));
            // The phase echo is skipped, then canvas and template must match the request.
            r.B();
            EchoCheck(r, canvas_id, temp_id);
            return true;
        }

        internal override bool SaveTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id, out byte cur_temp_id)
        {
            Reader r = new Reader(Request(con, 0x0B, new Packet().B(End, canvas_id, temp_id)));
            r.B();
            EchoCheck(r, canvas_id, temp_id);
            // The current template byte comes after the canvas and template echo.
            cur_temp_id = r.B();
            return true;
        }

        #endregion

        #region 窗口

        internal override List<ISWindow> GetTempleteWindows(Conn con, byte canvas_id, byte temp_id, byte[] win_ids)
        {
            // Null or empty win_ids asks for every window and turns off the reply count check.
            return GetList(con, 0x11, canvas_id, temp_id, win_ids, ReadWindow);
        }

        internal override bool DeleteCurTempleteWindow(Conn con, byte canvas_id, byte win_id)
        {
            return Set(con, 0x12, Elem(canvas_id, win_id));
        }

        internal override bool SaveWindows(Conn con, byte canvas_id, ISWindow win)
        {
            // The canvas byte goes in front of the WINDOW record.
            return Set(con, 0x13, WriteWindow(new Packet().B(canvas_id), win));
        }

        internal override bool SetCurTempleteWindowSource(Conn con, byte canvas_id, byte win_id, byte ISID)
        {
            return Set(con, 0x14, Elem(canvas_id, win_id).B(ISID));
        }

        internal override bool SetCurTempleteWindowSize(Conn con, byte canvas_id, byte win_id, byte display_mode, int win_left, int win_top, int win_width, int win_height)
        {
            // Four u16 values follow display_mode. For example, a left of 1920 (0x0780) is sent as
            // 0x80 0x07.
            return Set(con, 0x15, Elem(canvas_id, win_id).B(display_mode).U16(win_left).U16(win_top).U16(win_width).U16(win_height));
        }

        internal override bool SetCurTempleteWindowName(Conn con, byte canvas_id, byte win_id, string win_name)
        {
            return Set(con, 0x16, Elem(canvas_id, win_id).Name(win_name));
        }

        internal override bool SetCurTempleteWindowOSDInfo(Conn con, byte canvas_id, byte win_id, byte osd_mode)
        {
            return Set(con, 0x17, Elem(canvas_id, win_id).B(osd_mode));
        }

        internal override bool SetCurTempleteWindowBorderInfo(Conn con, byte canvas_id, byte win_id, byte boder_swith, BorderRelation relation)
        {
            // Bits packs the three relation flags into one byte. A null relation sends 0.
            return Set(con, 0x18, Elem(canvas_id, win_id).B(boder_swith, Bits(relation)));
        }

        internal override bool SetCurTempleteWindowUMDInfo(Conn con, byte canvas_id, byte win_id, byte left_tally, byte right_tally, byte umd_swith, UmdRelation relation)
        {
            return Set(con, 0x19, Elem(canvas_id, win_id).B(left_tally, right_tally, umd_swith, Bits(relation)));
        }

        internal override bool SetCurTempleteWindowAlarmInfo(Conn con, byte canvas_id, byte win_id, WinAlarmSwithState alarm)
        {
            return Set(con, 0x1A, Elem(canvas_id, win_id).B(Bits(alarm)));
        }

        internal override bool SetCurTempleteWindowAudioInfo(Conn con, byte canvas_id, byte win_id, byte audio_swith)
        {
            return Set(con, 0x1B, Elem(canvas_id, win_id).B(audio_swith));
        }

        internal override bool SetCurTempleteWindowSelfAdaption(Conn con, byte canvas_id, byte win_id, byte selfAdaption)
        {
            return Set(con, 0x1C, Elem(canvas_id, win_id).B(selfAdaption));
        }

        internal override bool SetCurTempleteWindowScalePlateSwitch(Conn con, byte canvas_id, byte win_id, byte scaleplate_Switch)
        {
            return Set(con, 0x1D, Elem(canvas_id, win_id).B(scaleplate_Switch));
        }

        /// <summary>
        /// 批量更新窗口：v1 不支持，不发送（v1.4 重写）
        /// </summary>
        internal override bool UpdateMoreWindowsStart(Conn con, byte PackageCount, out int ErrorValue)
        {
            // Nothing is sent in v1. ErrorValue -2 together with false reports that the batch
            // update is unavailable.
            ErrorValue = -2;
            return false;
        }

        internal override bool UpdateMoreWindowsContinue(Conn con, int cur_PackageNo, int cur_PackageLen, byte[] cur_datas)
        {
            return false;
        }

        internal override bool UpdateMoreWindowsStop(Conn con, out byte cur_temp_id)
        {
            // The out parameter must be assigned, so 0xFF is returned alongside false.
            cur_temp_id = 0xFF;
            return false;
        }

        #endregion

        #region 模拟时钟

        internal override List<AnaLogClock> GetTempleteAnalogClocks(Conn con, byte canvas_id, byte temp_id, byte[] analogclock_ids)
        {
            // As with windows, null or empty ids fetches every analog clock.
            return GetList(con, 0x21, canvas_id, temp_id, analogclock_ids, ReadAnalog);
        }

        internal override bool DeleteAnalogClock(Conn con, byte canvas_id, byte annlogclock_id)
        {
            return Set(con, 0x22, Elem(canvas_id, annlogclock_id));
        }

        internal override bool SaveAnalogClock(Conn con, byte canvas_id, AnaLogClock clock)
        {
            // Style, mode and the three offsets follow the clock head in the order ReadAnalog
            // expects.
            return Set(con, 0x23, WriteClockHead(new Packet().B(canvas_id), clock)
                .B(clock.ClockStyle, clock.ClockMode, clock.Clock_OffsetHour, clock.Clock_OffsetMinute, clock.Clock_OffsetSecond));
        }

        internal override bool SetCurTempleteAnalogClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top, int clock_width, int clock_height)
        {
            return Set(con, 0x24, Elem(canvas_id, clock_id).U16(clock_left).U16(clock_top).U16(clock_width).U16(clock_height));
        }

        internal override bool SetCurTempleteAnalogClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            return Set(con, 0x25, Elem(canvas_id, clock_id).Name(clock_name).B(name_switch));
        }

        internal override bool SetCurTempleteAnalogClockStyle(Conn con, byte canvas_id, byte clock_id, byte clock_style)
        {
            return Set(con, 0x26, Elem(canvas_id, clock_id).B(clock_style));
        }

        internal override bool SetCurTempleteAnalogClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode)
        {
            return Set(con, 0x27, Elem(canvas_id, clock_id).B(clock_mode));
        }

        internal override bool SetCurTempleteAnalogClockOffsetTime(Conn con, byte canvas_id, byte clock_id, byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond)
        {
            return Set(con, 0x28, Elem(canvas_id, clock_id).B(clock_OffsetHour, clock_OffsetMinute, clock_OffsetSecond));
        }

        #endregion

        #region 数字时钟

        internal override List<DigtalClock> GetTempleteDigtalClocks(Conn con, byte canvas_id, byte temp_id, byte[] digtalclock_ids)
        {
            return GetList(con, 0x31, canvas_id, temp_id, digtalclock_ids, ReadDigtal);
        }

        internal override bool DeleteDigtalClock(Conn con, byte canvas_id, byte digtalclock_id)
        {
            return Set(con, 0x32, Elem(canvas_id, digtalclock_id));
        }

        internal override bool SaveDigtalClock(Conn con, byte canvas_id, DigtalClock clock)
        {
            // DIGTAL has no style byte, so mode comes straight after the head.
            return Set(con, 0x33, WriteClockHead(new Packet().B(canvas_id), clock)
                .B(clock.ClockMode, clock.Clock_OffsetHour, clock.Clock_OffsetMinute, clock.Clock_OffsetSecond));
        }

        internal override bool SetCurTempleteDigtalClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top, int clock_width, int clock_height)
        {
            return Set(con, 0x34, Elem(canvas_id, clock_id).U16(clock_left).U16(clock_top).U16(clock_width).U16(clock_height));
        }

        internal override bool SetCurTempleteDigtalClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            return Set(con, 0x35, Elem(canvas_id, clock_id).Name(clock_name).B(name_switch));
        }

        internal override bool SetCurTempleteDigtalClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode)
        {
            return Set(con, 0x36, Elem(canvas_id, clock_id).B(clock_mode));
        }

        internal override bool SetCurTempleteDigtalClockOffsetTime(Conn con, byte canvas_id, byte clock_id, byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond)
        {
            return Set(con, 0x37, Elem(canvas_id, clock_id).B(clock_OffsetHour, clock_OffsetMinute, clock_OffsetSecond));
        }

        #endregion

        #region 倒计时

        internal override List<CountdownClock> GetTempleteCountdownClocks(Conn con, byte canvas_id, byte temp_id, byte[] countdownclock_ids)
        {
            return GetList(con, 0x41, canvas_id, temp_id, countdownclock_ids, ReadCountdown);
        }

        internal override bool DeleteCountdownClock(Conn con, byte canvas_id, byte countdownclock_id)
        {
            return Set(con, 0x42, Elem(canvas_id, countdownclock_id));
        }

        internal override bool SaveCountdownClock(Conn con, byte canvas_id, CountdownClock clock)
        {
            // Each byte cast keeps the low 8 bits. For example, a month of 13 is sent as 13, but
            // 268 would be sent as 12.
            return Set(con, 0x43, WriteClockHead(new Packet().B(canvas_id), clock).U16(clock.ClockYear)
                .B((byte)clock.ClockMonth, (byte)clock.ClockDay, (byte)clock.ClockHour, (byte)clock.ClockMinute, (byte)clock.ClockSecond));
        }

        internal override bool SetCurTempleteCountdownClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top, int clock_width, int clock_height)
        {
            return Set(con, 0x44, Elem(canvas_id, clock_id).U16(clock_left).U16(clock_top).U16(clock_width).U16(clock_height));
        }

        internal override bool SetCurTempleteCountdownClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            return Set(con, 0x45, Elem(canvas_id, clock_id).Name(clock_name).B(name_switch));
        }

        internal override bool SetCurTempleteCountdownClockTargetTime(Conn con, byte canvas_id, byte clock_id, int year, int month, int day, int hour, int minute, int sec)
        {
            return Set(con, 0x46, Elem(canvas_id, clock_id).U16(year).B((byte)month, (byte)day, (byte)hour, (byte)minute, (byte)sec));
        }

        #endregion

        #region 模板导出（0x50）/ 导入（0x51）

        internal override bool ExportTempleteStart(Conn con, byte canvas_id, byte[] temp_ids, out int package_count)
        {
            // If temp_ids is null, count 0 is packed. The reply is only the package count as u16.
            package_count = new Reader(Request(con, 0x50, new Packet().B((byte)ExportDataKind.Start, canvas_id).Ids(temp_ids))).U16();
            return true;
        }

        internal override bool ExportTempleteContinue(Conn con, int cur_packageNo, out byte[] re_part_datas)
        {
            Reader r = new Reader(Request(con, 0x50, new Packet().B((byte)ExportDataKind.Continue).U16(cur_packageNo)));
            // A mismatched package number throws before the data is read.
            CheckPackageNo(r.U16(), cur_packageNo);
            re_part_datas = r.Data();
            return true;
        }

        internal override bool ExportTempleteEnd(Conn con)
        {
            return Set(con, 0x50, new Packet().B((byte)ExportDataKind.End));
        }

        internal override bool ImportTempleteStart(Conn con, int package_count)
        {
            // package_count is sent as u16.
            return Set(con, 0x51, new Packet().B((byte)ImportDataKind.Start).U16(package_count));
        }

        internal override bool ImportTempleteContinue(Conn con, int cur_packageNo, byte[] send_part_datas)
        {
            // Null data is sent as length 0.
            Packet p = new Packet().B((byte)ImportDataKind.Continue).U16(cur_packageNo)
                                   .Data(send_part_datas, send_part_datas == null ? 0 : send_part_datas.Length);
            Reader r = new Reader(Request(con, 0x51, p));
            // This skips the echoed phase byte without checking it.
            r.B();
            return CheckPackageNo(r.U16(), cur_packageNo);
        }

        internal override bool ImportTempleteEnd(Conn con)
        {
            return Set(con, 0x51, new Packet().B((byte)ImportDataKind.End));
        }

        #endregion

        #region 辅助

        /// <summary>
        /// 封包、发送并解包，返回回复载荷
        /// </summary>
        private static byte[] Request(Conn con, byte cid, Packet payload)
        {
            // The group and command are framed around the payload. The timeout is looked up by the
            // same pair.
            byte[] req = Cmd.PackData(GID, cid, payload.ToArray());
            // What UpackDatas returns is the payload that every Reader parses; the frame bytes are
            // never seen here.
            return Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GID, cid)));
        }

        /// <summary>
        /// 设置类命令：回复能解包即成功
        /// </summary>
        private static bool Set(Conn con, byte cid, Packet payload)
        {
            // The reply content is discarded. Because true is always returned, any failure has to
            // come as an exception from the send or the unpack.
            Request(con, cid, payload);
            return true;
        }

        /// <summary>
        /// 以 [canvas_id][id] 开头的载荷
        /// </summary>
        private static Packet Elem(byte canvas_id, byte id)
        {
            // Per-element commands start with the canvas and then the element id. GetList reuses
            // this for [canvas][temp].
            return new Packet().B(canvas_id, id);
        }

        /// <summary>
        /// 列表查询：[canvas][temp][count][ids…]
        /// </summary>
        private static List<T> GetList<T>(Conn con, byte cid, byte canvas_id, byte temp_id, byte[] ids, Func<Reader, T> read)
        {
            // The number of ids packed here (0 for null) is also the count the reply must match.
            byte[] datas = Request(con, cid, Elem(canvas_id, temp_id).Ids(ids));
            return ReadList(datas, ids == null ? 0 : ids.Length, read);
        }

        /// <summary>
        /// 列表回复：[count][recLen 或 0，跳过] 记录×count
        /// </summary>
        private static List<T> ReadList<T>(byte[] datas, int req_count, Func<Reader, T> read)
        {
            Reader r = new Reader(datas);
            // The count is one byte, so at most 255 records are returned. The byte after it is
            // skipped whatever its value.
            int count = r.B();
            r.B();
            // This check runs only when specific ids were requested. For example, asking for 3
            // windows and getting 2 throws, while asking for all accepts any count.
            if (req_count != 0 && count != req_count)
            {
                throw new SDKException(ErrorType.RecvDataError, "return data count error ...");
            }
            // Records are read back to back. A truncated record throws from Reader, not here.
            List<T> ls = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                ls.Add(read(r));
            }
            return ls;
        }

        private static Reader EchoReader(byte[] datas, byte canvas_id, byte temp_id)
        {
            Reader r = new Reader(datas);
            EchoCheck(r, canvas_id, temp_id);
            return r;
        }

        /// <summary>
        /// 回复回显的 canvas_id、temp_id 必须与请求一致
        /// </summary>
        private static void EchoCheck(Reader r, byte canvas_id, byte temp_id)
        {
            // Because || short-circuits, the temp byte is not read when the canvas already
            // differs; the exception follows either way.
            if (r.B() != canvas_id || r.B() != temp_id)
            {
                throw new SDKException(ErrorType.RecvDataError, "return data canvas_id | temp_id error ...");
            }
        }

        private static bool CheckPackageNo(int re_packageNo, int cur_packageNo)
        {
            if (re_packageNo != cur_packageNo)
            {
                throw new SDKException(ErrorType.RecvDataError, "return data cur_packageNo error ...");
            }
            return true;
        }

        private static byte Bits(bool b0, bool b1, bool b2)
        {
            // For example, true, false, true packs to 0x05.
            return (byte)((b0 ? 0x01 : 0) | (b1 ? 0x02 : 0) | (b2 ? 0x04 : 0));
        }

        private static bool Bit(byte value, int n)
        {
            // Only bit n is tested. For example, Bit(0x0D, 2) is true, and the other bits of 0x0D
            // do not affect it.
            return ((value >> n) & 0x01) == 1;
        }

        private static byte Bits(BorderRelation r)
        {
            // A null relation packs as 0, meaning all flags are off.
            return r == null ? (byte)0 : Bits(r.LeftTallyState, r.RightTallyState, r.AlarmState);
        }

        private static byte Bits(UmdRelation r)
        {
            return r == null ? (byte)0 : Bits(r.LeftTallyState, r.RightTallyState, r.AlarmState);
        }

        private static byte Bits(WinAlarmSwithState a)
        {
            return a == null ? (byte)0 : Bits(a.VideoMissAlarm, a.AudioMissAlarm, a.VideoBlackAlarm);
        }

        private static Templete ReadTemplete(Reader r)
        {
            // Object initializer members are evaluated in the order written, which is the TEMPLETE
            // field order. For example, a width of 3840 is read from 0x00 0x0F.
            return new Templete
            {
                CanvasID = r.B(),
                TempleteID = r.B(),
                TempleteName = r.Name(),
                TempleteType = r.B(),
                SaveScreenRow = r.B(),
                SaveScreenClounm = r.B(),
                SaveValidHActivePixels = r.U16(),
                SaveValidVActivePixels = r.U16(),
            };
        }

        private static Packet WriteWindow(Packet p, ISWindow w)
        {
            // This order must stay in step with ReadWindow. Moving a single field would shift
            // every field after it on the device side.
            return p.B(w.WinID, w.TempleteID, w.ISID).Name(w.WinName).B(w.DisplayMode)
                    .U16(w.Layer).U16(w.WinLeft).U16(w.WinTop).U16(w.WinWidth).U16(w.WinHeight)
                    .B(w.OsdMode, w.AudioSwitch, w.BorderSwitch, Bits(w.BorderRelation), w.LeftTally, w.RightTally,
                       w.UmdSwith, Bits(w.UmdRelation), Bits(w.AlarmSwitch), w.SelfAdaption, w.ScalePlateSwitch);
        }

        private static ISWindow ReadWindow(Reader r)
        {
            // 对象初始化器按书写顺序求值，即记录字段顺序
            ISWindow w = new ISWindow
            {
                WinID = r.B(),
                TempleteID = r.B(),
                ISID = r.B(),
                WinName = r.Name(),
                DisplayMode = r.B(),
                Layer = r.U16(),
                WinLeft = r.U16(),
                WinTop = r.U16(),
                WinWidth = r.U16(),
                WinHeight = r.U16(),
                OsdMode = r.B(),
                AudioSwitch = r.B(),
                BorderSwitch = r.B(),
            };
            // Each flag byte is read once into b and then split into its three flags.
            byte b = r.B();
            w.BorderRelation = new BorderRelation { LeftTallyState = Bit(b, 0), RightTallyState = Bit(b, 1), AlarmState = Bit(b, 2) };
            w.LeftTally = r.B();
            w.RightTally = r.B();
            w.UmdSwith = r.B();
            b = r.B();
            w.UmdRelation = new UmdRelation { LeftTallyState = Bit(b, 0), RightTallyState = Bit(b, 1), AlarmState = Bit(b, 2) };
            b = r.B();
            w.AlarmSwitch = new WinAlarmSwithState { VideoMissAlarm = Bit(b, 0), AudioMissAlarm = Bit(b, 1), VideoBlackAlarm = Bit(b, 2) };
            w.SelfAdaption = r.B();
            w.ScalePlateSwitch = r.B();
            return w;
        }

        private static Packet WriteClockHead(Packet p, Clock c)
        {
            // This must match ReadClockHead. Here Layer follows the size, whereas in WINDOW it
            // comes before the position.
            return p.B(c.ClockID, c.TempleteID).U16(c.ClockLeft).U16(c.ClockTop).U16(c.ClockWidth).U16(c.ClockHeight)
                    .U16(c.Layer).Name(c.ClockName).B(c.ClockNameSwitch);
        }

        private static T ReadClockHead<T>(Reader r, T c) where T : Clock
        {
            // The caller's instance is filled in, so each clock reader can read its own tail
            // fields after the head.
            c.ClockID = r.B();
            c.TempleteID = r.B();
            c.ClockLeft = r.U16();
            c.ClockTop = r.U16();
            c.ClockWidth = r.U16();
            c.ClockHeight = r.U16();
            c.Layer = r.U16();
            c.ClockName = r.Name();
            c.ClockNameSwitch = r.B();
            return c;
        }

        private static AnaLogClock ReadAnalog(Reader r)
        {
            AnaLogClock c = ReadClockHead(r, new AnaLogClock());
            c.ClockStyle = r.B();
            c.ClockMode = r.B();
            c.Clock_OffsetHour = r.B();
            c.Clock_OffsetMinute = r.B();
            c.Clock_OffsetSecond = r.B();
            return c;
        }

        private static DigtalClock ReadDigtal(Reader r)
        {
            DigtalClock c = ReadClockHead(r, new DigtalClock());
            c.ClockMode = r.B();
            c.Clock_OffsetHour = r.B();
            c.Clock_OffsetMinute = r.B();
            c.Clock_OffsetSecond = r.B();
            return c;
        }

        private static CountdownClock ReadCountdown(Reader r)
        {
            CountdownClock c = ReadClockHead(r, new CountdownClock());
            c.ClockYear = r.U16();
            c.ClockMonth = r.B();
            c.ClockDay = r.B();
            c.ClockHour = r.B();
            c.ClockMinute = r.B();
            c.ClockSecond = r.B();
            return c;
        }

        /// <summary>
        /// 请求载荷构造器
        /// </summary>
        private sealed class Packet
        {
            private readonly List<byte> buf = new List<byte>();

            /// <summary>
            /// Using params lets a run of one-byte fields be appended in argument order with a
            /// single call.
            /// </summary>
            internal Packet B(params byte[] values)
            {
                buf.AddRange(values);
                return this;
            }

            internal Packet U16(int value)
            {
                // Written little-endian, as the format header says. For example, 300 (0x012C)
                // becomes 0x2C 0x01.
                buf.AddRange(ByteUtil.IntTo2Bytes(value, true));
                return this;
            }

            /// <summary>
            /// [N][N 字节 UTF-8]，null 按空串
            /// </summary>
            internal Packet Name(string name)
            {
                // A null name, or a null result from the converter, is sent as length 0.
                byte[] bs = ByteUtil.UTF8_StringToBytes(name) ?? new byte[0];
                // The limit applies to encoded bytes, not characters. For example, 100 Chinese
                // characters take 300 UTF-8 bytes and throw.
                if (bs.Length > 255)
                {
                    throw new SDKException(ErrorType.ServerError, "error:name len is too long ...");
                }
                buf.Add((byte)bs.Length);
                buf.AddRange(bs);
                return this;
            }

            /// <summary>
            /// [count][ids…]，null 为 count 0（全部）
            /// </summary>
            internal Packet Ids(byte[] ids)
            {
                // Null becomes an empty array, which the device reads as count 0, meaning all.
                ids = ids ?? new byte[0];
                // The count is a single byte, so more than 255 ids cannot be described.
                if (ids.Length > 255)
                {
                    throw new SDKException(ErrorType.ServerError, "error:too many ids ...");
                }
                buf.Add((byte)ids.Length);
                buf.AddRange(ids);
                return this;
            }

            /// <summary>
            /// [len u16][data 的前 len 字节]
            /// </summary>
            internal Packet Data(byte[] datas, int len)
            {
                // len may be shorter than datas, and then only that prefix is sent. For example, a
                // 1024-byte buffer with len 600 sends 600 bytes.
                if (len < 0 || len > 0xFFFF || len > (datas == null ? 0 : datas.Length))
                {
                    throw new SDKException(ErrorType.ServerError, "error:package length error ...");
                }
                U16(len);
                for (int i = 0; i < len; i++)
                {
                    buf.Add(datas[i]);
                }
                return this;
            }

            internal byte[] ToArray()
            {
                return buf.ToArray();
            }
        }

        /// <summary>
        /// 回复载荷读取器，越界即 RecvDataError
        /// </summary>
        private sealed class Reader
        {
            private readonly byte[] datas;
            private int index;

            internal Reader(byte[] datas)
            {
                // A null reply is treated as empty, so the first read throws RecvDataError rather
                // than NullReferenceException.
                this.datas = datas ?? new byte[0];
            }

            private byte[] Take(int n)
            {
                // The whole span is checked before copying, so a failed read leaves index
                // unchanged.
                if (n < 0 || index + n > datas.Length)
                {
                    throw new SDKException(ErrorType.RecvDataError, "return data length error ...");
                }
                byte[] bs = new byte[n];
                Array.Copy(datas, index, bs, 0, n);
                index += n;
                return bs;
            }

            internal byte B()
            {
                return Take(1)[0];
            }

            internal int U16()
            {
                // Read as little-endian, giving a value from 0 to 65535.
                return ByteUtil.Bytes2ToInt(Take(2), true);
            }

            internal string Name()
            {
                // The length byte is read first and then that many bytes. A length of 0 gives an
                // empty take.
                return ByteUtil.UTF8_BytesToString(Take(B()));
            }

            /// <summary>
            /// [len u16][data]
            /// </summary>
            internal byte[] Data()
            {
                // The u16 length comes first. A length that runs past the end throws instead of
                // returning a short array.
                return Take(U16());
            }
        }

        #endregion
    }
}
