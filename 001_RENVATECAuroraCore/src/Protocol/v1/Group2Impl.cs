/*
 * Builds and parses device protocol messages in command group 0x02 for input-source settings.
 * GetSourceConfig sends a count-prefixed list of source IDs, then walks the returned records with
 * a running offset and checks the remaining length before each block of fields. SetSourceConfig
 * serializes one InputSource into the same record layout and sends it. GetFristAlarmState sends a
 * request with no payload over a TCP connection without waiting for a reply, and GetAudio_HPD
 * returns a fixed result.
 */
namespace RENVATEC.Aurora.Core.Protocol.v1 {
   using System;
   using System.Collections.Generic;
   using System.Net.Sockets;

   internal class Group2Impl : Group2 {
      internal override System.Collections.Generic.List<RENVATEC.Aurora.Core.Entity.InputSource> GetSourceConfig (Conn con, byte[] source_ids) {
         // The request payload is one count byte followed by the IDs, so an empty array produces a
         // single zero byte.
         byte[] hbuff = new byte[1 + source_ids.Length];
         hbuff [0] = (byte)source_ids.Length;
         Array.Copy (source_ids, 0, hbuff, 1, source_ids.Length);
         byte[] data = Cmd.PackData (0x02, 0x01, hbuff);
         // return data
         byte[] bbuff = Cmd.UpackDatas (con.SendAndReceive (data, TimeoutMap.GetTimeout (0x02, 0x01, -1, -1)));
         if (bbuff == null || bbuff.Length < 1) {
            throw new SDKException (ErrorType.RecvDataError, "return data length error ...", null);
         }
         List<Entity.InputSource> ls = new List<Entity.InputSource> ();
         // When no IDs were requested, the device's own count in byte 0 decides how many records
         // to read. Otherwise the response must report exactly the requested count, or the else
         // branch throws.
         int ln = source_ids.Length == 0 ? bbuff [0] : source_ids.Length;
         if (bbuff [0] == ln) {
            // Records start at offset 2, so byte 1 of the response is skipped.
            int _p = 0x02;
            for (int i = 0; i < ln; i++) {
               // Makes sure the ID and name-length bytes exist before reading them.
               if (_p + 2 > bbuff.Length) {
                  throw new SDKException (ErrorType.RecvDataError, "return data length error ...", null);
               }
               Entity.InputSource s = new Entity.InputSource ();
               s.ISID = bbuff [_p];
               _p += (1);
               //-----------------
               byte size = bbuff [_p];
               _p += (1);
               // After the name, each record holds 10 fixed bytes: group, audio bits, UMD type,
               // two UMD ID bytes, three alarm flags, black threshold and SD169.
               if (_p + size + 10 > bbuff.Length) {
                  throw new SDKException (ErrorType.RecvDataError, "return data length error ...", null);
               }
               byte[] name_bytes = new byte[size];
               Array.Copy (bbuff, _p, name_bytes, 0, size);
               s.ISName = ByteUtil.UTF8_BytesToString (name_bytes);
               _p += (size);
               //-----------------
               s.SourceGroupa = (Entity.SourceGroup)bbuff [_p];
               _p += (1);
               //-----------------
               s.Audiochannel.CH1_2 = ((bbuff [_p] & 0x01) == 1) ? true : false;
               s.Audiochannel.CH3_4 = ((bbuff [_p] >> 0x01 & 0x01) == 1) ? true : false;
               _p += (1);
               //-----------------
               s.uMDType = (Entity.UMDType)bbuff [_p];
               _p += (1);
               //-----------------
               s.UMDID = ByteUtil.Bytes2ToInt (new Byte[] { bbuff [_p], bbuff [_p + 1] }, true);
               _p += (2);
               //-----------------
               s.ISAlarmSwitchState.VideoMissAlarm = (bbuff [_p] == 1) ? true : false;
               _p += (1);
               s.ISAlarmSwitchState.AudioMissAlarm = (bbuff [_p] == 1) ? true : false;
               _p += (1);
               s.ISAlarmSwitchState.VideoBlackAlarm = (bbuff [_p] == 1) ? true : false;
               _p += (1);
               //-----------------
               s.Blackthreshold = bbuff [_p];
               _p += (1);
               //-----------------
               s.SD169 = bbuff [_p];
               _p += (1);
               //-----------------
               ls.Add (s);
            }
            return ls;
         } else {
            throw new SDKException (ErrorType.RecvDataError, "return data source count error ...", null);
         }
      }

      internal override bool SetSourceConfig (Conn con, Entity.InputSource source) {
         byte[] name_bytes = ByteUtil.UTF8_StringToBytes (source.ISName);
         // The buffer is 12 fixed bytes plus the UTF-8 name, matching the record layout that
         // GetSourceConfig parses.
         byte[] hbuff = new byte[0x0C + name_bytes.Length];
         int _p = 0;
         hbuff [_p] = source.ISID;
         _p += (1);
         //-----------------
         hbuff [_p] = (byte)name_bytes.Length;
         _p += (1);
         Array.Copy (name_bytes, 0, hbuff, _p, name_bytes.Length);
         _p += (name_bytes.Length);
         //-----------------
         hbuff [_p] = (byte)source.SourceGroupa;
         _p += (1);
         //-----------------
         string bit_acc = string.Format ("000000{0}{1}", (source.Audiochannel.CH3_4 ? 1 : 0), (source.Audiochannel.CH1_2 ? 1 : 0));
         hbuff [_p] = Convert.ToByte (bit_acc, 2);
         _p += (1);
         //-----------------
         hbuff [_p] = (byte)source.uMDType;
         _p += (1);
         //-----------------
         byte[] umdids = ByteUtil.IntTo2Bytes (source.UMDID, true);
         hbuff [_p] = umdids [0];
         hbuff [_p + 1] = umdids [1];
         _p += (2);
         //-----------------
         hbuff [_p] = source.ISAlarmSwitchState.VideoMissAlarm ? (byte)1 : (byte)0;
         _p += (1);
         hbuff [_p] = source.ISAlarmSwitchState.AudioMissAlarm ? (byte)1 : (byte)0;
         _p += (1);
         hbuff [_p] = source.ISAlarmSwitchState.VideoBlackAlarm ? (byte)1 : (byte)0;
         _p += (1);
         //-----------------
         hbuff [_p] = source.Blackthreshold;
         _p += (1);
         //-----------------
         hbuff [_p] = source.SD169;

         byte[] data = Cmd.PackData (0x02, 0x02, hbuff);
         // return data
         byte[] bbuff = Cmd.UpackDatas (con.SendAndReceive (data, TimeoutMap.GetTimeout (0x02, 0x02, -1, -1)));
         // The reply is not inspected, so true is returned whenever the exchange completes without
         // throwing.
         return true;
      }

      internal override bool GetFristAlarmState (Conn con) {
         byte[] hbuff = Cmd.PackData (0x02, 33, null);
         // Only a TcpConn sends this request; any other Conn yields false, and no reply is read
         // here.
         TcpConn telnet_con = con as TcpConn;
         return telnet_con != null ? telnet_con.Send(hbuff) : false;
      }

      internal override bool GetAudio_HPD (Conn con, out int ErrorValue) {
         // Returns false with ErrorValue -2 without contacting the device.
         ErrorValue = -2;
         return false;
      }
   }
}
