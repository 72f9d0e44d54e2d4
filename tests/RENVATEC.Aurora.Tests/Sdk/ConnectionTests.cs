/*
 * Tests drive the AuroraSDK static calls against an in-memory Device held by Box over loopback.
 * They cover discovery through discovery.conf and its environment variable, connecting and
 * clean-up, reconnect after a dropped link, replies cut across reads, lost replies, network and
 * protocol edits, and the messages of failed calls. The SDK, TimeoutMap, the environment variable
 * and the conf file are process-wide, so each test puts back what it changes in a finally block.
 * The Sdk collection keeps xUnit from running these classes side by side.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using Xunit;
using static RENVATEC.Aurora.Tests.Sdk.Box;

namespace RENVATEC.Aurora.Tests.Sdk
{
    /// <summary>
    /// Discovery, connecting, the protocol version, reconnect and the error paths every call rests on.
    /// </summary>
    [Collection("Sdk")]
    public class ConnectionTests
    {
        [Fact]
        public void SearchDevice_FindsTheStandInNamedByDiscoveryConf()
        {
            // No command link is opened, so SearchDevice can only reach the box through the
            // Device's UDP discovery loop. That loop answers a group 1, command 1 request with
            // Group1.BoxInfo().
            using (var box = new Box(connect: false, name: "Wall 7"))
            {
                string conf = Path.Combine(StaticFileConfig.SystemConfigPath, "discovery.conf");
                // The variable is cleared first because it takes precedence over the file, so a
                // value left by another run would hide the target written here.
                System.Environment.SetEnvironmentVariable("AURORA_DISCOVERY_TARGET", null);
                // One "target=ip:port" line follows a '#' comment line, and 19875 is the Device's
                // default discovery port.
                File.WriteAllText(conf, "# stand-in\ntarget=" + box.Ip + ":19875\n");
                try
                {
                    // Assert.Single fails on zero or several answers, so exactly one box must
                    // reply.
                    var found = Assert.Single((List<BoxInfo>)Ok(AuroraSDK.SearchDevice()));
                    // Apart from the name, every expected value is a DeviceOptions default.
                    Assert.Equal(("Wall 7", box.Ip, "1.4", "2.1.10", "3.4", "4.19.0.71", "5.12.8", BoxType.AURORA16001U),
                                 (found.BoxName, found.BoxIP, found.ProtocalVersion, found.FirmwareVersion, found.FPGAVersion, found.KernelVersion, found.QtVersion, found.BoxType));
                    // The environment variable wins over the file.
                    System.Environment.SetEnvironmentVariable("AURORA_DISCOVERY_TARGET", "127.0.0.1:29875");
                    Assert.Equal("127.0.0.1:29875", DiscoveryConf.GetTarget().ToString());
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("AURORA_DISCOVERY_TARGET", null);
                    File.Delete(conf);
                }
                // With the variable and the file both gone, no target is left.
                Assert.Null(DiscoveryConf.GetTarget());
            }
        }

        [Fact]
        public void Initiate_ReadsTheBox_CleanUpForgetsTheKeyAndCloses()
        {
            // The Device reports "1.3", and the SDK must take its version from the box rather than
            // assume one.
            using (var box = new Box(protocol: "1.3"))
            {
                var info = (BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key));
                Assert.Equal(("Aurora-1600", box.Ip, "255.0.0.0", "127.0.0.254", "1.3"), (info.BoxName, info.BoxIP, info.BoxMask, info.BoxGateway, info.ProtocalVersion));
                Assert.Equal("1.3", AuroraSDK.Dic_Coon[box.Key].ProtocalVersion);
                // This connection holds exactly one command link.
                Assert.Equal(1, box.Device.LinkCount);

                Assert.True(AuroraSDK.Aurora_CleanUp(box.Key));
                // After clean-up the key is unknown and gives the same message as a key that was
                // never initiated.
                Assert.Equal("SDK未初始化...", AuroraSDK.GetBoxInfo(box.Key).ErrorMsg);
                // The Device drops a link only after its read loop sees the close, so the count
                // reaches 0 a little later and is polled.
                WaitUntil(() => box.Device.LinkCount == 0);
            }
        }

        [Fact]
        public void DroppedLink_IsReconnectedAndReported()
        {
            using (var box = new Box())
            {
                // The socket-error push is registered before Box.Reconnect, which is expected to
                // return 1 for the address given.
                AuroraSDK.Aurora_RegistPushSocketError(box.Key);
                Assert.Equal(1, box.Reconnect(box.Ip));
                // A successful GetBoxInfo afterwards shows that requests travel over the new link.
                Assert.Equal("Aurora-1600", ((BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key))).BoxName);
            }
        }

        [Fact]
        public void Reply_CutAcrossReads_IsJoined()
        {
            using (var box = new Box())
            {
                // Each reply comes in three pieces: a part of the header, then the rest in two.
                box.Device.SplitFrames = true;
                // Device.Send writes bytes 0–4, then 4 to mid, then the rest, 50 ms apart. For a
                // 30-byte frame mid = max(5, 15) = 15, giving pieces of 4, 11 and 15 bytes.
                Assert.Equal("Aurora-1600", ((BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key))).BoxName);
                // A second call checks that the first reply left nothing behind in the SDK's
                // buffer to spoil the next parse.
                Assert.Equal(0, (byte)Ok(AuroraSDK.GetSystemLanguage(box.Key)));
            }
        }

        [Fact]
        public void Request_AfterALostReply_TakesItsOwnReply()
        {
            using (var box = new Box())
            {
                // The key for group 1, command 0x02 gets a 2000 ms wait, so a call on that command
                // gives up after about two seconds.
                TimeoutMap.LoadTimeoutConf(new MemoryStream(Encoding.UTF8.GetBytes("1-0x02=2000\n")));
                try
                {
                    // The Device clears this flag on the next non-null reply and does not send
                    // that reply.
                    box.Device.DropNextReply = true;
                    Assert.False(AuroraSDK.GetBoxInfo(box.Key).Sign);
                    // The late reply never comes: the same command sent again takes its own reply
                    // at once, not after another wait.
                    var took = Stopwatch.StartNew();
                    Assert.Equal("Aurora-1600", ((BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key))).BoxName);
                    // A bound of 1000 ms is half the 2000 ms wait, so a second timeout would fail
                    // this assert.
                    Assert.InRange(took.ElapsedMilliseconds, 0, 1000);
                }
                finally
                {
                    // This runs in finally so the 2000 ms key does not outlive the test.
                    TimeoutMap.loadTimeoutConf();
                }
            }
        }

        [Fact]
        public void EditNetWork_MakesTheReconnectGoToTheNewAddress()
        {
            // The first box only listens at another loopback address, under its own name; the
            // second is connected.
            using (var moved = new Box(connect: false, name: "Moved"))
            using (var box = new Box())
            {
                // The Device only stores the new address. Aurora_EditNetWork then points the SDK's
                // record for the key at that address.
                Ok(AuroraSDK.SetBoxNetwork(box.Key, moved.Ip, "255.0.0.0", "127.0.0.1"));
                AuroraSDK.Aurora_EditNetWork(box.Key, moved.Ip);
                AuroraSDK.Aurora_RegistPushSocketError(box.Key);
                box.Reconnect(moved.Ip);
                // The name "Moved" proves the reconnect reached the other Device, not the original
                // one.
                Assert.Equal("Moved", ((BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key))).BoxName);
            }
        }

        [Fact]
        public void EditProtocalVerson_PicksTheCallsTheVersionSupports()
        {
            byte[] lcd = { 0x1A, 0x00, 0x01, 0x20, 0x06, 0x01, 0x02 };
            // At 1.0 the SDK rejects Audio_HPD with its own message, not with a status from the
            // box.
            using (var box = new Box(protocol: "1.0"))
            {
                var hpd = AuroraSDK.GetAudio_HPD(box.Key);
                Assert.Equal((false, "此机箱不支持查询Audio_HPD..."), (hpd.Sign, hpd.ErrorMsg));

                // Changing the Device's version alone changes nothing on the SDK side;
                // Aurora_EditProtocalVerson has to read it again.
                box.Device.ProtocolVersion = "1.2";
                Assert.True(AuroraSDK.Aurora_EditProtocalVerson(box.Key).Sign);
                Assert.True((bool)Ok(AuroraSDK.GetAudio_HPD(box.Key)));
                var set = AuroraSDK.SetLCDFUNC(box.Key, lcd);
                // At 1.2 the SDK still refuses SetLCDFUNC, and at 1.3 the same bytes are accepted.
                Assert.Equal((false, "机箱不支持设置此功能..."), (set.Sign, set.ErrorMsg));

                box.Device.ProtocolVersion = "1.3";
                Assert.True(AuroraSDK.Aurora_EditProtocalVerson(box.Key).Sign);
                Ok(AuroraSDK.SetLCDFUNC(box.Key, lcd));
                // The Device keeps the payload as sent, so it is compared byte for byte.
                Assert.Equal(lcd, box.Device.Group1.Lcd);
            }
        }

        [Fact]
        public void Calls_FailWithAMessage_OnUnknownKeyNoDeviceOrErrorStatus()
        {
            // Both an unknown key and an empty key get the same message.
            Assert.All(new[] { AuroraSDK.GetBoxInfo("no-such-key"), AuroraSDK.SetBoxName("", "x"), AuroraSDK.GetSourceInfo("no-such-key"), AuroraSDK.GetTempletes("no-such-key", 0) },
                       r => Assert.Equal((false, "SDK未初始化..."), (r.Sign, r.ErrorMsg)));

            // Nothing listens there: the connect is refused at once.
            var none = AuroraSDK.Aurora_Initiate(NextIp(), 2000);
            // A refused connect gives an empty Data and the timeout message.
            Assert.Equal((false, "网络连接超时，请重试...", ""), (none.Sign, none.ErrorMsg, none.Data));

            using (var box = new Box())
            {
                // The box answers status 02 (bad request): no custom language 5, no canvas 7.
                Assert.Equal("02", AuroraSDK.SetSystemLanguage(box.Key, 5).ErrorMsg);
                Assert.Equal("02", AuroraSDK.GetVideoOutInfo(box.Key, 7).ErrorMsg);
                // Status 01 (unknown command): the box went back to 1.0, the SDK still speaks 1.4.
                box.Device.ProtocolVersion = "1.0";
                Assert.Equal("01", AuroraSDK.GetAudio_HPD(box.Key).ErrorMsg);
                // A link that has seen an error status still answers calls the 1.0 box knows.
                Assert.Equal(0, (byte)Ok(AuroraSDK.GetSystemLanguage(box.Key)));
            }
        }
    }
}
