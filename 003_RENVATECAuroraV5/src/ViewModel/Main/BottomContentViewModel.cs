/*
 * Backs the bottom bar: a message text and an integer alarm state, each raising change
 * notification, plus a command that opens the alarm log as a modal dialog. Before the dialog is
 * shown, the command gets the alarm log view model from the service locator and refreshes it.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RENVATEC.AuroraV5.View.SystemConfViews;
using RENVATEC.AuroraV5.ViewModel.SystemConf;

namespace RENVATEC.AuroraV5.ViewModel.Main
{
    public class BottomContentViewModel:ViewModelBase
    {
        private string _TxtMsg=string.Empty;
        public string TxtMsg
        {
            get { return _TxtMsg; }
            set { Set(ref _TxtMsg, value); }
        }

        private int _AlarmState;
        public int AlarmState
        {
            get { return _AlarmState; }
            set { Set(ref _AlarmState, value); }
        }

        public RelayCommand Btn_AlarmReportCommand { get; set; }
        public BottomContentViewModel()
        {
            Btn_AlarmReportCommand = new RelayCommand(Btn_AlarmReportCommandExcute);
        }

        private void Btn_AlarmReportCommandExcute()
        {
            WinAlarmLog winAlarmLog = new WinAlarmLog();
            WinAlarmLogViewModel WinAlarmLogvm = ServiceLocator.Current.GetInstance<WinAlarmLogViewModel>();
            // Refresh with no filter resets the range to the last 24 hours and reloads before
            // ShowDialog blocks this call.
            WinAlarmLogvm.Refresh();
            winAlarmLog.ShowDialog();
        }
    }
}
