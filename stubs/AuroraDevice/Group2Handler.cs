// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. Group 2: input sources, audio HPD and the first alarm state.
using System.Collections.Generic;
using System.Linq;
using RENVATEC.Aurora.Core.Entity;

namespace AuroraDevice
{
    /// <summary>
    /// Group 2 state and commands. Calls come from Device.Handle, under the device lock.
    /// </summary>
    public sealed class Group2Handler
    {
        private readonly Device dev;

        internal Group2Handler(Device dev)
        {
            this.dev = dev;
            Reset();
        }

        /// <summary>Input sources by ISID (1 to 16).</summary>
        public SortedDictionary<byte, Source> Sources { get; } = new SortedDictionary<byte, Source>();

        /// <summary>Audio HPD (2/0x03, from 1.1): true is answered as 1.</summary>
        public bool AudioHpd { get; set; } = true;

        /// <summary>Back to the start state: 16 sources, source 3 with video loss, source 7 with audio loss and black.</summary>
        public void Reset()
        {
            Sources.Clear();
            for (byte id = 1; id <= 16; id++)
            {
                Sources[id] = new Source { Id = id, Name = "IN " + id, Group = 0, Audio = 1, UmdId = id, VideoMiss = 1, AudioMiss = 1, VideoBlack = 1, Black = 16, Black2 = 16 };
            }
            Sources[3].Alarm = 0x01;
            Sources[7].Alarm = 0x06;
        }

        internal Reply Handle(byte cid, byte[] p)
        {
            bool v12 = dev.AtLeast(1, 2);
            switch (cid)
            {
                case 0x01:
                    // [count][ids...], count 0 for all -> [count][0] records.
                    IEnumerable<byte> ids = p[0] == 0 ? Sources.Keys : p.Skip(1).Take(p[0]);
                    if (ids.Any(id => !Sources.ContainsKey(id))) return Reply.Fail(Reply.BadRequest);
                    List<byte[]> records = ids.Select(id => Sources[id].Record(v12)).ToList();
                    return Reply.Ok(Wire.Cat(new[] { (byte)records.Count, (byte)0 }, Wire.Cat(records.ToArray())));
                case 0x02:
                    Source s = Source.Parse(p, v12, out int used);
                    if (used != p.Length || !Sources.TryGetValue(s.Id, out Source old)) return Reply.Fail(Reply.BadRequest);
                    s.Alarm = old.Alarm;
                    if (!v12) s.Black2 = old.Black2;
                    Sources[s.Id] = s;
                    return Reply.Ok();
                case 0x03:
                    return dev.AtLeast(1, 1) ? Reply.Ok(AudioHpd ? (byte)1 : (byte)0) : Reply.Fail(Reply.UnknownCommand);
                case 0x21:
                    // The push 2/0x21: [count][0] {[ISID][bits: b0 video loss, b1 audio loss, b2 black]}.
                    return Reply.Ok(Wire.Cat(new[] { (byte)Sources.Count, (byte)0 }, Sources.Values.SelectMany(x => new[] { x.Id, x.Alarm }).ToArray()));
                default: return Reply.Fail(Reply.UnknownCommand);
            }
        }

        /// <summary>The input sources part of the config export (DeviceBackup.InputSources): every source, as the SDK reads it.</summary>
        internal List<InputSource> Export() => Sources.Values.Select(x => new InputSource
        {
            ISID = x.Id, ISName = x.Name, SourceGroupa = (SourceGroup)x.Group, uMDType = (UMDType)x.UmdType, UMDID = x.UmdId,
            Audiochannel = new AudioChannel { CH1_2 = (x.Audio & 1) != 0, CH3_4 = (x.Audio & 2) != 0 },
            ISAlarmSwitchState = new ISAlarmSwitchState { VideoMissAlarm = x.VideoMiss == 1, AudioMissAlarm = x.AudioMiss == 1, VideoBlackAlarm = x.VideoBlack == 1 },
            ISAlarmState = new ISAlarmState { VideoMissAlarm = (x.Alarm & 1) != 0, AudioMissAlarm = (x.Alarm & 2) != 0, VideoBlackAlarm = (x.Alarm & 4) != 0 },
            Blackthreshold = x.Black, SD169 = x.SD169, Blackthreshold2 = x.Black2,
        }).ToList();

        /// <summary>Replaces every source with those of the config import.</summary>
        internal void Import(List<InputSource> sources)
        {
            Sources.Clear();
            foreach (InputSource x in sources)
            {
                ISAlarmSwitchState on = x.ISAlarmSwitchState ?? new ISAlarmSwitchState();
                ISAlarmState a = x.ISAlarmState ?? new ISAlarmState();
                Sources[x.ISID] = new Source
                {
                    Id = x.ISID, Name = x.ISName ?? "", Group = (byte)x.SourceGroupa, UmdType = (byte)x.uMDType, UmdId = x.UMDID,
                    Audio = (byte)((x.Audiochannel?.CH1_2 == true ? 1 : 0) | (x.Audiochannel?.CH3_4 == true ? 2 : 0)),
                    VideoMiss = (byte)(on.VideoMissAlarm ? 1 : 0), AudioMiss = (byte)(on.AudioMissAlarm ? 1 : 0), VideoBlack = (byte)(on.VideoBlackAlarm ? 1 : 0),
                    Alarm = (byte)((a.VideoMissAlarm ? 1 : 0) | (a.AudioMissAlarm ? 2 : 0) | (a.VideoBlackAlarm ? 4 : 0)),
                    Black = x.Blackthreshold, SD169 = x.SD169, Black2 = x.Blackthreshold2,
                };
            }
        }

        /// <summary>One input source; the fields in wire order.</summary>
        public sealed class Source
        {
            public byte Id { get; set; }
            public string Name { get; set; }
            public byte Group { get; set; }
            /// <summary>b0 CH1/2, b1 CH3/4</summary>
            public byte Audio { get; set; }
            public byte UmdType { get; set; }
            public int UmdId { get; set; }
            public byte VideoMiss { get; set; }
            public byte AudioMiss { get; set; }
            public byte VideoBlack { get; set; }
            public byte Black { get; set; }
            public byte SD169 { get; set; }
            /// <summary>On the wire from 1.2 only.</summary>
            public byte Black2 { get; set; }
            /// <summary>Current alarm bits: b0 video loss, b1 audio loss, b2 video black.</summary>
            public byte Alarm { get; set; }

            /// <summary>[ISID][N][name][group][audio][umdType][UMDID u16][videoMiss][audioMiss][videoBlack][black][SD169], from 1.2 then [black2].</summary>
            internal byte[] Record(bool v12) => Wire.Cat(new[] { Id }, Wire.Name(Name), new[] { Group, Audio, UmdType }, Wire.U16(UmdId),
                                                         new[] { VideoMiss, AudioMiss, VideoBlack, Black, SD169 }, v12 ? new[] { Black2 } : new byte[0]);

            internal static Source Parse(byte[] p, bool v12, out int used)
            {
                int i = 1;
                var s = new Source { Id = p[0], Name = Wire.Name(p, ref i) };
                s.Group = p[i]; s.Audio = p[i + 1]; s.UmdType = p[i + 2]; s.UmdId = Wire.U16(p, i + 3);
                s.VideoMiss = p[i + 5]; s.AudioMiss = p[i + 6]; s.VideoBlack = p[i + 7]; s.Black = p[i + 8]; s.SD169 = p[i + 9];
                s.Black2 = v12 ? p[i + 10] : (byte)0;
                used = i + (v12 ? 11 : 10);
                return s;
            }
        }
    }
}
