/*
 * Public static wrappers that send source, template, window and clock requests for one connected
 * device through the Group2 and Group3 objects of the ProtocalInfo stored under the caller's key
 * in Dic_Coon. Each method builds a ReMsgInfo, looks the key up and calls one group method on
 * pro.MainConn, then reports through Sign, Data and ErrorMsg. An unknown key gives Sign false with
 * a not-initialized message, and any exception is caught, copied into ErrorMsg and logged. Bulk
 * uploads cut a byte array into 1024-byte packages and must run Start, one Continue per package in
 * index order, then Stop or End on the same connection. Downloads run the same sequence and
 * concatenate the packages, and UpdateMoreWindows first writes the window list as XML to a staging
 * folder, zips that folder and empties it before uploading.
 */
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.Core.Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace RENVATEC.Aurora.Core
{
    public partial class AuroraSDK
    {
        /// <summary>
        /// 获取输出源信息
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo GetSourceInfo(string Key)
        {
            // Sign becomes true as soon as GetSourceConfig returns without throwing, and whatever
            // it returns goes into Data unchecked. Callers therefore read the source configuration
            // from Data and treat Sign only as "the request completed".
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
				// Dictionary.ContainsKey throws ArgumentNullException for a null key, so a null
				// Key ends in the catch below with that exception's message and a full-exception
				// log entry, not in the not-initialized branch. An empty or unregistered key takes
				// the else branch.
				if (Dic_Coon.ContainsKey(Key))
				{
					// The ProtocalInfo holds the connection opened by Aurora_Initiate. Every
					// request in this file goes out on its MainConn, so all calls made with the
					// same key share that one connection.
					RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
					Group2 group = pro.GetGroup2();
					// An empty byte array is sent as the request payload, because the caller
					// supplies no parameters for reading the source configuration.
					msg.Data = group.GetSourceConfig(pro.MainConn, new byte[] { });
					msg.Sign = true;
					return msg;
				}
				else
				{
					msg.Sign = false;
					// This text and the log line are the only signal that the key was never
					// returned by Aurora_Initiate or has since been removed by Aurora_CleanUp.
					// Nothing is sent to the device on this path.
					msg.ErrorMsg = @"SDK未初始化...";
					MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
					return msg;
				}
			}
            catch (Exception ex)
            {
                msg.ErrorMsg = ex.Message;
                msg.Sign = false;
                // An SDKException is logged by its message alone, and any other exception is
                // logged as the full exception object so that its stack trace reaches the log. In
                // both cases the caller sees only ex.Message in ErrorMsg.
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
        /// 设置source
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ReMsgInfo SetSourceInfo(string Key, InputSource source)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group2 group = pro.GetGroup2();
                    // The InputSource object is passed through untouched, with no null check in
                    // this method. SetSourceConfig's return value lands in Data while Sign is set
                    // true whatever that value is, so a refusal by the device has to be read from
                    // Data.
                    msg.Data = group.SetSourceConfig(pro.MainConn, source);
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
        /// 获取HDMI2.0状态
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo GetAudio_HPD(string Key)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group2 group = pro.GetGroup2();
                    // The Group2 call answers twice: the bool return holds the queried state and
                    // goes to Data, and the out code resp decides whether the query was supported
                    // at all.
                    bool info = group.GetAudio_HPD(pro.MainConn, out int resp);
                    // A resp of -2 is the only value treated as "this chassis cannot answer". It
                    // returns Sign false with that message and, unlike the missing-key branch,
                    // writes no log entry. Any other resp, including other negative numbers, is
                    // reported as success with the bool in Data.
                    if (resp == -2)
                    {
                        msg.Sign = false;
                        msg.ErrorMsg = "此机箱不支持查询Audio_HPD...";
                        return msg;
                    }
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
        /// 获取报警触发时的快照
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo GetFristAlarmState(string Key)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group2 group = pro.GetGroup2();
                    // Here Sign carries the group method's own bool, and Data is left unset. A
                    // false result comes back with no ErrorMsg, so callers cannot tell a refusal
                    // from an empty reply through this wrapper.
                    msg.Sign = group.GetFristAlarmState(pro.MainConn);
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
    }
    public partial class AuroraSDK
    {
        /// <summary>
        /// 获取模版信息
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo GetTempletes(string Key, byte canvas_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    // From here on the template requests use the Group3 object of the same
                    // ProtocalInfo. canvas_id is forwarded as given, with no range check in this
                    // method.
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The template list returned by GetTempletesInfo is placed in Data. Sign true
                    // means only that no exception was raised.
                    msg.Data = group.GetTempletesInfo(pro.MainConn, canvas_id);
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
        /// 删除指定模板
        /// </summary>
        /// <param name="canvas_id">画布id</param>
        /// <param name="temp_ids">指定模板id</param>
        /// <returns></returns>
        public static ReMsgInfo DeleteTemplete(string Key, byte canvas_id, byte[] temp_ids)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    // Data and Sign are filled only when DeleteTemplete returns true. On false the
                    // ReMsgInfo is returned as it was constructed, with no ErrorMsg and no log
                    // line, and the resp byte from the device is dropped. temp_ids is forwarded as
                    // the caller's array; a null or empty array is not checked here.
                    if (pro.GetGroup3().DeleteTemplete(pro.MainConn, canvas_id, temp_ids, out byte resp))
                    {
                        msg.Data = resp;
                        msg.Sign = true;
                    }
                    // Both the success and the false case leave through this single return, so a
                    // caller must test Sign rather than the presence of ErrorMsg.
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
        /// 保存模板信息
        /// </summary>
        /// <param name="templete"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveTemplete(string Key, Templete templete)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    // This has the same shape as DeleteTemplete: the resp byte reaches Data only
                    // when SaveTemplete reports success. A false return leaves msg as constructed,
                    // without error text or a log entry. The Templete object is passed on without
                    // validation.
                    if (pro.GetGroup3().SaveTemplete(pro.MainConn, templete, out byte resp))
                    {
                        msg.Data = resp;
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
        /// 设置模版名称
        /// </summary>
        /// <param name="length">必须小于等于32</param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ReMsgInfo SetTempleteNameService(string Key, byte canvas_id, byte temp_id, string temp_name)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // temp_name is forwarded unchanged to SetTempleteName, together with the
                    // canvas and template ids. Its result goes to Data, and Sign true means only
                    // that the call did not throw.
                    msg.Data = group.SetTempleteName(pro.MainConn, canvas_id, temp_id, temp_name);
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
        /// 应用默认模板
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="all_datas">默认模板的所有数据ISDtemp</param>
        /// <returns></returns>
        public static ReMsgInfo ApplyDefaultTemplete(string Key, byte[] all_datas)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                // The package count is a ceiling division by 1024: 2500 bytes give 2 full packages
                // plus 1, so 3, and 2048 bytes give exactly 2. It is computed before the key
                // check, so a null all_datas throws here and is reported through the catch even
                // when the key is unknown.
                int packageCount = 0;
                if (all_datas.Length % 1024 == 0)
                {
                    packageCount = (all_datas.Length / 1024);
                }
                else
                {
                    packageCount = (all_datas.Length / 1024) + 1;
                }
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Start is sent before any data and announces the package count as a byte. It
                    // therefore describes the transfer exactly only up to 255 packages, which is
                    // 255 × 1024 = 261,120 bytes.
                    group.ApplyDefaultTempleteStart(pro.MainConn, (byte)packageCount);
                    // One 1024-byte buffer is reused for every full package, and Array.Copy
                    // overwrites it in place before each send.
                    byte[] part_datas = new byte[1024];
                    for (int i = 0; i < packageCount; i++)
                    {
                        // Only the last package gets a new buffer sized to the remainder. For 2500
                        // bytes, i = 2 copies 2500 − 2048 = 452 bytes; when the length is an exact
                        // multiple, the last buffer is again 1024 bytes long. With an empty array
                        // packageCount is 0, so no Continue is sent, but Start with a count of 0
                        // and Stop still go out.
                        if (i == packageCount - 1)
                        {
                            part_datas = new byte[all_datas.Length - i * 1024];
                        }
                        Array.Copy(all_datas, i * 1024, part_datas, 0, part_datas.Length);
                        // Each Continue carries the zero-based package index i and the real byte
                        // length of this package, which is 1024 except possibly for the last one.
                        group.ApplyDefaultTempleteContinue(pro.MainConn, i, part_datas.Length, part_datas);
                    }
                    // Stop closes the sequence, and its result byte is not inspected. Sign turns
                    // true once Stop returns without an exception. If any earlier step throws, the
                    // catch returns at once and Stop is never sent.
                    group.ApplyDefaultTempleteStop(pro.MainConn, out byte result);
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
        /// 获取模版快照
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <returns></returns>
        public static ReMsgInfo GetTempleteSnap(string Key, byte canvas_id, byte temp_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Start returns the snapshot's file name and how many packages it has. The
                    // method then requests package 0 through packageCount − 1 in order and appends
                    // each reply, so with packageCount 3 the result is packages 0, 1 and 2 back to
                    // back. A count of 0 yields an empty list.
                    group.GetTempleteSnapsStart(pro.MainConn, canvas_id, temp_id, out string file_name, out int packageCount);
                    List<byte> s = new List<byte>();
                    for (int i = 0; i < packageCount; i++)
                    {
                        group.GetTempleteSnapsContinue(pro.MainConn, canvas_id, temp_id, i, out byte[] info);
                        s.AddRange(info);
                    }
                    // Stop is sent only after every package has arrived. If a Continue throws, the
                    // catch returns without sending Stop.
                    group.GetTempleteSnapsStop(pro.MainConn, canvas_id, temp_id);
                    // Data is an object array: element 0 is the file name string and element 1 is
                    // the List<byte> holding the concatenated snapshot bytes. Callers must cast
                    // both elements.
                    msg.Data = new object[] { file_name, s };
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
        /// 保存模板快照
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <param name="filename"></param>
        /// <param name="imgbytes"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveTempleteSnap(string Key, byte canvas_id, byte temp_id, string filename, byte[] imgbytes)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                // This uses the same 1024-byte ceiling division as the default-template upload. A
                // 5000-byte image gives 4 full packages plus 1, so 5, the last holding 5000 − 4096
                // = 904 bytes. imgbytes is read before the key check, so a null array fails into
                // the catch.
                int packageCount = 0;
                if (imgbytes.Length % 1024 == 0)
                {
                    packageCount = (imgbytes.Length / 1024);
                }
                else
                {
                    packageCount = (imgbytes.Length / 1024) + 1;
                }
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The package count is passed here as an int, together with the canvas id, the
                    // template id and the file name, so this call has no byte-sized limit on the
                    // count.
                    group.SaveTempleteSnapsStart(pro.MainConn, canvas_id, temp_id, filename, packageCount);
                    // The 1024-byte buffer is shared by all full packages and replaced only for
                    // the last, shorter one, just as in the default-template upload above.
                    byte[] part_datas = new byte[1024];
                    for (int i = 0; i < packageCount; i++)
                    {
                        if (i == packageCount - 1)
                        {
                            part_datas = new byte[imgbytes.Length - i * 1024];
                        }
                        Array.Copy(imgbytes, i * 1024, part_datas, 0, part_datas.Length);
                        // Every Continue repeats canvas_id and temp_id along with the zero-based
                        // index i, so packages must go out in the same order in which they were
                        // counted.
                        group.SaveTempleteSnapsContinue(pro.MainConn, canvas_id, temp_id, i, part_datas);
                    }
                    // The info byte returned by Stop is not examined. Sign becomes true once the
                    // whole Start, Continue, Stop sequence ran without an exception.
                    group.SaveTempleteSnapsStop(pro.MainConn, canvas_id, temp_id, out byte info);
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
    }
    public partial class AuroraSDK
    {
        /// <summary>
        /// 获取当前模板的id
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo GetCurTemplete(string Key, byte canvas_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                // id starts at 0 and is then filled by GetCurTemplete through the out parameter.
                byte id = 0;
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Sign mirrors GetCurTemplete's bool, but Data receives id even when that bool
                    // is false, so callers must check Sign before trusting the template id in
                    // Data.
                    msg.Sign = group.GetCurTemplete(pro.MainConn, canvas_id, out id);
                    msg.Data = id;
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
        /// 切换模板
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo SwitchTemplete(string Key, byte canvas_id, byte temp_id, byte package_num)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    // datas collects the payload of every package. It is used only when the first
                    // reply is not null.
                    List<byte> datas = new List<byte>();
                    Group3 group = pro.GetGroup3();
                    // The first request uses the caller's package_num, and its DataInfo reply also
                    // states total_package_count. Data holds that DataInfo only briefly and is
                    // replaced by the assembled byte list below.
                    msg.Data = group.SwitchTemplete(pro.MainConn, canvas_id, temp_id, package_num);
                    DataInfo msgData = (DataInfo)msg.Data;
                    if (msgData != null)
                    {
                        datas.AddRange(msgData.cur_datas);
                        // The remaining packages are requested with i running from 1 to
                        // total_package_count − 1. With a total of 3 the result is the first
                        // reply's cur_datas followed by packages 1 and 2. A total of 0 or 1 sends
                        // no further request.
                        for (byte i = 1; i < msgData.total_package_count; i++)
                        {
                            var item = group.SwitchTemplete(pro.MainConn, canvas_id, temp_id, i);
                            datas.AddRange(item.cur_datas);
                        }
                        // On success Data holds a List<byte>, not the DataInfo, so callers must
                        // cast to the list type.
                        msg.Data = datas;
                        msg.Sign = true;
                        return msg;
                    }
                    else
                    {
                        // A null first reply is reported with the same not-initialized text and
                        // log line as an unknown key.
                        msg.Sign = false;
                        msg.ErrorMsg = @"SDK未初始化...";
                        MyLog.Logger_Error("请初始化SDK...", LogType.SDK);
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
        /// 清空当前模板元素
        /// </summary>
        /// <returns></returns>
        public static ReMsgInfo ClearCurTempleteElement(string Key, byte canvas_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];

                    // Only a true result sets Sign. A false result leaves msg as constructed, with
                    // no ErrorMsg and no log entry, and Data is never set by this method.
                    if (pro.GetGroup3().ClearCurTempleteElement(pro.MainConn, canvas_id))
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
        /// 保存窗口信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="win"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveWindows(string Key, byte canvas_id, ISWindow win)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The whole ISWindow is handed to SaveWindows, and Sign mirrors its bool
                    // result. Data stays unset, and a null win is not checked before the call.
                    msg.Sign = group.SaveWindows(pro.MainConn, canvas_id, win);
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
        /// 设置指定窗口源
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowSourceService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Only WinID and ISID are read from newWin; every other ISWindow field is
                    // ignored. A null newWin throws NullReferenceException here, which the catch
                    // reports. The group result goes to Data, while Sign is true whenever no
                    // exception occurred.
                    msg.Data = group.SetCurTempleteWindowSource(pro.MainConn, canvas_id, newWin.WinID, newWin.ISID);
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
        /// 设置窗口的大小
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowSize(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The display mode is sent together with the left, top, width and height of
                    // the window identified by WinID, all in one request. The values are taken
                    // from newWin without any range check in this method.
                    msg.Data = group.SetCurTempleteWindowSize(pro.MainConn, canvas_id, newWin.WinID, newWin.DisplayMode,
                        newWin.WinLeft, newWin.WinTop
                        , newWin.WinWidth, newWin.WinHeight);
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
        /// 设置窗口的名字
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowNameService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Only WinID and WinName are used, and the name is forwarded exactly as the
                    // caller's string, including a null or empty one.
                    msg.Data = group.SetCurTempleteWindowName(pro.MainConn, canvas_id, newWin.WinID, newWin.WinName);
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
        /// 设置窗口的OSD模式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowOSDInfoService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // OsdMode is the only setting sent for window WinID. The remaining fields of
                    // newWin play no part in this request.
                    msg.Data = group.SetCurTempleteWindowOSDInfo(pro.MainConn, canvas_id, newWin.WinID, newWin.OsdMode);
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
        /// 设置窗口边框信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowBorderInfoService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // BorderSwitch and BorderRelation always go out together. Changing one of them
                    // therefore needs the current value of the other in newWin, or that value is
                    // overwritten as well.
                    msg.Data = group.SetCurTempleteWindowBorderInfo(pro.MainConn, canvas_id, newWin.WinID, newWin.BorderSwitch, newWin.BorderRelation);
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
        /// 设置窗口UMD信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowUMDInfoService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The left tally, the right tally, the UMD switch and the UMD relation are
                    // sent in one request. All four fields of newWin must hold the values wanted
                    // afterwards, not just the one being changed.
                    msg.Data = group.SetCurTempleteWindowUMDInfo(pro.MainConn, canvas_id, newWin.WinID, newWin.LeftTally, newWin.RightTally, newWin.UmdSwith, newWin.UmdRelation);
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
        /// 设置窗口告警信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowAlarmInfoService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // AlarmSwitch is the only value sent for window WinID. As with the other
                    // window setters, Data receives the group result, and Sign reports only that
                    // nothing threw.
                    msg.Data = group.SetCurTempleteWindowAlarmInfo(pro.MainConn, canvas_id, newWin.WinID, newWin.AlarmSwitch);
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
        /// 设置窗口音频开关
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteWindowAudioInfoService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // AudioSwitch is sent alone for window WinID, and every other field of newWin
                    // is ignored.
                    msg.Data = group.SetCurTempleteWindowAudioInfo(pro.MainConn, canvas_id, newWin.WinID, newWin.AudioSwitch);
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
        /// 设置窗口画面自适应开关
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetWindowSelfAdaptionService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The public wrapper name has no CurTemplete prefix, but it calls
                    // SetCurTempleteWindowSelfAdaption with WinID and SelfAdaption only.
                    msg.Data = group.SetCurTempleteWindowSelfAdaption(pro.MainConn, canvas_id, newWin.WinID, newWin.SelfAdaption);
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
        /// 设置窗口标尺开关
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="newWin"></param>
        /// <returns></returns>
        public static ReMsgInfo SetWindowScalePlateSwitchService(string Key, byte canvas_id, ISWindow newWin)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // ScalePlateSwitch is the single field sent for window WinID. The result lands
                    // in Data, unchecked.
                    msg.Data = group.SetCurTempleteWindowScalePlateSwitch(pro.MainConn, canvas_id, newWin.WinID, newWin.ScalePlateSwitch);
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
        /// 获取指定模板指定窗口信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <param name="win_id"></param>
        /// <returns></returns>
        public static ReMsgInfo GetTempleteWindows(string Key, byte canvas_id, byte temp_id, byte[] win_ids = null)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // win_ids defaults to null and is passed through unchanged, so what a null
                    // selection returns is decided by GetTempleteWindows. Unlike the window
                    // setters above, this call names an explicit temp_id rather than working on
                    // the current template.
                    msg.Data = group.GetTempleteWindows(pro.MainConn, canvas_id, temp_id, win_ids);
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
        /// 删除当前模板指定窗口
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="win_id"></param>
        /// <returns></returns>
        public static ReMsgInfo DeleteCurTempleteWindow(string Key, byte canvas_id, byte win_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The deletion result becomes Sign directly. A false result carries no
                    // ErrorMsg, and Data stays unset.
                    msg.Sign = group.DeleteCurTempleteWindow(pro.MainConn, canvas_id, win_id);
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
        /// 获取指定模板指定Analog矢量时钟信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <param name="analogclock_ids"></param>
        /// <returns></returns>
        public static ReMsgInfo GetTempleteAnalogClocks(string Key, byte canvas_id, byte temp_id, byte[] analogclock_ids = null)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // As with windows, analogclock_ids may be null and is forwarded unchanged. The
                    // clocks found are returned in Data, with Sign true on any non-throwing call.
                    msg.Data = group.GetTempleteAnalogClocks(pro.MainConn, canvas_id, temp_id, analogclock_ids);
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
        /// 删除当前模板指定Analog矢量时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock_id"></param>
        /// <returns></returns>
        public static ReMsgInfo DeleteCurAnalogClock(string Key, byte canvas_id, byte clock_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The wrapper name DeleteCurAnalogClock maps to Group3.DeleteAnalogClock, and
                    // Sign is that method's bool result.
                    msg.Sign = group.DeleteAnalogClock(pro.MainConn, canvas_id, clock_id);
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
        /// 保存analog矢量时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="win"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveAnalogClock(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // SaveAnalogClock receives the whole clock object, and Sign mirrors its
                    // result. Data is not used.
                    msg.Sign = group.SaveAnalogClock(pro.MainConn, canvas_id, clock);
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
        /// 设置模板的Analog矢量时钟个类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteAnalogClockSize(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Only ClockID, ClockLeft, ClockTop, ClockWidth and ClockHeight are sent.
                    // Style, mode, name and offsets held in the same object are not touched by
                    // this request.
                    msg.Sign = group.SetCurTempleteAnalogClockSize(pro.MainConn, canvas_id, clock.ClockID,
                        clock.ClockLeft, clock.ClockTop, clock.ClockWidth, clock.ClockHeight
                        );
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
        /// 设置模板的Analog矢量时钟名字
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteAnalogClockNameService(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The name text and its display switch go together, so ClockNameSwitch must
                    // carry the wanted state even when only the text changes.
                    msg.Sign = group.SetCurTempleteAnalogClockName(pro.MainConn, canvas_id, clock.ClockID, clock.ClockName, clock.ClockNameSwitch);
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
        /// 设置模板的Analog矢量时钟样式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteAnalogClockStyleService(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // ClockStyle is the single value sent for ClockID, and Sign is the group
                    // method's bool.
                    msg.Sign = group.SetCurTempleteAnalogClockStyle(pro.MainConn, canvas_id, clock.ClockID, clock.ClockStyle);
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
        /// 设置模板的Analog矢量时钟时间模式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteAnalogClockModeService(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // ClockMode alone is sent for ClockID. The value is read straight from the
                    // clock object with no check in this method.
                    msg.Sign = group.SetCurTempleteAnalogClockMode(pro.MainConn, canvas_id, clock.ClockID, clock.ClockMode);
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
        /// 设置模板的分类输出时钟偏移时间
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteAnalogClockOffsetTimeService(string Key, byte canvas_id, AnaLogClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The hour, minute and second offsets are sent as one set, each read from the
                    // clock object without range checks here. Changing only the minutes still
                    // resends the current hours and seconds.
                    msg.Sign = group.SetCurTempleteAnalogClockOffsetTime(pro.MainConn, canvas_id, clock.ClockID,
                        clock.Clock_OffsetHour, clock.Clock_OffsetMinute, clock.Clock_OffsetSecond
                        );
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
        /// 获取指定模板指定Digtal矢量时钟信息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <param name="analogclock_ids"></param>
        /// <returns></returns>
        public static ReMsgInfo GetTempleteDigtalClocks(string Key, byte canvas_id, byte temp_id, byte[] digtalclock_ids = null)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The digital-clock lookup follows the analog one: digtalclock_ids may be null
                    // and is forwarded as is, and the clocks found are returned in Data.
                    msg.Data = group.GetTempleteDigtalClocks(pro.MainConn, canvas_id, temp_id, digtalclock_ids);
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
        /// 删除当前模板指定Digtal矢量时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock_id"></param>
        /// <returns></returns>
        public static ReMsgInfo DeleteCurDigtalClock(string Key, byte canvas_id, byte clock_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // This wrapper calls Group3.DeleteDigtalClock for clock_id on the given
                    // canvas. Sign holds its bool, and no error text accompanies a false result.
                    msg.Sign = group.DeleteDigtalClock(pro.MainConn, canvas_id, clock_id);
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
        /// 保存digtal矢量时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="win"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveDigtalClock(string Key, byte canvas_id, DigtalClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The whole DigtalClock object is saved in one call, and Sign mirrors the
                    // result.
                    msg.Sign = group.SaveDigtalClock(pro.MainConn, canvas_id, clock);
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
        /// 设置模板的Digtal矢量时钟个类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteDigtalClockSize(string Key, byte canvas_id, DigtalClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Only the id and the four geometry values of the digital clock are sent. The
                    // other fields of the object are left out of this request.
                    msg.Sign = group.SetCurTempleteDigtalClockSize(pro.MainConn, canvas_id, clock.ClockID,
                        clock.ClockLeft, clock.ClockTop, clock.ClockWidth, clock.ClockHeight
                        );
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
        /// 设置模板的Digtal矢量时钟名字
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteDigtalClockNameService(string Key, byte canvas_id, DigtalClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The digital clock's name and name switch are sent as a pair, as in the
                    // analog variant.
                    msg.Sign = group.SetCurTempleteDigtalClockName(pro.MainConn, canvas_id, clock.ClockID, clock.ClockName, clock.ClockNameSwitch);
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
        /// 设置模板的Digtal矢量时钟样式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteDigtalClockModeService(string Key, byte canvas_id, DigtalClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Only ClockMode is sent for the digital clock. Among these wrappers, the
                    // digital clock has no separate style setter.
                    msg.Sign = group.SetCurTempleteDigtalClockMode(pro.MainConn, canvas_id, clock.ClockID, clock.ClockMode);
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
        /// 设置模板的Digtal矢量时钟偏移时间
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteDigtalClockOffsetTimeService(string Key, byte canvas_id, DigtalClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The digital clock's offset is sent as hour, minute and second together, read
                    // from the clock object unchanged.
                    msg.Sign = group.SetCurTempleteDigtalClockOffsetTime(pro.MainConn, canvas_id, clock.ClockID,
                        clock.Clock_OffsetHour, clock.Clock_OffsetMinute, clock.Clock_OffsetSecond
                        );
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
        /// 获取指定模板指定倒计时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="temp_id"></param>
        /// <param name="analogclock_ids"></param>
        /// <returns></returns>
        public static ReMsgInfo GetTempleteCountdownClocks(string Key, byte canvas_id, byte temp_id, byte[] countdownclock_ids = null)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Countdown clocks are fetched for an explicit temp_id. countdownclock_ids may
                    // be null and is forwarded unchanged.
                    msg.Data = group.GetTempleteCountdownClocks(pro.MainConn, canvas_id, temp_id, countdownclock_ids);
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
        /// 删除当前模板指定倒计时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock_id"></param>
        /// <returns></returns>
        public static ReMsgInfo DeleteCountdownClock(string Key, byte canvas_id, byte clock_id)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // This wrapper calls Group3.DeleteCountdownClock for clock_id. Sign is the
                    // bool result, and Data stays unset.
                    msg.Sign = group.DeleteCountdownClock(pro.MainConn, canvas_id, clock_id);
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
        /// 保存倒计时钟
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="win"></param>
        /// <returns></returns>
        public static ReMsgInfo SaveCountdownClock(string Key, byte canvas_id, CountdownClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    RENVATEC.Aurora.Core.Protocol.ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The whole CountdownClock object is saved in one call, and Sign mirrors the
                    // result.
                    msg.Sign = group.SaveCountdownClock(pro.MainConn, canvas_id, clock);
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
        /// 设置模板的 倒计时钟个类型
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteCountdownClockSize(string Key, byte canvas_id, CountdownClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The countdown clock's position and size are sent with its ClockID, and no
                    // other field of the object is used.
                    msg.Sign = group.SetCurTempleteCountdownClockSize(pro.MainConn, canvas_id, clock.ClockID,
                        clock.ClockLeft, clock.ClockTop, clock.ClockWidth, clock.ClockHeight
                        );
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
        /// 设置模板的 倒计时钟名字
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteCountdownClockNameService(string Key, byte canvas_id, CountdownClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The countdown clock's name text and its display switch are sent as one pair.
                    msg.Sign = group.SetCurTempleteCountdownClockName(pro.MainConn, canvas_id, clock.ClockID, clock.ClockName, clock.ClockNameSwitch);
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
        /// 设置模板的 倒计时目标时间
        /// </summary>
        /// <param name="key"></param>
        /// <param name="canvas_id"></param>
        /// <param name="clock"></param>
        /// <returns></returns>
        public static ReMsgInfo SetCurTempleteCountdownClockTargetTimeService(string Key, byte canvas_id, CountdownClock clock)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // The target moment is sent as six separate fields, year through second, read
                    // straight from the clock object. No date validation happens in this method,
                    // so an impossible date such as month 13 is not caught here.
                    msg.Sign = group.SetCurTempleteCountdownClockTargetTime(pro.MainConn, canvas_id, clock.ClockID,
                        clock.ClockYear, clock.ClockMonth, clock.ClockDay, clock.ClockHour, clock.ClockMinute, clock.ClockSecond
                        );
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
        /// 导出分类配置文件
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="is_sys"></param>
        /// <param name="is_isset"></param>
        /// <param name="is_layout"></param>
        /// <returns></returns>
        public static ReMsgInfo ExportTemplete(string Key, byte canvas_id, byte[] temp_ids)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Start selects the templates listed in temp_ids and returns packageCount.
                    // Packages 0 through packageCount − 1 are then fetched in order and appended,
                    // and End is sent only after the last one. If an exception occurs part-way,
                    // the catch returns without sending End.
                    group.ExportTempleteStart(pro.MainConn, canvas_id, temp_ids, out int packageCount);
                    List<byte> all_datas = new List<byte>();
                    for (int i = 0; i < packageCount; i++)
                    {
                        group.ExportTempleteContinue(pro.MainConn, i, out byte[] package_datas);
                        all_datas.AddRange(package_datas);
                    }
                    group.ExportTempleteEnd(pro.MainConn);
                    // Data is a List<byte> holding the concatenated export. ImportTemplete takes a
                    // byte[], so a round trip needs ToArray() on the caller's side.
                    msg.Data = all_datas;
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
        /// 导入分类配置文件
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="all_datas"></param>
        /// <returns></returns>
        public static ReMsgInfo ImportTemplete(string Key, byte[] all_datas)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Here the chunking happens inside the key check. An unknown key therefore
                    // returns the not-initialized message without reading all_datas, while a null
                    // all_datas with a valid key throws into the catch.
                    int packageCount = 0;
                    if (all_datas.Length % 1024 == 0)
                    {
                        packageCount = (all_datas.Length / 1024);
                    }
                    else
                    {
                        packageCount = (all_datas.Length / 1024) + 1;
                    }
                    // The package count is passed as an int. For example, 3000 bytes give 3
                    // packages of 1024, 1024 and 952 bytes.
                    group.ImportTempleteStart(pro.MainConn, packageCount);
                    byte[] part_datas = new byte[1024];
                    for (int i = 0; i < packageCount; i++)
                    {
                        if (i == packageCount - 1)
                        {
                            // The last package is sized to the remainder, so no zero padding is
                            // ever sent. An exact multiple of 1024 keeps a full-sized final
                            // package.
                            part_datas = new byte[all_datas.Length - i * 1024];
                        }
                        Array.Copy(all_datas, i * 1024, part_datas, 0, part_datas.Length);
                        // ImportTempleteContinue takes only the index and the data, and the
                        // package length is implied by part_datas.Length.
                        group.ImportTempleteContinue(pro.MainConn, i, part_datas);
                    }
                    // End's outcome is not checked. Sign becomes true once End returns without an
                    // exception.
                    group.ImportTempleteEnd(pro.MainConn);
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
        /// Uploads a window list as one zipped XML file: the list is serialized to the staging
        /// folder, the folder is zipped into memory and emptied, and the zip bytes are then sent in
        /// 1024-byte packages.
        /// </summary>
        public static ReMsgInfo UpdateMoreWindows(string Key, List<ISWindow> wins)
        {
            ReMsgInfo msg = new ReMsgInfo();
            try
            {
                // The staging folder is shared by every call, so concurrent calls would overwrite
                // each other's XML before it is zipped.
                // Path.Combine and the platform separator, so that on Linux the XML lands inside the zipped folder.
                string basePath = Path.Combine(StaticFileConfig.SystemCacheTempPath, "MoreWindow") + Path.DirectorySeparatorChar;
                // The staging folder is created on first use. After that it persists between
                // calls, because only its contents are deleted below.
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }
                // The file name is fixed, so the archive always holds the serialized windows under
                // this one name.
                string filename = basePath + "Aurora1600_4K.xml";
                // XmlHelper turns wins into XML data, and XmlSerialize writes it to filename. The
                // zip step below reads from disk, so this write has to finish first.
                XmlHelper.XmlSerialize(XmlHelper.ISWindowToXmlDataBytes(wins), filename);
                // ZipFolder packs the whole staging folder and returns the archive as bytes in
                // memory, which lets the folder be emptied before any network traffic starts.
                var all_datas = XmlHelper.ZipFolder(basePath, false);
                DirectoryInfo TheFolder = new DirectoryInfo(basePath);
                // Every entry in the staging folder is removed, with subfolders deleted
                // recursively by Delete(true) and files deleted one by one. This includes entries
                // this call did not create, while the zip bytes stay in all_datas.
                foreach (FileSystemInfo NextFolder in TheFolder.GetFileSystemInfos())
                {
                    if(NextFolder is DirectoryInfo)
                    {
                        DirectoryInfo dir = new DirectoryInfo(NextFolder.FullName);
                        dir.Delete(true);
                    }
                    else
                    {
                        File.Delete(NextFolder.FullName);
                    }
                }
                // The same ceiling division by 1024 as the other uploads applies: a 3500-byte
                // archive gives 3 full packages plus 1, so 4.
                int packageCount = 0;
                if (all_datas.Length % 1024 == 0)
                {
                    packageCount = all_datas.Length / 1024;
                }
                else
                {
                    packageCount = all_datas.Length / 1024 + 1;
                }
                // The file work above runs before the key is checked. An unknown key therefore
                // still writes, zips and deletes files before reporting the not-initialized
                // message.
                if (Dic_Coon.ContainsKey(Key))
                {
                    ProtocalInfo pro = Dic_Coon[Key];
                    Group3 group = pro.GetGroup3();
                    // Start announces the package count as a byte and returns a code. -2 is the
                    // only code treated as "not supported", and any other value goes on to the
                    // upload.
                    group.UpdateMoreWindowsStart(pro.MainConn, (byte)packageCount, out int code);
                    if (code == -2)
                    {
                        msg.Sign = false;
                        msg.ErrorMsg = "机箱不支持此协议...";
                        MyLog.Logger_Error("机箱不支持此协议:UpdateMoreWindows", LogType.SDK);
                        return msg;
                    }
                    else
                    {
                        // The buffer is reused for full packages, and the last one is reallocated
                        // to the remainder, exactly as in ApplyDefaultTemplete.
                        byte[] part_datas = new byte[1024];
                        for (int i = 0; i < packageCount; i++)
                        {
                            if (i == packageCount - 1)
                            {
                                part_datas = new byte[all_datas.Length - i * 1024];
                            }
                            Array.Copy(all_datas, i * 1024, part_datas, 0, part_datas.Length);
                            // Each Continue sends the index, the package length and the data. A
                            // thrown exception aborts the loop before Stop and is reported by the
                            // catch.
                            group.UpdateMoreWindowsContinue(pro.MainConn, i, part_datas.Length, part_datas);
                        }
                        // resp from Stop is not inspected. Sign true means the whole Start,
                        // Continue, Stop sequence ran without an exception.
                        group.UpdateMoreWindowsStop(pro.MainConn, out byte resp);
                        msg.Sign = true;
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
    }
}
