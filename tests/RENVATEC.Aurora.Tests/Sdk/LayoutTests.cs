/*
 * Exercises the layout calls of AuroraSDK against a Box that each test creates and disposes at the
 * end of its using block. Windows and clocks are written into the working template 255, templates
 * are saved from it, renamed, switched, deleted, exported and imported, and snapshots are stored.
 * Each test writes values through one set of calls and reads them back through a different get
 * call, so a value only matches if both directions agree. Win and SaveTemplete build the shared
 * fixture data, while Wins and Templetes cast the results of the list reads. The Sdk collection
 * attribute keeps these tests from running in parallel with other classes in that xUnit
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using Xunit;
using static RENVATEC.Aurora.Tests.Sdk.Box;

namespace RENVATEC.Aurora.Tests.Sdk
{
    /// <summary>
    /// Group 3 (layout) calls: templates, the working template's (255) windows and clocks,
    /// snapshots, template files; each value set is read back from the stand-in.
    /// </summary>
    [Collection("Sdk")]
    public class LayoutTests
    {
        /// <summary>
        /// Builds a window in the working template 255 with every switch on. Layer and left edge
        /// derive from id, so id 3 gives Layer 3 and WinLeft 30, while top and size stay fixed at
        /// 20 and 960 by 540. Each nested relation object has one flag set, so the read-back
        /// compare also covers nested values.
        /// </summary>
        internal static ISWindow Win(byte id, byte source, string name) => new ISWindow
        {
            WinID = id, TempleteID = 255, ISID = source, WinName = name, DisplayMode = 1, Layer = id, WinLeft = 10 * id, WinTop = 20, WinWidth = 960, WinHeight = 540,
            OsdMode = 1, AudioSwitch = 1, BorderSwitch = 1, LeftTally = 2, RightTally = 3, UmdSwith = 1, SelfAdaption = 1,
            BorderRelation = new BorderRelation { LeftTallyState = true }, UmdRelation = new UmdRelation { AlarmState = true }, AlarmSwitch = new WinAlarmSwithState { VideoBlackAlarm = true },
        };

        /// <summary>
        /// Saves the current working template on canvas 0 under id as a customized 2 by 2 layout of
        /// 3840 by 2160 pixels. The value Ok yields is cast to byte, and the tests expect it to
        /// equal the id passed.
        /// </summary>
        internal static byte SaveTemplete(Box box, byte id, string name) => (byte)Ok(AuroraSDK.SaveTemplete(box.Key, new Templete
        {
            CanvasID = 0, TempleteID = id, TempleteName = name, TempleteType = TempleteType.Customize,
            SaveScreenRow = 2, SaveScreenClounm = 2, SaveValidHActivePixels = 3840, SaveValidVActivePixels = 2160,
        }));

        /// <summary>
        /// Reads the windows of template temp on canvas 0. The tests call it without ids, as in
        /// Wins(box, 255), when they expect every window of that template.
        /// </summary>
        private static List<ISWindow> Wins(Box box, byte temp, params byte[] ids) => (List<ISWindow>)Ok(AuroraSDK.GetTempleteWindows(box.Key, 0, temp, ids));

        /// <summary>
        /// Lists the saved templates of canvas 0.
        /// </summary>
        private static List<Templete> Templetes(Box box) => (List<Templete>)Ok(AuroraSDK.GetTempletes(box.Key, 0));

        [Fact]
        public void Templetes_AreSavedListedRenamedSwitchedAndDeleted()
        {
            using (var box = new Box())
            {
                // Three windows are saved into template 255 first, so template 2 is saved holding
                // all three.
                var morning = new[] { Win(1, 3, "Cam A"), Win(2, 4, "Cam B"), Win(3, 5, "Cam C") };
                foreach (var w in morning) Ok(AuroraSDK.SaveWindows(box.Key, 0, w));
                Assert.Equal(2, SaveTemplete(box, 2, "Morning"));
                // Removing window 1 before saving template 5 means template 5 is saved from a
                // different working set than template 2.
                Ok(AuroraSDK.DeleteCurTempleteWindow(box.Key, 0, 1));
                Assert.Equal(5, SaveTemplete(box, 5, "Evening"));
                Ok(AuroraSDK.SetTempleteNameService(box.Key, 0, 2, "Morning 2"));
                // Templates are listed in id order, and template 2 shows its new name. The tuple
                // also checks that row and pixel counts survive the save.
                Assert.Equal(new[] { (2, "Morning 2", 2, 3840, 2160), (5, "Evening", 2, 3840, 2160) },
                             Templetes(box).Select(t => ((int)t.TempleteID, t.TempleteName, (int)t.SaveScreenRow, t.SaveValidHActivePixels, t.SaveValidVActivePixels)));
                // After the second save, the current template is 5, the one saved last.
                Assert.Equal((byte)5, Ok(AuroraSDK.GetCurTemplete(box.Key, 0)));

                // More than one 1024-byte packet of Aurora1600_4K XML; the windows become the working template's.
                byte[] xml = ((List<byte>)Ok(AuroraSDK.SwitchTemplete(box.Key, 0, 2, 0))).ToArray();
                Assert.True(xml.Length > 1024);
                // Single throws unless the XML holds exactly one canvas and one template, so the
                // reply carries only the switched template.
                Template t2 = XmlHelper.XmlDeSerialize<Aurora1600_4K>(xml).Conf.Canvases.Single().Templates.Single();
                Assert.Equal((2, "Morning 2"), (t2.Id, t2.Name));
                // Window 1, deleted before template 5 was saved, is still in template 2's XML. Ids
                // are cast to byte so they compare with the fixture tuples.
                Assert.Equal(morning.Select(w => (w.WinID, w.ISID, w.WinName)), t2.Windows.Select(w => ((byte)w.Id, (byte)w.SoueceId, w.Name)));
                // Switching loads template 2's three windows back into the working template 255.
                Same(morning, Wins(box, 255));
                Assert.Equal((byte)2, Ok(AuroraSDK.GetCurTemplete(box.Key, 0)));

                // Deleting template 2, which was current, yields 255.
                Assert.Equal((byte)255, Ok(AuroraSDK.DeleteTemplete(box.Key, 0, new byte[] { 2 })));
                Assert.Equal(new byte[] { 5 }, Templetes(box).Select(t => t.TempleteID));
                // A null id array removes every remaining template.
                Ok(AuroraSDK.DeleteTemplete(box.Key, 0, null));
                Assert.Empty(Templetes(box));
            }
        }

        [Fact]
        public void Windows_AreSavedSetOneCallAtATimeReadBackAndDeleted()
        {
            using (var box = new Box())
            {
                // Ids 1 and 7 are not adjacent, so the read-back shows windows keep their own ids.
                ISWindow a = Win(1, 3, "A"), b = Win(7, 9, "B");
                Ok(AuroraSDK.SaveWindows(box.Key, 0, a));
                Ok(AuroraSDK.SaveWindows(box.Key, 0, b));
                Same(new[] { a, b }, Wins(box, 255));

                // Every field of window 7 changes, including a non-ASCII name and
                // ScalePlateSwitch, which Win leaves unset.
                b = new ISWindow
                {
                    WinID = 7, TempleteID = 255, ISID = 12, WinName = "演播室 B", DisplayMode = 0, Layer = 7, WinLeft = 1920, WinTop = 1080, WinWidth = 1280, WinHeight = 720,
                    OsdMode = 2, AudioSwitch = 0, BorderSwitch = 0, LeftTally = 5, RightTally = 6, UmdSwith = 0, SelfAdaption = 0, ScalePlateSwitch = 1,
                    BorderRelation = new BorderRelation { RightTallyState = true, AlarmState = true }, UmdRelation = new UmdRelation { LeftTallyState = true },
                    AlarmSwitch = new WinAlarmSwithState { VideoMissAlarm = true, AudioMissAlarm = true },
                };
                // The ten set calls are applied one after another with the same window. Reading
                // window 7 back afterwards shows that, together, they carry every changed field.
                var sets = new Func<string, byte, ISWindow, ReMsgInfo>[]
                {
                    AuroraSDK.SetCurTempleteWindowSourceService, AuroraSDK.SetCurTempleteWindowSize, AuroraSDK.SetCurTempleteWindowNameService,
                    AuroraSDK.SetCurTempleteWindowOSDInfoService, AuroraSDK.SetCurTempleteWindowBorderInfoService, AuroraSDK.SetCurTempleteWindowUMDInfoService,
                    AuroraSDK.SetCurTempleteWindowAlarmInfoService, AuroraSDK.SetCurTempleteWindowAudioInfoService, AuroraSDK.SetWindowSelfAdaptionService,
                    AuroraSDK.SetWindowScalePlateSwitchService,
                };
                foreach (var set in sets) Ok(set(box.Key, 0, b));
                Same(new[] { b }, Wins(box, 255, 7));

                // Saving id 1 again replaces that window's name instead of adding a third window.
                a.WinName = "A saved again";
                Ok(AuroraSDK.SaveWindows(box.Key, 0, a));
                // Deleting window 7 leaves only window 1, with its renamed value.
                Ok(AuroraSDK.DeleteCurTempleteWindow(box.Key, 0, 7));
                Same(new[] { a }, Wins(box, 255));
            }
        }

        [Fact]
        public void WindowSourceChange_ArrivesAsTheUmdPush()
        {
            using (var box = new Box())
            {
                // The push service is registered before the set call, so the resulting push can be
                // received.
                AuroraSDK.Aurora_RegistPushService(box.Key);
                ISWindow w = Win(4, 1, "Desk");
                Ok(AuroraSDK.SaveWindows(box.Key, 0, w));
                w.ISID = 5;
                // Push is given the source change and yields the PushStaticUMDInfo that follows
                // it.
                var umd = box.Push<PushStaticUMDInfo>(() => AuroraSDK.SetCurTempleteWindowSourceService(box.Key, 0, w));
                // The source name "IN 5" matches the new ISID 5. umd_switch 1 comes from UmdSwith
                // = 1 in Win.
                Assert.Equal((4, 5, 1, "IN 5", "Desk"), ((int)umd.umd_win_id, (int)umd.umd_is_id, (int)umd.umd_switch, umd.umd_sourceName, umd.umd_winName));
            }
        }

        [Theory]
        [InlineData("1.0")]
        [InlineData("1.4")]
        public void UpdateMoreWindows_ReplacesTheWindowsFrom14(string protocol)
        {
            using (var box = new Box(protocol))
            {
                Ok(AuroraSDK.SaveWindows(box.Key, 0, Win(1, 1, "old")));
                var wins = new List<ISWindow> { Win(2, 5, "new 2"), Win(3, 6, "new 3") };
                ReMsgInfo r = AuroraSDK.UpdateMoreWindows(box.Key, wins);
                // Under 1.0 the call fails with Sign false, and the working template still holds
                // only window "old".
                if (protocol == "1.0")
                {
                    // The SDK sends nothing: -2, unsupported.
                    Assert.Equal((false, "机箱不支持此协议..."), (r.Sign, r.ErrorMsg));
                    Assert.Equal("old", Wins(box, 255).Single().WinName);
                }
                else
                {
                    Ok(r);
                    // Under 1.4 the batch replaces the old window 1, so exactly windows 2 and 3
                    // remain.
                    Same(wins, Wins(box, 255));
                }
            }
        }

        /// <summary>Save, get all, every set call, get by id, delete.</summary>
        private static void ClockRoundTrip<T>(Box box, T clock, Action<T> change, Func<string, byte, T, ReMsgInfo> save, Func<string, byte, byte, byte[], ReMsgInfo> get,
                                              Func<string, byte, byte, ReMsgInfo> delete, params Func<string, byte, T, ReMsgInfo>[] sets) where T : Clock
        {
            // Every field set here belongs to the Clock base type: id 3 in template 255. Subtype
            // fields are left to the caller's initializer and change action.
            clock.ClockID = 3; clock.TempleteID = 255; clock.ClockLeft = 10; clock.ClockTop = 20; clock.ClockWidth = 300; clock.ClockHeight = 100; clock.Layer = 9; clock.ClockName = "Clock";
            Ok(save(box.Key, 0, clock));
            // Null ids read every clock of template 255, which at this point is only clock 3.
            Same(new[] { clock }, Ok(get(box.Key, 0, 255, null)));
            // All base fields change, including a non-ASCII name. change then alters the subtype
            // fields before the set calls send them.
            clock.ClockLeft = 1000; clock.ClockTop = 2000; clock.ClockWidth = 640; clock.ClockHeight = 360; clock.ClockName = "北京"; clock.ClockNameSwitch = 1;
            change(clock);
            foreach (var set in sets) Ok(set(box.Key, 0, clock));
            // This read asks for id 3 only and must return the clock with every set call applied.
            Same(new[] { clock }, Ok(get(box.Key, 0, 255, new byte[] { 3 })));
            Ok(delete(box.Key, 0, 3));
            // The list is cast to IList because its element type is not fixed by T here.
            Assert.Empty((IList)Ok(get(box.Key, 0, 255, null)));
        }

        [Fact]
        public void Clocks_AreSavedSetReadBackAndDeleted()
        {
            using (var box = new Box())
            {
                // Analog clock: style, mode and offset of 8 h 30 min 5 s travel through five set
                // calls.
                ClockRoundTrip(box, new AnaLogClock { ClockStyle = 1 }, c => { c.ClockStyle = 2; c.ClockMode = 1; c.Clock_OffsetHour = 8; c.Clock_OffsetMinute = 30; c.Clock_OffsetSecond = 5; },
                               AuroraSDK.SaveAnalogClock, AuroraSDK.GetTempleteAnalogClocks, AuroraSDK.DeleteCurAnalogClock,
                               AuroraSDK.SetCurTempleteAnalogClockSize, AuroraSDK.SetCurTempleteAnalogClockNameService, AuroraSDK.SetCurTempleteAnalogClockStyleService,
                               AuroraSDK.SetCurTempleteAnalogClockModeService, AuroraSDK.SetCurTempleteAnalogClockOffsetTimeService);
                // Digital clock: mode 2 and offset 23:59:58 are the extreme values checked.
                ClockRoundTrip(box, new DigtalClock { ClockMode = 1 }, c => { c.ClockMode = 2; c.Clock_OffsetHour = 23; c.Clock_OffsetMinute = 59; c.Clock_OffsetSecond = 58; },
                               AuroraSDK.SaveDigtalClock, AuroraSDK.GetTempleteDigtalClocks, AuroraSDK.DeleteCurDigtalClock,
                               AuroraSDK.SetCurTempleteDigtalClockSize, AuroraSDK.SetCurTempleteDigtalClockNameService, AuroraSDK.SetCurTempleteDigtalClockModeService,
                               AuroraSDK.SetCurTempleteDigtalClockOffsetTimeService);
                // Countdown clock: the target moves from 2030-01-01 to 2031-12-31 23:59:59.
                ClockRoundTrip(box, new CountdownClock { ClockYear = 2030, ClockMonth = 1, ClockDay = 1 },
                               c => { c.ClockYear = 2031; c.ClockMonth = 12; c.ClockDay = 31; c.ClockHour = 23; c.ClockMinute = 59; c.ClockSecond = 59; },
                               AuroraSDK.SaveCountdownClock, AuroraSDK.GetTempleteCountdownClocks, AuroraSDK.DeleteCountdownClock,
                               AuroraSDK.SetCurTempleteCountdownClockSize, AuroraSDK.SetCurTempleteCountdownClockNameService, AuroraSDK.SetCurTempleteCountdownClockTargetTimeService);
            }
        }

        [Fact]
        public void Snapshot_IsSavedAndReadBack()
        {
            using (var box = new Box())
            {
                // The snapshot is 2500 bytes of i times 11, truncated to a byte. For example, i =
                // 24 gives 264, which becomes 8, so every byte value appears.
                byte[] png = Enumerable.Range(0, 2500).Select(i => (byte)(i * 11)).ToArray();
                Ok(AuroraSDK.SaveTempleteSnap(box.Key, 0, 3, "snap 3.png", png));
                // The result is an object array holding the file name and then the bytes as a
                // List<byte>.
                var got = (object[])Ok(AuroraSDK.GetTempleteSnap(box.Key, 0, 3));
                Assert.Equal("snap 3.png", got[0]);
                Assert.Equal(png, ((List<byte>)got[1]).ToArray());
            }
        }

        [Fact]
        public void Templetes_AreExportedAndImportedIntoAnotherDevice()
        {
            using (var a = new Box())
            using (var b = new Box())
            {
                // The clock is saved into template 255 before template 1, so templates 1 and 2
                // both hold it.
                var clock = new DigtalClock { ClockID = 1, TempleteID = 255, ClockName = "UTC", ClockWidth = 200, ClockHeight = 80, ClockMode = 2, Clock_OffsetHour = 8 };
                Ok(AuroraSDK.SaveWindows(a.Key, 0, Win(1, 2, "W1")));
                Ok(AuroraSDK.SaveDigtalClock(a.Key, 0, clock));
                SaveTemplete(a, 1, "One");
                // Template 2 also gets window W2. Template 3 is saved but not exported, which
                // shows that export is limited to the ids passed.
                Ok(AuroraSDK.SaveWindows(a.Key, 0, Win(2, 3, "W2")));
                SaveTemplete(a, 2, "Two");
                SaveTemplete(a, 3, "Three");

                // Only templates 1 and 2 are exported, and the blob is Aurora1600_4K XML naming
                // just those two.
                byte[] blob = ((List<byte>)Ok(AuroraSDK.ExportTemplete(a.Key, 0, new byte[] { 1, 2 }))).ToArray();
                Assert.Equal(new[] { "One", "Two" }, XmlHelper.XmlDeSerialize<Aurora1600_4K>(blob).Conf.Canvases.Single().Templates.Select(t => t.Name));
                Ok(AuroraSDK.ImportTemplete(b.Key, blob));
                Assert.Equal(new[] { "One", "Two" }, Templetes(b).Select(t => t.TempleteName));
                foreach (byte id in new byte[] { 1, 2 })
                {
                    // For each imported id, windows and digital clocks on device b must match
                    // device a.
                    Same(Wins(a, id), Wins(b, id));
                    Same(Ok(AuroraSDK.GetTempleteDigtalClocks(a.Key, 0, id, null)), Ok(AuroraSDK.GetTempleteDigtalClocks(b.Key, 0, id, null)));
                }
            }
        }

        [Fact]
        public void DefaultTemplete_IsAppliedAndTheCurrentElementsCleared()
        {
            using (var box = new Box())
            {
                // Applying the default template replaces the windows of template 255 with D1 and
                // D2.
                var wins = new List<ISWindow> { Win(1, 4, "D1"), Win(2, 5, "D2") };
                // The Aurora1600_4K XML of one template, as the SDK's batch update makes it.
                Ok(AuroraSDK.ApplyDefaultTemplete(box.Key, XmlHelper.XmlSerialize(XmlHelper.ISWindowToXmlDataBytes(wins))));
                Same(wins, Wins(box, 255));

                Ok(AuroraSDK.SaveAnalogClock(box.Key, 0, new AnaLogClock { ClockID = 1, TempleteID = 255, ClockName = "A" }));
                // Clearing removes both the windows and the analog clock from the working
                // template.
                Ok(AuroraSDK.ClearCurTempleteElement(box.Key, 0));
                Assert.Empty(Wins(box, 255));
                Assert.Empty((List<AnaLogClock>)Ok(AuroraSDK.GetTempleteAnalogClocks(box.Key, 0, 255, null)));
            }
        }
    }
}
