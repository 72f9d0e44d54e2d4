/*
 * Runs a dialog that exports chosen custom templates from the current device or imports templates
 * from a .bak file into the device's 16 template slots. Refresh(CmdStr) must run first: it clears
 * all shared state, stores the mode in CmdStrCu and fills the lists, because every command
 * branches on that mode. ALLCustomTemps is the left list and SelectCustomTemps the right list. The
 * right and left commands move items between them and record right-ID to left-ID pairs in
 * leftToRightTemps. On confirm, Import mode uses those pairs to copy windows and clocks from the
 * file's cache with their template IDs moved to the target slots. Both confirm and cancel send a
 * bool message on MessageToken.WinOpreateTemplete, and SubmitSign tells the two apart.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    /// 模版导入导出视图模型
    /// </summary>
    public class WinOpreateTempleteViewModel : ViewModelBase
    {
        /// <summary>
        /// Cache read from the chosen import file. It stays null until a file is opened in Import
        /// mode. The confirm step takes windows and clocks from it only when it is not null.
        /// </summary>
        private SysBoxInfoCache _ImportDevice;

        /// <summary>
        /// An empty string means no file or path has been chosen yet. BtnSureCommandExcute refuses
        /// to submit in that state, and Refresh resets the path to "".
        /// </summary>
        private string _TempFilePath = string.Empty;

        public string TempFilePath
        {
            get { return _TempFilePath; }
            set
            {
                Set("TempFilePath", ref _TempFilePath, value);
            }
        }

        private string _TxtTitle = string.Empty;

        public string TxtTitle
        {
            get { return _TxtTitle; }
            set
            {
                Set("TxtTitle", ref _TxtTitle, value);
            }
        }

        /// <summary>
        /// Besides being the button caption, this text acts as the mode switch in
        /// BtnSelectFileCommandExcute. It is compared with the WindowDeviceSelectPath resource
        /// (save dialog) and the WindowDeviceSelectFile resource (open dialog), so the two
        /// resources must differ.
        /// </summary>
        private string _BtnContent = string.Empty;
        public string BtnContent
        {
            get { return _BtnContent; }
            set
            {
                Set("BtnContent", ref _BtnContent, value);
            }
        }

        /// <summary>
        /// Holds "Import" or "Export" as set by Refresh, or "" after confirm or cancel. With "",
        /// the right and left commands match neither branch.
        /// </summary>
        private string CmdStrCu;

        private List<Templete> _ImportSelectTemps = new List<Templete>();
        public List<Templete> ImportSelectTemps
        {
            get { return _ImportSelectTemps; }
            set
            {
                Set("ImportSelectTemps", ref _ImportSelectTemps, value);
            }
        }

        /// <summary>
        /// Filled only by BtnSureCommandExcute in Import mode. It is cleared and refilled in place,
        /// so the list reference never changes and the setter does not fire for that rebuild. The
        /// three clock lists below follow the same pattern.
        /// </summary>
        private List<ISWindow> _ImportSelectWins = new List<ISWindow>();
        public List<ISWindow> ImportSelectWins
        {
            get { return _ImportSelectWins; }
            set
            {
                Set("ImportSelectWins", ref _ImportSelectWins, value);
            }
        }

        private List<AnaLogClock> _ImportSelectAnalog = new List<AnaLogClock>();
        public List<AnaLogClock> ImportSelectAnalog
        {
            get { return _ImportSelectAnalog; }
            set
            {
                Set("ImportSelectAnalog", ref _ImportSelectAnalog, value);
            }
        }

        private List<DigtalClock> _ImportSelectDigtal = new List<DigtalClock>();
        public List<DigtalClock> ImportSelectDigtal
        {
            get { return _ImportSelectDigtal; }
            set
            {
                Set("ImportSelectDigtal", ref _ImportSelectDigtal, value);
            }
        }

        private List<CountdownClock> _ImportSelectCdown = new List<CountdownClock>();
        public List<CountdownClock> ImportSelectCdown
        {
            get { return _ImportSelectCdown; }
            set
            {
                Set("ImportSelectCdown", ref _ImportSelectCdown, value);
            }
        }

        /// <summary>
        /// Left list. In Export mode it holds the device's Customize templates. In Import mode it
        /// holds clones of the templates read from the file. It is re-sorted by ID after every move
        /// to the left.
        /// </summary>
        public ObservableCollection<Templete> ALLCustomTemps { get; private set; } = new ObservableCollection<Templete>();
        private object _LeftSelectTemps;
        public object LeftSelectTemps
        {
            get { return _LeftSelectTemps; }
            set
            {
                Set("LeftSelectTemps", ref _LeftSelectTemps, value);
            }
        }
        /// <summary>
        /// BtnRightCommandExcute pairs these items by position with RightSelectedTemps. If this
        /// value is null, the move does nothing.
        /// </summary>
        private List<object> _LeftSelectedTemps;
        public List<object> LeftSelectedTemps
        {
            get { return _LeftSelectedTemps; }
            set
            {
                Set("LeftSelectedTemps", ref _LeftSelectedTemps, value);
            }
        }
        /// <summary>
        /// Right list. In Import mode it always holds 16 slots with IDs 0 to 15, where a slot the
        /// device has no template for is an empty template carrying only its ID. In Export mode it
        /// holds the templates picked for export.
        /// </summary>
        public ObservableCollection<Templete> SelectCustomTemps { get; private set; } = new ObservableCollection<Templete>();
        private object _RightSelectTemps;
        public object RightSelectTemps
        {
            get { return _RightSelectTemps; }
            set
            {
                Set("RightSelectTemps", ref _RightSelectTemps, value);
            }
        }
        private List<object> _RightSelectedTemps;
        public List<object> RightSelectedTemps
        {
            get { return _RightSelectedTemps; }
            set
            {
                Set("RightSelectedTemps", ref _RightSelectedTemps, value);
            }
        }

        //左边的模板ID和右边的模板ID的映射数据集合
        public Dictionary<int, int> leftToRightTemps = new Dictionary<int, int>();

        private List<int> importNewTemps = new List<int>();

        //选择文件
        public RelayCommand BtnSelectFileCommand { get; set; }

        //向右
        public RelayCommand<ListView> BtnRightCommand { get; set; }

        //向左
        public RelayCommand<ListView> BtnLeftCommand { get; set; }

        //点击确认
        public RelayCommand BtnSureCommand { get; set; }

        //点击取消
        public RelayCommand BtnCancleCommand { get; set; }

        public RelayCommand<ListView> ListSelectChangedCommand { get; set; }
        //表示：确认导入、导出可行性；true为可进行导入导出操作
        public bool SubmitSign = false;

        /// <summary>
        /// 模板导入导出构造初始化
        /// </summary>
        public WinOpreateTempleteViewModel()
        {
            BtnSelectFileCommand = new RelayCommand(BtnSelectFileCommandExcute);
            BtnRightCommand = new RelayCommand<ListView>(BtnRightCommandExcute);
            BtnLeftCommand = new RelayCommand<ListView>(BtnLeftCommandExcute);
            BtnSureCommand = new RelayCommand(BtnSureCommandExcute);
            BtnCancleCommand = new RelayCommand(BtnCancleCommandExcute);
            ListSelectChangedCommand = new RelayCommand<ListView>(ListSelectChangedExcute);
        }

        /// <summary>
        /// The export branch only asks for a save path. The import branch opens a file, rebuilds
        /// all lists through Refresh, and reads the file's templates into the left list.
        /// </summary>
        private void BtnSelectFileCommandExcute()
        {
            // A device must be selected, because its IP selects the cache used by every mode.
            if (PublicSet.cur_device == null)
            {
                MessageBox.Error(Application.Current.Resources["MsgWinTemSelectDevice"].ToString());
                return;
            }
            SysBoxInfoCache syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // The button text decides which dialog to show; see BtnContent.
            if (BtnContent == (string)Application.Current.FindResource("WindowDeviceSelectPath"))
            {
                var dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = "bak文件|*.bak|所有文件|*.*";
                dlg.Title = Application.Current.Resources["WindowExportTitle"].ToString();
                dlg.FileName = "Backup";
                // ShowDialog returns a nullable bool, and false means the user closed the dialog
                // without choosing.
                if (dlg.ShowDialog() == false)
                {
                    return;
                }
                TempFilePath = dlg.FileName.Trim();
            }
            else if (BtnContent == (string)Application.Current.FindResource("WindowDeviceSelectFile"))
            {
                // Configure open file dialog box
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "bak文件|*.bak|所有文件|*.*";
                dlg.Title = Application.Current.Resources["WindowImportTitle"].ToString();
                dlg.RestoreDirectory = true;
                dlg.DefaultExt = "bak"; // Default file extension
                if (dlg.ShowDialog() == false)
                {
                    return;
                }
                // Refresh must run before TempFilePath is set, because Refresh resets TempFilePath
                // to "" and clears every list. In the opposite order the chosen path would be
                // lost.
                Refresh(CmdStrCu);
                TempFilePath = dlg.FileName.Trim();
                ALLCustomTemps.Clear();
                //获取设备的信息缓存数据,用于设备当前的窗口是否来自于当前模板数据
                syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                if (PublicSet.cur_device.BoxState == DeviceState.Online)
                {
                    //读导入文件数据到ALLCustomTemps中
                    SysBoxInfoCache retCache = XmlRWUtil.TemplatesImport(TempFilePath);
                    _ImportDevice = retCache;
                    foreach (Templete temp in retCache.Templetes)
                    {
                        ALLCustomTemps.Add(temp.Clone());
                    }
                }
                else
                {
                    //读导入文件数据到ALLCustomTemps中
                    SysBoxInfoCache retCache = XmlRWUtil.TemplatesImport(TempFilePath);
                    _ImportDevice = retCache;
                    foreach (Templete temp in retCache.Templetes)
                    {
                        ALLCustomTemps.Add(temp.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// 向右消息执行函数
        /// </summary>
        private void BtnRightCommandExcute(ListView lv)
        {
            // A device and a left selection are both required. In Import mode a right selection is
            // required too.
            if (PublicSet.cur_device == null) { return; }
            if (LeftSelectedTemps == null) { return; }
            SysBoxInfoCache syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            List<Templete> backTempIds = new List<Templete>();
            List<Templete> overWirteTemp = new List<Templete>();
            //仅针对模板导入，模板ID换完之后，整个窗口的模板ID也要刷新
            if (CmdStrCu.Equals("Import"))
            {
                if (RightSelectedTemps == null) { return; }
                // Left and right selections are paired by position, and only as many pairs as the
                // smaller selection are made. For example, three left items and two right slots
                // move only the first two left items.
                int maxCount = LeftSelectedTemps.Count > RightSelectedTemps.Count ? RightSelectedTemps.Count : LeftSelectedTemps.Count;
                List<object> rightListTemps = new List<object>(RightSelectedTemps);
                List<object> leftListTemps = new List<object>(LeftSelectedTemps);
                for (int i = 0; i < maxCount; i++)
                {
                    Templete lefttempI = ((Templete)leftListTemps[i]).Clone();
                    Templete rightTempI = ((Templete)rightListTemps[i]).Clone();

                    int orgTempId = -1;
                    //如果模板数据从右边到左边，首先保存模板能的备份数据,先还原，在将现有的数据切换过来
                    if (!leftToRightTemps.TryGetValue(rightTempI.TempleteID, out orgTempId))
                    {
                        backTempIds.Add(lefttempI);
                        int oldID = lefttempI.TempleteID;
                        lefttempI.TempleteID = rightTempI.TempleteID;
                        for (int j = 0; j < SelectCustomTemps.Count; j++)
                        {
                            if (SelectCustomTemps[j].TempleteID == lefttempI.TempleteID)
                            {
                                SelectCustomTemps[j] = lefttempI;
                                break;
                            }
                        }
                        leftToRightTemps.Add(lefttempI.TempleteID, oldID);
                    }
                    else
                    {
                        // The slot already holds an import that came from file ID orgTempId. A
                        // copy of the slot's current content with that file ID restored is queued
                        // to return to the left list. Example: slot 2 held file 5 and now gets
                        // file 7, so the template for file 5 goes back left and
                        // leftToRightTemps[2] becomes 7.
                        Templete overTempI = rightTempI.Clone();
                        overTempI.TempleteID = (byte)orgTempId;
                        overWirteTemp.Add(overTempI.Clone());
                        int oldID = lefttempI.TempleteID;
                        lefttempI.TempleteID = rightTempI.TempleteID;
                        for (int j = 0; j < SelectCustomTemps.Count; j++)
                        {
                            if (SelectCustomTemps[j].TempleteID == lefttempI.TempleteID)
                            {
                                SelectCustomTemps[j] = lefttempI;
                                break;
                            }
                        }
                        // Dictionary.Add throws when the key exists, so the old pair is removed
                        // before the new one is added.
                        leftToRightTemps.Remove(lefttempI.TempleteID);
                        leftToRightTemps.Add(lefttempI.TempleteID, oldID);
                    }
                }
                //从现有数据集合移出已经被选择的数据
                for (int i = ALLCustomTemps.Count - 1; i >= 0; i--)
                {
                    foreach (var item in leftToRightTemps)
                    {
                        if (ALLCustomTemps[i].TempleteID == item.Value)
                        {
                            ALLCustomTemps.RemoveAt(i);
                            break;
                        }
                    }
                }
                //将被覆盖的数据移回现有数据集合中
                for (int i = 0; i < overWirteTemp.Count; i++)
                {
                    ALLCustomTemps.Add(overWirteTemp[i]);
                }
            }
            else if (CmdStrCu.Equals("Export"))
            {
                // In Export mode a template keeps its own ID, so the pair maps the ID to itself.
                // Templates already on the right have been removed from the left list, which keeps
                // the Add calls from seeing a duplicate key.
                foreach (object item in lv.SelectedItems)
                {
                    if (item is Templete i)
                    {
                        SelectCustomTemps.Add(i);
                        leftToRightTemps.Add(i.TempleteID, (int)i.TempleteID);
                        backTempIds.Add(i);
                    }
                }
                //将备份数据从现有数据集合移出去
                for (int i = ALLCustomTemps.Count - 1; i >= 0; i--)
                {
                    foreach (var item in leftToRightTemps)
                    {
                        if (ALLCustomTemps[i].TempleteID == item.Value)
                        {
                            ALLCustomTemps.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // Clears the ListView selection, so a repeated click does not move the same items
            // again.
            lv.SelectedIndex = -1;
        }

        /// <summary>
        /// 向左消息执行函数
        /// </summary>
        private void BtnLeftCommandExcute(ListView lv)
        {
            //获取设备的信息缓存数据,用于设备当前的窗口是否来自于当前模板数据
            if (PublicSet.cur_device == null) { return; }
            // In Import mode, only right slots that hold an import (keys in leftToRightTemps) can
            // be moved back. The device's own templates in the selection are ignored.
            SysBoxInfoCache syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            List<Templete> backTempIds = new List<Templete>();
            if (CmdStrCu.Equals("Import"))
            {
                if (RightSelectedTemps == null) { return; }
                List<object> rightListTemps = new List<object>(RightSelectedTemps);
                foreach (object item in rightListTemps)
                {
                    if (item is Templete temp)
                    {
                        if (leftToRightTemps.TryGetValue(temp.TempleteID, out int orgTempId))
                        {
                            leftToRightTemps.Remove(temp.TempleteID);
                            for (int i = 0; i < SelectCustomTemps.Count; i++)
                            {
                                if (SelectCustomTemps[i].TempleteID == temp.TempleteID)
                                {
                                    // The slot gets back the device template with the same ID from
                                    // the cache, or an empty template holding only the ID if there
                                    // is none. Unlike InitRightView, this lookup does not check
                                    // TempleteType.
                                    int index = syscache.Templetes.FindIndex(s => s.TempleteID == temp.TempleteID);
                                    if (index == -1)
                                    {
                                        SelectCustomTemps[i] = new Templete()
                                        {
                                            TempleteID = temp.TempleteID
                                        };
                                    }
                                    else
                                    {
                                        SelectCustomTemps[i] = syscache.Templetes[index].Clone();
                                    }

                                }
                            }
                            // The ID is set back to the file ID only after the slot loop, because
                            // that loop finds the slot by the template's current slot ID.
                            temp.TempleteID = (byte)orgTempId;
                            ALLCustomTemps.Add(temp);
                        }
                    }
                }
            }
            else if (CmdStrCu.Equals("Export"))
            {
                // Selected items are collected first and moved afterward. Removing them from
                // SelectCustomTemps changes the ListView selection that is being enumerated.
                foreach (object item in lv.SelectedItems)
                {
                    if (item is Templete i)
                    {
                        backTempIds.Add(i);
                    }
                }
                foreach (Templete i in backTempIds)
                {
                    leftToRightTemps.Remove(i.TempleteID);
                    SelectCustomTemps.Remove(i);
                    ALLCustomTemps.Add(i);
                }
            }
            // ObservableCollection has no Sort, so the items are copied out, sorted ascending by
            // TempleteID with a 1/0/-1 comparison, and re-added.
            List<Templete> sortingData = new List<Templete>();
            foreach (Templete item in ALLCustomTemps)
            {
                sortingData.Add(item);
            }
            //对ALLCustomData进行排序
            sortingData.Sort((p1, p2) => { return p1.TempleteID > p2.TempleteID ? 1 : p1.TempleteID == p2.TempleteID ? 0 : -1; });
            ALLCustomTemps.Clear();
            //将重新排好序的数据返回给ALLCustoms
            foreach (Templete item in sortingData)
            {
                ALLCustomTemps.Add(item);
            }
            lv.SelectedIndex = -1;
        }
        /// <summary>
        /// 提交消息执行函数
        /// </summary>
        private void BtnSureCommandExcute()
        {
            // After this error, neither mode branch runs, and the empty-path check further down
            // stops the submit.
            if (TempFilePath == string.Empty)
            {
                MessageBox.Error($"{Application.Current.Resources["MsgWinTemSelectFile"]}{BtnContent}");
            }
            else if (CmdStrCu.Equals("Import"))
            {
                // Empty placeholder slots, whose template has no name, are dropped first.
                for (int i = SelectCustomTemps.Count - 1; i >= 0; i--)
                {
                    if (SelectCustomTemps[i].TempleteName == null || SelectCustomTemps[i].TempleteName == "")
                    {
                        SelectCustomTemps.RemoveAt(i);
                    }
                }
                // A slot is kept only if its ID is below 16 and is a key in leftToRightTemps,
                // meaning it received an import. Example: imports onto slots 2 and 9 leave only
                // the named entries with IDs 2 and 9.
                for (int i = SelectCustomTemps.Count - 1; i >= 0; i--)
                {
                    bool found = true;
                    foreach (var item in leftToRightTemps)
                    {
                        if (SelectCustomTemps[i].TempleteID < 16 && SelectCustomTemps[i].TempleteID == item.Key)
                        {
                            found = false;
                        }
                    }
                    if (found)
                    {
                        SelectCustomTemps.RemoveAt(i);
                    }
                }
                // For each pair, with the key as the target slot and the value as the file ID,
                // every window and clock of that file template is copied with its TempleteID set
                // to the slot. Example: with pair 2 to 5, a window of file template 5 becomes a
                // window of template 2.
                if (_ImportDevice != null)
                {
                    ImportSelectWins.Clear();
                    ImportSelectAnalog.Clear();
                    ImportSelectDigtal.Clear();
                    ImportSelectCdown.Clear();
                    foreach (var item in leftToRightTemps)
                    {
                        // 1 在导入设定的模板数据中找出该模板包含的窗口，时钟集合
                        var wins = _ImportDevice.Off_AllIsWins.FindAll(s => s.TempleteID == item.Value);
                        for (int i = 0; i < wins.Count; i++)
                        {
                            var win = GeneralUtil_Bn.CloneWindow(wins[i]);
                            win.TempleteID = (byte)item.Key;
                            ImportSelectWins.Add(win);
                        }
                        //模拟时钟           
                        var analogclocks = _ImportDevice.off_AllAnalogClocks.FindAll(s => s.TempleteID == item.Value);
                        for (int i = 0; i < analogclocks.Count; i++)
                        {
                            var analogclock = (AnaLogClock)analogclocks[i].Clone();
                            analogclock.TempleteID = (byte)item.Key;
                            ImportSelectAnalog.Add(analogclock);
                        }
                        //数字时钟
                        var digtalclocks = _ImportDevice.off_AllDigtalClocks.FindAll(s => s.TempleteID == item.Value);
                        for (int i = 0; i < digtalclocks.Count; i++)
                        {
                            var digtalclock = (DigtalClock)digtalclocks[i].Clone();
                            digtalclock.TempleteID = (byte)item.Key;
                            ImportSelectDigtal.Add(digtalclock);
                        }
                        //倒计时时钟
                        var cdownclcoks = _ImportDevice.off_CoundDownCKocks.FindAll(s => s.TempleteID == item.Value);
                        for (int i = 0; i < cdownclcoks.Count; i++)
                        {
                            var cdownclock = (CountdownClock)cdownclcoks[i].Clone();
                            cdownclock.TempleteID = (byte)item.Key;
                            ImportSelectCdown.Add(cdownclock);
                        }
                    }
                }
                // If nothing was mapped, the right list is empty at this point. InitRightView then
                // rebuilds the 16 slots so the dialog can still be used.
                if (SelectCustomTemps.Count == 0)
                {
                    MessageBox.Error(Application.Current.Resources["MsgWinTemSelectCountError"].ToString());
                    InitRightView();
                    return;
                }

            }
            else if (SelectCustomTemps.Count == 0)
            {
                MessageBox.Error(Application.Current.Resources["MsgWinTemSelectCountError"].ToString());
                return;
            }

            // This is reached with an empty path only after the "select file" error above, and
            // returns without submitting.
            if (TempFilePath == string.Empty)
            {
                return;
            }
            // SubmitSign is set before the message is sent, so a receiver that reads it sees true.
            // CmdStrCu is then cleared until the next Refresh.
            SubmitSign = true;
            Messenger.Default.Send<bool>(true, MessageToken.WinOpreateTemplete);
            CmdStrCu = "";
        }
        /// <summary>
        /// 取消消息执行函数
        /// </summary>
        private void BtnCancleCommandExcute()
        {
            // Sends the same message as confirm, with a payload of true. SubmitSign false is what
            // marks the outcome as cancelled.
            SubmitSign = false;
            Messenger.Default.Send<bool>(true, MessageToken.WinOpreateTemplete);
            CmdStrCu = "";
        }

        private void ListSelectChangedExcute(ListView listView)
        {

        }

        /// <summary>
        /// 导入导出的窗口初始化数据
        /// </summary>
        public void Refresh(string CmdStr)
        {
            // Resets all per-dialog state before setting the mode, so selections and pairs from an
            // earlier session do not carry over.
            if (PublicSet.cur_device == null) { return; }
            //获取设备的信息缓存数据,用于设备当前的窗口是否来自于当前模板数据
            SysBoxInfoCache syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            ImportSelectWins.Clear();
            ImportSelectAnalog.Clear();
            ImportSelectDigtal.Clear();
            ImportSelectCdown.Clear();
            SelectCustomTemps.Clear();
            ALLCustomTemps.Clear();
            leftToRightTemps.Clear();
            importNewTemps.Clear();
            CmdStrCu = CmdStr;
            switch (CmdStr)
            {
                case "Export":
                    TxtTitle = (string)Application.Current.FindResource("WindowDeviceTitleExport");
                    BtnContent = (string)Application.Current.FindResource("WindowDeviceSelectPath");
                    // In Export mode the left list gets only Customize templates, added as the
                    // cache's own objects without Clone.
                    foreach (Templete item in syscache.Templetes)
                    {
                        if (item.TempleteType == TempleteType.Customize)
                        {
                            ALLCustomTemps.Add(item);
                        }
                    }
                    break;
                case "Import":
                    // In Import mode the right list is filled with the slots, and the left list
                    // stays empty until a file is chosen.
                    InitRightView();
                    TxtTitle = (string)Application.Current.FindResource("WindowDeviceTitleImport");
                    BtnContent = (string)Application.Current.FindResource("WindowDeviceSelectFile");
                    break;
                // For any other command string the lists stay empty and the title and button text
                // are left unchanged.
                default:
                    break;
            }
            SubmitSign = false;
            TempFilePath = "";
        }

        /// <summary>
        /// 初始化右边显示的模板
        /// </summary>
        private void InitRightView()
        {
            // Builds one slot per ID from 0 to 15. The code relies on SelectCustomTemps being
            // empty on entry, so that index i is the slot just added; both callers clear it or
            // leave it empty first. A Customize template in the device cache with the same ID
            // replaces the placeholder, and if several match, the last one wins.
            if (PublicSet.cur_device == null) { return; }
            SysBoxInfoCache syscache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            for (int i = 0; i < 16; i++)
            {
                Templete temp = new Templete()
                {
                    TempleteID = (byte)i
                };
                SelectCustomTemps.Add(temp);
                for (int j = 0; j < syscache.Templetes.Count; j++)
                {
                    if (syscache.Templetes[j].TempleteType == TempleteType.Customize && syscache.Templetes[j].TempleteID == i)
                    {
                        SelectCustomTemps[i] = syscache.Templetes[j].Clone();
                    }
                }
            }
        }
    }
}
