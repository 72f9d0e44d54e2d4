/*
 * Declares the layout commands as abstract methods, each tagged with the protocol version and
 * command number it uses, and grouped by object: canvas, templates, windows, analog clocks,
 * digital clocks, countdown clocks and template import/export. Most setters address a component by
 * canvas_id plus its own id. The getters add a template id and an array of component ids and
 * return the matching entities. Multi-package work uses Start, Continue and Stop or End methods
 * that share one command number: applying a default template, template snapshots, batch window
 * updates, and import and export. Some of the closing calls hand back cur_temp_id.
 */
using RENVATEC.Aurora.Core.Entity;
using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// ［布局］功能接口
    /// </summary>
    [Version("1.0")]
    internal abstract class Group3
    {
        #region 画布
        /// <summary>
        /// 清空指定画布下的所有模板和组件
        /// </summary>
        [Protocal("1.0", CmdID = 0x1)]
        internal abstract bool ClearAllTemplete(Conn con, byte canvas_id);
        #endregion
        #region 模板

        /// <summary>
        /// 获取指定画布下的模板信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x2)]
        internal abstract List<Templete> GetTempletesInfo(Conn con, byte canvas_id);


        /// <summary>
        /// 删除指定模板
        /// </summary>
        [Protocal("1.0", CmdID = 0x3)]
        internal abstract bool DeleteTemplete(Conn con, byte canvas_id, byte[] temp_ids, out byte cur_temp_id);


        /// <summary>
        /// 保存模板
        /// </summary>
        [Protocal("1.0", CmdID = 0x4)]
        internal abstract bool SaveTemplete(Conn con, Templete templete, out byte cur_temp_id);


        /// <summary>
        /// 设置模板名称
        /// </summary>
        [Protocal("1.0", CmdID = 0x5)]
        internal abstract bool SetTempleteName(Conn con, byte canvas_id, byte temp_id, string tem_name);


        /// <summary>
        /// 清除指定模板的组件
        /// </summary>
        [Protocal("1.0", CmdID = 0x6)]
        internal abstract bool ClearCurTempleteElement(Conn con, byte canvas_id);



        /// <summary>
        /// 获取当前画布当前模板
        /// </summary>
        [Protocal("1.0", CmdID = 0x7)]
        internal abstract bool GetCurTemplete(Conn con, byte canvas_id, out byte cur_temp_id);


        /// <summary>
        /// 切换模板
        /// </summary>
        [Protocal("1.0", CmdID = 0x8)]
        internal abstract DataInfo SwitchTemplete(Conn con, byte canvas_id, byte tem_id,byte package_num);

        /// <summary>
        /// 应用默认模板开始
        /// </summary>
        [Protocal("1.0", CmdID = 0x9)]
        internal abstract bool ApplyDefaultTempleteStart(Conn con,byte PackageCount);
        /// <summary>
        /// Sends one package of the default template, with cur_PackageLen giving its length
        /// separately from the cur_datas array. Because Start takes PackageCount as a byte, one
        /// apply carries at most 255 packages.
        /// </summary>
        [Protocal("1.0", CmdID = 0x9)]
        internal abstract bool ApplyDefaultTempleteContinue(Conn con, int cur_PackageNo,int cur_PackageLen, byte[] cur_datas);
        /// <summary>
        /// Ends the sequence begun by ApplyDefaultTempleteStart and yields cur_temp_id.
        /// </summary>
        [Protocal("1.0", CmdID = 0x9)]
        internal abstract bool ApplyDefaultTempleteStop(Conn con, out byte cur_temp_id);

        /// <summary>
        /// 获取模板快照开始
        /// </summary>
        [Protocal("1.0", CmdID = 0xA)]
        internal abstract bool GetTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, out string fileName, out int packageCount);
        /// <summary>
        /// Reads one snapshot package of template temp_id. The file name and package count come
        /// from GetTempleteSnapsStart.
        /// </summary>
        [Protocal("1.0", CmdID = 0xA)]
        internal abstract bool GetTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, out byte[] re_part_datas);
        /// <summary>
        /// Ends the snapshot download. Unlike SaveTempleteSnapsStop, it returns no template id.
        /// </summary>
        [Protocal("1.0", CmdID = 0xA)]
        internal abstract bool GetTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id);


        /// <summary>
        /// 保存模板快照开始
        /// </summary>
        [Protocal("1.0", CmdID = 0xB)]
        internal abstract bool SaveTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, string fileName, int packageCount);
        /// <summary>
        /// Sends one snapshot package. The canvas and template ids are repeated on every call
        /// rather than taken from Start.
        /// </summary>
        [Protocal("1.0", CmdID = 0xB)]
        internal abstract bool SaveTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, byte[] send_part_datas);
        /// <summary>
        /// Closes the snapshot upload and yields cur_temp_id.
        /// </summary>
        [Protocal("1.0", CmdID = 0xB)]
        internal abstract bool SaveTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id, out byte cur_temp_id);
        #endregion


        #region 窗口
        /// <summary>
        /// 获取当前模板下的窗口组件
        /// </summary>
        [Protocal("1.0", CmdID = 0x11)]
        internal abstract List<ISWindow> GetTempleteWindows(Conn con, byte canvas_id, byte temp_id, byte[] win_ids);

        /// <summary>
        /// 删除当前模板下的窗口信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x12)]
        internal abstract bool DeleteCurTempleteWindow(Conn con, byte canvas_id, byte win_id);        

        /// <summary>
        /// 保存窗口属性
        /// </summary>
        [Protocal("1.0", CmdID = 0x13)]
        internal abstract bool SaveWindows(Conn con, byte canvas_id,ISWindow win);

        /// <summary>
        /// 设置窗口信号源
        /// </summary>
        [Protocal("1.0", CmdID = 0x14)]
        internal abstract bool SetCurTempleteWindowSource(Conn con, byte canvas_id, byte win_id, byte ISID);

        /// <summary>
        /// 设置窗口尺寸位置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x15)]
        internal abstract bool SetCurTempleteWindowSize(Conn con, byte canvas_id, byte win_id,
           byte display_mode, int win_left, int win_top,
           int win_width, int win_height);

        /// <summary>
        /// 设置窗口名称
        /// </summary>
        [Protocal("1.0", CmdID = 0x16)]
        internal abstract bool SetCurTempleteWindowName(Conn con, byte canvas_id, byte win_id, string win_name);

        /// <summary>
        /// 设置窗口OSD信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x17)]
        internal abstract bool SetCurTempleteWindowOSDInfo(Conn con, byte canvas_id, byte win_id, byte osd_mode);

         
        /// <summary>
        /// 设置窗口边框信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x18)]
        internal abstract bool SetCurTempleteWindowBorderInfo(Conn con, byte canvas_id, byte win_id, byte boder_swith, BorderRelation relation);

        /// <summary>
        /// 设置窗口UMD信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x19)]
        internal abstract bool SetCurTempleteWindowUMDInfo(Conn con, byte canvas_id, byte win_id,
            byte left_tally, byte right_tally,
            byte umd_swith, UmdRelation relation);

        /// <summary>
        /// 设置窗口告警状态
        /// </summary>
        [Protocal("1.0", CmdID = 0x1A)]
        internal abstract bool SetCurTempleteWindowAlarmInfo(Conn con, byte canvas_id, byte win_id, WinAlarmSwithState alarm);

        /// <summary>
        /// 设置窗口音频选择
        /// </summary>
        [Protocal("1.0", CmdID = 0x1B)]
        internal abstract bool SetCurTempleteWindowAudioInfo(Conn con, byte canvas_id, byte win_id,
                byte audio_swith);

        /// <summary>
        /// Sets the self-adaption byte of one window. Like the other per-window setters, it names
        /// the window by canvas_id and win_id without a template id, whereas GetTempleteWindows
        /// needs temp_id.
        /// </summary>
        [Protocal("1.0", CmdID = 0x1C)]
        internal abstract bool SetCurTempleteWindowSelfAdaption(Conn con, byte canvas_id, byte win_id,
            byte selfAdaption);

        /// <summary>
        /// Sets the scale-plate switch byte of one window at 0x1D, the last single-window setter
        /// before the batch update at 0x1E.
        /// </summary>
        [Protocal("1.0", CmdID = 0x1D)]
        internal abstract bool SetCurTempleteWindowScalePlateSwitch(Conn con, byte canvas_id, byte win_id,
            byte scaleplate_Switch);

        /// <summary>
        /// 批量更新窗口开始
        /// </summary>
        [Protocal("1.0", CmdID = 0x1E)]
        internal abstract bool UpdateMoreWindowsStart(Conn con, byte PackageCount, out int ErrorValue);
        /// <summary>
        /// Sends one package of the batch window update, with the length passed beside the data.
        /// The matching Start also returns an ErrorValue, which ApplyDefaultTempleteStart does not.
        /// </summary>
        [Protocal("1.0", CmdID = 0x1E)]
        internal abstract bool UpdateMoreWindowsContinue(Conn con, int cur_PackageNo, int cur_PackageLen, byte[] cur_datas);
        /// <summary>
        /// Finishes the batch update and yields cur_temp_id.
        /// </summary>
        [Protocal("1.0", CmdID = 0x1E)]
        internal abstract bool UpdateMoreWindowsStop(Conn con, out byte cur_temp_id);
        #endregion


        #region 模拟时钟

        /// <summary>
        /// 获取当前模板下的模拟时钟
        /// </summary>
        [Protocal("1.0", CmdID = 0x21)]
        internal abstract List<AnaLogClock> GetTempleteAnalogClocks(Conn con, byte canvas_id, byte temp_id, byte[] analogclock_ids);

        /// <summary>
        /// Analog, digital and countdown clocks share one numbering scheme: the high nibble picks
        /// the kind (0x2, 0x3, 0x4), and the low nibble picks the action. The actions are 1 get, 2
        /// delete, 3 save, 4 size and 5 name, so DeleteAnalogClock is 0x22 and DeleteCountdownClock
        /// is 0x42.
        /// </summary>
        [Protocal("1.0", CmdID = 0x22)]
        internal abstract bool DeleteAnalogClock(Conn con, byte canvas_id, byte annlogclock_id);

        /// <summary>
        /// Saves a whole AnaLogClock object at once. The setters that follow each change one
        /// property of an existing clock.
        /// </summary>
        [Protocal("1.0", CmdID = 0x23)]
        internal abstract bool SaveAnalogClock(Conn con, byte canvas_id, AnaLogClock clock);

        /// <summary>
        /// Position and size are ints in left, top, width, height order, as for windows, but
        /// without the display mode byte that window sizing takes.
        /// </summary>
        [Protocal("1.0", CmdID = 0x24)]
        internal abstract bool SetCurTempleteAnalogClockSize(Conn con, byte canvas_id, byte clock_id,
           int clock_left, int clock_top,int clock_width, int clock_height);

        /// <summary>
        /// The name and its name_switch byte always travel in one command, so neither can be set
        /// alone.
        /// </summary>
        [Protocal("1.0", CmdID = 0x25)]
        internal abstract bool SetCurTempleteAnalogClockName(Conn con, byte canvas_id, byte clock_id,
           string clock_name, byte name_switch);

        /// <summary>
        /// Style is set only for analog clocks; the digital clock commands have no style entry.
        /// </summary>
        [Protocal("1.0", CmdID = 0x26)]
        internal abstract bool SetCurTempleteAnalogClockStyle(Conn con, byte canvas_id, byte clock_id, byte clock_style);


        /// <summary>
        /// Sets the analog clock's mode byte at 0x27; the digital counterpart sits at 0x36.
        /// </summary>
        [Protocal("1.0", CmdID = 0x27)]
        internal abstract bool SetCurTempleteAnalogClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode);

        /// <summary>
        /// The offset goes as three separate bytes, so each part fits 0 to 255. For example, 8 h 30
        /// min is sent as (8, 30, 0).
        /// </summary>
        [Protocal("1.0", CmdID = 0x28)]
        internal abstract bool SetCurTempleteAnalogClockOffsetTime(Conn con, byte canvas_id, byte clock_id,
            byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond
           );

        #endregion

        #region 数字时钟

        /// <summary>
        /// 获取当前模板下的数码时钟
        /// </summary>
        [Protocal("1.0", CmdID = 0x31)]
        internal abstract List<DigtalClock> GetTempleteDigtalClocks(Conn con, byte canvas_id, byte temp_id, byte[] digtalclock_ids);

        /// <summary>
        /// Deletes one digital clock at 0x32, mirroring DeleteAnalogClock at 0x22.
        /// </summary>
        [Protocal("1.0", CmdID = 0x32)]
        internal abstract bool DeleteDigtalClock(Conn con, byte canvas_id, byte digtalclock_id);

        /// <summary>
        /// Saves a whole DigtalClock object, as SaveAnalogClock does for analog ones.
        /// </summary>
        [Protocal("1.0", CmdID = 0x33)]
        internal abstract bool SaveDigtalClock(Conn con, byte canvas_id, DigtalClock clock);

        /// <summary>
        /// Same left, top, width, height layout as the analog clock size command.
        /// </summary>
        [Protocal("1.0", CmdID = 0x34)]
        internal abstract bool SetCurTempleteDigtalClockSize(Conn con, byte canvas_id, byte clock_id,
           int clock_left, int clock_top, int clock_width, int clock_height);

        /// <summary>
        /// Name and name_switch are sent together, as for analog clocks.
        /// </summary>
        [Protocal("1.0", CmdID = 0x35)]
        internal abstract bool SetCurTempleteDigtalClockName(Conn con, byte canvas_id, byte clock_id,
           string clock_name, byte name_switch);


        /// <summary>
        /// With no style command, digital clocks go straight from name at 0x35 to mode at 0x36.
        /// </summary>
        [Protocal("1.0", CmdID = 0x36)]
        internal abstract bool SetCurTempleteDigtalClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode);

        /// <summary>
        /// Offset is split into hour, minute and second bytes, as for analog clocks.
        /// </summary>
        [Protocal("1.0", CmdID = 0x37)]
        internal abstract bool SetCurTempleteDigtalClockOffsetTime(Conn con, byte canvas_id, byte clock_id,
            byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond);
        #endregion

        #region 倒计时

        /// <summary>
        /// 获取当前模板下的倒计时
        /// </summary>
        [Protocal("1.0", CmdID = 0x41)]
        internal abstract List<CountdownClock> GetTempleteCountdownClocks(Conn con, byte canvas_id, byte temp_id, byte[] countdownclock_ids);

        /// <summary>
        /// Deletes one countdown clock at 0x42.
        /// </summary>
        [Protocal("1.0", CmdID = 0x42)]
        internal abstract bool DeleteCountdownClock(Conn con, byte canvas_id, byte countdownclock_id);

        /// <summary>
        /// Saves a whole CountdownClock object.
        /// </summary>
        [Protocal("1.0", CmdID = 0x43)]
        internal abstract bool SaveCountdownClock(Conn con, byte canvas_id, CountdownClock clock);

        /// <summary>
        /// Same left, top, width, height layout as the other clock size commands.
        /// </summary>
        [Protocal("1.0", CmdID = 0x44)]
        internal abstract bool SetCurTempleteCountdownClockSize(Conn con, byte canvas_id, byte clock_id,
           int clock_left, int clock_top, int clock_width, int clock_height);

        /// <summary>
        /// Name and name_switch are sent together.
        /// </summary>
        [Protocal("1.0", CmdID = 0x45)]
        internal abstract bool SetCurTempleteCountdownClockName(Conn con, byte canvas_id, byte clock_id,
           string clock_name, byte name_switch);

        /// <summary>
        /// Countdown clocks have a target time instead of mode and offset. It is passed as six
        /// separate ints rather than as one date value.
        /// </summary>
        [Protocal("1.0", CmdID = 0x46)]
        internal abstract bool SetCurTempleteCountdownClockTargetTime(Conn con, byte canvas_id, byte clock_id,
           int year, int month, int day, int hour, int minute, int sec);

        #endregion


        /// <summary>
        /// 导入导出
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportTempleteStart(Conn con, byte canvas_id, byte[] temp_ids,out int package_count);
        /// <summary>
        /// Fetches one export package by number. ExportTempleteStart takes the canvas and the
        /// template ids and returns package_count.
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportTempleteContinue(Conn con, int cur_packageNo, out byte[] re_part_datas);
        /// <summary>
        /// Closes the template export under command 0x50.
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportTempleteEnd(Conn con);



        /// <summary>
        /// Import declares only the package count, with no canvas or template ids.
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportTempleteStart(Conn con, int package_count);
        /// <summary>
        /// Sends one numbered import package.
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportTempleteContinue(Conn con,int cur_packageNo, byte[] send_part_datas);
        /// <summary>
        /// Completes the template import under command 0x51.
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportTempleteEnd(Conn con);

    }
}
