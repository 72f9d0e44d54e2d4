using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Protocol.v1
{
    internal class Group3Impl : Group3
    {
        internal override bool ClearAllTemplete(Conn con, byte canvas_id)
        {
            throw new NotImplementedException();
        }

        internal override List<Templete> GetTempletesInfo(Conn con, byte canvas_id)
        {
            throw new NotImplementedException();
        }

        internal override bool DeleteTemplete(Conn con, byte canvas_id, byte[] temp_ids, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override bool SaveTemplete(Conn con, Templete templete, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override bool SetTempleteName(Conn con, byte canvas_id, byte temp_id, string tem_name)
        {
            throw new NotImplementedException();
        }

        internal override bool ClearCurTempleteElement(Conn con, byte canvas_id)
        {
            throw new NotImplementedException();
        }

        internal override bool GetCurTemplete(Conn con, byte canvas_id, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override DataInfo SwitchTemplete(Conn con, byte canvas_id, byte tem_id,byte package_num)
        {
            throw new NotImplementedException();
        }

        internal override bool ApplyDefaultTempleteStart(Conn con,byte PackageCount)
        {
            throw new NotImplementedException();
        }

        internal override bool ApplyDefaultTempleteContinue(Conn con, int cur_PackageNo,int cur_PackageLen, byte[] cur_datas)
        {
            throw new NotImplementedException();
        }

        internal override bool ApplyDefaultTempleteStop(Conn con, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override bool GetTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, out string fileName, out int packageCount)
        {
            fileName = default;
            packageCount = default;
            throw new NotImplementedException();
        }

        internal override bool GetTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, out byte[] re_part_datas)
        {
            re_part_datas = default;
            throw new NotImplementedException();
        }

        internal override bool GetTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveTempleteSnapsStart(Conn con, byte canvas_id, byte temp_id, string fileName, int packageCount)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveTempleteSnapsContinue(Conn con, byte canvas_id, byte temp_id, int cur_packageNo, byte[] send_part_datas)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveTempleteSnapsStop(Conn con, byte canvas_id, byte temp_id, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override List<ISWindow> GetTempleteWindows(Conn con, byte canvas_id, byte temp_id, byte[] win_ids)
        {
            throw new NotImplementedException();
        }

        internal override bool DeleteCurTempleteWindow(Conn con, byte canvas_id, byte win_id)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveWindows(Conn con, byte canvas_id,ISWindow win)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowSource(Conn con, byte canvas_id, byte win_id, byte ISID)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowSize(Conn con, byte canvas_id, byte win_id, byte display_mode, int win_left, int win_top, int win_width, int win_height)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowName(Conn con, byte canvas_id, byte win_id, string win_name)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowOSDInfo(Conn con, byte canvas_id, byte win_id, byte osd_mode)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowBorderInfo(Conn con, byte canvas_id, byte win_id, byte boder_swith, BorderRelation relation)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowUMDInfo(Conn con, byte canvas_id, byte win_id, byte left_tally, byte right_tally, byte umd_swith, UmdRelation relation)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowAlarmInfo(Conn con, byte canvas_id, byte win_id, WinAlarmSwithState alarm)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowAudioInfo(Conn con, byte canvas_id, byte win_id, byte audio_swith)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowSelfAdaption(Conn con, byte canvas_id, byte win_id, byte selfAdaption)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteWindowScalePlateSwitch(Conn con, byte canvas_id, byte win_id, byte scaleplate_Switch)
        {
            throw new NotImplementedException();
        }

        internal override bool UpdateMoreWindowsStart(Conn con, byte PackageCount, out int ErrorValue)
        {
            ErrorValue = default;
            throw new NotImplementedException();
        }

        internal override bool UpdateMoreWindowsContinue(Conn con, int cur_PackageNo, int cur_PackageLen, byte[] cur_datas)
        {
            throw new NotImplementedException();
        }

        internal override bool UpdateMoreWindowsStop(Conn con, out byte cur_temp_id)
        {
            cur_temp_id = default;
            throw new NotImplementedException();
        }

        internal override List<AnaLogClock> GetTempleteAnalogClocks(Conn con, byte canvas_id, byte temp_id, byte[] analogclock_ids)
        {
            throw new NotImplementedException();
        }

        internal override bool DeleteAnalogClock(Conn con, byte canvas_id, byte annlogclock_id)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveAnalogClock(Conn con, byte canvas_id, AnaLogClock clock)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteAnalogClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top,int clock_width, int clock_height)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteAnalogClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteAnalogClockStyle(Conn con, byte canvas_id, byte clock_id, byte clock_style)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteAnalogClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteAnalogClockOffsetTime(Conn con, byte canvas_id, byte clock_id, byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond )
        {
            throw new NotImplementedException();
        }

        internal override List<DigtalClock> GetTempleteDigtalClocks(Conn con, byte canvas_id, byte temp_id, byte[] digtalclock_ids)
        {
            throw new NotImplementedException();
        }

        internal override bool DeleteDigtalClock(Conn con, byte canvas_id, byte digtalclock_id)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveDigtalClock(Conn con, byte canvas_id, DigtalClock clock)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteDigtalClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top, int clock_width, int clock_height)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteDigtalClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteDigtalClockMode(Conn con, byte canvas_id, byte clock_id, byte clock_mode)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteDigtalClockOffsetTime(Conn con, byte canvas_id, byte clock_id, byte clock_OffsetHour, byte clock_OffsetMinute, byte clock_OffsetSecond)
        {
            throw new NotImplementedException();
        }

        internal override List<CountdownClock> GetTempleteCountdownClocks(Conn con, byte canvas_id, byte temp_id, byte[] countdownclock_ids)
        {
            throw new NotImplementedException();
        }

        internal override bool DeleteCountdownClock(Conn con, byte canvas_id, byte countdownclock_id)
        {
            throw new NotImplementedException();
        }

        internal override bool SaveCountdownClock(Conn con, byte canvas_id, CountdownClock clock)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteCountdownClockSize(Conn con, byte canvas_id, byte clock_id, int clock_left, int clock_top, int clock_width, int clock_height)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteCountdownClockName(Conn con, byte canvas_id, byte clock_id, string clock_name, byte name_switch)
        {
            throw new NotImplementedException();
        }

        internal override bool SetCurTempleteCountdownClockTargetTime(Conn con, byte canvas_id, byte clock_id, int year, int month, int day, int hour, int minute, int sec)
        {
            throw new NotImplementedException();
        }

        internal override bool ExportTempleteStart(Conn con, byte canvas_id, byte[] temp_ids,out int package_count)
        {
            package_count = default;
            throw new NotImplementedException();
        }

        internal override bool ExportTempleteContinue(Conn con, int cur_packageNo, out byte[] re_part_datas)
        {
            re_part_datas = default;
            throw new NotImplementedException();
        }

        internal override bool ExportTempleteEnd(Conn con)
        {
            throw new NotImplementedException();
        }

        internal override bool ImportTempleteStart(Conn con, int package_count)
        {
            throw new NotImplementedException();
        }

        internal override bool ImportTempleteContinue(Conn con,int cur_packageNo, byte[] send_part_datas)
        {
            throw new NotImplementedException();
        }

        internal override bool ImportTempleteEnd(Conn con)
        {
            throw new NotImplementedException();
        }
    }
}
