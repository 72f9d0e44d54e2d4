/*
 * Builds, sizes and removes the clock elements on the layout canvas, and keeps their preview
 * artwork matched to their on-screen width. InitDigtalClock either creates a fresh digital or
 * countdown clock record from the current box's defaults, or re-fits a record passed in `o`; in
 * both cases the record is stored in the control's Tag. The control's size and margin are the
 * record's box coordinates multiplied by SizeScale. GetUISelfAdaption picks pre-rendered images by
 * control width and clock style, and UI_SelfAdaptionWallZoom applies it to every canvas child.
 * RemoveElement keeps the canvas children, the per-type lists and the property view models in step
 * when elements are deleted.
 */
namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
	using CommonServiceLocator;
	using RENVATEC.Aurora.Core.Entity;
	using RENVATEC.AuroraV5.Common;
	using RENVATEC.AuroraV5.ViewModel.Temp;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	/// <summary>
	/// MyCanvasControl.xaml 的交互逻辑
	/// </summary>
	public partial class MyCanvasControl : UserControl
	{
		/// <summary>
		/// 初始化数字时钟和数字倒计时
		/// </summary>
		/// <param name="real_rect">下发盒子屏幕的区域数据</param>
		/// <param name="type">类型名称</param>
		/// <param name="o">源数据</param>
		/// <param name="myclock">传入MyDigtalClockControl实体时修改源数据用</param>
		/// <param name="isRefresh">刷新数据显示 使用</param>
		/// <returns></returns>
		MyDigtalClockControl InitDigtalClock(Rect real_rect, ElementTypeEunm type, object o = null, MyDigtalClockControl myclock = null, bool isRefresh = false)
		{
			// A new control is always built, but it is replaced by `myclock` when one is given.
			MyDigtalClockControl mclook = new MyDigtalClockControl();
			// Handlers are attached only to controls created here, so a control passed back in for
			// re-fitting does not get a second set of subscriptions.
			if (myclock != null)
			{
				mclook = myclock;
			}
			else
			{
				mclook.Evt_Full += Evt_Full;
				mclook.Evt_ExTend += Evt_ExTend;
				mclook.Evt_Scaling += Evt_Scaling;
				mclook.Evt_Restore += Evt_Restore;
				mclook.Evt_Close += Evt_Close;
			}

			// Runs before any size below is multiplied by SizeScale.
			GetRealSize();
			// Box settings are looked up by the current device's BoxIP; only the new-element
			// branch reads its default clock settings.
			var boxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
			// An existing record becomes the Tag. Unless this is a refresh, its stored rectangle
			// is overwritten from `real_rect`.
			if (o != null)
			{
				mclook.Tag = o;
				switch (type)
				{
					case ElementTypeEunm.CursorArrow:
						break;
					case ElementTypeEunm.ISWindow:
						break;
					case ElementTypeEunm.AnalogClock:
						break;
					case ElementTypeEunm.DigtalClock:
						// `o` must be a DigtalClock when `type` is DigtalClock, because the result
						// of the `as` cast is used without a null check.
						DigtalClock dclock = mclook.Tag as DigtalClock;
						if (isRefresh)
						{
							// On refresh the record's stored coordinates are left alone here, and
							// the control returned by GetInitSuitableRect is cast back and used
							// from here on.
							mclook = (MyDigtalClockControl)GetInitSuitableRect(mclook, real_rect);
						}
						else
						{
							// `real_rect` is replaced by the fitted rectangle, and this same value
							// positions the control through Margin at the end of the method.
							real_rect = GetSuitableRect(real_rect, 0.26);
							// The record keeps box coordinates truncated to int, and the control's
							// size is derived from those ints. For example, a fitted width of
							// 480.7 is stored as 480, and with SizeScale 0.5 the control becomes
							// 240 wide.
							dclock.ClockWidth = (int)real_rect.Width;
							dclock.ClockHeight = (int)real_rect.Height;
							dclock.ClockTop = (int)real_rect.Y;
							dclock.ClockLeft = (int)real_rect.X;
							mclook.Height = dclock.ClockHeight * SizeScale;
							mclook.Width = dclock.ClockWidth * SizeScale;
						}
						// Must come after Width is set, because the preview image is chosen by the
						// control's width.
						GetUISelfAdaption(mclook);
						mclook.Foreground = new SolidColorBrush(Colors.Red);
						mclook.ClockName = dclock.ClockName;
						// 时钟名称开关：0-关 1-开
						if (dclock.ClockNameSwitch == 0)
						{
							// A zero-height name row hides the clock name. Otherwise the row takes
							// 15% of the control height, so a control 100 high gets a 15-high name
							// row.
							mclook.NameGridLength = new GridLength(0);
						}
						else
						{
							mclook.NameGridLength = new GridLength(0.15 * mclook.Height);
						}
						// The font is derived from the control's scaled height, not from the
						// record's box height.
						mclook.FontSize = GetFontSize(mclook.Height, ElementTypeEunm.DigtalClock);
						break;
					case ElementTypeEunm.CountdownClock:
						// Mirrors the digital branch, but requires `o` to be a CountdownClock.
						CountdownClock cclock = mclook.Tag as CountdownClock;
						if (isRefresh)
						{
							mclook = (MyDigtalClockControl)GetInitSuitableRect(mclook, real_rect);
						}
						else
						{
							real_rect = GetSuitableRect(real_rect, 0.26);
							cclock.ClockWidth = (int)real_rect.Width;
							cclock.ClockHeight = (int)real_rect.Height;
							cclock.ClockTop = (int)real_rect.Y;
							cclock.ClockLeft = (int)real_rect.X;
							mclook.Height = cclock.ClockHeight * SizeScale;
							mclook.Width = cclock.ClockWidth * SizeScale;
						}
						GetUISelfAdaption(mclook);
						mclook.Foreground = new SolidColorBrush(Colors.Red);
						mclook.ClockName = cclock.ClockName;
						// 时钟名称开关：0-关 1-开
						if (cclock.ClockNameSwitch == 0)
						{
							mclook.NameGridLength = new GridLength(0);
						}
						else
						{
							mclook.NameGridLength = new GridLength(0.15 * mclook.Height);
						}
						mclook.FontSize = GetFontSize(mclook.Height, ElementTypeEunm.CountdownClock);
						break;
					default:
						break;
				}
			}
			else
			{
				// No record was passed, so a new one is created from the box defaults and given
				// the next order index.
				switch (type)
				{
					case ElementTypeEunm.DigtalClock:
						// 初始化数字时钟数据
						byte digtalindex = (byte)GetOrderIndex(DigtalClocks);
						mclook.Tag = new DigtalClock
						{
							ClockID = digtalindex,
							ClockName = string.Format("Clock {0}", digtalindex + 1),
							ClockNameSwitch = boxInfo.default_DigtalClock.ClockNameSwitch,
							Layer = this.iSWindows.Count + 1,
							ClockMode = boxInfo.default_DigtalClock.ClockMode,
							Clock_OffsetHour = boxInfo.default_DigtalClock.Clock_OffsetHour,
							Clock_OffsetMinute = boxInfo.default_DigtalClock.Clock_OffsetMinute,
							Clock_OffsetSecond = boxInfo.default_DigtalClock.Clock_OffsetSecond
						};
						// Coordinates are written after the object initializer, because the
						// rectangle is only fitted at this point.
						DigtalClock digC = mclook.Tag as DigtalClock;
						// 按照1920*1080 撑满计算比例
						real_rect = GetSuitableRect(real_rect, 0.26);
						digC.ClockWidth = (int)real_rect.Width;
						digC.ClockHeight = (int)real_rect.Height;
						digC.ClockTop = (int)real_rect.Top;
						digC.ClockLeft = (int)real_rect.Left;
						{
							// A starting image is set only for modes 0 and 5; any other mode
							// leaves ImageSources unset. GetUISelfAdaption is not called in this
							// branch, so the image stays until a later adaption pass.
							if (digC.ClockMode == 0)
							{
								mclook.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock.png"));
							}
							else if (digC.ClockMode == 5)
							{
								mclook.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-01-125x57.jpg"));
							}
						}
						mclook.Height = digC.ClockHeight * SizeScale;
						mclook.Width = digC.ClockWidth * SizeScale;
						mclook.Foreground = new SolidColorBrush(Colors.Red);
						mclook.ClockName = digC.ClockName;
						// 时钟名称开关：0-关 1-开
						if (digC.ClockNameSwitch == 0)
						{
							mclook.NameGridLength = new GridLength(0);
						}
						else
						{
							mclook.NameGridLength = new GridLength(0.15 * mclook.Height);
						}
						mclook.FontSize = GetFontSize(mclook.Height, ElementTypeEunm.DigtalClock);
						break;
					case ElementTypeEunm.CountdownClock:
						// The rectangle is fitted before the record is built, so the initializer
						// below can take the coordinates directly.
						byte countindex = (byte)GetOrderIndex(CountdownClocks);
						// 按照1920*1080 撑满计算比例
						real_rect = GetSuitableRect(real_rect, 0.26);
						// The default target is the box's system time plus 24 hours. A nonzero
						// ClockYear in the box's default countdown replaces it with that exact
						// date and time, and DateTime's constructor throws if those stored fields
						// do not form a valid date.
						DateTime dt = boxInfo.SysConfig.BoxSysTime.AddHours(24);
						if (boxInfo.default_CountdownClock.ClockYear != 0)
						{
							var Clock = boxInfo.default_CountdownClock;
							dt = new DateTime(Clock.ClockYear, Clock.ClockMonth, Clock.ClockDay, Clock.ClockHour, Clock.ClockMinute, Clock.ClockSecond);
						}
						mclook.Tag = new CountdownClock
						{
							ClockID = countindex,
							ClockName = string.Format("Clock {0}", countindex + 1),
							ClockNameSwitch = boxInfo.default_CountdownClock.ClockNameSwitch,
							ClockLeft = (int)real_rect.Left,
							ClockTop = (int)real_rect.Top,
							ClockWidth = (int)real_rect.Width,
							ClockHeight = (int)real_rect.Height,
							Layer = iSWindows.Count + 1,
							ClockYear = dt.Year,
							ClockMonth = dt.Month,
							ClockDay = dt.Day,
							ClockHour = dt.Hour,
							ClockMinute = dt.Minute,
							ClockSecond = dt.Second
						};
						// Countdown clocks start with a single fixed image, whatever their size.
						mclook.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock.png"));
						CountdownClock counC = mclook.Tag as CountdownClock;
						mclook.Height = counC.ClockHeight * SizeScale;
						mclook.Width = counC.ClockWidth * SizeScale;
						mclook.Foreground = new SolidColorBrush(Colors.Red);
						mclook.ClockName = counC.ClockName;
						// 时钟名称开关：0-关 1-开
						if (counC.ClockNameSwitch == 0)
						{
							mclook.NameGridLength = new GridLength(0);
						}
						else
						{
							mclook.NameGridLength = new GridLength(0.15 * mclook.Height);
						}
						mclook.FontSize = GetFontSize(mclook.Height, ElementTypeEunm.CountdownClock);
						break;
					case ElementTypeEunm.CursorArrow:
						break;
					case ElementTypeEunm.ISWindow:
						break;
					case ElementTypeEunm.AnalogClock:
						break;
					default:
						break;
				}
			}
			// On refresh, the margin uses `real_rect` as passed in, because only the non-refresh
			// paths replace it with the fitted rectangle.
			mclook.Margin = new Thickness(real_rect.Left * SizeScale, real_rect.Top * SizeScale, 0, 0);
			return mclook;
		}

		/// <summary>
		/// 根据元素高度 获取字体大小
		/// </summary>
		int GetFontSize(double height, ElementTypeEunm elementType)
		{
			// Returns 1 for a zero or negative height, and for element types that have no factor.
			// Otherwise the result is height × factor ÷ FontFamily.LineSpacing, truncated and
			// floored at 1. For example, height 200 with LineSpacing 1.2 gives 200 × 0.15 ÷ 1.2 =
			// 25 for a digital clock.
			int size = 1;
			if (height > 0)
			{
				switch (elementType)
				{
					case ElementTypeEunm.AnalogClock:
						size = (int)(height * 0.08 / this.FontFamily.LineSpacing);
						break;
					case ElementTypeEunm.DigtalClock:
						size = (int)(height * 0.15 / this.FontFamily.LineSpacing);
						break;
					case ElementTypeEunm.CountdownClock:
						size = (int)(height * 0.15 / this.FontFamily.LineSpacing);
						break;
					case ElementTypeEunm.CursorArrow:
						break;
					case ElementTypeEunm.ISWindow:
						break;
					default:
						break;
				}
				if (size < 1)
				{
					size = 1;
				}
			}
			return size;
		}

		/// <summary>
		/// 将时间加分钟
		/// </summary>
		/// <param name="timenow">已知的时间</param>
		/// <param name="minutef">加的分钟</param>
		/// <returns></returns>
		DateTime GetDateTimefuture(DateTime timenow, int hourf, int minutef)
		{
			// Adds hours and minutes by hand, carrying each field at most once, and leaves seconds
			// unchanged.
			int year = timenow.Year;
			int month = timenow.Month;
			int day = timenow.Day;
			int hour = timenow.Hour;
			int minute = timenow.Minute;
			int second = timenow.Second;
			minute = minute + minutef;
			hour += hourf;
			// Only one hour is carried, so this path relies on minute + minutef staying below 120.
			// For example, 23:50 plus 20 minutes gives minute 70, which becomes 10; hour 24 then
			// becomes 0 with day + 1.
			if (minute >= 60)
			{
				minute = minute - 60;
				hour = hour + 1;
			}
			if (hour >= 24)
			{
				hour = hour - 24;
				day = day + 1;
				// Month lengths come from this table. February is 29 days when the year is
				// divisible by 4 and 28 otherwise, and the year only advances when a 31-day month
				// rolls past 12.
				switch (month)
				{
					case 1:
					case 3:
					case 5:
					case 7:
					case 8:
					case 10:
					case 12:
						if (day > 31)
						{
							day = day - 31;
							month = month + 1;
							if (month > 12)
							{
								month = 1;
								year = year + 1;
							}
						}
						break;
					case 2:
						if (year % 4 == 0)
						{
							if (day > 29)
							{
								day = day - 29;
								month = month + 1;
							}
						}
						else
						{
							if (day > 28)
							{
								day = day - 28;
								month = month + 1;
							}
						}
						break;
					default:
						if (day > 30)
						{
							day = day - 30;
							month = month + 1;
						}
						break;
				}
			}
			// DateTime's constructor throws if any carried field is still out of range, such as an
			// hour that stays at 24 or above after its single carry.
			timenow = new DateTime(year, month, day, hour, minute, second);
			return timenow;
		}

		/// <summary>
		/// 删除某元素
		/// </summary>
		/// <param name="IsAll"></param>
		public void RemoveElement(bool IsAll = false)
		{
			// All four property view models are resolved up front, because the remove-all path
			// resets every one of them.
			MyWindowPropertyViewModel wvm = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
			MyAnalogClockPropertyViewModel amvm = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
			MyDigtalClockPropertyViewModel dmvm = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
			MyCdownPropertyViewModel cmvm = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
			// Single removal tests SelectElementInfo against each control type in turn. For each
			// match it removes the data record from its list and the control from the canvas, then
			// calls Init on the matching view model.
			if (!IsAll)
			{
				MyWindowControl window = SelectElementInfo as MyWindowControl;
				if (window != null)
				{
					this.iSWindows.Remove(window.CurWinInfo);
					this.thisCanvas.Children.Remove(window);
					wvm.Init();
				}

				MyAnalogClockControl analogclock = SelectElementInfo as MyAnalogClockControl;
				if (analogclock != null)
				{
					AnaLogClocks.Remove(analogclock.CurAnaLogInfo);
					this.thisCanvas.Children.Remove(analogclock);
					amvm.Init();
				}
				MyDigtalClockControl digclock = SelectElementInfo as MyDigtalClockControl;
				if (digclock != null)
				{
					// A digital clock control carries either kind of record, so its Tag decides
					// which list and which view model are affected.
					if (digclock.Tag is DigtalClock)
					{
						DigtalClocks.Remove((DigtalClock)digclock.Tag);
						dmvm.Init();
					}
					else if (digclock.Tag is CountdownClock)
					{
						CountdownClocks.Remove((CountdownClock)digclock.Tag);
						cmvm.Init();
					}
					this.thisCanvas.Children.Remove(digclock);
				}
				// Cleared even when nothing matched, so no stale selection survives the call.
				SelectElementInfo = null;
			}
			else
			{
				// 多次删除
				List<UIElement> list = new List<UIElement>();
				// Children that are not windows or clocks are collected first. The canvas is then
				// cleared and refilled with them, which avoids changing Children while it is being
				// enumerated.
				foreach (UIElement u in thisCanvas.Children)
				{
					if (!(u is MyWindowControl) &&
						!(u is MyDigtalClockControl) &&
						!(u is MyAnalogClockControl))
					{
						list.Add(u);
					}
				}
				thisCanvas.Children.Clear();
				foreach (UIElement u in list)
				{
					thisCanvas.Children.Add(u);
				}
				// The data lists are emptied to match the canvas, which now holds no window or
				// clock controls.
				iSWindows.Clear();
				AnaLogClocks.Clear();
				DigtalClocks.Clear();
				CountdownClocks.Clear();

				wvm.Init();
				amvm.Init();
				dmvm.Init();
				cmvm.Init();
			}
		}

		/// <summary>
		/// 事件框 元素自适应窗口缩放
		/// </summary>
		public void UI_SelfAdaptionWallZoom()
		{
			// Re-picks the artwork of every canvas child after the canvas scale changes; children
			// of other types fall through GetUISelfAdaption unchanged.
			for (int i = 0; i < this.thisCanvas.Children.Count; i++)
			{
				GetUISelfAdaption(this.thisCanvas.Children[i]);
			}
		}

		/// <summary>
		/// 元素自适应窗口缩放
		/// </summary>
		/// <param name="obj"></param>
		public void GetUISelfAdaption(object obj)
		{
			// Window controls are matched here but get no adaption.
			if (obj is MyWindowControl)
			{
			}
			else if (obj is MyAnalogClockControl)
			{
				MyAnalogClockControl cur = obj as MyAnalogClockControl;
				// Analog clocks up to 512 wide use the 256-pixel image set, and wider ones use the
				// 512-pixel set. Styles other than 0 and 1 keep their current images.
				if (cur.Width <= 512)
				{
					switch (cur.CurAnaLogInfo.ClockStyle)
					{
						case 0:
							cur.Clock_Plate = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_type0_256.png"));
							cur.Clock_h = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_h_type0_256.png"));
							cur.Clock_m = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_m_type0_256.png"));
							cur.Clock_s = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_s_type0_256.png"));
							cur.Clock_dot = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_dot_type0_256.png"));
							break;
						case 1:
							cur.Clock_Plate = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_type1_256.png"));
							cur.Clock_h = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_h_type1_256.png"));
							cur.Clock_m = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_m_type1_256.png"));
							cur.Clock_s = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_s_type0_256.png"));
							cur.Clock_dot = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_dot_type1_256.png"));
							break;
						default:
							break;
					}
				}
				else if (cur.Width > 512)
				{
					switch (cur.CurAnaLogInfo.ClockStyle)
					{
						case 0:
							cur.Clock_Plate = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_type0_512.png"));
							cur.Clock_h = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_h_type0_512.png"));
							cur.Clock_m = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_m_type0_512.png"));
							cur.Clock_s = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_s_type0_512.png"));
							cur.Clock_dot = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_dot_type0_512.png"));
							break;
						case 1:
							cur.Clock_Plate = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_type1_512.png"));
							cur.Clock_h = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_h_type1_512.png"));
							cur.Clock_m = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_m_type1_512.png"));
							cur.Clock_s = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_s_type0_512.png"));
							cur.Clock_dot = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_dot_type1_512.png"));
							break;
						default:
							break;
					}
				}
			}
			else if (obj is MyDigtalClockControl)
			{
				MyDigtalClockControl cur = obj as MyDigtalClockControl;
				if (cur.Tag is DigtalClock)
				{
					DigtalClock digclock = cur.Tag as DigtalClock;
					// Digital artwork is chosen by width band: up to 125, up to 400, up to 800,
					// and above 800. A 300-wide mode-0 clock, for example, gets the 250x115 image.
					// Modes other than 0 and 5 are left unchanged.
					if (digclock.ClockMode == 0)
					{
						if (cur.Width <= 125)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-01-125x57.jpg"));
						}
						else if (cur.Width > 125 && cur.Width <= 400)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-02-250x115.jpg"));
						}
						else if (cur.Width > 400 && cur.Width <= 800)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-03-500x230.jpg"));
						}
						else if (cur.Width > 800)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-04-1000x460.jpg"));
						}
					}
					else if (digclock.ClockMode == 5)
					{
						if (cur.Width <= 125)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-01-125x57.jpg"));
						}
						else if (cur.Width > 125 && cur.Width <= 400)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-02-250x115.jpg"));
						}
						else if (cur.Width > 400 && cur.Width <= 800)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-03-500x230.jpg"));
						}
						else if (cur.Width > 800)
						{
							cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-04-1000x460.jpg"));
						}
					}
				}
				else if (cur.Tag is CountdownClock)
				{
					// Countdown clocks use the same width bands as digital clocks, without any
					// mode check.
					if (cur.Width <= 125)
					{
						cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-01-125x27.jpg"));
					}
					else if (cur.Width > 125 && cur.Width <= 400)
					{
						cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-02-250x115.jpg"));
					}
					else if (cur.Width > 400 && cur.Width <= 800)
					{
						cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-03-500x230.jpg"));
					}
					else if (cur.Width > 800)
					{
						cur.ImageSources = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-04-1000x460.jpg"));
					}
				}
			}
		}
	}
}
