/*
 * Sizes and positions the elements on the layout canvas (video windows, analog clocks and digital
 * clocks) and draws each window's audio level bars and overlay margins. Canvas code works in real
 * coordinates, scaled by SizeScale when applied to the WPF controls. InitWindowInfo and
 * InitAnalogClock build or reuse a control and fill its model from the caller or from the device
 * defaults in the box cache. They then either scale a stored rect directly (refresh) or fit a new
 * one through GetSuitableRect. For windows, SetWindowAudioTable runs before RefreshWindowsOSDMode;
 * both read the same input source channel flags from the cache.
 */
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
	/// <summary>
	/// MyCanvasControl.xaml 的交互逻辑
	/// </summary>
	public partial class MyCanvasControl : UserControl
	{
		public void RefreshwindowsAudioTable(String ISID)
		{
			// int.Parse throws on a non-numeric id, so callers must pass the numeric input source
			// id as text.
			int i = int.Parse(ISID);
			// Every window bound to this source is redrawn, not just the first, since several
			// windows can show the same input.
			foreach (object child in thisCanvas.Children)
			{
				if (child is MyWindowControl)
				{
					MyWindowControl myWindow = child as MyWindowControl;
					if (myWindow.CurWinInfo.ISID == i)
					{
						SetWindowAudioTable(myWindow);
					}
				}
			}
		}

		private void SetWindowAudioTable(MyWindowControl myWindow)
		{
			// The input source comes from the cache of the current device. If no source has the
			// window's ISID, a new InputSource remains and its channel flags decide what is drawn.
			SysBoxInfoCache sysBoxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
			InputSource input = new InputSource();
			foreach (InputSource item in sysBoxInfoCache.ISources)
			{
				if (item.ISID == myWindow.CurWinInfo.ISID)
				{
					input = item;
					break;//找到对应的输入源就停止，减少循环次数,优化效率
				}
			}
			//清除所有子项
			myWindow.audioTable1.Children.Clear();
			// All four tables are cleared first so a redraw does not stack bars on top of the old
			// ones. With AudioSwitch other than 1 nothing is added, so the tables stay empty.
			myWindow.audioTable2.Children.Clear();
			myWindow.audioTable3.Children.Clear();
			myWindow.audioTable4.Children.Clear();
			if (myWindow.CurWinInfo.AudioSwitch == 1)
			{
				// Each channel pair fills two tables, with three rectangles each in Grid rows 0, 1
				// and 2, colored red, yellow and green from top to bottom. Below 16 only CH1_2 is
				// drawn, into tables 1 and 2, and CH3_4 is ignored.
				if ((int)input.SourceGroupa < 16)//将小于16作为原来的逻辑
				{
					if (input.Audiochannel.CH1_2)
					{
						Rectangle rectangle1 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle1.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable1.Children.Add(rectangle1);
						Rectangle rectangle2 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle2.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable1.Children.Add(rectangle2);
						Rectangle rectangle3 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle3.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable1.Children.Add(rectangle3);
						Rectangle rectangle4 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle4.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable2.Children.Add(rectangle4);
						Rectangle rectangle5 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle5.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable2.Children.Add(rectangle5);
						Rectangle rectangle6 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle6.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable2.Children.Add(rectangle6);
					}
				}
				else//大于等于16作为新增逻辑,对应旧的ISGroup=2
				{
					if (input.Audiochannel.CH1_2)
					{
						Rectangle rectangle1 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle1.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable1.Children.Add(rectangle1);
						Rectangle rectangle2 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle2.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable1.Children.Add(rectangle2);
						Rectangle rectangle3 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle3.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable1.Children.Add(rectangle3);
						Rectangle rectangle4 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle4.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable2.Children.Add(rectangle4);
						Rectangle rectangle5 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle5.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable2.Children.Add(rectangle5);
						Rectangle rectangle6 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle6.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable2.Children.Add(rectangle6);
					}
					// Only for group 16 and above can CH3_4 add bars, into tables 3 and 4. This
					// lets a window show four tables, matching audioT = 4 in
					// RefreshWindowsOSDMode.
					if (input.Audiochannel.CH3_4)
					{
						Rectangle rectangle1 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle1.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable3.Children.Add(rectangle1);
						Rectangle rectangle2 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle2.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable3.Children.Add(rectangle2);
						Rectangle rectangle3 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle3.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable3.Children.Add(rectangle3);
						Rectangle rectangle4 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25)) };
						rectangle4.SetValue(Grid.RowProperty, 0);
						myWindow.audioTable4.Children.Add(rectangle4);
						Rectangle rectangle5 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25)) };
						rectangle5.SetValue(Grid.RowProperty, 1);
						myWindow.audioTable4.Children.Add(rectangle5);
						Rectangle rectangle6 = new Rectangle() { Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25)) };
						rectangle6.SetValue(Grid.RowProperty, 2);
						myWindow.audioTable4.Children.Add(rectangle6);
					}
				}
			}
		}

		public void RefreshWindowsOSDMode(MyWindowControl myWindow)
		{
			// With OsdMode 0 the margins do not depend on AudioSwitch: the audio tables are inset
			// 70 from the top and 30 from the bottom, and the UMD and video area fill the window.
			if (myWindow.CurWinInfo.OsdMode == 0)
			{
				if (myWindow.CurWinInfo.AudioSwitch == 1)
				{
					myWindow.audioTables.Margin = new Thickness(0, 70, 0, 30);
					myWindow.Umds.Margin = new Thickness(0);
					myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
				}
				else
				{
					myWindow.audioTables.Margin = new Thickness(0, 70, 0, 30);
					myWindow.Umds.Margin = new Thickness(0);
					myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
				}
			}
			else
			{
				if (myWindow.CurWinInfo.AudioSwitch == 1)
				{
					SysBoxInfoCache sysBoxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
					InputSource input = new InputSource();
					foreach (InputSource item in sysBoxInfoCache.ISources)
					{
						if (item.ISID == myWindow.CurWinInfo.ISID)
						{
							input = item;
							break;
						}
					}
					// audioT counts the visible audio bars and sets the video's left inset at 5
					// per bar. With CH1_2 that gives 10; for group 16 and above, CH3_4 overrides
					// it to 4, giving 20, even when CH1_2 is off. With neither flag it is 0.
					int audioT = 0;
					if ((int)input.SourceGroupa < 16) //小于16保持原来的逻辑。
					{
						if (input.Audiochannel.CH1_2) { audioT = 2; }
						else { audioT = 0; }
					}
					else //大于等于16为根据新字段AudioChannelInfo修改的新逻辑
					{
						if (input.Audiochannel.CH1_2) { audioT = 2; }
						if (input.Audiochannel.CH3_4) { audioT = 4; }
					}
					// When any tally or the UMD is on, a 16-high strip is kept free at the bottom
					// of the audio tables and the video area.
					if (myWindow.CurWinInfo.LeftTally == 1 || myWindow.CurWinInfo.RightTally == 1 || myWindow.CurWinInfo.UmdSwith == 1)//有tally或者umd
					{
						myWindow.audioTables.Margin = new Thickness(0, 0, 0, 16);
						myWindow.Umds.Margin = new Thickness(audioT * 5, 0, 0, 0);
						myWindow.videoDoc.Margin = new Thickness(audioT * 5, 0, 0, 16);
					}
					else//无tally无umd
					{
						myWindow.audioTables.Margin = new Thickness(0, 0, 0, 0);
						myWindow.Umds.Margin = new Thickness(0);
						myWindow.videoDoc.Margin = new Thickness(audioT * 5, 0, 0, 0);
					}
				}
				else
				{
					if (myWindow.CurWinInfo.LeftTally == 1 || myWindow.CurWinInfo.RightTally == 1 || myWindow.CurWinInfo.UmdSwith == 1)
					{
						myWindow.audioTables.Margin = new Thickness(0);
						myWindow.Umds.Margin = new Thickness(0);
						myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 16);
					}
					else
					{
						myWindow.audioTables.Margin = new Thickness(0);
						myWindow.Umds.Margin = new Thickness(0);
						myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// Height is always recomputed from width as Width * model, so any incoming height is
		/// discarded. model is the height-to-width ratio (0.75 is 3:4, 0.5625 is 9:16). restrict
		/// adds the 2560 by 1440 caps and the grid snapping of ExactDivision.
		/// </summary>
		private Rect GetSuitableRect(Rect real_rect, double model, bool restrict = false)
		{
			Size realSize = GetRealSize();
			real_rect.Height = real_rect.Width * model;

			if (restrict)
			{
				// Example with model 0.5625: width 3000 gives height 1687.5. The width cap sets
				// 2560 by 1440, so the height check that follows does not trigger.
				if (real_rect.Width > 2560)
				{
					real_rect.Width = 2560;
					real_rect.Height = 2560 * model;
				}

				if (real_rect.Height > 1440)
				{
					real_rect.Height = 1440;

					real_rect.Width = 1440 / model;
				}
			}

			if (real_rect.Width > realSize.Width)
			{
				real_rect.Width = realSize.Width;
				real_rect.Height = real_rect.Width * model;
			}
			// When the rect runs past the right edge, it is shrunk to end at the edge and keeps
			// its X. If X is already at or beyond the edge, the width is left as it is.
			if (real_rect.Width + real_rect.X > realSize.Width)
			{
				double width = realSize.Width - real_rect.X;
				if (width <= 0) width = real_rect.Width;
				real_rect.Width = width;
				real_rect.Height = real_rect.Width * model;
			}

			// DisplayMode follows from the ratio: 0.75 gives 0 and 0.5625 gives 1. Any other
			// value, such as the clock's 1, gives 2, for which ExactDivision only makes the height
			// even.
			byte DisplayMode = 0;
			if (model == 0.75)
			{
				DisplayMode = 0;
			}
			else if (model == 0.5625)
			{
				DisplayMode = 1;
			}
			else
			{
				DisplayMode = 2;
			}

			if (restrict)
			{
				//这里也要用2.0修改的输入源调用
				real_rect = ExactDivision(real_rect, DisplayMode);
			}

			// Shrinking the height recomputes the width from it. The method recurses only if that
			// new width breaks the horizontal limits again; each pass works from the reduced
			// width.
			if (real_rect.Height > realSize.Height)
			{
				real_rect.Height = realSize.Height;
				real_rect.Width = real_rect.Height / model;
				if (real_rect.Width > realSize.Width || real_rect.Width + real_rect.X > realSize.Width)
				{
					real_rect = GetSuitableRect(real_rect, model, restrict);
				}
			}
			// The bottom edge is handled like the right edge: the height shrinks to end at the
			// canvas bottom, unless Y is already at or past it.
			if (real_rect.Height + real_rect.Y > realSize.Height)
			{
				double top = realSize.Height - real_rect.Y;
				if (top <= 0) top = real_rect.Height;
				real_rect.Height = top;
				real_rect.Width = real_rect.Height / model;
				if (real_rect.Width > realSize.Width || (real_rect.Width + real_rect.X > realSize.Width && real_rect.X < realSize.Width))
				{
					real_rect = GetSuitableRect(real_rect, model, restrict);
				}
			}
			// Snapping runs a second time because the height clamps above can leave values off the
			// grid.
			if (restrict)
			{
				//这里也要用2.0修改的输入源调用
				real_rect = ExactDivision(real_rect, DisplayMode);
			}
			return real_rect;
		}

		/// <summary>
		/// Applies a stored real rect to a control by multiplying size and left/top by SizeScale,
		/// with no fitting or snapping. The same object is returned, and other element types pass
		/// through unchanged.
		/// </summary>
		private object GetInitSuitableRect(object element, Rect rect)
		{
			Size realSize = GetRealSize();

			if (element is MyWindowControl)
			{
				MyWindowControl myWindow = element as MyWindowControl;
				myWindow.Width = rect.Width * SizeScale;
				myWindow.Height = rect.Height * SizeScale;
				Thickness thickness = new Thickness();
				thickness.Left = rect.Left * SizeScale;
				thickness.Top = rect.Top * SizeScale;
				myWindow.Margin = thickness;

				// Only a text block tagged "1" is resized. It takes a quarter of the window
				// height, and its font size is that height divided by the control font's
				// LineSpacing, so one line fills it. Text with a newline gets half that size so
				// two lines fit. Example: window height 200 and LineSpacing 1.2 give a 50-high
				// block and font size about 41.7, or about 20.8 for two lines.
				if (myWindow.TextBlockContent != null && myWindow.TextBlockContent.Tag != null && (string)myWindow.TextBlockContent.Tag == "1")
				{
					myWindow.TextBlockContent.Width = myWindow.Width;
					myWindow.TextBlockContent.Height = myWindow.Height / 4;
					myWindow.TextBlockContent.VerticalAlignment = VerticalAlignment.Center;
					myWindow.TextBlockContent.HorizontalAlignment = HorizontalAlignment.Center;
					myWindow.TextBlockContent.TextAlignment = TextAlignment.Center;
					if (myWindow.TextBlockContent.Text.Contains('\n'))
					{
						myWindow.TextBlockContent.FontSize = myWindow.TextBlockContent.Height / 2 / FontFamily.LineSpacing;
					}
					else
					{
						myWindow.TextBlockContent.FontSize = myWindow.TextBlockContent.Height / FontFamily.LineSpacing;
					}
				}
			}
			else if (element is MyAnalogClockControl)
			{
				MyAnalogClockControl analogClock = element as MyAnalogClockControl;
				analogClock.Width = rect.Width * SizeScale;
				analogClock.Height = rect.Height * SizeScale;
				Thickness thickness = new Thickness();
				thickness.Left = rect.Left * SizeScale;
				thickness.Top = rect.Top * SizeScale;
				analogClock.Margin = thickness;
			}
			else if (element is MyDigtalClockControl)
			{
				MyDigtalClockControl digtalClock = element as MyDigtalClockControl;
				digtalClock.Width = rect.Width * SizeScale;
				digtalClock.Height = rect.Height * SizeScale;
				Thickness thickness = new Thickness();
				thickness.Left = rect.Left * SizeScale;
				thickness.Top = rect.Top * SizeScale;
				digtalClock.Margin = thickness;
			}
			return element;
		}

		/// <summary>
		/// Unlike GetSuitableRect, this keeps the size and moves the rect back inside the canvas.
		/// The right or bottom overflow shifts X or Y so the rect ends at the edge. The recursion
		/// also retriggers when the size exceeds 2560 or 1440, and snapping runs once at the end.
		/// </summary>
		private Rect GetSuitableRectShortcut(Rect real_rect, double model, bool restrict = false)
		{
			Size realSize = GetRealSize();

			real_rect.Height = real_rect.Width * model;

			if (restrict)
			{
				if (real_rect.Width > 2560)
				{
					real_rect.Width = 2560;
					real_rect.Height = 2560 * model;
				}

				if (real_rect.Height > 1440)
				{
					real_rect.Height = 1440;

					real_rect.Width = 1440 / model;
				}
			}

			if (real_rect.Width > realSize.Width)
			{
				real_rect.Width = realSize.Width;
				real_rect.Height = real_rect.Width * model;
			}
			if (real_rect.Width + real_rect.X > realSize.Width)
			{
				// After X is moved, realSize.Width - X equals the current width again, so the
				// width is unchanged unless X is now at or below zero.
				real_rect.X = realSize.Width - real_rect.Width;
				double width = realSize.Width - real_rect.X;
				if (width <= 0) width = real_rect.Width;
				real_rect.Width = width;
				real_rect.Height = real_rect.Width * model;
			}
			if (real_rect.Height > realSize.Height)
			{
				real_rect.Height = realSize.Height;
				real_rect.Width = real_rect.Height / model;
				if (real_rect.Width > realSize.Width || real_rect.Width + real_rect.X > realSize.Width || real_rect.Width > 2560 || real_rect.Height > 1440)
				{
					real_rect = GetSuitableRectShortcut(real_rect, model, restrict);
				}
			}
			if (real_rect.Height + real_rect.Top > realSize.Height)
			{
				// Example: canvas height 1080, Y 900 and height 300 move Y to 780, and the height
				// stays 300.
				real_rect.Y = realSize.Height - real_rect.Height;
				double height = realSize.Height - real_rect.Top;
				if (height <= 0) height = real_rect.Height;
				real_rect.Height = height;
				real_rect.Width = real_rect.Height / model;
				if (real_rect.Width > realSize.Width || real_rect.Width + real_rect.X > realSize.Width || real_rect.Width > 2560 || real_rect.Height > 1440)
				{
					real_rect = GetSuitableRectShortcut(real_rect, model, restrict);
				}
			}

			int DisplayMode = 0;
			if (model == 0.75)
			{
				DisplayMode = 0;
			}
			else if (model == 0.5625)
			{
				DisplayMode = 1;
			}
			else
			{
				DisplayMode = 2;
			}
			if (restrict)
			{
				real_rect = ExactDivision(real_rect, DisplayMode);
			}

			return real_rect;
		}
		/// <summary>
		/// Snaps X down to a multiple of 4, Y to a multiple of 2 and the width to a multiple of 4.
		/// The C# % keeps the sign, so negative values move toward zero: X -5 becomes -4. For ratio
		/// modes 0 and 1 the height is then rebuilt from the snapped width as an even number.
		/// </summary>
		private Rect ExactDivision(Rect rect, int DisplayMode)
		{
			//整除4
			double left = rect.X % 4;
			if (left != 0)
			{
				rect.X = rect.X - left;
			}
			//整除2
			double top = rect.Y % 2;
			if (top != 0)
			{
				rect.Y = rect.Y - top;
			}
			double width = rect.Width % 4;
			if (width != 0)
			{
				rect.Width = rect.Width - width;
			}

			//这里要用2.0修改的对应输入源的信息
			switch (DisplayMode)
			{
				case 0:
					// Example for mode 1: width 1923 snaps to 1920, and 1920/4*9/8 = 540 gives
					// (540-1)*2+2 = 1080. Width 100 gives 28.125, rounded to 28, so the height is
					// 56. Mode 0 at width 1920 gives 1440.
					rect.Height = (Math.Round(rect.Width / 4 * 12 / 8, MidpointRounding.AwayFromZero) - 1) * 2 + 2;
					break;
				case 1:
					rect.Height = (Math.Round(rect.Width / 4 * 9 / 8, MidpointRounding.AwayFromZero) - 1) * 2 + 2;
					break;
				case 2:
					rect.Height = rect.Height - rect.Height % 2;
					break;
				default:
					break;
			}

			return rect;
		}

		private MyWindowControl InitWindowInfo(Rect real_rect, ISWindow info = null, MyWindowControl myWindow = null, bool isRefresh = false)
		{
			// A fresh control is made, but it is replaced when an existing one is passed in, so
			// refreshes keep the same instance.
			MyWindowControl window = new MyWindowControl();

			if (myWindow != null)
			{
				window = myWindow;
			}

			Size realSize = GetRealSize();


			SysBoxInfoCache sysBoxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
			if (info != null)
			{
				window.CurWinInfo = info;
			}
			else
			{
				// A new window takes the next free id from iSWindows and is named one above it, so
				// id 2 gives "Window3". It is placed on the layer above the existing windows, and
				// the other settings are copied from the device's default window template.
				byte newId = (byte)GetOrderIndex(iSWindows);
				var winTemplateStruct = sysBoxInfoCache.default_ISWindow;
				window.CurWinInfo = new ISWindow()
				{
					WinID = newId,
					ISID = 0,
					WinName = string.Format("Window{0}", newId + 1),
					WinLeft = (int)real_rect.Left,
					WinHeight = (int)real_rect.Height,
					Layer = iSWindows.Count + 1,
					WinTop = (int)real_rect.Top,
					WinWidth = (int)real_rect.Width,
					AlarmSwitch = winTemplateStruct.AlarmSwitch,
					AudioSwitch = winTemplateStruct.AudioSwitch,
					BorderRelation = winTemplateStruct.BorderRelation,
					BorderSwitch = winTemplateStruct.BorderSwitch,
					DisplayMode = winTemplateStruct.DisplayMode,
					LeftTally = winTemplateStruct.LeftTally,
					OsdMode = winTemplateStruct.OsdMode,
					RightTally = winTemplateStruct.RightTally,
					TempleteID = winTemplateStruct.TempleteID,
					UmdRelation = winTemplateStruct.UmdRelation,
					UmdSwith = winTemplateStruct.UmdSwith,
					SelfAdaption = winTemplateStruct.SelfAdaption,
					ScalePlateSwitch = winTemplateStruct.ScalePlateSwitch,
				};
			}

			//如果是第一次初始化
			if (myWindow == null)
			{
				//绑定后续UI事件
				window.Evt_Full += new RoutedEventHandler(Evt_Full);
				// Handlers are attached only when the control is new. Reusing a control skips
				// this, so its handlers are not subscribed twice.
				window.Evt_ExTend += new RoutedEventHandler(Evt_ExTend);
				window.Evt_Scaling += new RoutedEventHandler(Evt_Scaling);
				window.Evt_Restore += new RoutedEventHandler(Evt_Restore);
				window.Evt_Close += new RoutedEventHandler(Evt_Close);
				window.Evt_Split += new RoutedEventHandler(Evt_Split);
				//隐藏重叠警示
				window.WarningOverlap = Visibility.Collapsed;
			}

			// The refresh path trusts the stored rect. The create path fits and snaps it, then
			// writes the truncated integer values back to the model and sizes the control from
			// those same integers, so the model and the screen agree.
			if (isRefresh)  //重画已存在的窗口时，大小直接乘以缩放系数，不用整除了。
			{
				window = (MyWindowControl)GetInitSuitableRect(window, real_rect);
			}
			else   //创建新窗口时，默认按照4K16:9算，并且整除4K的格子
			{
				// DisplayMode 0 gives 3:4; any other value is treated as 9:16.
				double Model = window.CurWinInfo.DisplayMode == 0 ? 0.75 : 0.5625;
				real_rect = GetSuitableRect(real_rect, Model, true);
				window.CurWinInfo.WinWidth = (int)real_rect.Width;
				window.CurWinInfo.WinHeight = (int)real_rect.Height;
				window.CurWinInfo.WinTop = (int)real_rect.Y;
				window.CurWinInfo.WinLeft = (int)real_rect.X;

				window.Margin = new Thickness(real_rect.Left * SizeScale, real_rect.Top * SizeScale, 0, 0);
				window.Height = window.CurWinInfo.WinHeight * SizeScale;
				window.Width = window.CurWinInfo.WinWidth * SizeScale;
			}

			//设置变量后确定好大小后，进行界面绘制
			window.UmdVisibility = window.CurWinInfo.UmdSwith == 0 ? Visibility.Collapsed : Visibility.Visible;
			window.LeftTallyVisibility = window.CurWinInfo.LeftTally == 1 ? Visibility.Visible : Visibility.Collapsed;
			window.RightTallyVisibility = window.CurWinInfo.RightTally == 1 ? Visibility.Visible : Visibility.Collapsed;
			window.RulerLine1Visibility = window.CurWinInfo.ScalePlateSwitch == 0 ? Visibility.Collapsed : Visibility.Visible;
			window.RulerLine2Visibility = window.CurWinInfo.ScalePlateSwitch == 0 ? Visibility.Collapsed : Visibility.Visible;
			// The audio bars are drawn before the margins are set. RefreshWindowsOSDMode sizes the
			// video inset from the same channel flags, so the two stay consistent.
			SetWindowAudioTable(window);
			RefreshWindowsOSDMode(window);
			ChangedWindowLines(window);
			//边框显示还是隐藏
			if (window.CurWinInfo.BorderSwitch == 1)
			{
				window.thisBorder.BorderBrush = new SolidColorBrush(Colors.White);
			}
			else
			{
				window.thisBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(40, 40, 40));
			}
			//直接隐藏抬头
			window.TilteHeight = 0;
			return window;
		}

		/// <summary>
		/// Builds or reuses an analog clock control the same way as InitWindowInfo, with defaults
		/// from the device's default clock. It binds no split handler, and a new clock also takes
		/// its layer from the window count.
		/// </summary>
		public MyAnalogClockControl InitAnalogClock(Rect real_rect, AnaLogClock AnaLogInfo = null, MyAnalogClockControl myAnalogClock = null, bool isRefresh = false)
		{
			MyAnalogClockControl analogClockStruct = new MyAnalogClockControl();

			if (myAnalogClock != null)
			{
				analogClockStruct = myAnalogClock;
			}

			Size realSize = GetRealSize();
			SysBoxInfoCache sysBoxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

			#region //赋值给自己的窗口结构体==================
			if (AnaLogInfo != null)
			{
				analogClockStruct.CurAnaLogInfo = AnaLogInfo;
			}
			else
			{
				byte newId = (byte)GetOrderIndex(AnaLogClocks);
				
				analogClockStruct.CurAnaLogInfo = new AnaLogClock()
				{
					ClockID = newId,
					ClockName = string.Format("Clock {0}", newId + 1),
					ClockNameSwitch = sysBoxInfoCache.default_AnaLogClock.ClockNameSwitch,
					ClockLeft = (int)real_rect.Left,
					ClockTop = (int)real_rect.Top,
					ClockWidth = (int)real_rect.Width,
					ClockHeight = (int)real_rect.Height,
					Layer = iSWindows.Count + 1,
					ClockMode = sysBoxInfoCache.default_AnaLogClock.ClockMode,
					ClockStyle = sysBoxInfoCache.default_AnaLogClock.ClockStyle,
					Clock_OffsetHour = sysBoxInfoCache.default_AnaLogClock.Clock_OffsetHour,
					Clock_OffsetMinute = sysBoxInfoCache.default_AnaLogClock.Clock_OffsetMinute,
					Clock_OffsetSecond = sysBoxInfoCache.default_AnaLogClock.Clock_OffsetSecond,
				};
			}
			#endregion

			//如果是第一次初始化
			if (myAnalogClock == null)
			{
				//绑定后续UI事件
				analogClockStruct.Evt_Full += new RoutedEventHandler(Evt_Full);
				analogClockStruct.Evt_ExTend += new RoutedEventHandler(Evt_ExTend);
				analogClockStruct.Evt_Scaling += new RoutedEventHandler(Evt_Scaling);
				analogClockStruct.Evt_Restore += new RoutedEventHandler(Evt_Restore);
				analogClockStruct.Evt_Close += new RoutedEventHandler(Evt_Close);
			}

			if (isRefresh)  //重画已存在的窗口时，大小直接乘以缩放系数，不用整除了。
			{
				analogClockStruct = (MyAnalogClockControl)GetInitSuitableRect(analogClockStruct, real_rect);
			}
			else
			{
				// Model 1 without restrict skips the 2560 by 1440 caps and ExactDivision snapping.
				// Height is set to width so the clock is square.
				real_rect = GetSuitableRect(real_rect, 1);
				real_rect.Height = real_rect.Width;
				analogClockStruct.CurAnaLogInfo.ClockWidth = (int)real_rect.Width;
				analogClockStruct.CurAnaLogInfo.ClockHeight = (int)real_rect.Height;
				analogClockStruct.CurAnaLogInfo.ClockTop = (int)real_rect.Y;
				analogClockStruct.CurAnaLogInfo.ClockLeft = (int)real_rect.X;
				analogClockStruct.Margin = new Thickness(real_rect.Left * SizeScale, real_rect.Top * SizeScale, 0, 0);
				analogClockStruct.Height = analogClockStruct.CurAnaLogInfo.ClockHeight * SizeScale;
				analogClockStruct.Width = analogClockStruct.CurAnaLogInfo.ClockWidth * SizeScale;

			}

			//设置变量后确定好大小后，进行界面绘制
			analogClockStruct.ClockName = analogClockStruct.CurAnaLogInfo.ClockName;
			analogClockStruct.Foreground = new SolidColorBrush(Colors.Red);

			GetUISelfAdaption(analogClockStruct);

			//设置名字显示
			if (analogClockStruct.CurAnaLogInfo.ClockNameSwitch == 0)
			{
				analogClockStruct.NameGridLength = new GridLength(0);
			}
			else
			{
				// The name row is 8% of the control's scaled height, so a 300-high clock gets a
				// 24-high name row. Switch 0 collapses the row completely.
				analogClockStruct.NameGridLength = new GridLength(0.08 * analogClockStruct.Height);
			}
			// The font size is taken from the scaled height, so it follows the size chosen in
			// either path above.
			analogClockStruct.FontSize = GetFontSize(analogClockStruct.Height, ElementTypeEunm.AnalogClock);
			return analogClockStruct;
		}
	}
}
