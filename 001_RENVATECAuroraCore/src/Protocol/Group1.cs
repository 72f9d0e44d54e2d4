/*
 * Declares the system-settings commands of protocol group 0x01 as abstract methods, each tagged
 * with the protocol version and command number it uses; ProtocolFactory and ProtocalInfo pick a
 * concrete subclass by protocol version. Every method takes the Conn it talks over and reports
 * success as a bool, returns an entity, or hands values back through out parameters. Bulk
 * transfers of language dictionaries, language fonts and system configuration each use three
 * methods sharing one command number. The Start call announces or learns the package count.
 * Continue calls then move one numbered package at a time, and an End call closes the exchange.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Net.NetworkInformation;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// 系统设置API
    /// </summary>
    [Version("1.0")]
    internal abstract class Group1
    {
        /// <summary>
        /// 组号 0x01
        /// </summary>
        internal static readonly GroupID GroupID = new GroupID(0x01);

        /// <summary>
        /// 命令号，取自各方法的 [Protocal] CmdID
        /// </summary>
        internal enum Group1CmdType : byte
        {
            /// <summary>
            /// Command bytes inside group 0x01. The values mirror the CmdID in the Protocal
            /// attribute of the method with the same purpose, e.g. SetDeviceNetwork is 0x0A in both
            /// places, and the Start, Continue and End variants of a transfer all map to one entry
            /// here.
            /// </summary>
            GetDevicesInfo = 0x02, GetSystemLanguage = 0x03, SetSystemLanguage = 0x04, GetSystemTime = 0x05,
            SetSystemTime = 0x06, GetSystemDateFormat = 0x07, SetSystemDateFormat = 0x08, SetBoxName = 0x09,
            SetDeviceNetwork = 0x0A, GetAlarmRate = 0x0B, SetAlarmRate = 0x0C, GetWCGInfo = 0x10, SetWCGInfo = 0x11,
            GetVideoOutInfo = 0x12, SetVideoInfo = 0x13, GetAudioInfo = 0x14, SetAudioInfo = 0x15, GetTSLInfo = 0x16,
            SetTSLInfo = 0x17, GetBoxTemperature = 0x20, GetBoxFanInfo = 0x21, GetLanguageCount = 0x30,
            GetLangDicInfo = 0x31, SetLangDicInfo = 0x32, GetLangFontInfo = 0x33, SetLangFontInfo = 0x34,
            DelectLanguage = 0x35, ExportSystemConfig = 0x50, ImportSystemConfig = 0x51, RestFactory = 0xF0,
        }

        /// <summary>
        /// 获取设备版本信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x2)]
        internal abstract BoxInfo GetDevicesInfo(Conn con);


        /// <summary>
        /// 获取设备当前系统语言
        /// </summary>
        [Protocal("1.0", CmdID = 0x3)]
        internal abstract bool GetSystemLanguage(Conn con, out byte languageKind);

        /// <summary>
        /// 设置设备当前系统语言
        /// </summary>
        [Protocal("1.0", CmdID = 0x4)]
        internal abstract bool SetSystemLanguage(Conn con, byte languageKind);

        /// <summary>
        /// 获取系统时间
        /// </summary>
        [Protocal("1.0", CmdID = 0x5)]
        internal abstract bool GetSystemTime(Conn con);

        /// <summary>
        /// 设置系统时间
        /// </summary>
        [Protocal("1.0", CmdID = 0x6)]
        internal abstract bool SetSystemTime(Conn con, DateTime cur_datetime, bool IsDate = false);

        /// <summary>
        /// 获取系统时间格式
        /// </summary>
        [Protocal("1.0", CmdID = 0x7)]
        internal abstract bool GetSystemDateFormat(Conn con, out byte dataFormat);

        /// <summary>
        /// 设置系统时间格式
        /// </summary>
        [Protocal("1.0", CmdID = 0x8)]
        internal abstract bool SetSystemDateFormat(Conn con, byte dataFormat);

        /// <summary>
        /// 设置主机名称
        /// </summary>
        [Protocal("1.0", CmdID = 0x9)]
        internal abstract bool SetBoxName(Conn con, string device_name);

        /// <summary>
        /// 设置设备网络
        /// </summary>
        [Protocal("1.0", CmdID = 0xA)]
        internal abstract bool SetDeviceNetwork(Conn con, string ip, string mask, string gateway);

        /// <summary>
        /// 获取告警倒计时时长
        /// </summary>
        [Protocal("1.0", CmdID = 0xB)]
        internal abstract bool GetAlarmRate(Conn con, out byte alarm_rate);

        /// <summary>
        /// 设置告警倒计时时长
        /// </summary>
        [Protocal("1.0", CmdID = 0xC)]
        internal abstract bool SetAlarmRate(Conn con, byte alarm_rate);

        /// <summary>
        /// 获取WCG参考电平
        /// </summary>
        [Protocal("1.0", CmdID = 0x10)]
        internal abstract WCG GetWCGInfo(Conn con);

        /// <summary>
        /// 设置WCG参考电平
        /// </summary>
        [Protocal("1.0", CmdID = 0x11)]
        internal abstract bool SetWCGInfo(Conn con, byte hd_wcg, byte uhd_wcg);

        /// <summary>
        /// 获取小屏配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x12)]
        internal abstract CanvasInfo GetVideoOutInfo(Conn con, byte canvas_id);

        /// <summary>
        /// 设置小屏配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x13)]
        internal abstract bool SetVideoInfo(Conn con, CanvasInfo canvas);

        /// <summary>
        /// 获取音频配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x14)]
        internal abstract AudioOutSetting GetAudioInfo(Conn con);

        /// <summary>
        /// 设置音频配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x15)]
        internal abstract bool SetAudioInfo(Conn con, AudioOutSetting audio);

        /// <summary>
        /// 获取TSL配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x16)]
        internal abstract TSL GetTSLInfo(Conn con);

        /// <summary>
        /// 设置TSL配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x17)]
        internal abstract bool SetTSLInfo(Conn con, TSL tsl);

        /// <summary>
        /// 设置LCD功能
        /// </summary>
        /// <param name="datas">LCD结构体数据</param>
        [Protocal("1.3", CmdID = 0x18)]
        internal abstract bool SetLCDFUNC(Conn con,byte[] datas, out int ErrorValue);

        /// <summary>
        /// 获取箱机温度信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x20)]
        internal abstract bool GetBoxTemperature(Conn con);

        /// <summary>
        /// 获取箱机风扇信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x21)]
        internal abstract bool GetFanInfos(Conn con);

        /// <summary>
        /// 获取语言个数
        /// </summary>
        [Protocal("1.0", CmdID = 0x30)]
        internal abstract byte GetLanguageCount(Conn con);


        /// <summary>
        /// 获取多语言文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x31)]
        internal abstract bool GetLanguageDicInfoStart(Conn con, byte lang_dic_id, out string lang_dic_name, out int packageCount);

        /// <summary>
        /// Fetches one package of dictionary lang_dic_id by its number cur_packageNO. The number of
        /// packages comes from GetLanguageDicInfoStart, and the caller rebuilds the file from the
        /// returned parts.
        /// </summary>
        [Protocal("1.0", CmdID = 0x31)]
        internal abstract bool GetLanguageDicInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, out byte[] re_part_datas);

        /// <summary>
        /// Closes the dictionary download begun by GetLanguageDicInfoStart on the same command
        /// 0x31.
        /// </summary>
        [Protocal("1.0", CmdID = 0x31)]
        internal abstract bool GetLanguageDicInfoEnd(Conn con, byte lang_dic_id);


        /// <summary>
        /// 保存多语言文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x32)]
        internal abstract bool SaveLanguageDicInfoStart(Conn con, byte lang_dic_id, int packageCount);

        /// <summary>
        /// Uploads one package of dictionary lang_dic_id. The packageCount given to
        /// SaveLanguageDicInfoStart tells the device how many of these calls follow.
        /// </summary>
        [Protocal("1.0", CmdID = 0x32)]
        internal abstract bool SaveLanguageDicInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, byte[] send_part_datas);

        /// <summary>
        /// Completes the dictionary upload under command 0x32.
        /// </summary>
        [Protocal("1.0", CmdID = 0x32)]
        internal abstract bool SaveLanguageDicInfoEnd(Conn con, byte lang_dic_id);

        /// <summary>
        /// 获取语言字库文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x33)]
        internal abstract bool GetLanguageFontInfoStart(Conn con, byte lang_dic_id, out string lang_font_name, out int packageCount);

        /// <summary>
        /// Fetches one font package. It works the same way as the dictionary download but under
        /// command 0x33, with the font file name and count reported by GetLanguageFontInfoStart.
        /// </summary>
        [Protocal("1.0", CmdID = 0x33)]
        internal abstract bool GetLanguageFontInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, out byte[] re_part_datas);

        /// <summary>
        /// Closes the font download for lang_dic_id.
        /// </summary>
        [Protocal("1.0", CmdID = 0x33)]
        internal abstract bool GetLanguageFontInfoEnd(Conn con, byte lang_dic_id);

        /// <summary>
        /// 保存语言字库文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x34)]
        internal abstract bool SaveLanguageFontInfoStart(Conn con, byte lang_dic_id,string filename, int packageCount);

        /// <summary>
        /// Uploads one font package. Unlike the dictionary upload, the matching Start call also
        /// sends a file name along with the package count.
        /// </summary>
        [Protocal("1.0", CmdID = 0x34)]
        internal abstract bool SaveLanguageFontInfoContinue(Conn con, byte lang_dic_id, int cur_packageNO, byte[] send_part_datas);

        /// <summary>
        /// Completes the font upload under command 0x34.
        /// </summary>
        [Protocal("1.0", CmdID = 0x34)]
        internal abstract bool SaveLanguageFontInfoEnd(Conn con, byte lang_dic_id);

        /// <summary>
        /// 删除语言文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x35)]
        internal abstract bool DelectLanguage(Conn con, byte lang_id);


        /// <summary>
        /// 开始导出硬件配置文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportSystemConfigStart(Conn con, byte is_sys, byte is_isset, byte is_layout, out int packageCount);

        /// <summary>
        /// Fetches one package of the exported configuration. Unlike the language transfers, no id
        /// is sent, only the package number, because the export content was fixed by the three flag
        /// bytes given to ExportSystemConfigStart.
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportSystemConfigContinue(Conn con, int cur_packageNo, out byte[] re_part_datas);

        /// <summary>
        /// Closes the configuration export under command 0x50.
        /// </summary>
        [Protocal("1.0", CmdID = 0x50)]
        internal abstract bool ExportSystemConfigEnd(Conn con);

        /// <summary>
        /// 开始导入硬件配置文件
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportSystemConfigStart(Conn con, int packageCount);

        /// <summary>
        /// Sends one package of a configuration file. The total was declared by the packageCount
        /// given to ImportSystemConfigStart.
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportSystemConfigContinue(Conn con, int cur_packageNo, byte[] send_part_datas);

        /// <summary>
        /// Completes the configuration import under command 0x51.
        /// </summary>
        [Protocal("1.0", CmdID = 0x51)]
        internal abstract bool ImportSystemConfigEnd(Conn con);

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        [Protocal("1.0", CmdID = 0xF0)]
        internal abstract bool RestFactory(Conn con);
    }
}
