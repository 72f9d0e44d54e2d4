/*
 * Static, stateless helpers: field-by-field date arithmetic, a font size estimate, an IPv4 text
 * check, snapping a rectangle to multiples of 4, and copying an ISWindow. GetDateTimefuture adds a
 * non-negative offset in seconds, minutes and hours, while GetDateTimeInterval also accepts
 * negative parts. Both carry from seconds to minutes to hours to days, then resolve day overflow
 * by the month's length before building the result with the DateTime constructor.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Text.RegularExpressions;
using System.Windows;

namespace RENVATEC.AuroraV5.Common
{
    public static class GeneralUtil_Bn
    {
        ///  <summary>
        /// 得到一个未来的时间
        ///  </summary>
        ///  <param name="timenow"></param>
        ///  <param name="hourf"></param>
        ///  <param name="minutef"></param>
        ///  <param name="s"></param>
        ///  <returns></returns>
        public static DateTime GetDateTimefuture(DateTime timenow,int hourf, int minutef,int s)
        {
            ///年
            int year = timenow.Year;
            ///月
            int month = timenow.Month;
            ///天
            int day = timenow.Day;
            ///时
            int hour = timenow.Hour;
            ///点
            int min = timenow.Minute;
            ///秒
            int sec = timenow.Second;
            // Each field carries at most once, so s and minutef are expected to stay below 60 and
            // hourf below 24. For example, second 50 plus s 20 gives 70, which becomes 10 with one
            // extra minute, while s 130 leaves 120 seconds and makes the constructor below throw
            // ArgumentOutOfRangeException.
            sec += s;
            if(sec>=60)
            {
                sec -= 60;
                min++;
            }
            min += minutef;
            if(min>=60)
            {
                min -= 60;
                hour++;
            }
            hour += hourf;
            if(hour>=24)
            {
                hour -= 24;
                day++;
            }
            // A day past the month's end moves to day 1 of the next month. For example, hour 23
            // plus hourf 1 on day 31 of month 1 gives hour 0 and day 32, which the 31-day branch
            // turns into day 1 of month 2. Month 12, day 32 becomes month 1, day 1 of the next
            // year.
            switch(month)
            {
                //大月
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    if(day > 31)
                    {
                        day -= 31;
                        month++;
                        if(month > 12)
                        {
                            month= 1;
                            year++;
                        }
                    }
                    break;
                //小月
                case 4:
                case 6:
                case 9:
                case 11:
                    if(day > 30)
                    {
                        day -= 30;
                        month++;
                    }
                    break;
                //二月
                case 2:
                    // Years divisible by 4 get a 29-day February, and all other years get 28 days.
                    if (year % 4 == 0)
                    {
                        if (day > 29)
                        {
                            day -= 29;
                            month++;
                        }
                    }
                    else if (day > 28)
                    {
                        day -= 28;
                        month++;
                    }
                    break;
            }
            if (month > 12)
            {
                month -= 12;
                year++;
            }
            timenow = new DateTime(year, month, day, hour, min, sec);
            return timenow;
        }
        /// <summary>
        /// 获取时间片段间
        /// </summary>
        /// <param name="timenow"></param>
        /// <param name="hourf"></param>
        /// <param name="minutef"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeInterval(DateTime timenow, int hourf, int minutef, int s)
        {
            ///年
            int year = timenow.Year;
            ///月
            int month = timenow.Month;
            ///天
            int day = timenow.Day;
            ///时
            int hour = timenow.Hour;
            ///点
            int min = timenow.Minute;
            ///秒
            int sec = timenow.Second;
            // Offsets may be negative here. For example, second 10 with s -20 gives -10, which
            // borrows a minute to become 50, and each field still borrows or carries at most once.
            sec += s;
            if (sec < 0)
            {
                sec += 60;
                min--;
            }
            if (sec >= 60)
            {
                sec -= 60;
                min++;
            }
            min += minutef;
            if (min < 0)
            {
                min += 60;
                hour--;
            }
            if (min >= 60)
            {
                min -= 60;
                hour++;
            }
            // Example: 00:10:00 on day 1 of month 3 with minutef -20 gives minute -10. That
            // becomes minute 50 and hour -1, then hour 23 and day 0, which the switch below
            // resolves to the last day of February.
            hour += hourf;
            if (hour < 0)
            {
                hour += 24;
                day--;
            }
            if (hour >= 24)
            {
                hour -= 24;
                day++;
            }
            switch (month)
            {
                //大月
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    if (day > 31)
                    {
                        day -= 31;
                        month++;
                        if (month > 12)
                        {
                            month = 1;
                            year++;
                        }
                    }
                    if (day <= 0)
                    {
                        // Day 0 takes the length of the preceding month. Month 1 steps back to day
                        // 31 of month 12 in the previous year, and month 3 steps back to February
                        // with 29 or 28 days. Months 5, 7, 10 and 12 step back to 30-day months,
                        // and month 8 steps back to day 31 of month 7.
                        if (month == 1)
                        {
                            day = 31;
                            month = 12;
                            year--;
                        }
                        else if (month == 3)
                        {
                            if (year % 4 == 0)
                            {
                                day = 29;
                                month = 2;
                            }
                            else
                            {
                                day = 28;
                                month = 2;
                            }
                        }
                        else if (month == 5)
                        {
                            day = 30;
                            month = 4;
                        }
                        else if (month == 7)
                        {
                            day = 30;
                            month = 6;
                        }
                        else if (month == 8)
                        {
                            day = 31;
                            month = 7;
                        }
                        else if (month == 10)
                        {
                            day = 30;
                            month = 9;
                        }
                        else if (month == 12)
                        {
                            day = 30;
                            month = 11;
                        }
                    }
                    break;
                //二月
                case 2:
                    // Day 0 in February becomes day 31 of month 1 in the same year.
                    if (year % 4 == 0)
                    {
                        if (day <= 0)
                        {
                            day = 31;
                            month = 1;
                        }
                        else if (day > 29)
                        {
                            day -= 29;
                            month++;
                        }
                    }
                    else
                    {
                        if (day <= 0)
                        {
                            day = 31;
                            month = 1;
                        }
                        else if (day > 28)
                        {
                            day -= 28;
                            month++;
                        }
                    }
                    break;
                //小月
                case 4:
                case 6:
                case 9:
                case 11:
                    // Each 30-day month is preceded by a 31-day month, so day 0 becomes day 31 of
                    // the month before.
                    if (day <= 0)
                    {
                        if (month == 4)
                        {
                            day = 31;
                            month = 3;
                        }
                        else if (month == 6)
                        {
                            day = 31;
                            month = 5;
                        }
                        else if (month == 9)
                        {
                            day = 31;
                            month = 8;
                        }
                        else if (month == 11)
                        {
                            day = 31;
                            month = 10;
                        }
                    }
                    else
                    {
                        // With a single-day carry the only possible overflow is day 31, so setting
                        // day 1 gives the same result as subtracting 30.
                        if (day > 30)
                        {
                            day = 1;
                            month++;
                        }
                    }
                    break;
            }
            if (month > 12)
            {
                month = 1;
                year++;
            }
            timenow = new DateTime(year, month, day, hour, min, sec);
            return timenow;
        }

        /// <summary>
        /// 根据字符串长度及区域大小，返回字号大小
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static double GetFontSizeOptimum(string content, double width, double height, double LineSpacing, int model)
        {
            double LenItem = 12;

            // The size is height divided by LineSpacing, scaled by 1.54 when model is 0 and by
            // 1.58 for any other model. Height 100 with LineSpacing 2 gives 77 or 79, and a
            // LineSpacing of 0 gives infinity or NaN rather than an exception.
            if (model == 0)
            {
                LenItem = height / LineSpacing * 1.54;
            }
            else
            {
                //如果是文本区域，以总高度的1倍行距，计算出各行字号
                LenItem = height / LineSpacing * 1.58;
            }
            return LenItem;
        }
      
        /// <summary>
        /// 正确的ip地址
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsCorrectIP(string ip)
        {
            // Requires exactly four dot-separated octets, each from 0 to 255 with one to three
            // digits, anchored at both ends. An octet of 256, a fifth part or surrounding spaces
            // fail, while leading zeros such as 010 pass, and a null ip makes Regex.IsMatch throw
            // ArgumentNullException.
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }

        /// <summary>
        /// 按设置分辨率模式 整除参数
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="display_mode"></param>
        /// <returns></returns>
        public static Rect ExactDivision(Rect rect, int display_mode)
        {
            //x 整除 4
            var modx = rect.X % 4;
            // X, Y and Width drop their remainder modulo 4, so 10.5 becomes 8 and 13 becomes 12. A
            // negative remainder keeps its sign, so -5 becomes -4. Rect is a struct, so the caller
            // sees the change only through the return value.
            if (modx != 0)
            {
                rect.X = rect.X - modx;
            }

            var mody = rect.Y % 4;
            if (mody != 0)
            {
                rect.Y = rect.Y - mody;
            }

            var modwidth = rect.Width % 4;
            if (modwidth != 0)
            {
                rect.Width = rect.Width - modwidth;
            }

            // Modes 0 and 1 replace Height with an even value derived from the snapped width.
            // Width 100 gives 25*1.5 = 37.5, which rounds away from zero to 38, then (38-1)*2+2 =
            // 76 in mode 0. In mode 1 it gives 25*1.125 = 28.125, which rounds to 28 and yields
            // 56. Mode 2 only drops an odd unit, so 75 becomes 74, and any other mode leaves
            // Height unchanged.
            switch (display_mode)
            {
                case 0:
                    rect.Height = (Math.Round(rect.Width / 4 * (12.0 / 8.0), MidpointRounding.AwayFromZero) - 1) * 2 + 2;
                    break;
                case 1:
                    rect.Height = (Math.Round(rect.Width / 4 * (9.0 / 8.0), MidpointRounding.AwayFromZero) - 1) * 2 + 2;
                    break;
                case 2:
                    rect.Height = rect.Height - rect.Height % 2;
                    break;
            }
            return rect;
        }

        /// <summary>
        /// 克隆一个窗口(返回一个新实例)
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static ISWindow CloneWindow(ISWindow window)
        {
            // A null window yields null rather than an exception.
            if (window == null)
            {
                return null;
            }
            else
            {
                // Scalar properties are copied, while AlarmSwitch, BorderRelation and UmdRelation
                // are duplicated through their Clone methods, so the copy does not share those
                // objects. Each of the three must be non-null, or this initializer throws
                // NullReferenceException.
                return new ISWindow()
                {
                    WinID = window.WinID,
                    ISID = window.ISID,
                    WinName = window.WinName,
                    WinLeft = window.WinLeft,
                    WinHeight = window.WinHeight,
                    Layer = window.Layer,
                    WinTop = window.WinTop,
                    WinWidth = window.WinWidth,


                    AlarmSwitch = (WinAlarmSwithState)window.AlarmSwitch.Clone(),
                    AudioSwitch = window.AudioSwitch,
                    BorderRelation = (BorderRelation)window.BorderRelation.Clone(),
                    BorderSwitch = window.BorderSwitch,
                    DisplayMode = window.DisplayMode,
                    LeftTally = window.LeftTally,
                    OsdMode = window.OsdMode,
                    RightTally = window.RightTally,
                    TempleteID = window.TempleteID,
                    UmdRelation = (UmdRelation)window.UmdRelation.Clone(),
                    UmdSwith = window.UmdSwith,
                    SelfAdaption = window.SelfAdaption,
                    ScalePlateSwitch = window.ScalePlateSwitch

                };

            }

        }
    }
}
