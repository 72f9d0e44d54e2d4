/*
 * Checks the input-source calls of AuroraSDK on a Box: source records are written and read back
 * under two protocol versions, and the first alarm state arrives as a push. Sources are read whole
 * through GetSourceInfo, and a chosen subset is read through the group 2 object that Dic_Coon
 * holds for the box key.
 */
using System.Collections.Generic;
using System.Linq;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using Xunit;
using static RENVATEC.Aurora.Tests.Sdk.Box;

namespace RENVATEC.Aurora.Tests.Sdk
{
    /// <summary>
    /// Group 2 (input sources) calls.
    /// </summary>
    [Collection("Sdk")]
    public class SourceTests
    {
        /// <summary>Before 1.2 a record has no Blackthreshold2.</summary>
        [Theory]
        [InlineData("1.1")]
        [InlineData("1.4")]
        public void InputSource_IsSetAndReadBackWholeAndById(string protocol)
        {
            using (var box = new Box(protocol))
            {
                var all = (List<InputSource>)Ok(AuroraSDK.GetSourceInfo(box.Key));
                // The device reports 16 sources, with ISID 1 to 16 in order.
                Assert.Equal(Enumerable.Range(1, 16), all.Select(s => (int)s.ISID));

                // Index 4 is ISID 5. Many fields change, including a non-ASCII name and a UMDID
                // above 255.
                var source = all[4];
                source.ISName = "Studio 5 演播室";
                source.SourceGroupa = SourceGroup.Analog3;
                source.Audiochannel.CH3_4 = true;
                source.uMDType = UMDType.UMD2;
                source.UMDID = 300;
                source.ISAlarmSwitchState.AudioMissAlarm = false;
                source.Blackthreshold = 40;
                source.SD169 = 1;
                // Under 1.1, Blackthreshold2 stays 0, so the compare matches a record without that
                // field.
                source.Blackthreshold2 = protocol == "1.4" ? (byte)50 : (byte)0;
                Ok(AuroraSDK.SetSourceInfo(box.Key, source));
                Same(source, ((List<InputSource>)Ok(AuroraSDK.GetSourceInfo(box.Key)))[4]);

                // Reading by ids has no AuroraSDK wrapper; it is the group 2 call GetSourceInfo makes with no ids.
                var pro = AuroraSDK.Dic_Coon[box.Key];
                // Ids 5 and 9 correspond to all[4], now changed, and all[8], untouched.
                var some = pro.GetGroup2().GetSourceConfig(pro.MainConn, new byte[] { 5, 9 });
                Same(new[] { source, all[8] }, some);
            }
        }

        [Fact]
        public void FirstAlarmState_ArrivesAsAPush()
        {
            using (var box = new Box())
            {
                AuroraSDK.Aurora_RegistPushService(box.Key);
                Assert.True((bool)Ok(AuroraSDK.GetAudio_HPD(box.Key)));
                // One entry arrives for each of the 16 sources.
                var alarms = box.Push<List<PushAlarmInfo>>(() => AuroraSDK.GetFristAlarmState(box.Key));
                Assert.Equal(16, alarms.Count);
                var on = alarms.Where(a => a.PushAlarmState.VideoMissAlarm || a.PushAlarmState.AudioMissAlarm || a.PushAlarmState.VideoBlackAlarm).ToList();
                // Only sources 3 and 7 have an alarm set, with different flags for each.
                Assert.Equal(new[] { (3, true, false, false), (7, false, true, true) },
                             on.Select(a => ((int)a.ISID, a.PushAlarmState.VideoMissAlarm, a.PushAlarmState.AudioMissAlarm, a.PushAlarmState.VideoBlackAlarm)));
            }
        }
    }
}
