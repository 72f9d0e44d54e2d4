/*
 * Snaps windows and clocks on a video-wall canvas to guide lines and to the edges of neighbouring
 * elements while they are moved, resized or expanded. Guide lines in _HLines/_VLines each carry a
 * Line in their Tag that holds the wall coordinate. The element lists (iSWindows and the clock
 * lists) supply extra edge candidates. getVLines/getHLines gather the candidate coordinates, and
 * resizeToVertical/resizeToHorizontal pick the nearest one within a zoom-dependent distance.
 * resizeTO, moveAdsorb and MouseSizeChanged combine those picks for edge drags, moves and
 * fixed-ratio resizes, and getExpandRect/getScalingRect grow or shrink a rectangle to the
 * surrounding guide lines.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
		public partial class MyCanvasControl : UserControl
		{
				/// <summary>
				/// Scratch rectangle that getVLines and getHLines overwrite for every element they
				/// test, so it holds only the last band tested.
				/// </summary>
				private Rect adsorbRegion;
				private List<Line> _ScreenLines = new List<Line>();
				private List<Line> _VirtualLines = new List<Line>();
				private List<TextBlock> _ScreenPorts = new List<TextBlock>();
				private List<MyRect> _ScreenRects = new List<MyRect>();

				public bool isLine;
				/// <summary>
				/// Static, so these points are shared by every MyCanvasControl instance rather than
				/// kept per canvas.
				/// </summary>
				private static Point StartPoint;
				private static Point EndPoint;
				private static Point MovePoint;
				private MouseType mouseType;
				private int xDistance;
				private int yDistance;

				private Rect originalRect;//原始位置的信息

				private Rect ChangedRect;

				/// <summary>
				/// Guide lines of the canvas; the wall coordinate is read from ((Line)Tag).Y1 for
				/// horizontal lines and ((Line)Tag).X1 for vertical ones, not from the displayed
				/// line itself.
				/// </summary>
				private List<Line> _HLines = new List<Line>();
				private List<Line> _VLines = new List<Line>();


				private Brush Brush = new SolidColorBrush(Color.FromRgb(255,255,255));

				/// <summary>
				/// Upper bound on windows; creating, pasting and splitting check it.
				/// </summary>
				public readonly int MaxWinCount = 16;
				/// <summary>
				/// Replaced by the width and height parsed in the StrRelution setter; they keep
				/// these values until a parsable resolution string arrives.
				/// </summary>
				private int defaultwidth = 1920;
				private int defaultheight = 1080;
				public Size WallSize = new Size(3840, 1080);//宿主电脑墙体大小
				private List<Line> NewLines = new List<Line>();
				private List<Line> FourLine = new List<Line>();//从上到下四条变宽的线

				/// <summary>
				/// These four lists are scanned by getVLines and getHLines, and each element's
				/// edges become snap candidates when its band overlaps the rectangle being moved.
				/// </summary>
				public List<ISWindow> iSWindows = new List<ISWindow>();
				public List<AnaLogClock> AnaLogClocks = new List<AnaLogClock>();
				public List<CountdownClock> CountdownClocks = new List<CountdownClock>();
				public List<DigtalClock> DigtalClocks = new List<DigtalClock>();
				// 用于保存 DeletePress撤销操作时 存储原始ResourceBk
				public List<ISWindow> PreBkiSWindows = new List<ISWindow>();
				public List<AnaLogClock> PreBkAnaLogClocks = new List<AnaLogClock>();
				public List<CountdownClock> PreBkCountdownClocks = new List<CountdownClock>();
				public List<DigtalClock> PreBkDigtalClocks = new List<DigtalClock>();

				/// <summary>
				/// getExpandRect reads the runtime type of this object to choose the aspect ratio
				/// it keeps while expanding.
				/// </summary>
				public object SelectElementInfo;
				public object CtrlCopyElementInfo;
				public object OldElementInfo;

				/// <summary>
				/// Each registration routes a string message with the given token to a handler of
				/// this instance, with this control as the recipient.
				/// </summary>
				public MyCanvasControl()
				{
						InitializeComponent();
						// 监听尺寸或者位置更改，单机窗口比较画布上板卡窗口数据是否中有重叠
						Messenger.Default.Register<string>(this, Messages.MessageToken.ElementSizeLocationChanged, VerdictWindowsOverlap);
						Messenger.Default.Register<string>(this, Messages.MessageToken.InpurSourceAudioChanged, RefreshwindowsAudioTable);
						Messenger.Default.Register<string>(this, Messages.MessageToken.CopyAndPaste, CopyAndPasteWin);
						Messenger.Default.Register<string>(this, Messages.MessageToken.CanvasLinesChanged, RefreshLiangs);
						Messenger.Default.Register<string>(this, Messages.MessageToken.DateTimeChanged, RefreshDateTime);

				}

				#region 属性相关
				public int MyRow
				{
						get { return (Int32)GetValue(MyRowProperty); }
						set { SetValue(MyRowProperty, value); }
				}

				public int MyCol
				{
						get { return (Int32)GetValue(MyColProperty); }
						set { SetValue(MyColProperty, value); }
				}


				public string StrRelution
				{
						get { return (string)GetValue(StrRelutionProperty); }
						set
						{
								SetValue(StrRelutionProperty, value);
								// Splits on a lowercase 'x' only: "1920x1080" gives 1920 and 1080.
								// A part that fails int.TryParse, as in "1920x" with an empty
								// second part, leaves the previous default for that dimension.
								if (value.Contains('x'))
								{
										var c = value.Split('x');
										int width;
										int height;
										if (int.TryParse(c[0], out width))
										{
												defaultwidth = width;
										}
										if (int.TryParse(c[1], out height))
										{
												defaultheight = height;
										}
								}
						}
				}

				public WallModeEnum WallMode
				{
						get { return (WallModeEnum)GetValue(WallModeProperty); }
						set
						{
								SetValue(WallModeProperty, value);
						}
				}

				public ElementTypeEunm ElementType
				{
						get { return (ElementTypeEunm)GetValue(ElementTypeEunmProperty); }
						set
						{
								SetValue(ElementTypeEunmProperty, value);
						}
				}
				/// <summary>
				/// 界面比例
				/// </summary>
				public double SizeScale
				{
						get { return (double)GetValue(SizeScaleProperty); }
						// The value is stored first so that WallScaling runs with the new scale.
						set
						{
								SetValue(SizeScaleProperty, value);
								WallScaling();
						}
				}
				#endregion

				/// <summary>
				/// On a CanvasLinesChanged message the properties are set up again through
				/// InitProperty(false).
				/// </summary>
				private void RefreshLiangs(string s)
				{
						InitProperty(false);
				}

				#region  画布扩张缩放操作
				/// <summary>
				/// Thin wrapper; the snapping work is done in getExpandRect.
				/// </summary>
				public Rect Expand(Rect re)
				{
						Rect adrecRe = getExpandRect(re);
						return adrecRe;
				}
				public Rect Scaling(Rect re)
				{
						Rect adrecRe = getScalingRect(re);
						return adrecRe;
				}
				/// <summary>
				/// Grows the rectangle so that each edge reaches the nearest guide line beyond it,
				/// then trims it to the selected element's ratio. Example with guide lines at y
				/// 0/540/1080 and x 0/960/1920, and input (100,100,200,100): the top goes to 0, the
				/// bottom to 540, the left to 0 and the right to 960. A window with DisplayMode 1
				/// gives bl 0.5625, and since 0+960*0.5625 = 540 is not above 540, the result stays
				/// (0,0,960,540).
				/// </summary>
				public Rect getExpandRect(Rect re)//扩张
				{
						Rect bound = re;
						List<Line> _HLines = this._HLines;
						List<Line> _VLines = this._VLines;
						int w1 = (int)bound.Left;
						int h1 = (int)bound.Top;
						int w2 = (int)bound.Left + (int)bound.Width;
						int h2 = (int)bound.Top + (int)bound.Height;
						int adw1 = w1;
						int adh1 = h1;
						int adw2 = w2;
						int adh2 = h2;

						List<Line> listUp = new List<Line>();
						List<Line> listDwon = new List<Line>();
						bool upAdstate = true;
						bool downAdstate = true;
						foreach (var item in _HLines)
						{
								// Coordinates are truncated to int, so a line at 99.7 is compared
								// as 99.
								int temny = (int)((Line)item.Tag).Y1;
								if (temny < h1)
								{
										listUp.Add(item);
								}
								if (temny > h2)
								{
										listDwon.Add(item);
								}
								// A line lying exactly on an edge pins that edge in place, even if
								// other lines lie beyond it.
								if (temny == h1)
								{
										adh1 = h1;
										upAdstate = false;
								}
								if (temny == h2)
								{
										adh2 = h2;
										downAdstate = false;
								}
						}
						// Keeps the candidate above the top edge with the smallest gap h1 - y,
						// which is the closest line above; with no line above, the top edge stays
						// at h1.
						if (upAdstate && listUp.Count > 0)
						{
								adh1 = (int)((Line)listUp[0].Tag).Y1;
								int tem = h1 - adh1;
								foreach (var item in listUp)
								{
										int x = (int)((Line)item.Tag).Y1;
										if (tem > h1 - x)
										{
												tem = h1 - x;
												adh1 = x;
										}
								}
						}

						if (downAdstate && listDwon.Count > 0)
						{
								adh2 = (int)((Line)listDwon[0].Tag).Y1;
								int tem = adh2 - h2;
								foreach (var item in listDwon)
								{
										int x = (int)((Line)item.Tag).Y1;
										if (tem > x - h2)
										{
												tem = x - h2;
												adh2 = x;
										}
								}
						}

						List<Line> listLeft = new List<Line>();
						List<Line> listRight = new List<Line>();
						bool leftState = true;
						bool rightState = true;
						foreach (var item in _VLines)
						{
								int temnx = (int)((Line)item.Tag).X1;
								if (temnx < w1)
								{
										listLeft.Add(item);
								}
								if (temnx > w2)
								{
										listRight.Add(item);
								}
								if (temnx == w1)
								{
										adw1 = w1;
										leftState = false;
								}
								if (temnx == w2)
								{
										adw2 = w2;
										rightState = false;
								}
						}

						if (leftState && listLeft.Count > 0)
						{
								adw1 = (int)((Line)listLeft[0].Tag).X1;
								int tem = w1 - adw1;
								foreach (var item in listLeft)
								{
										int x = (int)((Line)item.Tag).X1;
										if (tem > w1 - x)
										{
												tem = w1 - x;
												adw1 = x;
										}
								}
						}

						if (rightState && listRight.Count > 0)
						{
								adw2 = (int)((Line)listRight[0].Tag).X1;
								int tem = adw2 - w2;
								foreach (var item in listRight)
								{
										int x = (int)((Line)item.Tag).X1;
										if (tem > x - w2)
										{
												tem = x - w2;
												adw2 = x;
										}
								}
						}
						// bl is the height/width ratio kept while expanding: 0.75 (4:3) for a
						// window with DisplayMode 0, 9/16 for any other window, 1 for an analog
						// clock, 0.26 for a digital clock, and 1.0 for anything else.
						double bl = 1.0;
						Rect WinMaxRect = new Rect(adw1, adh1, Math.Abs(adw2 - adw1), Math.Abs(adh2 - adh1));
						if (SelectElementInfo is MyWindowControl)
						{
								var mwin = SelectElementInfo as MyWindowControl;
								bl = mwin.CurWinInfo.DisplayMode == 0 ? 0.75 : 9.0 / 16.0;
						}
						else if (SelectElementInfo is MyAnalogClockControl)
						{
								bl = 1;
						}
						else if (SelectElementInfo is MyDigtalClockControl)
						{
								bl = 0.26;
						}
						int selectedmax = adh2 > adh1 ? adh2 : adh1;//横向放大的恒比例
						// If the width at ratio bl would need more height than the snapped band
						// holds, the width is cut to fit the height. The second test then cuts the
						// height if the width is still too narrow for it.
						if (adh1 + WinMaxRect.Width * bl > selectedmax)
						{
								WinMaxRect.Width = WinMaxRect.Height / bl;
						}
						if (adw1 + WinMaxRect.Height / bl > (adw2 > adw1 ? adw2 : adw1))
						{
								WinMaxRect.Height = WinMaxRect.Width * bl;
						}
						return WinMaxRect;
				}
				/// <summary>
				/// Same guide-line search as getExpandRect, but the lower-right edges are taken at
				/// the rectangle's midpoint, so the result is built around the top-left quarter of
				/// the input.
				/// </summary>
				public Rect getScalingRect(Rect re)//缩小
				{
						Rect bound = re;
						List<Line> _HLines = this._HLines;
						List<Line> _VLines = this._VLines;
						int w1 = (int)bound.Left;
						int h1 = (int)bound.Top;
						// Example: Left 100 and Width 400 give w2 = 300, and the right edge snaps
						// from 300 instead of 500.
						int w2 = (int)bound.Left + (int)bound.Width / 2;
						int h2 = (int)bound.Top + (int)bound.Height / 2;
						int adw1 = w1;
						int adh1 = h1;
						int adw2 = w2;
						int adh2 = h2;
						
						List<Line> listUp = new List<Line>();
						List<Line> listDwon = new List<Line>();
						bool upAdstate = true;
						bool downAdstate = true;
						foreach (var item in _HLines)
						{
								int temny = (int)((Line)item.Tag).Y1;
								// Lines are split at the midpoint h2, so lines between h1 and h2
								// also land in listUp.
								if (temny < h2)
								{
										listUp.Add(item);
								}
								if (temny > h2)
								{
										listDwon.Add(item);
								}
								if (temny == h1)
								{
										adh1 = h1;
										upAdstate = false;
								}
								if (temny == h2)
								{
										adh2 = h2;
										downAdstate = false;
								}
						}
						// Starts from the first candidate's gap measured from h2, then takes any
						// candidate whose h1 - y is smaller; lines between h1 and h2 give negative
						// gaps here and so are preferred.
						if (upAdstate && listUp.Count > 0)
						{
								adh1 = (int)((Line)listUp[0].Tag).Y1;
								int tem = h2 - adh1;
								foreach (var item in listUp)
								{
										int x = (int)((Line)item.Tag).Y1;
										if (tem > h1 - x)
										{
												tem = h1 - x;
												adh1 = x;
										}
								}
						}

						if (downAdstate && listDwon.Count > 0)
						{
								adh2 = (int)((Line)listDwon[0].Tag).Y1;
								int tem = adh2 - h2;
								foreach (var item in listDwon)
								{
										int x = (int)((Line)item.Tag).Y1;
										if (tem > x - h2)
										{
												tem = x - h2;
												adh2 = x;
										}
								}
						}

						List<Line> listLeft = new List<Line>();
						List<Line> listRight = new List<Line>();
						bool leftState = true;
						bool rightState = true;
						foreach (var item in _VLines)
						{
								int temnx = (int)((Line)item.Tag).X1;
								if (temnx < w2)
								{
										listLeft.Add(item);
								}
								if (temnx > w2)
								{
										listRight.Add(item);
								}
								if (temnx == w1)
								{
										adw1 = w1;
										leftState = false;
								}
								if (temnx == w2)
								{
										adw2 = w2;
										rightState = false;
								}
						}

						if (leftState && listLeft.Count > 0)
						{
								adw1 = (int)((Line)listLeft[0].Tag).X1;
								int tem = w1 - adw1;
								foreach (var item in listLeft)
								{
										int x = (int)((Line)item.Tag).X1;
										if (tem > w1 - x)
										{
												tem = w1 - x;
												adw1 = x;
										}
								}
						}

						if (rightState && listRight.Count > 0)
						{
								adw2 = (int)((Line)listRight[0].Tag).X1;
								int tem = adw2 - w2;
								foreach (var item in listRight)
								{
										int x = (int)((Line)item.Tag).X1;
										if (tem > x - w2)
										{
												tem = x - w2;
												adw2 = x;
										}
								}
						}
						// Math.Abs keeps the size non-negative even if the snapped edges end up in
						// reverse order.
						return new Rect(adw1, adh1, Math.Abs(adw2 - adw1), Math.Abs(adh2 - adh1));
				}
				#endregion
				#region 画布大小的大小位置调整吸附
				/// <summary>
				/// 窗口拉伸的时候   按照哪个方向拉伸
				/// </summary>
				/// <param name="direction"></param>
				/// <param name="bound"></param>
				/// <param name="plus">冗余的距离</param>
				/// <returns></returns>
				public (Point, AdsorbStandard) resizeTO(MouseLocation direction, Rect bound, double plus = 0)
				{
						// For an edge drag only the moving coordinate is snapped. A top or left
						// edge is written into point as the new top or left, but a bottom or right
						// edge is written as the bottom or right coordinate itself, not as a
						// top-left corner.
						var tNumber = 0;
						var lNumber = 0;
						var standardDir = AdsorbStandard.X;
						var point = new Point(bound.Left, bound.Top);
						switch (direction)
						{
								case MouseLocation.N:
										point.Y = resizeToHorizontal(Direction.TOP, (int)point.Y, bound);
										break;
								case MouseLocation.S:
										// point.Y here holds the snapped bottom edge, which
										// MouseSizeChanged turns into a height by subtracting
										// bound.Top.
										point.Y = resizeToHorizontal(Direction.BOTTOM, (int)point.Y + (int)bound.Height, bound);
										break;
								case MouseLocation.E:
										point.X = resizeToVertical(Direction.RIGHT, (int)point.X + (int)bound.Width, bound);
										break;
								case MouseLocation.W:
										point.X = resizeToVertical(Direction.LEFT, (int)point.X, bound);
										break;
								case MouseLocation.NE:
										tNumber = (int)point.Y;
										lNumber = (int)point.X + (int)bound.Width;
										point.Y = resizeToHorizontal(Direction.TOP, (int)point.Y, bound);
										point.X = resizeToVertical(Direction.RIGHT, (int)point.X + (int)bound.Width, bound);
										// For corner drags the returned standard says which axis
										// snapped: Y if the vertical coordinate moved, else X if
										// the horizontal one moved, and X if neither moved.
										// MouseSizeChanged derives the other dimension from that
										// axis.
										if (point.Y != tNumber) standardDir = AdsorbStandard.Y;
										else if (point.X != lNumber) standardDir = AdsorbStandard.X;


										break;
								case MouseLocation.NW:
										tNumber = (int)point.Y;
										lNumber = (int)point.X;
										point.Y = resizeToHorizontal(Direction.TOP, (int)point.Y, bound);
										point.X = resizeToVertical(Direction.LEFT, (int)point.X, bound);
										if (point.Y != tNumber) standardDir = AdsorbStandard.Y;
										else if (point.X != lNumber) standardDir = AdsorbStandard.X;
										break;
								case MouseLocation.SE:
										tNumber = (int)point.Y + (int)bound.Height;
										lNumber = (int)point.X + (int)bound.Width;
										point.Y = resizeToHorizontal(Direction.BOTTOM, (int)point.Y + (int)bound.Height, bound);
										point.X = resizeToVertical(Direction.RIGHT, (int)point.X + (int)bound.Width, bound);
										if (point.Y != tNumber) standardDir = AdsorbStandard.Y;
										else if (point.X != lNumber) standardDir = AdsorbStandard.X;
										break;
								case MouseLocation.SW:
										tNumber = (int)point.Y + (int)bound.Height;
										lNumber = (int)point.X;
										point.Y = resizeToHorizontal(Direction.BOTTOM, (int)point.Y + (int)bound.Height, bound);
										point.X = resizeToVertical(Direction.LEFT, (int)point.X, bound);
										if (point.Y != tNumber) standardDir = AdsorbStandard.Y;
										else if (point.X != lNumber) standardDir = AdsorbStandard.X;
										Console.WriteLine("------X = " + point.X.ToString() + "---Y = " + point.Y.ToString());
										break;
						}
						return (point, standardDir);
				}
				/// <summary>
				/// 窗口移动距离
				/// </summary>
				/// <param name="offsetx">偏移量x</param>
				/// <param name="offsety">偏移量y</param>
				/// <param name="bound">移动中的窗口</param>
				/// <returns></returns>
				public Point moveAdsorb(double offsetx, double offsety, Rect bound)
				{
						// Returns the new top-left corner. Each edge is snapped in turn, so the
						// element keeps its size and only its position changes.
						var x = (int)bound.Left;
						var y = (int)bound.Top;

						//水平吸附
						if (offsetx <= 0)
						{
								// When moving left or not moving horizontally, the right edge is
								// first snapped to lines strictly to its right and shifted back by
								// the width. The left edge is then snapped against all lines and,
								// being last, wins if it finds one within range.
								x = resizeToVertical(Direction.RIGHT, (int)bound.Right, bound, true) - (int)bound.Width;
								x = resizeToVertical(Direction.LEFT, x, bound);
						}
						else if (offsetx > 0)
						{
								// When moving right the order is reversed: the left edge snaps to
								// lines strictly to its left first, then the right edge decides
								// the final position.
								x = resizeToVertical(Direction.LEFT, x, bound, true);
								x = resizeToVertical(Direction.RIGHT, (int)bound.Width + x, bound) - (int)bound.Width;
						}


						// 垂直吸附
						if (offsety <= 0)
						{
								// The same two-step snap for the vertical axis; resizeToHorizontal
								// searches all horizontal candidates here.
								y = resizeToHorizontal(Direction.BOTTOM, (int)bound.Bottom, bound, true) - (int)bound.Height;
								y = resizeToHorizontal(Direction.TOP, y, bound);
						}
						else if (offsety > 0)
						{
								y = resizeToHorizontal(Direction.TOP, y, bound, true);
								y = resizeToHorizontal(Direction.BOTTOM, y + (int)bound.Height, bound) - (int)bound.Height;
						}

						return new Point(x, y);
				}
				#region 拉伸时的公式计算
				/// <summary>
				/// 窗口按照一定的比例拉伸的时候  
				/// </summary>
				/// <param name="direction">方向</param>
				/// <param name="bound">当前拉伸窗口边界</param>
				/// <param name="aspectRatio">比例高/宽 = 比例系数</param>
				/// <param name="plus">容差</param>
				/// <returns></returns>
				private Rect MouseSizeChanged(MouseLocation direction, Rect bound, double aspectRatio, double plus = 0)
				{
						// aspectRatio is height/width: a snapped axis sets one dimension and the
						// other follows from it. Example: for E with Left 0 and the right edge
						// snapped to 960 at ratio 0.5625, the result is width 960 and height 540.
						switch (direction)
						{
								case MouseLocation.N:
										var tTuple = resizeTO(direction, bound, plus);
										var point = tTuple.Item1;
										// The top edge moves to the snapped Y while the bottom
										// stays put, so the height shrinks by the distance the top
										// moved.
										bound.Height = bound.Height - (point.Y - bound.Top);
										bound.Y = point.Y;
										bound.Width = bound.Height / aspectRatio;
										break;
								case MouseLocation.NE:
										var BottomPoint = bound.Bottom;
										var tTuple1 = resizeTO(direction, bound, plus);
										var point1 = tTuple1.Item1;
										// If the top snapped, the height is measured from the
										// fixed bottom to the new top. Otherwise the width comes
										// from the snapped right edge and the top is placed so the
										// bottom stays where it was.
										if (tTuple1.Item2 == AdsorbStandard.Y)
										{
												var height = bound.Bottom - point1.Y;
												bound.Y = bound.Bottom - height;
												bound.Height = height;
												bound.Width = bound.Height / aspectRatio;
										}
										else
										{
												bound.Width = point1.X - bound.Left;
												bound.Height = bound.Width * aspectRatio;
												bound.Y = BottomPoint - bound.Height;
										}
										break;
								case MouseLocation.E:
										var tTuple2 = resizeTO(direction, bound, plus);
										var point2 = tTuple2.Item1;
										bound.Width = point2.X - bound.Left;
										bound.Height = bound.Width * aspectRatio;
										break;
								case MouseLocation.SE:
										var tTuple3 = resizeTO(direction, bound, plus);
										var point3 = tTuple3.Item1;
										if (tTuple3.Item2 == AdsorbStandard.Y)
										{
												bound.Height = point3.Y - bound.Top;
												bound.Width = bound.Height / aspectRatio;
										}
										else
										{
												bound.Width = point3.X - bound.Left;
												bound.Height = bound.Width * aspectRatio;
										}
										break;
								case MouseLocation.S:
										var tTuple4 = resizeTO(direction, bound, plus);
										var point4 = tTuple4.Item1;
										bound.Height = point4.Y - bound.Top;
										bound.Width = bound.Height / aspectRatio;
										break;
								case MouseLocation.SW:
										// The fixed right edge comes from originalRect, so that
										// field must hold the rectangle's position at the start of
										// the drag before this case runs.
										var RightPoint = originalRect.Right;
										var tTuple5 = resizeTO(direction, bound, plus);
										var point5 = tTuple5.Item1;
										if (tTuple5.Item2 == AdsorbStandard.Y)
										{
												bound.Height = point5.Y - bound.Top;
												bound.Width = bound.Height / aspectRatio;
												bound.X = RightPoint - bound.Width;
										}
										else
										{
												bound.X = point5.X;
												bound.Width = RightPoint - bound.X;
												bound.Height = bound.Width * aspectRatio;
										}
										break;
								case MouseLocation.W:
										var tTuple6 = resizeTO(direction, bound, plus);
										var point6 = tTuple6.Item1;
										// Left-edge drag: the right edge stays fixed, because the
										// width shrinks by as much as the left edge moves right.
										bound.Width = (bound.Width - (point6.X - bound.Left));
										bound.X = point6.X;
										bound.Height = bound.Width * aspectRatio;
										break;
								case MouseLocation.NW:
										var RightPoint1 = originalRect.Right;
										var tTuple7 = resizeTO(direction, bound, plus);
										var point7 = tTuple7.Item1;
										if (tTuple7.Item2 == AdsorbStandard.Y)
										{
												bound.Height = (bound.Height - (point7.Y - bound.Top));
												bound.Width = bound.Height / aspectRatio;
												bound.Y = point7.Y;
												bound.X = RightPoint1 - bound.Width;
										}
										else
										{
												bound.X = point7.X;
												bound.Width = RightPoint1 - bound.X;
												var height = bound.Width * aspectRatio;
												// bound.Bottom is read before Height changes, so Y
												// is set to keep the original bottom edge fixed.
												bound.Y = bound.Bottom - height;
												bound.Height = bound.Width * aspectRatio;
										}
										break;
						}
						return bound;
				}
				#endregion


				/// <summary>
				/// 画布吸附的方向
				/// </summary>
				/// <param name="dir">吸附的方向</param>
				/// <param name="value">窗口的左右坐标</param>
				/// <param name="bound">当前窗口边界</param>
				/// <param name="pass">是否只取该方向上的线</param>
				/// <returns></returns>
				private int resizeToVertical(Direction dir, int value, Rect bound, bool pass = false)
				{

						// Snap distance in wall units: resizeToLength divided by SizeScale and
						// rounded. A smaller scale gives a wider snap distance, for example 10 /
						// 0.5 = 20.
						var standNumber = (int)Math.Round(resizeToLength / SizeScale);
						var lines = getVLines(dir, value, bound, pass);
						var adsLength = value;
						// Starting gap of 1000: only candidates closer than both the snap distance
						// and any earlier pick replace the result. With equal gaps the smaller
						// coordinate wins, because the list is sorted. If nothing is close enough,
						// value comes back unchanged.
						int tgap = 1000;
						foreach (var item in lines)
						{
								var gap = Math.Abs(value - item);
								if (gap < standNumber && gap < tgap)
								{
										adsLength = item;
										tgap = gap;
								}
						}
						return adsLength;
				}
				private List<int> getVLines(Direction dir, int vaule, Rect bound, bool pass = false)
				{
						// A HashSet drops duplicate coordinates where guide lines and element
						// edges coincide.
						var set = new System.Collections.Generic.HashSet<int>();
						foreach (var item in _VLines)
						{
								int x = (int)((Line)item.Tag).X1;
								set.Add(x);
						}
						foreach (var item in iSWindows)
						{

								// The band spans x from 0 to 3840 and the element's own height, so
								// the element's vertical extent decides whether its left and right
								// edges become candidates.
								adsorbRegion = new Rect(0, item.WinTop, 3840, item.WinHeight);
								if (VerdictOverlap(bound, adsorbRegion))
								{
										set.Add(item.WinLeft);
										set.Add(item.WinLeft + item.WinWidth);
								}
						}
						foreach (var item in AnaLogClocks)
						{
								adsorbRegion = new Rect(0, item.ClockTop, 3840, ((Clock)item).ClockHeight);
								if (VerdictOverlap(bound, adsorbRegion))
								{
										set.Add(((Clock)item).ClockLeft);
										set.Add(((Clock)item).ClockLeft + ((Clock)item).ClockWidth);
								}
						}
						foreach (var item in DigtalClocks)
						{
								adsorbRegion = new Rect(0, item.ClockTop, 3840, ((Clock)item).ClockHeight);
								if (VerdictOverlap(bound, adsorbRegion))
								{

										set.Add(((Clock)item).ClockLeft);
										set.Add(((Clock)item).ClockLeft + ((Clock)item).ClockWidth);
								}
						}
						foreach (var item in CountdownClocks)
						{
								adsorbRegion = new Rect(0, item.ClockTop, 3840, ((Clock)item).ClockHeight);
								if (VerdictOverlap(bound, adsorbRegion))
								{

										set.Add(((Clock)item).ClockLeft);
										set.Add(((Clock)item).ClockLeft + ((Clock)item).ClockWidth);
								}
						}
						// Sorted ascending, which fixes the tie-break order used by
						// resizeToVertical.
						var list = new List<int>();
						list.AddRange(set);
						list.Sort();

						//左上角为0，0，向右下角铺开（ direction == Direction.Left ,right）的线都取出来.
						if (!pass)
						{
								return list;
						}
						var list1 = new List<int>();
						foreach (var item in list)
						{
								switch (dir)
								{

										case Direction.RIGHT:
												if (item > vaule)
												{
														list1.Add(item);
												}
												break;
										case Direction.LEFT:
												if (item < vaule)
												{
														list1.Add(item);
												}
												break;
								}
						}
						return list1;
				}

				private List<int> getHLines(Direction dir, int value, Rect bound, bool pass = false)
				{
						var set = new System.Collections.Generic.HashSet<int>();
						foreach (var item in _HLines)
						{
								int y = (int)((Line)item.Tag).Y1;
								set.Add(y);
						}
						foreach (var item in iSWindows)
						{
								// Mirror of getVLines: the band covers the element's own width and
								// 2160 units of height, so the horizontal extent decides whether
								// its top and bottom edges become candidates.
								adsorbRegion = new Rect(item.WinLeft, 0, item.WinWidth, 2160);
								if (VerdictOverlap(bound, adsorbRegion))
								{
										set.Add(item.WinTop);
										set.Add(item.WinTop + item.WinHeight);
								}
						}
						foreach (var item in AnaLogClocks)
						{
								adsorbRegion = new Rect(((Clock)item).ClockLeft, 0, ((Clock)item).ClockWidth, 2160);
								if (VerdictOverlap(bound, adsorbRegion))
								{
										set.Add(((Clock)item).ClockTop);
										set.Add(((Clock)item).ClockTop + ((Clock)item).ClockHeight);
								}
						}
						foreach (var item in DigtalClocks)
						{
								adsorbRegion = new Rect(((Clock)item).ClockLeft, 0, ((Clock)item).ClockWidth, 2160);
								if (VerdictOverlap(bound, adsorbRegion))
								{
										set.Add(((Clock)item).ClockTop);
										set.Add(((Clock)item).ClockTop + ((Clock)item).ClockHeight);

								}
						}
						foreach (var item in CountdownClocks)
						{
								adsorbRegion = new Rect(((Clock)item).ClockLeft, 0, ((Clock)item).ClockWidth, 2160);
								if (VerdictOverlap(bound, adsorbRegion))
								{

										set.Add(((Clock)item).ClockTop);
										set.Add(((Clock)item).ClockTop + ((Clock)item).ClockHeight);
								}
						}

						var list = new List<int>();
						list.AddRange(set);
						list.Sort();
						if (!pass)
						{
								return list;
						}
						var list1 = new List<int>();
						foreach (var item in list)
						{
								switch (dir)
								{

										// TOP keeps lines strictly above value (smaller y) and
										// BOTTOM keeps those strictly below it.
										case Direction.TOP:
												if (item < value)
												{
														list1.Add(item);
												}
												break;
										case Direction.BOTTOM:
												if (item > value)
												{
														list1.Add(item);
												}
												break;
								}
						}
						return list1;
				}

				/// <summary>
				/// 窗口吸附的方向
				/// </summary>
				/// <param name="dir">吸附的方向</param>
				/// <param name="value">窗口的上下坐标</param>
				/// <param name="bound">当前窗口边界</param>
				/// <param name="pass">是否只取该方向上的线</param>
				/// <returns></returns>
				private int resizeToHorizontal(Direction dir, int value, Rect bound, bool pass = false)
				{

						var standNumber = (int)Math.Round(resizeToLength / SizeScale);
						// Candidates are always requested with pass false, so every horizontal
						// line and overlapping edge is considered whatever the direction.
						var lines = getHLines(dir, value, bound,false);
						var adsLength = value;
						int tgap = 1000;
						foreach (var item in lines)
						{
								var gap = Math.Abs(value - item);
								if (gap < standNumber && gap < tgap)
								{
										adsLength = item;
										tgap = gap;
								}
						}
						return adsLength;
				}




				#endregion
		}
}
