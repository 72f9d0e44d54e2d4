/*
 * Loads alarm records from the SQLite AlarmInfo table into an observable collection for display,
 * newest first. Refresh builds the query. With no clause it resets BeginTime and EndTime to the
 * last 24 hours and filters on them; otherwise it appends the clause it is given. The date-changed
 * command builds such a clause from the current BeginTime and EndTime and passes it to Refresh.
 * Nothing loads while PublicSet has no current device.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.DAL;
using RENVATEC.Aurora.DAL.DataModel;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.View;

using RENVATEC.HDControl.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RENVATEC.AuroraV5.Common;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf
{
    public class WinAlarmLogViewModel : ViewModelBase
    {

        #region 属性、字段

        /// <summary>
        /// 日期框控制事件
        /// </summary>
        public RelayCommand<string> SelectedDateChangedCommand { get; set; }

        /// <summary>
        /// 告警信息
        /// </summary>
        public ObservableCollection<AlarmInfo> AlarmInfos { get; set; } = new ObservableCollection<AlarmInfo>();
        #endregion


        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _BeginTime = DateTime.Now.AddDays(-1);
        public DateTime BeginTime
        {
            get { return _BeginTime; }
            // MVVM Light's Set with broadcast false still raises PropertyChanged but sends no
            // PropertyChangedMessage through the Messenger.
            set { Set(ref _BeginTime, value, false); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime _EndTime = DateTime.Now;
        public DateTime EndTime
        {
            get { return _EndTime; }
            set { Set(ref _EndTime, value, false); }
        }

        #region 构造函数
        public WinAlarmLogViewModel()
        {
            SelectedDateChangedCommand = new RelayCommand<string>(SelectedDateChangedCommandExcute);

        }
        #endregion

        #region  方法

        /// <summary>
        /// 刷新信息，如果不传查询条件，则查询一天的数据
        /// </summary>
        public void Refresh(string StrSqlWhere = "")
        {
            string timeDataFormate = "yyyy-MM-dd HH:mm:ss";
            // With no current device the collection is left as it was, not even cleared.
            if (Common.PublicSet.cur_device != null)
            {
                AlarmInfos.Clear();

                string sql = "select * from AlarmInfo where 1=1";

                //按条件查询
                if (StrSqlWhere != "")
                {
                    // The clause is appended as is, so it must begin with " and " to follow "where
                    // 1=1".
                    sql = sql + StrSqlWhere;
                }
                else //默认查询一天的
                {
                    // Resetting the properties here also updates whatever is bound to them, so the
                    // shown range matches the default query.
                    BeginTime = DateTime.Now.AddDays(-1);
                    EndTime = DateTime.Now;
                    // SQL between is inclusive at both ends, so alarms exactly at either bound are
                    // included.
                    sql = sql + " and AlarmTime between '" + BeginTime.ToString(timeDataFormate) + "' and '" + EndTime.ToString(timeDataFormate) + "'";
                }


                // Sorting happens in memory after the query returns, by descending AlarmTime.
                var list = SQLiteDBHelper.Query<AlarmInfo>(sql).OrderByDescending(s => s.AlarmTime);


                foreach (var i in list)
                {
                    AlarmInfos.Add(i);
                }

            }

        }


        /// <summary>
        /// 选择日期。刷新查询
        /// </summary>
        private void SelectedDateChangedCommandExcute(string CmdStr)
        {
            string timeDataFormate = "yyyy-MM-dd HH:mm:ss";


            // Uses whatever BeginTime and EndTime hold when the command fires, with the same
            // format as the default query.
            string StrSqlWhere = " and AlarmTime between '" + BeginTime.ToString(timeDataFormate) + "' and '" + EndTime.ToString(timeDataFormate) + "'";
            Refresh(StrSqlWhere);

        }



        #endregion

    }
}
