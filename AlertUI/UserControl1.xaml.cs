/*
 * Runs an alert panel in WPF with two sides that ThripleGrid turns between: per-sensor alert
 * settings and an alert history. The host drives it through Command: show plays the entry
 * animations and starts a 3-second poll of alert.ini, hide fades out and stops the poll, and a
 * received registered window message swaps the temperature icon. Settings are staged in
 * AlertTempFile.ini. ReadDefaultSystemINI copies System.ini or Default.ini there and builds one
 * button per sensor, and ApplySettingToINI copies Alert and Enable back into System.ini before a
 * broadcast. Hover tooltips share gating flags through the static ForToolTipClass, and sounds play
 * only while System.ini's SoundPlayer switch reads "ON".
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using AlertUI.Control;

namespace AlertUI
{
    /// <summary>
    /// UserControl1.xaml 的互動邏輯
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Static, so every instance shares one value. In this class it is only reset to false, by
        /// BtnClear_Click.
        /// </summary>
        public static Boolean HistoryINIHaveBeenRead = false;
        /// <summary>
        /// Hover texts that the image handlers below pass to ShowToolTipGrid. They are static, so
        /// changing one changes it for every instance.
        /// </summary>
        public static String TemperatureTooltip = "Temperature";
        public static String TemperatureEnableTooltip = "select it and show on the sensor gadget.";
        public static String TemperatureAlertTooltip = "select it and alert to danger.";

        public Boolean HisotryBtnFlag = true;

        public static String FanTooltip = "Fan";
        public static String FanEnableTooltip = "select it and show on the sensor gadget.";
        public static String FanAlertTooltip = "select it and alert to danger.";

        public static String VoltageTooltip = "Voltage";
        public static String VoltageEnableTooltip = "select it and show on the sensor gadget.";
        public static String VoltageAlertTooltip = "select it and alert to danger.";

        /// <summary>
        /// Offsets added to an image's margin to place its tooltip. For example, ImgVoltage with
        /// margin left 100 and top 40 gets its tip at (130, 55).
        /// </summary>
        public double DefineToolTipX = 30;
        public double DefineToolTipY = 15;

        /// <summary>
        /// Holds only the newest one-shot icon timer, because each icon message creates a fresh
        /// one. ChangPNG_Elapsed therefore closes its sender, not this field.
        /// </summary>
        private System.Timers.Timer ChangPNGTimer;
        /// <summary>
        /// These are the section counts as read from the INI text. ReadDefaultSystemINI sets them
        /// and ApplySettingToINI parses them, so Apply copies exactly as many sections as were last
        /// loaded.
        /// </summary>
        public String TemperatureCount;
        public String SpeedCount;
        public String VoltageCount;

        /// <summary>
        /// This is the id from RegisterWindowMessage. Command uses it to filter received messages,
        /// and the Clear and Apply broadcasts send it.
        /// </summary>
        private UInt32 GlobleRegMes;
        /// <summary>
        /// This is the lParam of the last icon message. A value of 1 selects the _F temperature
        /// image, and any other value selects the plain image.
        /// </summary>
        private int GlobleChangPngNumber;

        /// <summary>
        /// RegisterWindowMessage maps a string to a message id in the range 0xC000 to 0xFFFF that
        /// every process gets back for the same string.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);
        /// <summary>
        /// PostMessage queues the message and returns without waiting for the receiving windows to
        /// handle it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        private static System.Timers.Timer aTimer;
        private static System.Timers.Timer TimerMediaPlayer = new System.Timers.Timer();
        /// <summary>
        /// This is the history count last drawn by LoadAlertHistoryINI. At 0, any nonzero count in
        /// alert.ini triggers a redraw.
        /// </summary>
        private int BackUpHowManyHistory = 0;
        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so LoadAlertHistoryINI can change
        /// HistoryPanel without marshalling.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        

        // 音效
        private MediaPlayer MediaPlayerMain = new MediaPlayer();
        /// <summary>
        /// There are separate players because calling Open on a player replaces whatever it is
        /// playing. Sounds that overlap, such as the show sequence or the beep and turn on rotate,
        /// each need their own player.
        /// </summary>
        private MediaPlayer MediaPlayer2 = new MediaPlayer();
        private MediaPlayer MediaPlayer3 = new MediaPlayer();

        /// <summary>
        /// InitializeComponent must run first, because ReadDefaultSystemINI adds buttons to panels
        /// and the text fields are set from the loaded XAML.
        /// </summary>
        public UserControl1()
        {
            InitializeComponent();

            // RegisterWindowMessage returns the same id for the same string in every process of
            // the session. The sender of the 0x00010005 payload and the receivers of
            // SendBroadcastMessage must use exactly this text.
            GlobleRegMes = RegisterWindowMessage("BRIVERIA AEGIS Message - Send Msg");
            // Loading "System" at startup also rewrites AlertTempFile.ini, so the staged settings
            // start equal to the saved ones.
            ReadDefaultSystemINI("System");

            // IniInitial runs before any Translate call so that the labels get translated text.
            Multi_Language.IniInitial();
            TitleName.Text = Multi_Language.Translate("Alert Setting");
            BtnDefaultText.Text = Multi_Language.Translate("Default");
            BtnApplyText.Text = Multi_Language.Translate("Apply");
            BtnCancelText.Text = Multi_Language.Translate("Cancel");
            BtnHistoryClearText.Text = Multi_Language.Translate("Clear");
            HistroyText.Text = Multi_Language.Translate("Alert History");

            // The history poll runs every 3 s. It is started on show (0x00010002) and stopped on
            // hide (0x00010003), so alert.ini is read only while the panel is visible.
            timer .Interval = new TimeSpan(0,0,3);

            // Each tick reloads the history. The first load comes one interval after timer.Start,
            // not at the moment the panel is shown.
            timer.Tick += new EventHandler(OnTimedEvent);
        }

        /// <summary>
        /// Returns false for unknown ids and for a 0x00010005 payload that RetrieveValue rejects.
        /// Otherwise it returns true, including for 0x00010005 messages that carry another message
        /// id, and for 0x00010001 and 0x00010004, which do nothing.
        /// </summary>
        public Boolean Command(UInt32 commandid, Object arg)
        {
            switch (commandid)
            {
                
                case 0x00010001:
                    {
                        return true;
                    }

                    

                case 0x00010002:  //show
                    {
                        // arg must be a boxed Boolean, or the cast throws. The flag gates only the
                        // three show sounds; button sounds check CheckMusicINI alone.
                        ForMusicClass.Music = (Boolean)arg;
                        // The grid is made visible before the animations start so that the whole
                        // sequence is seen.
                        MainGrid.Visibility = System.Windows.Visibility.Visible;
                        FromShowAnimation();
                        ShowOpacityAnimation();
                        ShowFunctionAnimation();

                        // The icon is refreshed from System.ini on each show, because the unit may
                        // have changed while the panel was hidden.
                        CheckTemperatureCF();
                        timer.Start();

                        break;
                    }

                case 0x00010003: //hide
                    {
                       

                        // The hide sound checks only the INI switch, not the Boolean passed with
                        // show.
                        if (CheckMusicINI() == true)
                        {
                            MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/MainButtonDis.wav"));
                            MediaPlayerMain.Play();
                        }

                        // The fade animations have no Duration, so WPF's default of one second
                        // applies. They hold opacity at 0 until the next show starts new
                        // animations on the same elements.
                        FromHideAnimation();
                         //停止Timer跑Alert History
                        MainGrid.Visibility = System.Windows.Visibility.Hidden;
                        timer.Stop();
                        break;
                    }

                


                case 0x00010005:  //recive msg
                    {
                        // RetrieveValue fills Msg, WParam and LParam from arg and returns false
                        // when it cannot.
                        Message evn_ = new Message();
                        if (evn_.RetrieveValue(arg) == false)
                        {
                            return false;
                        }
                        else if (Convert.ToInt32(GlobleRegMes) == evn_.Msg)
                        {
                            // wParam 0x00010002 asks for the temperature icon to change. For
                            // example, lParam 1 gives the _F image and lParam 0 gives the plain
                            // image.
                            if (evn_.WParam.ToInt32() == 0x00010002)
                            {
                                GlobleChangPngNumber = evn_.LParam.ToInt32();
                                // A new Timer has the default 100 ms Interval, and AutoReset false
                                // makes it fire once. Elapsed runs on a thread-pool thread, which
                                // is why the handler goes through the Dispatcher.
                                ChangPNGTimer = new System.Timers.Timer();
                                ChangPNGTimer.Enabled = true;
                                ChangPNGTimer.AutoReset = false;
                                ChangPNGTimer.Elapsed += new System.Timers.ElapsedEventHandler(ChangPNG_Elapsed);
                                ChangPNGTimer.Start();
                            }
                        }
                        break;
                    }

                case 0x00010004:   //BG Click Close
                    {
                        return true;
                    }

                default:
                    {
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Runs on the UI thread, every 3 s while the panel is shown.
        /// </summary>
        private void OnTimedEvent(object sender, EventArgs e)
        {
            LoadAlertHistoryINI();
        }
        //...............................

        public void CheckTemperatureCF()
        {
            // The unit value is read fresh from System.ini on every call. A value that is not an
            // integer makes Convert.ToInt32 throw, and the exception reaches the caller. A unit of
            // 1 selects the _F image, and any other number selects the plain image.
            INIClass iniSystem = new INIClass();
            String strPathSystem = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";
            iniSystem.IniFile(strPathSystem);
            int Unit = Convert.ToInt32(iniSystem.IniReadValue("Temperature", "unit"));
            if (Unit == 1)
                ImgTemperature.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), "/Alert/resource/temperature_F.png"));
            else
                ImgTemperature.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), "/Alert/resource/temperature.png"));

        }

        /// <summary>
        /// GlobleChangPngNumber is read when the timer fires, not when the message arrived. If two
        /// messages land within 100 ms, both timers apply the later value.
        /// </summary>
        protected void ChangPNG_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Action action = new Action
           (
              delegate
              {
                  if (GlobleChangPngNumber == 1)
                  {
                      ImgTemperature.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), "/Alert/resource/temperature_F.png"));
                  }
                  else
                  {
                      ImgTemperature.Source = new BitmapImage(new Uri(new Uri("pack://siteoforigin:,,,"), "/Alert/resource/temperature.png"));
                  }
              }
           );

            // Invoke blocks this pool thread until the UI thread has set the image, so the timer
            // is stopped only after the change.
            this.Dispatcher.Invoke(action, null);
            // The timer that fired is closed, not the one in ChangPNGTimer, which a newer message
            // may already have replaced.
            ((System.Timers.Timer)sender).Stop();
            ((System.Timers.Timer)sender).Close();
        }

        /// <summary>
        /// Set buttons raise this through ChangeEvnet when a sensor option changes. In the colours,
        /// the first hex pair is alpha: FF makes Apply fully bright and 99 makes Cancel partly
        /// dimmed. Exceptions are swallowed, so a failure leaves the buttons as they were.
        /// </summary>
        protected void EnableApplyAndCancel(object sender, EventArgs e)
        {
            try
            {
                BrushConverter bc = new BrushConverter();
                this.BtnSettingApply.IsEnabled = true;
                this.BtnSettingCancel.IsEnabled = true;

                BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
                BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#9922D5FF");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The tip goes 180 px left of and 16 px below the pointer, without the clamping
        /// HelperHistoryTooltip applies. Its text comes from ForSetButtonClass.TextNameTip rather
        /// than from sender.
        /// </summary>
        protected void HelperSettingTooltip(object sender, EventArgs e)
        {
            try
            {
                
                Point p1 = System.Windows.Input.Mouse.GetPosition(this);
                ShowToolTipGrid((p1.X - 180), p1.Y + 16, ForSetButtonClass.TextNameTip, "AlertSetting");
                
            }
            catch (Exception)
            {
            }
        }

        protected void HelperHistoryTooltip(object sender, EventArgs e)
        { 
            
            try
            {
                Point p1 = System.Windows.Input.Mouse.GetPosition(this);
                double TipX;
                double TipY;

                // The tip is kept inside the panel. For example, a pointer at (100, 360) gives X =
                // 0, because 100 - 180 < 0, and Y = 260, because 376 > 370. A pointer at (300,
                // 100) gives (120, 116).
                if (p1.X - 180 < 0)
                    TipX = 0;
                else
                    TipX = p1.X - 180;
                
                if (p1.Y + 16 > 370)
                    TipY = 260;
                else
                    TipY = p1.Y + 16;

                ShowToolTipGrid(TipX, TipY, ForSetButtonClass.TextNameTip, "AlertHistory");

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Copies only the Alert and Enable keys, not Name, from sections "Temperature-0" up to
        /// "Temperature-(count-1)" and the matching Speed and Voltage sections. For example, a
        /// TemperatureCount of "3" copies Temperature-0, -1 and -2. The counts come from the last
        /// ReadDefaultSystemINI, so staged edits to other sections are not carried over.
        /// </summary>
        public void ApplySettingToINI()
        {
            INIClass iniTempFile = new INIClass();
            INIClass iniSystem = new INIClass();
            String strPathTemp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\AlertTempFile.ini";
            String strPathSystem = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";

            iniTempFile.IniFile(strPathTemp);
            iniSystem.IniFile(strPathSystem);

            int TempCount = Convert.ToInt32(TemperatureCount);
            int SpeedCount = Convert.ToInt32(this.SpeedCount);
            int VolCount = Convert.ToInt32(this.VoltageCount);

            // The counts are written to System.ini first, so they always match the number of
            // sections copied below.
            iniSystem.IniWriteValue("Temperature", "Count", TempCount.ToString());
            iniSystem.IniWriteValue("Speed", "Count", SpeedCount.ToString());
            iniSystem.IniWriteValue("Voltage", "Count", VolCount.ToString());

            String TempReadValue;
            for (int i = 0; i < TempCount; i++)
            {
                TempReadValue = iniTempFile.IniReadValue("Temperature-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Temperature-" + i.ToString(), "Alert", TempReadValue);

                TempReadValue = iniTempFile.IniReadValue("Temperature-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Temperature-" + i.ToString(), "Enable", TempReadValue);
            }

            for (int i = 0; i < SpeedCount; i++)
            {
                TempReadValue = iniTempFile.IniReadValue("Speed-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Speed-" + i.ToString(), "Alert", TempReadValue);

                TempReadValue = iniTempFile.IniReadValue("Speed-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Speed-" + i.ToString(), "Enable", TempReadValue);
            }

            for (int i = 0; i < VolCount; i++)
            {
                TempReadValue = iniTempFile.IniReadValue("Voltage-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Voltage-" + i.ToString(), "Alert", TempReadValue);

                TempReadValue = iniTempFile.IniReadValue("Voltage-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Voltage-" + i.ToString(), "Enable", TempReadValue);
            }
        }

        /// <summary>
        /// Despite its name, iniTempFile is the source here (Default.ini or System.ini), and
        /// iniSystem writes AlertTempFile.ini. Any argument other than "Default" or "System" leaves
        /// the source path empty. Buttons are appended to the panels without clearing them, so
        /// callers clear the three panels first.
        /// </summary>
        public void ReadDefaultSystemINI(String DefaultOrSystem)
        {
            INIClass iniTempFile = new INIClass();
            INIClass iniSystem = new INIClass();
            String strPathDefultOrSystem = "";
            String strPathTemp = "";
            strPathTemp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\AlertTempFile.ini";

            if (DefaultOrSystem == "Default")
                strPathDefultOrSystem = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\Default.ini";
            if (DefaultOrSystem == "System")
                strPathDefultOrSystem = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";

            iniTempFile.IniFile(strPathDefultOrSystem);
            iniSystem.IniFile(strPathTemp);

            // Each count is stored as text in a field for ApplySettingToINI and also staged into
            // AlertTempFile.ini.
            TemperatureCount = iniTempFile.IniReadValue("Temperature", "Count");
            iniSystem.IniWriteValue("Temperature", "Count", TemperatureCount);
            this.SpeedCount = iniTempFile.IniReadValue("Speed", "Count");
            iniSystem.IniWriteValue("Speed", "Count", this.SpeedCount);
            VoltageCount = iniTempFile.IniReadValue("Voltage", "Count");
            iniSystem.IniWriteValue("Voltage", "Count", VoltageCount);

            int TempCount = Convert.ToInt32(TemperatureCount);
            int SpeedCount = Convert.ToInt32(this.SpeedCount);
            int VolCount = Convert.ToInt32(VoltageCount);

            String TempName;
            String TempAlert;
            Boolean TempAlertBoolean;
            String TempEnable;
            Boolean TempEnableBoolean;
            AlertUI.Control.AltertSetButton AlertSetButton1;

            for (int i = 0; i < TempCount; i++)
            {
                TempName = iniTempFile.IniReadValue("Temperature-" + i.ToString(), "Name");
                iniSystem.IniWriteValue("Temperature-" + i.ToString(), "Name", TempName);

                TempAlert = iniTempFile.IniReadValue("Temperature-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Temperature-" + i.ToString(), "Alert", TempAlert);
                // Only the exact text "1" counts as on. "0", an empty value or "true" all give
                // false.
                if (TempAlert == "1")
                    TempAlertBoolean = true;
                else
                    TempAlertBoolean = false;

                TempEnable = iniTempFile.IniReadValue("Temperature-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Temperature-" + i.ToString(), "Enable", TempEnable);
                if (TempEnable == "1")
                    TempEnableBoolean = true;
                else
                    TempEnableBoolean = false;

                // Numbers 1, 2 and 3 are passed to the button for the Temperature, Speed and
                // Voltage sections. Every button's changes enable Apply and Cancel, and its hover
                // shows the setting tooltip.
                AlertSetButton1 = new AlertUI.Control.AltertSetButton(TempName, 1, "Temperature-" + i.ToString(), TempAlertBoolean, TempEnableBoolean);
                AlertSetButton1.ChangeEvnet += new EventHandler(EnableApplyAndCancel);
                AlertSetButton1.TooltipEvnet += new EventHandler(HelperSettingTooltip);

                SettingTemperaturePanel.Children.Add(AlertSetButton1);
            }

            for (int i = 0; i < SpeedCount; i++)
            {
                TempName = iniTempFile.IniReadValue("Speed-" + i.ToString(), "Name");
                iniSystem.IniWriteValue("Speed-" + i.ToString(), "Name", TempName);

                TempAlert = iniTempFile.IniReadValue("Speed-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Speed-" + i.ToString(), "Alert", TempAlert);
                if (TempAlert == "1")
                    TempAlertBoolean = true;
                else
                    TempAlertBoolean = false;

                TempEnable = iniTempFile.IniReadValue("Speed-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Speed-" + i.ToString(), "Enable", TempEnable);
                if (TempEnable == "1")
                    TempEnableBoolean = true;
                else
                    TempEnableBoolean = false;

                AlertSetButton1 = new AlertUI.Control.AltertSetButton(TempName, 2, "Speed-" + i.ToString(), TempAlertBoolean, TempEnableBoolean);
                AlertSetButton1.ChangeEvnet += new EventHandler(EnableApplyAndCancel);
                AlertSetButton1.TooltipEvnet += new EventHandler(HelperSettingTooltip);

                // Speed sections fill the fan panel.
                SettingFanPanel.Children.Add(AlertSetButton1);
            }

            for (int i = 0; i < VolCount; i++)
            {
                TempName = iniTempFile.IniReadValue("Voltage-" + i.ToString(), "Name");
                iniSystem.IniWriteValue("Voltage-" + i.ToString(), "Name", TempName);

                TempAlert = iniTempFile.IniReadValue("Voltage-" + i.ToString(), "Alert");
                iniSystem.IniWriteValue("Voltage-" + i.ToString(), "Alert", TempAlert);
                if (TempAlert == "1")
                    TempAlertBoolean = true;
                else
                    TempAlertBoolean = false;

                TempEnable = iniTempFile.IniReadValue("Voltage-" + i.ToString(), "Enable");
                iniSystem.IniWriteValue("Voltage-" + i.ToString(), "Enable", TempEnable);
                if (TempEnable == "1")
                    TempEnableBoolean = true;
                else
                    TempEnableBoolean = false;

                AlertSetButton1 = new AlertUI.Control.AltertSetButton(TempName, 3, "Voltage-" + i.ToString(), TempAlertBoolean, TempEnableBoolean);
                AlertSetButton1.ChangeEvnet += new EventHandler(EnableApplyAndCancel);
                AlertSetButton1.TooltipEvnet += new EventHandler(HelperSettingTooltip);

                SettingVoltagePanel.Children.Add(AlertSetButton1);
            }
        }

        //Animation...............

        private void FromHideAnimation()
        {
            // One animation object drives all six elements. With no Duration it lasts WPF's
            // default one second, and it holds them at opacity 0 afterwards.
            DoubleAnimation myAnimation_1 = new DoubleAnimation();

            myAnimation_1.From = 1;
            myAnimation_1.To = 0;


            AlertSetting.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            AlertHistory.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);

            ScrollViewerVoltage.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerTemperature.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerFan.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerHistory.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
        }

        private void FromShowAnimation()
        {
            DoubleAnimation myAnimation_1 = new DoubleAnimation();

            // The history line grows from 10 to 200 wide over 0.7 s.
            myAnimation_1.From = 10;
            myAnimation_1.To = 200;
            myAnimation_1.BeginTime = TimeSpan.FromSeconds(0);
            myAnimation_1.Duration = new Duration(TimeSpan.FromSeconds(0.7));


            // This animation and the next keep opacity at 1 and serve as timers. Their Completed
            // events at 0.2 s and 1 s start the first and second show sounds.
            DoubleAnimation myAnimation_2 = new DoubleAnimation();

            myAnimation_2.From = 1;
            myAnimation_2.To = 1;
            myAnimation_2.BeginTime = TimeSpan.FromSeconds(0);
            myAnimation_2.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            myAnimation_2.Completed += new EventHandler(MediaPlayerMainStart);



            DoubleAnimation myAnimation_3 = new DoubleAnimation();

            myAnimation_3.From = 1;
            myAnimation_3.To = 1;
            myAnimation_3.BeginTime = TimeSpan.FromSeconds(0);
            myAnimation_3.Duration = new Duration(TimeSpan.FromSeconds(1));
            myAnimation_3.Completed += new EventHandler(MediaPlayerMainEnd);




            GridHistoryLine.BeginAnimation(UIElement.OpacityProperty, myAnimation_2);
            GridHistoryLine.BeginAnimation(UIElement.OpacityProperty, myAnimation_3);

            GridHistoryLine.BeginAnimation(FrameworkElement.WidthProperty, myAnimation_1);
        }


        //MediaPlayer
        private void MediaPlayerMainStart(object sender, EventArgs e)
        {

            // Needs both the Boolean passed with show and the INI switch.
            if (ForMusicClass.Music == true && CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingShow1.wav"));
                MediaPlayerMain.Play();
            }


        }

        private void MediaPlayerMainEnd(object sender, EventArgs e)
        {

            if (ForMusicClass.Music == true && CheckMusicINI() == true)
            {
                MediaPlayer2.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingShow2.wav"));
                MediaPlayer2.Play();
            }


        }

        /// <summary>
        /// Show timeline: AlertSetting and AlertHistory fade in from 0.3 s to 1.6 s, and their
        /// completion plays the third sound. From 0.5 s, ThripleGrid flickers from 0.4 to 1 every
        /// 0.1 s, ten times, ending at full opacity at 1.5 s.
        /// </summary>
        private void ShowOpacityAnimation()
        {
            DoubleAnimation myAnimation_1 = new DoubleAnimation();

            myAnimation_1.From = 0;
            myAnimation_1.To = 1;
            myAnimation_1.BeginTime = TimeSpan.FromSeconds(0.3);
            myAnimation_1.Completed += new EventHandler(MediaPlayer2End);

            myAnimation_1.Duration = new Duration(TimeSpan.FromSeconds(1.3));


            DoubleAnimation myAnimation_2 = new DoubleAnimation();

            myAnimation_2.From = 0.4;
            myAnimation_2.To = 1;
            myAnimation_2.BeginTime = TimeSpan.FromSeconds(0.5);

            myAnimation_2.Duration = new Duration(TimeSpan.FromSeconds(0.1));
            myAnimation_2.RepeatBehavior = new RepeatBehavior(10);

            AlertSetting.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            AlertHistory.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);



            ThripleGrid.BeginAnimation(UIElement.OpacityProperty, myAnimation_2);
        }

        private void MediaPlayer2End(object sender, EventArgs e)
        {

            if (ForMusicClass.Music == true && CheckMusicINI() == true)
            {
                MediaPlayer3.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingShow3.wav"));
                MediaPlayer3.Play();
            }


        }


        private void ShowFunctionAnimation()
        {
            // The scroll viewers fade in from 1.3 s to 2.3 s, after the frames have mostly
            // appeared.
            DoubleAnimation myAnimation_1 = new DoubleAnimation();

            myAnimation_1.From = 0;
            myAnimation_1.To = 1;
            myAnimation_1.BeginTime = TimeSpan.FromSeconds(1.3);
            myAnimation_1.Duration = new Duration(TimeSpan.FromSeconds(1));


            ScrollViewerVoltage.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerTemperature.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerFan.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);
            ScrollViewerHistory.BeginAnimation(UIElement.OpacityProperty, myAnimation_1);

        }


        /// <summary>
        /// Preview events run before child controls handle the click. Releasing anywhere on the
        /// grid therefore clears the press flags that set buttons share through ForSetButtonClass.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ForSetButtonClass.MouseDownFlag = false;

            ForSetButtonClass.GadgetButtonFlag = false;
            ForSetButtonClass.CheckButtonFlag = false;
        }

        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ForSetButtonClass.MouseDownFlag = true;
        }

        //Draw buttons...............................

        private void LoadAlertHistoryINI()
        {
            // Redraws the history only when alert.ini's main/count differs from the last drawn
            // count. A file rewritten with the same count is not redrawn. A missing file returns
            // early and leaves both the panel and BackUpHowManyHistory unchanged.
            INIClass iniAlertHistoryFile = new INIClass();
            //alert.ini的路徑
            String strPathAlert = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\alert.ini";

            if (!File.Exists(strPathAlert))
            {
                return;
            }
            iniAlertHistoryFile.IniFile(strPathAlert);

            int howmanyHistory;

            // As elsewhere, a count that is not an integer makes Convert.ToInt32 throw.
            howmanyHistory = Convert.ToInt32(iniAlertHistoryFile.IniReadValue("main", "count"));

            if (BackUpHowManyHistory == howmanyHistory)
            {
                return;
            }
            else
            {
                BackUpHowManyHistory = howmanyHistory;
                String strLabeltext;
                Boolean strHightLight = false;
                int BreakLimit = 0;
                // At most the newest 100 entries are shown. For example, a count of 250 gives a
                // BreakLimit of 150, so entries 250 down to 151 are drawn, newest first.
                if (howmanyHistory > 100)
                    BreakLimit = howmanyHistory - 100;

                // The panel is cleared before the rebuild, so entries are never duplicated.
                HistoryPanel.Children.Clear();
                for (int i = howmanyHistory; i > BreakLimit; i--)
                {

                    // The newest three are highlighted. With a count of 250, that is entries 250,
                    // 249 and 248.
                    if (i > howmanyHistory - 3)
                        strHightLight = true;
                    else
                        strHightLight = false;


                    // Entries live in sections named by their number ("1", "2" and so on) under
                    // the key Item.
                    strLabeltext = iniAlertHistoryFile.IniReadValue(i.ToString(), "Item");

                    AlertUI.Control.AlertHistoryTEXT AlertHistoryLabel = new AlertUI.Control.AlertHistoryTEXT(strLabeltext, strHightLight);
                    AlertHistoryLabel.TooltipEvnet += new EventHandler(HelperHistoryTooltip);

                    HistoryPanel.Children.Add(AlertHistoryLabel);
                }


            }


        }
        //...........................................


        //history================================

        private void BtnClear_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnHistoryClearText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
        }

        /// <summary>
        /// File.Delete does not throw when the file is already gone. Afterwards the poll finds no
        /// file and leaves the emptied panel alone until a new alert.ini appears.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/Apply.wav"));
                MediaPlayerMain.Play();
            }

            BrushConverter bc = new BrushConverter();
            BtnHistoryClearText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");

            HistoryPanel.Children.Clear();
            File.Delete(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\alert.ini");
            // The count LoadAlertHistoryINI compares against is reset too, so the next alert.ini,
            // which starts again at count=1, is drawn.
            HistoryINIHaveBeenRead = false;
            BackUpHowManyHistory = 0;

            // The same broadcast Apply sends, posted to every top-level window.
            SendBroadcastMessage(GlobleRegMes, 0x00010001, 0);
        }

        private void BtnClear_MouseLeave(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnHistoryClearText.Foreground = (Brush)bc.ConvertFrom("#9922D5FF");
        }

        //setting================================
        private void BtnSettingCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/Apply.wav"));
                MediaPlayerMain.Play();
            }

            // Cancel discards staged edits by rebuilding from System.ini, which also overwrites
            // AlertTempFile.ini with the saved values. The panels must be cleared before the
            // reload, or the buttons would be duplicated.
            BtnSettingApply.IsEnabled = false;
            BtnSettingCancel.IsEnabled = false;

            BrushConverter bc = new BrushConverter();

            this.SettingVoltagePanel.Children.Clear();
            this.SettingTemperaturePanel.Children.Clear();
            this.SettingFanPanel.Children.Clear();

            ReadDefaultSystemINI("System");

            // Alpha 4C gives the dimmed, disabled look.
            BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#4C22D5FF");
            BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#4C22D5FF");

        }


        private void BtnSettingApply_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/Apply.wav"));
                MediaPlayerMain.Play();
            }

            // System.ini is fully written before the broadcast, so receivers read the applied
            // values.
            ApplySettingToINI();
            this.BtnSettingApply.IsEnabled = false;
            this.BtnSettingCancel.IsEnabled = false;

            BrushConverter bc = new BrushConverter();

            BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#4C22D5FF");
            BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#4C22D5FF");

            SendBroadcastMessage(GlobleRegMes, 0x00010001, 0);

        }

        /// <summary>
        /// Default.ini is loaded into the panels and AlertTempFile.ini only. System.ini changes
        /// only if Apply is pressed, which is why Apply and Cancel are enabled here.
        /// </summary>
        private void BtnSettingDefault_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/Apply.wav"));
                MediaPlayerMain.Play();
            }

            BrushConverter bc = new BrushConverter();

            BtnDefaultText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
            this.SettingVoltagePanel.Children.Clear();
            this.SettingTemperaturePanel.Children.Clear();
            this.SettingFanPanel.Children.Clear();

            //讀default.ini
            ReadDefaultSystemINI("Default");

            this.BtnSettingApply.IsEnabled = true;
            this.BtnSettingCancel.IsEnabled = true;
            BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
            BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#9922D5FF");
        }

        /// <summary>
        /// Hover brightens the label. The MouseLeave handlers decide what it returns to.
        /// </summary>
        private void BtnSettingCancel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
        }

        private void BtnSettingApply_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
        }

        private void BtnSettingDefault_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnDefaultText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
        }

        /// <summary>
        /// A disabled button keeps the dim colour set by Apply or Cancel. An enabled Cancel returns
        /// to alpha 99.
        /// </summary>
        private void BtnSettingCancel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (BtnSettingCancel.IsEnabled == false)
            {
                return;
            }

            BrushConverter bc = new BrushConverter();
            BtnCancelText.Foreground = (Brush)bc.ConvertFrom("#9922D5FF");
        }

        private void BtnSettingApply_MouseLeave(object sender, MouseEventArgs e)
        {
            // An enabled Apply stays fully bright after the pointer leaves, matching how
            // EnableApplyAndCancel draws it.
            if (BtnSettingApply.IsEnabled == false)
            {
                return;
            }

            BrushConverter bc = new BrushConverter();
            BtnApplyText.Foreground = (Brush)bc.ConvertFrom("#FF22D5FF");
        }

        private void BtnSettingDefault_MouseLeave(object sender, MouseEventArgs e)
        {
            BrushConverter bc = new BrushConverter();
            BtnDefaultText.Foreground = (Brush)bc.ConvertFrom("#9922D5FF");
        }

        //Combine to one func..........................
        private void ShowToolTipGrid(double ImgLeft, double ImgRight, String TXT, String GridSettingOrHistory)
        {
            if (ForToolTipClass.FinishToolTip == true && ForToolTipClass.MouseLeave == true)
            {

                // The position is stored before ToolTipUC is created.
                ForToolTipClass.TipX = ImgLeft;
                ForToolTipClass.TipY = ImgRight;

                ToolTipUC TempTip1 = new ToolTipUC(TXT);

                if (GridSettingOrHistory == "AlertHistory")
                    this.AlertHistory.Children.Add(TempTip1);

                if (GridSettingOrHistory == "AlertSetting")
                    this.AlertSetting.Children.Add(TempTip1);

                ForToolTipClass.FinishToolTip = false;
                ForToolTipClass.MouseLeave = false;
            }

        }
        //.............................................

// Temperature....................
        private void ImgTemperature_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The temperature and fan icons place their tip 10 px further left and lower than the
            // other images. For example, a margin of (20, 30) gives (40, 55).
            ShowToolTipGrid(ImgTemperature.Margin.Left + DefineToolTipX - 10, ImgTemperature.Margin.Top + DefineToolTipY + 10, TemperatureTooltip, "AlertSetting");
        }

        private void ImgTemperature_MouseLeave(object sender, MouseEventArgs e)
        {
            // Re-arms ShowToolTipGrid for the next hover. Every image leave handler below does the
            // same.
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgVoltageEnable_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgVoltageEnable.Margin.Left + DefineToolTipX, ImgVoltageEnable.Margin.Top + DefineToolTipY, VoltageEnableTooltip, "AlertSetting");
        }

        private void ImgVoltageEnable_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgVoltageAlert_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgVoltageAlert.Margin.Left + DefineToolTipX, ImgVoltageAlert.Margin.Top + DefineToolTipY, VoltageAlertTooltip, "AlertSetting");
        }

        private void ImgVoltage_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgVoltage.Margin.Left + DefineToolTipX, ImgVoltage.Margin.Top + DefineToolTipY, VoltageTooltip, "AlertSetting");
        }

        private void ImgVoltage_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgTemperatureEnable_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgTemperatureEnable.Margin.Left + DefineToolTipX, ImgTemperatureEnable.Margin.Top + DefineToolTipY, TemperatureEnableTooltip, "AlertSetting");
        }

        private void ImgTemperatureEnable_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgTemperatureAlert_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgTemperatureAlert.Margin.Left + DefineToolTipX, ImgTemperatureAlert.Margin.Top + DefineToolTipY, TemperatureAlertTooltip, "AlertSetting");
        }

        private void ImgTemperatureAlert_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgFanEnable_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgFanEnable.Margin.Left + DefineToolTipX, ImgFanEnable.Margin.Top + DefineToolTipY, FanEnableTooltip, "AlertSetting");
        }

        private void ImgFanEnable_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgFanAlert_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgFanAlert.Margin.Left + DefineToolTipX, ImgFanAlert.Margin.Top + DefineToolTipY, FanAlertTooltip, "AlertSetting");
        }

        private void ImgFanAlert_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgFan_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ShowToolTipGrid(ImgFan.Margin.Left + DefineToolTipX - 10, ImgFan.Margin.Top + DefineToolTipY + 10, FanTooltip, "AlertSetting");
        }

        private void ImgFan_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        private void ImgVoltageAlert_MouseLeave(object sender, MouseEventArgs e)
        {
            ForToolTipClass.MouseLeave = true;
            ForToolTipClass.ToolTipVisable = false;
        }

        /// <summary>
        /// Matches the grid handlers, so a press on the 3D content keeps the same shared flags.
        /// </summary>
        private void ContentControl3D_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ForSetButtonClass.MouseDownFlag = false;

            ForSetButtonClass.GadgetButtonFlag = false;
            ForSetButtonClass.CheckButtonFlag = false;
        }

        private void ContentControl3D_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ForSetButtonClass.MouseDownFlag = true;
        }

        /// <summary>
        /// The handle 0xFFFF is HWND_BROADCAST, so the message is posted to every top-level window.
        /// The method returns true whenever the call does not throw, whatever PostMessage itself
        /// returned.
        /// </summary>
        public static Boolean SendBroadcastMessage(UInt32 msg, int wParam, int lParam)
        {
            try
            {
                PostMessage((IntPtr)0xFFFF, msg, wParam, lParam);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Both sounds start together, one on each player, and the panel turns to the history.
        /// </summary>
        private void BtnRotateToHistory_Click(object sender, RoutedEventArgs e)
        {
            ThripleGrid.Rotate();
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingBeep.wav"));
                MediaPlayerMain.Play();

                MediaPlayer2.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingTurn.wav"));
                MediaPlayer2.Play();
            }
        }

        /// <summary>
        /// Runs the same steps as BtnRotateToHistory_Click. Which side ends up in front depends
        /// only on ThripleGrid.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            ThripleGrid.Rotate();
            if (CheckMusicINI() == true)
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingBeep.wav"));
                MediaPlayerMain.Play();

                MediaPlayer2.Open(new Uri("pack://siteoforigin:,,,/Alert/resource/Music/AlartSettingTurn.wav"));
                MediaPlayer2.Play();
            }
        }


        /// <summary>
        /// System.ini is read on every call, so a change to the switch takes effect at the next
        /// sound. Only the exact text "ON" enables sound; "on" or a missing value give false.
        /// </summary>
        private Boolean CheckMusicINI()
        {
            INIClass iniSystem = new INIClass();
            String strPathSystem = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";

            iniSystem.IniFile(strPathSystem);
            String StrIni;
            StrIni = iniSystem.IniReadValue("SoundPlayer", "Switch");

            if (StrIni != "ON")
                return false;
            else
                return true;

        }
    }
}
