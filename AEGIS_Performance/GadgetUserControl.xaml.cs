/*
 * Shows a live performance panel: per-core CPU load, memory use, and network receive and transmit
 * rates, all read from an INI file that something else keeps writing. The host drives it through
 * Command. Init reads the core count and memory total, sets up the charts and hooks a one-second
 * DispatcherTimer. Show optionally fades the panels in and starts the timer. On each tick
 * Getusagedata reads the latest values into the PerformanceData buffers, then redraws every chart
 * from scratch. All INI reads share one StringBuilder buffer, so each value is parsed right after
 * its read, before the next read overwrites it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Shapes;

namespace AEGIS_Performance
{
    //Property.
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// Win32 INI reader. It copies the value of a key into retVal, up to size characters. If
        /// the key or the file is missing it copies def instead, so every read below falls back to
        /// its default string.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern uint GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retVal,
            int size,
            string filePath);

        /// <summary>
        /// Counts memory redraws so that every fifth one plays the flash sweep. It is reset to 0
        /// when the flash starts.
        /// </summary>
        double k = 0;
        /// <summary>
        /// The single shared read buffer for every INI lookup. Its capacity of 125 matches the size
        /// argument passed on each call.
        /// </summary>
        StringBuilder ReadIniTemp = new StringBuilder(125);
        /// <summary>
        /// The INI file under the user's local application data folder. It is both the settings
        /// source (sound switch, core count, memory total) and the per-tick data source.
        /// </summary>
        string SystemIniPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";

        /// <summary>
        /// The memory total read once at init. Each tick subtracts the available figure from it.
        /// </summary>
        double _Memory_total;
        PerformanceData CPU_Usage;
        PerformanceData Memory;
        PerformanceData Internet_RX;
        PerformanceData Internet_TX;

        /// <summary>
        /// The offset of the memory chart's 3D shadow edges. Shadow_W is one sample's width and
        /// Shadow_H is one Unit_distance.
        /// </summary>
        double Shadow_W;
        double Shadow_H;

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so the tick handler can change controls
        /// directly.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// The small per-core charts and their value labels, filled at init. Index 0 is the
        /// highest-numbered control, the one labelled "CPU 1", and it receives "Core0 Loading".
        /// </summary>
        List<Grid> SmallcpuUsageDataList = new List<Grid>();
        List<TextBlock> SmallcpuUsageText = new List<TextBlock>();
        double smallDataBG_w;
        double smallDataBG_h;

        /// <summary>
        /// The ratio of the small chart size to the large chart size. It scales the large chart's
        /// points into each small chart.
        /// </summary>
        double CPUScaleX;
        double CPUScaleY;
        /// <summary>
        /// Becomes true only when init runs to its last line. Command uses it to decide whether
        /// Show must run init first.
        /// </summary>
        bool initIF = false;

        MediaPlayer PerformanceShowMusic;
        MediaPlayer CPUButtonMusic;
        MediaPlayer hideMusic;
    }

    //Function.
    public partial class GadgetUserControl : UserControl
    {

        public GadgetUserControl()
        {
            // The control exists only after InitializeComponent, and init later reads their sizes.
            this.InitializeComponent();

            // Logs go to an AEGIS_Performance folder under the application's base directory.
            string LogFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\AEGIS_Performance\\";
            Logger.init("AEGIS_Performance_Logger", LogFilePath);
            Logger.enable(1);
        }

        #region Interface Method
        /// <summary>
        /// Returns true when the id is handled, and false for an unknown id, a failed init or any
        /// exception.
        /// </summary>
        public bool Command(uint commandid, object initData = null)
        {
            try {
                switch (commandid)
                {
                    case (uint)mkSystem.EventID.GADGET_INIT:
                        // A failed init answers false, so the host tries it again on the next show.
                        init_AEGIS_Performance();
                        return initIF;
                    case (uint)mkSystem.EventID.GADGET_SHOW:
                        if (!initIF)
                        {
                            // This runs init through the same command path. Its result is not
                            // checked, so the grid below is made visible either way.
                            Command((uint)mkSystem.EventID.GADGET_INIT, initData);
                        }

                        MainGrid.Visibility = Visibility.Visible;
                        // With no initData, Show only makes the grid visible. It neither animates
                        // nor starts the timer here.
                        if (initData == null) return true;

                        // A non-bool initData throws InvalidCastException. The catch below logs it
                        // and returns false, after the grid was already made visible.
                        bool animationIF = (bool)initData;
                        if (animationIF)
                        {
                            // This clears any running fade and sets the panels to opacity 0, so
                            // each Show starts the fade from invisible.
                            StopAnimation();
                            GetPrivateProfileString("SoundPlayer",
                                                "Switch",
                                                "0",
                                                ReadIniTemp,
                                                125,
                                                SystemIniPath);
                            // Only the exact text "ON" enables sounds. A missing key gives the
                            // default "0", which keeps them off.
                            if (ReadIniTemp.ToString() == "ON")
                            {
                                PerformanceShowMusic.Open(new Uri("pack://siteoforigin:,,,/AEGIS_Performance/resource/Music/5_Performance_show.wav"));
                                PerformanceShowMusic.Play();
                            }
                            // With animation, the timer starts only when the last fade group
                            // completes, through Animation_frameCompleted.
                            Animation();
                        }
                        else
                        {
                            // Without animation, the timer starts at once.
                            timer.IsEnabled = true;
                        }

                        return true;
                    // Hide plays its sound and hides the grid. It does not touch the timer.
                    case (uint)mkSystem.EventID.GADGET_HIDE:
                        GetPrivateProfileString("SoundPlayer",
                                                "Switch",
                                                "0",
                                                ReadIniTemp,
                                                125,
                                                SystemIniPath);
                        if (ReadIniTemp.ToString() == "ON")
                        {
                            hideMusic.Open(new Uri("pack://siteoforigin:,,,/AEGIS_Performance/resource/Music/4_Main_Button_Dis.wav"));
                            hideMusic.Play();
                        }
                        MainGrid.Visibility = Visibility.Hidden;
                        return true;
					// Redraw needs no work, because the timer redraws every tick anyway.
					case (uint)mkSystem.EventID.GADGET_REDRAW:
						return true;
					default:
						return false;
				}	
				
			}
			catch (Exception err) {
				// Any exception in a branch ends up here, and the host gets false.
				Logger.log_error(err.Message, 0, err.Source, "Command");
				return false;
			} 
		}
        #endregion

        /// <summary>
        /// Fades the chart groups in one after another. Each fade runs 0 to 1 in 80 ms and repeats
        /// 8 times, so every group flickers for 0.64 s. The groups start at 0, 0.23, 0.4 and 0.55
        /// s.
        /// </summary>
        void Animation()
        {
            try {
                //目前這個方法只用動畫表示淡入 使動畫更接近一開始第2版的效果
                DoubleAnimation animation = new DoubleAnimation();
                animation.From = 0;
                animation.To = 1;
                animation.Duration = TimeSpan.Parse("0:0:0.08");
                // Eight repeats of 0.08 s give 0.64 s per group. The last group therefore ends at
                // 0.55 + 0.64 = 1.19 s, and that is when the timer starts.
                animation.RepeatBehavior = new RepeatBehavior(8);
                // SnapshotAndReplace drops any fade still running on the element and starts this
                // one from the current value.
                CPU_UsageLineBG.BeginAnimation(Grid.OpacityProperty, animation,
                HandoffBehavior.SnapshotAndReplace);
                CPU_UsageSmallBG.BeginAnimation(Grid.OpacityProperty, animation,
                                            HandoffBehavior.SnapshotAndReplace);
                Btn_MoreCPU.BeginAnimation(Grid.OpacityProperty, animation,
                                            HandoffBehavior.SnapshotAndReplace);

                // One animation object is reused, with BeginTime changed between groups. Each
                // BeginAnimation builds its clock from the timeline as it is at that call, so
                // earlier groups keep their own start time.
                animation.BeginTime = TimeSpan.Parse("0:0:0.23");
                Internet_TXLineBG.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_TXDataText.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_TXImg.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);

                animation.BeginTime = TimeSpan.Parse("0:0:0.4");
                Memory_UsageLineBG.BeginAnimation(Grid.OpacityProperty, animation,
                HandoffBehavior.SnapshotAndReplace);

                animation.BeginTime = TimeSpan.Parse("0:0:0.55");
                // The handler goes on only before the last group. Completed can fire once for each
                // of its three elements, and each time it just sets IsEnabled true again. Every
                // call to Animation builds a new DoubleAnimation, so handlers do not pile up.
                animation.Completed += Animation_frameCompleted;
                Internet_RXLineBG.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_RXDataText.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_RXImg.BeginAnimation(Grid.OpacityProperty, animation,
                                           HandoffBehavior.SnapshotAndReplace);
            }
            catch (Exception err) {
                Logger.log_error(err.Message, 0, err.Source, "Animation");
            } 
        }

        /// <summary>
        /// Removes each element's opacity animation, then sets the base opacity to 0. Without the
        /// removal, the animation's held end value would hide the assignment.
        /// </summary>
        void StopAnimation()
        {
            try {
                // Passing null as the animation detaches it from the property.
                CPU_UsageLineBG.BeginAnimation(Grid.OpacityProperty, null,
                HandoffBehavior.SnapshotAndReplace);
                CPU_UsageLineBG.Opacity = 0;
                CPU_UsageSmallBG.BeginAnimation(Grid.OpacityProperty, null,
                                                    HandoffBehavior.SnapshotAndReplace);
                CPU_UsageSmallBG.Opacity = 0;


                Internet_TXLineBG.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_TXDataText.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_TXImg.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_TXLineBG.Opacity = 0;
                Internet_TXDataText.Opacity = 0;
                Internet_TXImg.Opacity = 0;

                Memory_UsageLineBG.BeginAnimation(Grid.OpacityProperty, null,
                                            HandoffBehavior.SnapshotAndReplace);
                Memory_UsageLineBG.Opacity = 0;

                Internet_RXLineBG.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_RXDataText.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_RXImg.BeginAnimation(Grid.OpacityProperty, null,
                                           HandoffBehavior.SnapshotAndReplace);
                Internet_RXLineBG.Opacity = 0;
                Internet_RXDataText.Opacity = 0;
                Internet_RXImg.Opacity = 0;
            }
            catch (Exception err) {
                Logger.log_error(err.Message, 0, err.Source, "StopAnimation");
            }
        }

        void Animation_frameCompleted(object sender, EventArgs e)
        {
            try {
                // Starting the timer here means no data is drawn while the fade is still running.
                timer.IsEnabled = true; //Start Timer
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "Animation_frameCompleted"); 
            }
        }
    }

    //Init.
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// Builds all state the tick handler needs: media players, the timer hook, clip shapes, the
        /// small CPU charts, and the four PerformanceData buffers. initIF is set only after all of
        /// it succeeds. An exception at any step is logged and leaves initIF false, so a later Show
        /// runs init again.
        /// </summary>
        void init_AEGIS_Performance()
        {
            try {
				//init Music.
                PerformanceShowMusic = new MediaPlayer();
                CPUButtonMusic = new MediaPlayer();
                hideMusic = new MediaPlayer();

                //init Timer.
                timer.Interval = TimeSpan.FromSeconds(1);
                // The handler is attached here, but the timer starts only from Command or the
                // fade's Completed event. An init that failed after this line and runs again
                // attaches it once only.
                timer.Tick -= Getusagedata;
                timer.Tick += Getusagedata;

                // The ColorBrush brushes are used by every draw method, so they are set up before
                // any tick can run.
                ColorBrush.SetColorBrushData();

                //小視窗大小.
                smallDataBG_w = CPU_UsageSmallLineData_01.Width;
                smallDataBG_h = CPU_UsageSmallLineData_01.Height;

                //機型差異 會有不同倍率大小.
                CPUScaleX = CPU_UsageSmallLineData_01.Width / CPU_UsageLineData.Width;
                CPUScaleY = CPU_UsageSmallLineData_01.Height / CPU_UsageLineData.Height;

                //init background.
                Path myPath1 = new Path();
                // Both clip outlines are rectangles with bevelled bottom corners. The larger one
                // is sized for the four main charts and the smaller one for the small CPU charts.
                myPath1.Data = Geometry.Parse("M 0,0 L 391,0 L 391,96 L 383,104 L 2,104 L 0,102");
                Path myPath2 = new Path();
                myPath2.Data = Geometry.Parse("M 0,0 L 195,0 L 197,45 L 187,55 L 2,55 L 0,50");
                CPU_UsageLineData.Clip = myPath1.Data;
                Memory_UsageLineData.Clip = myPath1.Data;
                Internet_RXLineData.Clip = myPath1.Data;
                Internet_TXLineData.Clip = myPath1.Data;

                GetPrivateProfileString("System",
                                            "Core Count",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                // The default "0", or a non-positive count, leaves the loop below empty. A
                // non-numeric value throws, and init stays unfinished.
                int i = int.Parse(ReadIniTemp.ToString());
                // The control names below end in a single digit after "_0", so at most 8 small
                // charts exist to find.
                i = (i > 8) ? 8 : i;
                // The loop walks down from the highest number, so list index 0 is the control with
                // suffix i. The label puts CPU numbers in the opposite order. With i = 4, suffix 4
                // gets "CPU 1" and index 0, and suffix 1 gets "CPU 4" and index 3.
                for (int k = i; k >= 1; k--)
                {
                    object linebg = CPU_UsageSmallBG.FindName("CPU_UsageSmallLineBG_0" + k.ToString());
                    (linebg as Grid).Visibility = Visibility.Visible;
                    object data =
    CPU_UsageSmallBG.FindName("CPU_UsageSmallLineData_0" + k.ToString());
                    SmallcpuUsageDataList.Add(data as Grid);
                    object data_text =
    CPU_UsageSmallBG.FindName("CPUSmallDataText_0" + k.ToString());
                    SmallcpuUsageText.Add(data_text as TextBlock);
                    object text = CPU_UsageSmallBG.FindName("CPUSmallText_0" + k.ToString());
                    (text as TextBlock).Text = "CPU " + (i - k + 1).ToString();
                }
                for (int k = 0; k < SmallcpuUsageDataList.Count; k++)
                    SmallcpuUsageDataList[k].Clip = myPath2.Data;
                // The button's top margin moves up one 85-unit step per pair of cores. Four cores
                // give 340 − 2 × 85 = 170, eight give 0, and one gives 255.
                Btn_CPUless.Margin = new Thickness(5, 340 - Math.Ceiling(i / 2.0) * 85, 0, 0);


                // Getusagedata writes SmallcpuUsageText[k] for every k below CPU_Usage.Count. This
                // count must therefore not exceed the number of small charts collected above.
                CPU_Usage = new PerformanceData(60, CPU_UsageLineData.Width, CPU_UsageLineData.Height, 100, i);
                CPU_Usage.InitData();
                GetPrivateProfileString("System",
                                            "Memory Total",
                                            "1",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                // Memory values are in the same units as "Memory Available", which the tick's GB
                // conversion treats as KB. The default "1" avoids a zero total.
                _Memory_total = double.Parse(ReadIniTemp.ToString());
                // The memory chart's scale maximum is the memory total, so a full-memory reading
                // reaches the top.
                Memory = new PerformanceData(20, Memory_UsageLineData.Width, Memory_UsageLineData.Height, double.Parse(ReadIniTemp.ToString()), 1);
                Memory.InitData();
                // These are read after InitData, from the buffer's size and sample count.
                Shadow_W = Memory.W_BG / Memory.TotalTime;
                Shadow_H = Memory.Unit_distance;
                GetPrivateProfileString("System",
                                            "Max",
                                            "1",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                // The network charts start with a maximum of 1000 and rescale themselves on each
                // draw through IntenetDataScale.
                Internet_RX = new PerformanceData(53, Internet_RXLineData.Width, Internet_RXLineData.Height, 1000, 1);
                Internet_RX.InitData_DynamicScale();
                // "0.5" is the label IntenetDataScale gives for the starting maximum of 1000.
                Internet_RXDataText.Text = "0.5";
                Internet_TX = new PerformanceData(53, Internet_TXLineData.Width, Internet_TXLineData.Height, 1000, 1);
                Internet_TX.InitData_DynamicScale();
                Internet_TXDataText.Text = "0.5";
                initIF = true;
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "init_AEGIS_Performance"); 
            }
        }
    }

    //CPU.
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// Runs on every timer tick. It reads the latest figures from the INI file into each
        /// buffer's newest slot, index TotalTime, then redraws all charts. CPU and memory slots
        /// hold pixel Y positions, while network slots hold raw Kbps, because the network scale can
        /// change before drawing.
        /// </summary>
        void Getusagedata(object sender, EventArgs e)
        {
            try {
                string str;
                //cpu usage
                for (int k = 0; k < CPU_Usage.Count; k++)
                {
                    // The INI keys are zero-based: "Core0 Loading", "Core1 Loading", and so on.
                    str = "Core" + k.ToString() + " Loading";
                    GetPrivateProfileString("System",
                                                str,
                                                "0",
                                                ReadIniTemp,
                                                125,
                                                SystemIniPath);
                    // Stored loads are thousandths of a percent. A stored 45678 shows as 45.678.
                    SmallcpuUsageText[k].Text = (double.Parse(ReadIniTemp.ToString()) / 1000.0).ToString();
                    // The Y position is measured down from the chart top. A load of 0 sits on the
                    // baseline H_BG, and higher loads rise by Unit_distance per percent.
                    CPU_Usage.Y_Point[k, CPU_Usage.TotalTime] = CPU_Usage.H_BG - double.Parse(ReadIniTemp.ToString()) / 1000 * CPU_Usage.Unit_distance;
                }
                //memory usage
                GetPrivateProfileString("System",
                                            "Memory Available",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                // Used memory is the stored total minus the available figure, both in KB. For
                // example, 16777216 - 4194304 = 12582912 KB, which shows as 12 GB after dividing
                // by 1024 twice.
                double memory_used = _Memory_total - double.Parse(ReadIniTemp.ToString());
                Memory_UsageText.Text = Math.Round(memory_used / 1024 / 1024, 3, MidpointRounding.AwayFromZero).ToString() + " GB";
                // Used memory is converted to a Y position the same way as CPU load, using the
                // memory total's scale.
                Memory.Y_Point[0, Memory.TotalTime] = Memory.H_BG - (memory_used) * Memory.Unit_distance;
                //internet usage
                GetPrivateProfileString("System",
                                            "Network rx",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                // The stored rate is divided by 1000 and kept unscaled. DrawIntenetData converts
                // it to pixels with the scale chosen at draw time.
                double internet_rx = double.Parse(ReadIniTemp.ToString()) / 1000;
                Internet_RXText.Text = internet_rx.ToString() + " Kbps";
                Internet_RX.Y_Point[0, Internet_RX.TotalTime] =  internet_rx;
                //internet upload
                GetPrivateProfileString("System",
                                            "Network tx",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                double internet_tx = double.Parse(ReadIniTemp.ToString()) / 1000;
                Internet_TXText.Text = internet_tx.ToString() + " Kbps";
                Internet_TX.Y_Point[0, Internet_TX.TotalTime] = internet_tx;

                //draw Data.
                DrawCpuUsageData();
                DrawCpuUsageData_small();
                DrawMemoryData();
                DrawIntenetData();
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "Getusagedata"); 
            }
        }

        /// <summary>
        /// Draws every core as a filled area in the one large CPU panel. All cores overlap, and
        /// their outlines share one fill brush. It also clears the memory and network panels for
        /// this tick's redraw and updates the overall CPU label.
        /// </summary>
        void DrawCpuUsageData()
        {
            try {
                Memory_UsageLineData.Children.Clear();
                CPU_UsageLineData.Children.Clear();
                Internet_RXLineData.Children.Clear();
                Internet_TXLineData.Children.Clear();

                GetPrivateProfileString("System",
                                            "CPU Loading",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                CPU_UsageText.Text = (double.Parse(ReadIniTemp.ToString()) / 1000.0).ToString();

                for (int k = 0; k < CPU_Usage.Count; k++)
                {
                    PathFigure pFigure = new PathFigure();
                    //畫圓心
                    pFigure.StartPoint = new Point(CPU_Usage.W_BG, CPU_Usage.H_BG);

                    PathSegmentCollection pSegmentCollection = new PathSegmentCollection();
                    //依序將項目放入畫圓心
                    for (int i = CPU_Usage.TotalTime; i > 0; i--)
                    {
                        LineSegment onLine = new LineSegment();
                        onLine.Point = new Point(CPU_Usage.X_Point[k, i], CPU_Usage.Y_Point[k, i]);
                        pSegmentCollection.Add(onLine);

                        LineSegment adLine = new LineSegment();
                        adLine.Point = new Point(CPU_Usage.X_Point[k, i - 1], CPU_Usage.Y_Point[k, i - 1]);
                        pSegmentCollection.Add(adLine);
                    }

                    //連回圓心
                    LineSegment oLine = new LineSegment();
                    // The figure is not marked closed. WPF still fills it as if the last point
                    // joined the start, which closes the bottom edge.
                    oLine.Point = new Point(0, CPU_Usage.H_BG);
                    pSegmentCollection.Add(oLine);

                    pFigure.Segments = pSegmentCollection;

                    PathFigureCollection pFC = new PathFigureCollection();
                    pFC.Add(pFigure);

                    PathGeometry sPathGeometry = new PathGeometry();
                    sPathGeometry.Figures = pFC;

                    //把背景Path框加入畫布中
                    Path sPath = new Path();
                    sPath.Data = sPathGeometry;
                    sPath.Fill = ColorBrush.CPUBrush;
                    sPath.Stroke = ColorBrush.Internetsquare;
                    sPath.StrokeThickness = 0.5;
                    CPU_UsageLineData.Children.Add(sPath);
                }
                // MoveDate runs once per tick, after the large CPU chart has used the current
                // data.
                CPU_Usage.MoveDate();
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "DrawCpuUsageData"); 
            }
        }

        /// <summary>
        /// Draws each core into its own small chart, scaling the large chart's coordinates by
        /// CPUScaleX and CPUScaleY. Each chart clears only its own panel, and
        /// SmallcpuUsageDataList[k] must exist for every k below CPU_Usage.Count.
        /// </summary>
        void DrawCpuUsageData_small()
        {
            try {
                for (int k = 0; k < CPU_Usage.Count; k++)
                {
                    SmallcpuUsageDataList[k].Children.Clear();
                    PathFigure pFigure = new PathFigure();

                    //畫圓心
                    pFigure.StartPoint = new Point(smallDataBG_w, smallDataBG_h); //因小視窗介面大小不同 要調整

                    PathSegmentCollection pSegmentCollection = new PathSegmentCollection();
                    //依序將項目放入畫圓心
                    for (int i = CPU_Usage.TotalTime; i > 0; i--)
                    {
                        LineSegment onLine = new LineSegment();
                        onLine.Point = new Point(CPU_Usage.X_Point[k, i] * CPUScaleX, CPU_Usage.Y_Point[k, i] * CPUScaleY);
                        pSegmentCollection.Add(onLine);

                        LineSegment adLine = new LineSegment();
                        adLine.Point = new Point(CPU_Usage.X_Point[k, i - 1] * CPUScaleX, CPU_Usage.Y_Point[k, i - 1] * CPUScaleY);
                        pSegmentCollection.Add(adLine);
                    }

                    //連回圓心
                    LineSegment oLine = new LineSegment();
                    oLine.Point = new Point(0, smallDataBG_h); //因小視窗介面大小不同 要調整
                    pSegmentCollection.Add(oLine);

                    pFigure.Segments = pSegmentCollection;

                    PathFigureCollection pFC = new PathFigureCollection();
                    pFC.Add(pFigure);

                    PathGeometry sPathGeometry = new PathGeometry();
                    sPathGeometry.Figures = pFC;

                    //把背景Path框加入畫布中
                    Path sPath = new Path();
                    sPath.Stroke = ColorBrush.Internetsquare;
                    sPath.StrokeThickness = 0.5;
                    sPath.Data = sPathGeometry;
                    sPath.Fill = ColorBrush.CPUBrush;
                    SmallcpuUsageDataList[k].Children.Add(sPath);
                }
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "DrawCpuUsageData_small"); 
            }
        }

        /// <summary>
        /// Shows the expanded CPU view in place of the small per-core charts and plays the beep if
        /// sound is on.
        /// </summary>
        void Button_CPUless(object sender, RoutedEventArgs e)
        {
            try {
                CPU_UsageSmallBG.Visibility = Visibility.Hidden;
                CPU_UsageMoreBG.Visibility = Visibility.Visible;

                GetPrivateProfileString("SoundPlayer",
                                            "Switch",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                if (ReadIniTemp.ToString() == "ON")
                {
                    CPUButtonMusic.Open(new Uri("pack://siteoforigin:,,,/AEGIS_Performance/resource/Music/6_Beep_x.wav"));
                    CPUButtonMusic.Play();
                }
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "Button_CPUless");
			}			
        }

        /// <summary>
        /// Returns from the expanded view to the small per-core charts and plays the same beep if
        /// sound is on.
        /// </summary>
        void Button_CPUmore(object sender, RoutedEventArgs e)
        {
            try {
                CPU_UsageSmallBG.Visibility = Visibility.Visible;
                CPU_UsageMoreBG.Visibility = Visibility.Hidden;

                GetPrivateProfileString("SoundPlayer",
                                            "Switch",
                                            "0",
                                            ReadIniTemp,
                                            125,
                                            SystemIniPath);
                if (ReadIniTemp.ToString() == "ON")
                {
                    CPUButtonMusic.Open(new Uri("pack://siteoforigin:,,,/AEGIS_Performance/resource/Music/6_Beep_x.wav"));
                    CPUButtonMusic.Play();
                }
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "Button_CPUmore");
			}			
        }
    }

    //Memory.
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// Draws the memory area chart in three layers: a transparent overlay path for the periodic
        /// flash, the gradient-filled area, and shadow polygons. Falling runs get the light shadow
        /// and qualifying rising runs get the dark one. It runs after DrawCpuUsageData has cleared
        /// the panel.
        /// </summary>
        void DrawMemoryData()
        {
            try {
                PathFigure pFigure = new PathFigure();
                pFigure.StartPoint = new Point(Memory.W_BG, Memory.H_BG);

                PathSegmentCollection pSegmentCollection = new PathSegmentCollection();
                for (int i = Memory.TotalTime; i > 0; i--)
                {
                    LineSegment onLine = new LineSegment();
                    onLine.Point = new Point(Memory.X_Point[0, i], Memory.Y_Point[0, i]);
                    pSegmentCollection.Add(onLine);

                    LineSegment adLine = new LineSegment();
                    adLine.Point = new Point(Memory.X_Point[0, i - 1], Memory.Y_Point[0, i - 1]);
                    pSegmentCollection.Add(adLine);
                }

                //連回圓心
                LineSegment oLine = new LineSegment();
                oLine.Point = new Point(0, Memory.H_BG);
                pSegmentCollection.Add(oLine);

                pFigure.Segments = pSegmentCollection;

                PathFigureCollection pFC = new PathFigureCollection();
                pFC.Add(pFigure);

                PathGeometry sPathGeometry = new PathGeometry();
                sPathGeometry.Figures = pFC;

                Path Memory_Path = new Path();
                Memory_Path.Data = sPathGeometry;

                Path Stroke_Path = new Path();
                Stroke_Path.Data = sPathGeometry;

                LinearGradientBrush lGradientBrush = new LinearGradientBrush();
                // The gradient runs from the vertical middle of the shape to its bottom. The upper
                // half keeps alpha 178 and the fill fades to transparent at the bottom edge.
                lGradientBrush.StartPoint = new Point(0.5, 0.5);
                lGradientBrush.EndPoint = new Point(0.5, 1);
                lGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(178, 34, 213, 255), 0));
                lGradientBrush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 34, 213, 255), 1));
                Memory_Path.Fill = lGradientBrush;

                k += 1;
                LinearGradientBrush lGBrushSmall = new LinearGradientBrush();
                lGBrushSmall.StartPoint = new Point(0, 1);
                lGBrushSmall.EndPoint = new Point(1, 0);
                lGBrushSmall.GradientStops.Add(new GradientStop(Color.FromArgb(150, 34, 213, 255), 0));
                // Both stops sit at offset 0, so everything past 0 takes the transparent second
                // stop. The overlay stays invisible unless the flash animates that stop.
                lGBrushSmall.GradientStops.Add(new GradientStop(Color.FromArgb(0, 255, 255, 255), 0));

                //adding flash animation
                if (k % 5 == 0)  //5rd
                {
                    // At one tick per second, this flash runs about every five seconds. The sweep
                    // moves the transparent stop from offset 0 to 1 over 0.8 s, from bottom-left
                    // to top-right. Meanwhile the brush fades out from 0.2 s to 0.9 s, before the
                    // next tick replaces the path.
                    k = 0;
                    DoubleAnimation BrushStartPoint = new DoubleAnimation();
                    DoubleAnimation BrushOpacity = new DoubleAnimation();
                    BrushOpacity.From = 1;
                    BrushOpacity.To = 0;
                    BrushOpacity.BeginTime = TimeSpan.Parse("0:0:0.2");
                    BrushOpacity.Duration = TimeSpan.Parse("0:0:0.7");
                    BrushStartPoint.From = 0;
                    BrushStartPoint.To = 1;
                    BrushStartPoint.Duration = TimeSpan.Parse("0:0:0.8");

                    lGBrushSmall.GradientStops[1].BeginAnimation(GradientStop.OffsetProperty, BrushStartPoint);
                    lGBrushSmall.BeginAnimation(Brush.OpacityProperty, BrushOpacity);
                }
                Stroke_Path.Fill = lGBrushSmall;

                Memory_UsageLineData.Children.Add(Stroke_Path);
                Memory_UsageLineData.Children.Add(Memory_Path);

                //draw Shadow.
                //Left side.
                for (int k = Memory.TotalTime; k > 0; k--)
                {
                    int vertex = 0;
                    while (Memory.Y_Point[0, k] >= Memory.Y_Point[0, k - 1] && Memory.Y_Point[0, k] != Memory.H_BG)
                    {
                        vertex++;
                        k--;
                        // Stopping at index 0 keeps the next comparison from reading Y_Point[0,
                        // −1].
                        if (k == 0) break;
                    }
                    if (vertex > 0)
                    {
                        PathFigure pFigure1 = new PathFigure();
                        pFigure1.StartPoint = new Point(Memory.X_Point[0, k], Memory.Y_Point[0, k]);
                        PathSegmentCollection pSegmentCollection1 = new PathSegmentCollection();
                        //對齊目前位置
                        for (int i = 0; i <= vertex; i++)
                        {
                            LineSegment LineL1 = new LineSegment();
                            LineL1.Point = new Point(Memory.X_Point[0, k + i], Memory.Y_Point[0, k + i]);
                            pSegmentCollection1.Add(LineL1);
                        }

                        //陰影上方連線
                        LineSegment LineL2 = new LineSegment();
                        // If a newer sample follows the run, the shadow's top edge is cut where
                        // the shifted run line meets the next segment. At the newest sample, the
                        // end point is simply raised by Shadow_H.
                        if (k + vertex + 1 <= Memory.TotalTime)
                        {
                            LineL2.Point = IntersectionsOfLines(Memory.X_Point[0, k] + Shadow_W, Memory.Y_Point[0, k] - Shadow_H,
                                                                Memory.X_Point[0, k + vertex] + Shadow_W, Memory.Y_Point[0, k + vertex] - Shadow_H,
                                                                Memory.X_Point[0, k + vertex], Memory.Y_Point[0, k + vertex],
                                                                Memory.X_Point[0, k + vertex + 1], Memory.Y_Point[0, k + vertex + 1]);
                            pSegmentCollection1.Add(LineL2);
                        }
                        else
                        {
                            LineL2.Point = new Point(Memory.X_Point[0, k + vertex], Memory.Y_Point[0, k + vertex] - Shadow_H);
                            pSegmentCollection1.Add(LineL2);
                        }

                        //加入陰影位置節點
                        for (int i = vertex - 1; i >= 0; i--)
                        {
                            LineSegment LineL3 = new LineSegment();
                            LineL3.Point = new Point(Memory.X_Point[0, k + i] + Shadow_W, Memory.Y_Point[0, k + i] - Shadow_H);
                            pSegmentCollection1.Add(LineL3);
                        }

                        pFigure1.Segments = pSegmentCollection1;
                        PathFigureCollection pFC1 = new PathFigureCollection();
                        pFC1.Add(pFigure1);
                        PathGeometry sPathGeometry1 = new PathGeometry();
                        sPathGeometry1.Figures = pFC1;
                        Path shadowLight = new Path();
                        shadowLight.Data = sPathGeometry1;
                        shadowLight.Fill = ColorBrush.MemoryBrushShadowL;
                        Memory_UsageLineData.Children.Add(shadowLight);
                    }
                }
                //Right side.
                for (int k = Memory.TotalTime; k > 0; k--)
                {
                    int vertex = 0;
                    // Rising runs are those where Y[k] < Y[k−1], meaning the value rises toward
                    // newer samples. They use the same run-scanning steps as the left side.
                    while (Memory.Y_Point[0, k] < Memory.Y_Point[0, k - 1] && Memory.Y_Point[0, k] != Memory.H_BG)
                    {
                        vertex++;
                        k--;
                        if (k == 0) break;
                    }
                    if (vertex > 0)
                    {
                        // A shadow is drawn only when the run's chord is flatter than the line to
                        // the shifted end. With Shadow_W 20 and Shadow_H 10, a run from (0,50) to
                        // (20,45) has slope −0.25 against −0.375, so it is drawn. A run from
                        // (0,50) to (20,30) has slope −1 against −0.75, so it is skipped.
                        if (Getslope(Memory.X_Point[0, k], Memory.Y_Point[0, k], Memory.X_Point[0, k + vertex], Memory.Y_Point[0, k + vertex])
                            >
                            Getslope(Memory.X_Point[0, k], Memory.Y_Point[0, k], Memory.X_Point[0, k + vertex] + Shadow_W, Memory.Y_Point[0, k + vertex] - Shadow_H))
                        {
                            PathFigure pFigure1 = new PathFigure();
                            pFigure1.StartPoint = new Point(Memory.X_Point[0, k], Memory.Y_Point[0, k]);
                            PathSegmentCollection pSegmentCollection1 = new PathSegmentCollection();

                            for (int i = 0; i <= vertex; i++)
                            {
                                LineSegment LineL1 = new LineSegment();
                                LineL1.Point = new Point(Memory.X_Point[0, k + i], Memory.Y_Point[0, k + i]);
                                pSegmentCollection1.Add(LineL1);
                            }
                            for (int i = vertex; i > 0; i--)
                            {
                                LineSegment LineL2 = new LineSegment();
                                LineL2.Point = new Point(Memory.X_Point[0, k + i] + Shadow_W, Memory.Y_Point[0, k + i] - Shadow_H);
                                pSegmentCollection1.Add(LineL2);
                            }
                            LineSegment LineL3 = new LineSegment();
                            LineL3.Point = new Point(Memory.X_Point[0, k], Memory.Y_Point[0, k]);
                            pSegmentCollection1.Add(LineL3);

                            pFigure1.Segments = pSegmentCollection1;
                            PathFigureCollection pFC1 = new PathFigureCollection();
                            pFC1.Add(pFigure1);
                            PathGeometry sPathGeometry1 = new PathGeometry();
                            sPathGeometry1.Figures = pFC1;
                            Path shadowDark = new Path();
                            shadowDark.Data = sPathGeometry1;
                            shadowDark.Fill = ColorBrush.MemoryBrushShadowD;
                            Memory_UsageLineData.Children.Add(shadowDark);
                        }
                    }
                }

                // The memory buffer's MoveDate runs after all its layers are drawn from the
                // current data.
                Memory.MoveDate();
            }
            catch (Exception err)
            {
                Logger.log_error(err.Message, 0, err.Source, "DrawMemoryData");
            }
        }

        /// <summary>
        /// Returns the slope between two points in screen coordinates, where Y grows downward.
        /// Equal X values divide by zero in double arithmetic, which yields ±Infinity or NaN rather
        /// than an exception.
        /// </summary>
        double Getslope(double X1, double Y1, double X2, double Y2)
        {
            try {
                return (Y2 - Y1) / (X2 - X1);
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "Getslope");
                return 0;
			} 
        }

        /// <summary>
        /// Intersects the line through points 1 and 2 with the line through points 3 and 4, using
        /// slope-intercept form. For example, (0,0)-(2,2) has slope 1 and pitch 0, and (0,4)-(4,0)
        /// has slope −1 and pitch 4, giving x = 4 / 2 = 2 and y = 2. Parallel or vertical lines
        /// give Infinity or NaN coordinates instead of throwing.
        /// </summary>
        Point IntersectionsOfLines(double X1, double Y1, double X2, double Y2,
                                      double X3, double Y3, double X4, double Y4)
        {
            try {
                double Slope1 = (Y2 - Y1) / (X2 - X1); //y ints = slope * x + pitch
                double pitch1 = Y1 - Slope1 * X1;
                double Slope2 = (Y4 - Y3) / (X4 - X3);
                double pitch2 = Y3 - Slope2 * X3;

                double x = (pitch2 - pitch1) / (Slope1 - Slope2);
                double y = Slope1 * x + pitch1;
                return new Point(x, y);
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "IntersectionsOfLines");
                return new Point(0, 0);
			} 
        }
    }

    //Network.
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// Picks a new scale for each network chart from the peak of indices 1 to TotalTime. Index
        /// 0 is outside the scan. The scale changes only when the peak exceeds the current maximum
        /// or falls more than 1000 below it. With a maximum of 3000, a peak of 2500 keeps it, while
        /// a peak of 1800 drops it to 2000 with the label "1.5".
        /// </summary>
        void IntenetDataScale()
        {
            try {
                double temp_RX = Internet_RX.Y_Point[0, Internet_RX.TotalTime];
                double temp_TX = Internet_TX.Y_Point[0, Internet_TX.TotalTime];

                for (int k = Internet_RX.TotalTime; k > 0; k--)
                {
                    if (Internet_RX.Y_Point[0, k] > temp_RX)
                    {
                        temp_RX = Internet_RX.Y_Point[0, k];
                    }
                    if (Internet_TX.Y_Point[0, k] > temp_TX)
                    {
                        temp_TX = Internet_TX.Y_Point[0, k];
                    }
                }

                if (temp_RX > Internet_RX._Max || temp_RX < (Internet_RX._Max - 1000))
                {
                    // The scale rounds up to the next multiple of 1000, at least 1000, and the label
                    // shows that figure minus 0.5. A peak of 2350 gives ceil(2.35) = 3, a maximum of
                    // 3000 and the label "2.5"; a peak of 0 gives the starting 1000 and "0.5".
                    double data = Math.Max(1, Math.Ceiling(temp_RX / 1000));
                    Internet_RXDataText.Text = (data - 0.5).ToString();
                    Internet_RX.changeMax((data) * 1000);
                }
                if (temp_TX > Internet_TX._Max || temp_TX < (Internet_TX._Max - 1000))
                {
                    double data = Math.Max(1, Math.Ceiling(temp_TX / 1000));
                    Internet_TXDataText.Text = (data - 0.5).ToString();
                    Internet_TX.changeMax((data) * 1000);                
                }
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "IntenetDataScale"); 
            }
        }

        /// <summary>
        /// Draws each network sample, newest to oldest down to index 1, as a vertical bar from the
        /// baseline plus a 3×3 square at the bar's top. The raw Kbps values become pixels with
        /// Unit_distance at draw time. Scaling runs first so that any changeMax call happens before
        /// these bars are drawn.
        /// </summary>
        void DrawIntenetData()
        {
            try {
                IntenetDataScale();

                for (int k = Internet_RX.TotalTime; k > 0; k--)
                {
                    Line line = new Line();
                    line.StrokeThickness = 1;
                    line.Stroke = ColorBrush.InternetLineBrush;

                    line.X1 = Internet_RX.X_Point[0, k];
                    line.Y1 = Internet_RX.H_BG;
                    line.X2 = Internet_RX.X_Point[0, k];
                    line.Y2 = Internet_RX.H_BG - Internet_RX.Y_Point[0, k] * Internet_RX.Unit_distance;
                    Internet_RXLineData.Children.Add(line);

                    Rectangle ret = new Rectangle();
                    ret.Fill = ColorBrush.Internetsquare;
                    ret.HorizontalAlignment = HorizontalAlignment.Left;
                    ret.VerticalAlignment = VerticalAlignment.Top;
                    ret.Height = 3;
                    ret.Width = 3;
                    // The square's left edge sits 1.5 left of the bar, centring its 3-unit width
                    // on it. Its top edge is at the bar's tip.
                    ret.Margin = new Thickness(Internet_RX.X_Point[0, k] - 1.5, Internet_RX.H_BG - Internet_RX.Y_Point[0, k] * Internet_RX.Unit_distance, 0, 0);
                    Internet_RXLineData.Children.Add(ret);
                }
                // Each network buffer's MoveDate runs only after its bars for this tick are added.
                Internet_RX.MoveDate();

                for (int k = Internet_TX.TotalTime; k > 0; k--)
                {
                    Line line = new Line();
                    line.StrokeThickness = 1;
                    line.Stroke = ColorBrush.InternetLineBrush;
                    line.X1 = Internet_TX.X_Point[0, k];
                    line.Y1 = Internet_TX.H_BG;
                    line.X2 = Internet_TX.X_Point[0, k];
                    line.Y2 = Internet_TX.H_BG - Internet_TX.Y_Point[0, k] * Internet_TX.Unit_distance;
                    Internet_TXLineData.Children.Add(line);

                    Rectangle ret = new Rectangle();
                    ret.Fill = ColorBrush.Internetsquare;
                    ret.HorizontalAlignment = HorizontalAlignment.Left;
                    ret.VerticalAlignment = VerticalAlignment.Top;
                    ret.Height = 3;
                    ret.Width = 3;
                    ret.Margin = new Thickness(Internet_TX.X_Point[0, k] - 1.5, Internet_TX.H_BG - Internet_TX.Y_Point[0, k] * Internet_TX.Unit_distance, 0, 0);
                    Internet_TXLineData.Children.Add(ret);
                }
                Internet_TX.MoveDate();
            }
            catch(Exception err) {
				Logger.log_error(err.Message, 0, err.Source, "DrawIntenetData"); 
            }
        }
    }
}
