/*
 * Backs the split-window dialog by holding the row count, column count and alignment the user
 * picks. The constructor and InitRefresh set these to one row, one column and left alignment. On
 * confirm it checks that the canvas can take the new windows. Confirm and cancel both send the
 * WinSplitClose message, and SubmitSign tells the listener whether to apply the split.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RENVATEC.Aurora.Core;
using GalaSoft.MvvmLight.Messaging;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    public class WinSplitModel : ViewModelBase
    {
        public bool SubmitSign = false;

        public RelayCommand BtnSureCommand { get; set; }
        public RelayCommand BtnCancleCommand { get; set; }

        private int _RowNumber;

        public int RowNumber
        {
            get
            {
                return _RowNumber;
            }
            set
            {
                Set(ref _RowNumber, value);
            }
        }

        private int _ColNumber;

        public int ColNumber
        {
            get
            {
                return _ColNumber;
            }
            set
            {
                Set(ref _ColNumber, value);
            }
        }
        private bool _alignLeft;

        public bool AlignLeft
        {
            get
            {
                return _alignLeft;
            }
            set
            {
                Set(ref _alignLeft, value);
            }
        }
        private bool _alignCenter;

        public bool AlignCenter
        {
            get
            {
                return _alignCenter;
            }
            set
            {
                Set(ref _alignCenter, value);
            }
        }

        /// <summary>
        /// Canvas the capacity check runs against; when it is null, the check is skipped and
        /// confirm always succeeds.
        /// </summary>
        public MyCanvasControl myCanvasControl;

        public WinSplitModel()
        {
            BtnSureCommand = new RelayCommand(BtnSureCommandExcute);
            BtnCancleCommand = new RelayCommand(BtnCancleCommandExcute);

            RowNumber = 1;
            ColNumber = 1;

            AlignLeft = true;
            AlignCenter = false;
        }

        /// <summary>
        /// Applies the constructor's defaults and also clears SubmitSign, so a reused instance
        /// starts like a new one.
        /// </summary>
        public void InitRefresh()
        {
            SubmitSign = false;

            RowNumber = 1;
            ColNumber = 1;

            AlignLeft = true;
            AlignCenter = false;
        }

        private void BtnCancleCommandExcute()
        {
            SubmitSign = false;
            Messenger.Default.Send<bool>(true, MessageToken.WinSplitClose);
        }

        private void BtnSureCommandExcute()
        {
            // The current window count plus rows × columns, minus one, must not exceed
            // MaxWinCount. For example, 10 windows and a 2 × 3 split give 15, which passes with a
            // maximum of 15 and fails with 14.
            if (myCanvasControl!=null && (myCanvasControl.iSWindows.Count + RowNumber * ColNumber - 1) > myCanvasControl.MaxWinCount)
            {
                List<ISWindow> iSWindows = new List<ISWindow>();
                var outsize = myCanvasControl.GetRealSize();
                // Windows whose left edge is at or past the real canvas width count as lying
                // outside it. If any exist, the error reports how many; otherwise the other error
                // message is shown.
                foreach (var window in myCanvasControl.iSWindows)
                {
                    if (window.WinLeft >= outsize.Width)
                    {
                        iSWindows.Add(window);
                    }
                }

                if (iSWindows.Count > 0)
                {
                    MessageBox.Error(string.Format(Application.Current.Resources["MsgCanvasWinOutError"].ToString(), iSWindows.Count));
                    return;
                }
                else
                {
                    MessageBox.Error(Application.Current.Resources["MsgCanvasWinMoreError"].ToString());
                    return;
                }
            }

            SubmitSign = true;
            Messenger.Default.Send<bool>(true, MessageToken.WinSplitClose);
        }
    }
}
