/*
 * Tests drive group 1 and related SDK calls against an in-memory Device and read each value back.
 * This proves the SDK's encoding and decoding agree with the Device's stored state. They cover
 * names and network settings, language, date format and alarm rate, audio, TSL and WCG, per-canvas
 * video output, and temperature, fan and time pushes under several cultures. They also cover
 * custom language files, config export, factory reset and import into a second Device, and
 * firmware upgrade with whole and split replies. Temporary files and the culture are always put
 * back in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using AuroraDevice;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using Xunit;
using static RENVATEC.Aurora.Tests.Sdk.Box;

namespace RENVATEC.Aurora.Tests.Sdk
{
    /// <summary>
    /// Group 1 (system) calls: each value set is read back from the stand-in.
    /// </summary>
    [Collection("Sdk")]
    public class SystemTests
    {
        [Fact]
        public void BoxNameAndNetwork_AreReadBackInTheBoxInfo()
        {
            using (var box = new Box())
            {
                // A name with non-ASCII characters and a space checks the text encoding both ways.
                Ok(AuroraSDK.SetBoxName(box.Key, "演示墙 A"));
                Ok(AuroraSDK.SetBoxNetwork(box.Key, "127.0.1.20", "255.255.0.0", "127.0.1.1"));
                var info = (BoxInfo)Ok(AuroraSDK.GetBoxInfo(box.Key));
                // The link keeps working after the address change because the Device only stores
                // the reported values.
                Assert.Equal(("演示墙 A", "127.0.1.20", "255.255.0.0", "127.0.1.1"), (info.BoxName, info.BoxIP, info.BoxMask, info.BoxGateway));
            }
        }

        [Fact]
        public void LanguageDateFormatAndAlarmRate_AreReadBack()
        {
            using (var box = new Box())
            {
                Ok(AuroraSDK.SetSystemLanguage(box.Key, (byte)LanguageType.CHINESE));
                Ok(AuroraSDK.SetSystemDateFormat(box.Key, (byte)DateFormat.ddMMyyyy));
                Ok(AuroraSDK.SetAlarmRate(box.Key, 12));
                Assert.Equal((byte)LanguageType.CHINESE, (byte)Ok(AuroraSDK.GetSystemLanguage(box.Key)));
                Assert.Equal((byte)DateFormat.ddMMyyyy, (byte)Ok(AuroraSDK.GetSystemDataFormat(box.Key)));
                Assert.Equal(12, (byte)Ok(AuroraSDK.GetAlarmRate(box.Key)));
            }
        }

        [Fact]
        public void AudioTslAndWcg_AreReadBack()
        {
            using (var box = new Box())
            {
                var audio = new AudioOutSetting { volume = 37, sourceGroup = SourceGroup.Analog2 };
                audio.audioChannel.CH3_4 = true;
                Ok(AuroraSDK.SetAudioInfoService(box.Key, audio));
                // Same checks the object that was set against the one Get returns.
                Same(audio, Ok(AuroraSDK.GetAudioInfoService(box.Key)));

                var tsl = new TSL { TSLProtocol = TSLProtocolVesion.UMD5, comBaudRate = ComBaudRate.B57600, comParity = ComParity.Even, Port = 8900 };
                Ok(AuroraSDK.SetBoxTSLInfo(box.Key, tsl));
                Same(tsl, Ok(AuroraSDK.GetTSLInfo(box.Key)));

                Ok(AuroraSDK.SetWCGInfo(box.Key, (byte)WCGType.TYPE_2, (byte)WCGType.TYPE_1));
                var wcg = (WCG)Ok(AuroraSDK.GetWCGInfo(box.Key));
                Assert.Equal((WCGType.TYPE_2, WCGType.TYPE_1), (wcg.hd_wcgType, wcg.uhd_wcgType));
            }
        }

        [Fact]
        public void VideoOut_IsReadBackPerCanvas()
        {
            using (var box = new Box())
            {
                // Canvas 0 is 1920 wide and 2160 tall, holding two screens in two rows and one
                // column, and the screens use different output modes.
                var canvas = new CanvasInfo { CanvasID = 0, CanvasWidth = 1920, CanvasHeight = 2160, ScreenCount = 2, ScreenRow = 2, ScreenClounm = 1 };
                canvas.ScreenInfos.Add(new ScreenInfo { CanvasID = 0, ScreenID = 0, OutputMode = OutputMode.HD, OutputResolution = Resolution.Defines[2] });
                canvas.ScreenInfos.Add(new ScreenInfo { CanvasID = 0, ScreenID = 1, OutputMode = OutputMode.FOUR_K, OutputResolution = Resolution.Defines[7] });
                Ok(AuroraSDK.SetVideoOutInfo(box.Key, canvas));
                Same(canvas, Ok(AuroraSDK.GetVideoOutInfo(box.Key, 0)));
                // The other canvas keeps the start state.
                Assert.Equal(4, ((CanvasInfo)Ok(AuroraSDK.GetVideoOutInfo(box.Key, 0xFF))).ScreenInfos.Count);
            }
        }

        [Fact]
        public void TemperatureAndFans_ArriveAsPushes()
        {
            using (var box = new Box())
            {
                // Push service registration comes first; the Device's pushes go to every open
                // command link with status 0.
                AuroraSDK.Aurora_RegistPushService(box.Key);
                box.Device.Group1.Temperature = 515;
                var t = box.Push<PushBoxTemperature>(() => AuroraSDK.GetBoxTemperature(box.Key));
                // Only the box temperature was changed; the other two values are the Device's
                // unchanged ones.
                Assert.Equal((515, 401, 389), (t.BoxT, t.BoxP0, t.BoxP1));

                var fans = box.Push<List<PushFanInfo>>(() => AuroraSDK.GetFanInfos(box.Key));
                // Fans 0 and 1 report state 0 and fan 2 reports state 1, all untouched by the
                // test.
                Assert.Equal(new[] { (0, 0), (1, 0), (2, 1) }, fans.Select(f => (f.FanID, f.FansState)));
            }
        }

        [Theory]
        [InlineData("1.2", null)]
        [InlineData("1.3", null)]
        // A host culture with a decimal comma and a dot between thousands still reads 1.2.
        [InlineData("1.2", "de-DE")]
        public void SystemTime_IsSetAndArrivesAsAPush(string protocol, string culture)
        {
            // This default applies to threads with no culture of their own, so SDK worker threads
            // parse under it too. It is static, so it is reset in finally.
            CultureInfo.DefaultThreadCurrentCulture = culture == null ? null : new CultureInfo(culture);
            try
            {
                using (var box = new Box(protocol))
                {
                    AuroraSDK.Aurora_RegistPushService(box.Key);
                    // The 700 ms part is what separates versions before and after 1.3.
                    var when = new DateTime(2031, 2, 3, 4, 5, 6, 700);
                    Ok(AuroraSDK.SetSystemTime(box.Key, when));
                    var now = box.Push<DateTime>(() => AuroraSDK.GetSystemTime(box.Key));
                    // Before 1.3 the milliseconds are neither set nor pushed.
                    Assert.InRange(now, when.AddMilliseconds(-700), when.AddSeconds(3));
                }
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
            }
        }

        [Fact]
        public void LanguageDictionaryAndFont_AreUploadedDownloadedAndDeleted()
        {
            // A fresh directory per run keeps parallel or earlier runs from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "aurora-lang-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (var box = new Box())
            {
                try
                {
                    // There are 200 entries with non-ASCII text, which makes the dictionary
                    // several kilobytes long.
                    string dic = string.Concat(Enumerable.Range(0, 200).Select(i => $"<w k=\"{i}\">词条 {i}</w>\n"));
                    File.WriteAllText(Path.Combine(dir, "dic.xml"), dic);
                    // The font is 2500 bytes whose values wrap modulo 256 (i * 7), so no stretch
                    // is constant.
                    byte[] font = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
                    File.WriteAllBytes(Path.Combine(dir, "font.ttf"), font);

                    Ok(AuroraSDK.SaveLanguageDicFile(box.Key, Path.Combine(dir, "dic.xml")));
                    // The progress callback is ignored.
                    Ok(AuroraSDK.SaveLanguageFontFile(box.Key, Path.Combine(dir, "font.ttf"), "custom.ttf", _ => { }));
                    Assert.Equal(1, (byte)Ok(AuroraSDK.GetLanguageCount(box.Key)));
                    // The uploaded language is read back under id 2. Its file name ends in .xaml,
                    // and its bytes must equal the UTF-8 form of the text written.
                    var gotDic = (object[])Ok(AuroraSDK.GetLangDicFile(box.Key, 2));
                    Assert.EndsWith(".xaml", (string)gotDic[0]);
                    Assert.Equal(Encoding.UTF8.GetBytes(dic), ((List<byte>)gotDic[1]).ToArray());
                    var gotFont = (object[])Ok(AuroraSDK.GetLangFontFile(box.Key, 2));
                    Assert.Equal("custom.ttf", gotFont[0]);
                    Assert.Equal(font, ((List<byte>)gotFont[1]).ToArray());
                    // Selecting the custom language first lets the delete show its effect on the
                    // current language.
                    Ok(AuroraSDK.SetSystemLanguage(box.Key, (byte)LanguageType.CUSTOM));

                    Ok(AuroraSDK.DelectCustomLanguage(box.Key, 2));
                    Assert.Equal(0, (byte)Ok(AuroraSDK.GetLanguageCount(box.Key)));
                    // Deleting the language in use sends the system language back to English.
                    Assert.Equal((byte)LanguageType.ENGLISH, (byte)Ok(AuroraSDK.GetSystemLanguage(box.Key)));
                    // Once the language is gone the box answers status 02.
                    Assert.Equal("02", AuroraSDK.GetLangFontFile(box.Key, 2).ErrorMsg);
                }
                finally
                {
                    // The temporary directory is removed even when an assert fails.
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public void SystemConfig_IsExportedResetAndImportedIntoAnotherDevice()
        {
            using (var a = new Box())
            using (var b = new Box())
            {
                // The first input source of box a is renamed so the export carries a non-default
                // source name.
                var source = ((List<InputSource>)Ok(AuroraSDK.GetSourceInfo(a.Key)))[0];
                source.ISName = "Camera 1";
                Ok(AuroraSDK.SetSourceInfo(a.Key, source));
                Ok(AuroraSDK.SetBoxName(a.Key, "Exported"));
                Ok(AuroraSDK.SetAlarmRate(a.Key, 9));
                LayoutTests.SaveTemplete(a, 4, "Backup");
                byte[] config = ((List<byte>)Ok(AuroraSDK.ExportSystemConfigService(a.Key, 1, 1, 1))).ToArray();
                // The blob is the DeviceBackup XML the program writes to its .bac file.
                var backup = (DeviceBackup)new XmlSerializer(typeof(DeviceBackup)).Deserialize(new MemoryStream(config));
                Assert.Equal(("Exported", "Camera 1", "Backup"), (backup.System.box.BoxName, backup.InputSources[0].ISName, backup.Layout.Conf.Canvases[0].Templates[0].Name));
                // The tuple holds the box name, the alarm rate, the first source's name and the
                // canvas 0 template names joined by commas.
                Func<Box, (string, byte, string, string)> read = x => (((BoxInfo)Ok(AuroraSDK.GetBoxInfo(x.Key))).BoxName, (byte)Ok(AuroraSDK.GetAlarmRate(x.Key)),
                    ((List<InputSource>)Ok(AuroraSDK.GetSourceInfo(x.Key)))[0].ISName, string.Join(",", ((List<Templete>)Ok(AuroraSDK.GetTempletes(x.Key, 0))).Select(t => t.TempleteName)));

                Ok(AuroraSDK.RestFactory(a.Key));
                // After the reset box a has the DeviceOptions name, alarm rate 5, source name "IN
                // 1" and no templates, so the joined names are empty.
                Assert.Equal(("Aurora-1600", (byte)5, "IN 1", ""), read(a));

                // Importing into the second Device shows the blob holds the settings rather than
                // referring to box a.
                Ok(AuroraSDK.ImportSystemConfigService(b.Key, config));
                Assert.Equal(("Exported", (byte)9, "Camera 1", "Backup"), read(b));
                // The network settings are not restored.
                Assert.Equal(b.Ip, ((BoxInfo)Ok(AuroraSDK.GetBoxInfo(b.Key))).BoxIP);
            }
        }

        [Theory]
        [InlineData(false)]
        // Each reply comes in three pieces.
        [InlineData(true)]
        public void FirmwareUpgrade_SendsTheWholeImage(bool splitReplies)
        {
            // FirmwareUpgrade takes an IP, not a key, and talks only to the Device's upgrade port,
            // so no command link is opened.
            using (var box = new Box(connect: false))
            {
                // Split replies check that the SDK also joins upgrade replies cut across reads.
                box.Device.SplitFrames = splitReplies;
                byte[] image = Enumerable.Range(0, 4000).Select(i => (byte)(i * 13 + 1)).ToArray();
                var steps = new List<string>();
                // Each step name is added to the list as the SDK reports it.
                Ok(AuroraSDK.FirmwareUpgrade(box.Ip, image, steps.Add));
                // Three 1450-byte blocks, the last padded with zeros.
                Assert.Equal(image.Concat(new byte[3 * 1450 - 4000]), box.Device.FirmwareImage);
                // Prepare, then Erase, then Upload must come in this order, because the Device
                // answers 0x81 to any out-of-order step.
                Assert.Equal(new[] { "Prepare Start...", "Prepare End...", "Erase Start...", "Erase End...", "Upload Start..." }, steps.Take(5));
                Assert.Equal("Upgrade End...", steps.Last());
            }
        }
    }
}
