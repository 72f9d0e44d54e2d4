/*
 * Overrides the group 2 source-configuration read (command 1) and write (command 2), converting
 * between InputSource objects and a packed per-source record. Both directions use the same field
 * order: id, name length and UTF-8 name, source group, audio-channel bits, UMD type, 2-byte UMD
 * id, three alarm flags, black threshold, SD169 and a second threshold. That makes 13 fixed bytes
 * plus the name.
 */
using System;
using RENVATEC.Aurora.Core.Entity;
using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Protocol.v1_2
{
    internal class Group2ImplV1_2 :v1_1.Group2ImplV1_1
    {
         /// <summary>
        /// 查询输入源扩展设置信息
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        internal override List<InputSource> GetSourceConfig(Conn con, byte[] source_ids)
        {
            // The request payload is a count byte followed by the ids; for example, ids {1, 4}
            // give {2, 1, 4}. An empty array sends {0}, and the count in the reply then decides
            // how many records are parsed.
            byte[] data = new byte[1 + source_ids.Length];
            data[0] = (byte)source_ids.Length;
            Array.Copy(source_ids, 0, data, 1, source_ids.Length);

            byte[] req = Cmd.PackData(2, 1, data);
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.InputSourceSetting, Cmd_InputSource_Attribute.GetSourceConfig)));

            List<InputSource> l_isource = new List<InputSource>();
            int rcount = source_ids.Length == 0 ? resp[0] : source_ids.Length;
            // When ids are given, the reply must report exactly that many records, otherwise a
            // RecvDataError is thrown.
            if (resp[0] == rcount)
            {
                // Records start at index 2, so byte 1 of the reply is skipped.
                int index = 2;
                for (int i = 0; i < rcount; i++)
                {
                    InputSource isource = new InputSource();
                    isource.ISID = resp[index]; index++;

                    byte namelen = resp[index]; index++;
                    byte[] nbyte = new byte[namelen];
                    Array.Copy(resp, index, nbyte, 0, namelen);
                    isource.ISName = ByteUtil.UTF8_BytesToString(nbyte);
                    index += namelen;

                    isource.SourceGroupa = (SourceGroup)resp[index]; index++;
                    // Bit 0 of the audio byte is CH1_2 and bit 1 is CH3_4; for example, 0x03 sets
                    // both and 0x02 sets only CH3_4.
                    isource.Audiochannel.CH1_2 = ((resp[index] & 0x01) == 0x01 ? true : false);
                    isource.Audiochannel.CH3_4 = (((resp[index] >> 1) & 0x01) == 0x01 ? true : false);
                    index++;

                    isource.uMDType = (UMDType)resp[index]; index++;
                   
                    // Read with the same flag as the IntTo2Bytes call in SetSourceConfig, so both
                    // directions agree on the byte order of the UMD id.
                    isource.UMDID = ByteUtil.Bytes2ToInt(new byte[] { resp[index], resp[index + 1] }, true);
                    index += 2;

                    // Each alarm flag is true only for exactly 0x01; any other value reads as
                    // false.
                    isource.ISAlarmSwitchState.VideoMissAlarm = resp[index] == 0x01 ? true : false; index++;
                    isource.ISAlarmSwitchState.AudioMissAlarm = resp[index] == 0x01 ? true : false; index++;
                    isource.ISAlarmSwitchState.VideoBlackAlarm = resp[index] == 0x01 ? true : false; index++;

                    isource.Blackthreshold = resp[index]; index++;

                    isource.SD169 = resp[index]; index++;     //V1.3新增

                    isource.Blackthreshold2 = resp[index]; index++;  //V1.3新增

                  
                    l_isource.Add(isource);
                }
                return l_isource;
            }
            else
            {
                throw new SDKException(ErrorType.RecvDataError, "return data source count error ...", null);
            }
        }

        /// <summary>  
        ///设置输入源扩展设置信息 v1.3
        /// </summary>
        internal override bool SetSourceConfig(Conn con, InputSource source)
        {
            byte[] isname = ByteUtil.UTF8_StringToBytes(source.ISName);
            byte[] idata = new byte[13 + isname.Length];

            int idx = 0;
            idata[idx] = source.ISID; idx++;
            idata[idx] = (byte)isname.Length; idx++;

            Array.Copy(isname, 0, idata, idx, isname.Length);

            idx += isname.Length;

            idata[idx] = (byte)(int)source.SourceGroupa; idx++;

            // Builds the audio byte as the binary string "000000" followed by the CH3_4 bit and
            // the CH1_2 bit, then parses it in base 2. For example, CH3_4 true and CH1_2 false
            // gives "00000010", which is 0x02: the layout GetSourceConfig reads.
            String scode = String.Format("000000{0}{1}",
                (source.Audiochannel.CH3_4 ? 0x01 : 0x00),
                 (source.Audiochannel.CH1_2 ? 0x01 : 0x00));

            idata[idx] = Convert.ToByte(scode,2) ; idx++;

            idata[idx] = (byte)(int)source.uMDType; idx++;

            byte[] bUMDID = ByteUtil.IntTo2Bytes(source.UMDID, true);
            idata[idx] = bUMDID[0];
            idata[idx + 1] = bUMDID[1];
            idx += 2;

            idata[idx] = source.ISAlarmSwitchState.VideoMissAlarm ? (byte)1 : (byte)0; idx++;
            idata[idx] = source.ISAlarmSwitchState.AudioMissAlarm ? (byte)1 : (byte)0; idx++;
            idata[idx] = source.ISAlarmSwitchState.VideoBlackAlarm ? (byte)1 : (byte)0; idx++;

            idata[idx] = source.Blackthreshold; idx++;

            idata[idx] = source.SD169; idx++;

            idata[idx] = source.Blackthreshold2;

            byte[] req = Cmd.PackData( 2, 2, idata);
            // The reply is unpacked but its contents are not read; the method returns true
            // whenever SendAndReceive and UpackDatas do not throw.
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.InputSourceSetting, Cmd_InputSource_Attribute.SetSourceConfig)));

            return true;
        }

    }
}
