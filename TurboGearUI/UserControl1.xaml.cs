/*
 * A WPF control that shows three turbo levels as buttons with a ring of glowing points, and keeps
 * the selected level in step with a native ACPI item. The host drives it through Command: execute
 * shows the UI, seeds the ring opacities, starts a repeating ring timer, reads INI settings, and
 * schedules a one-shot timer that reads the level from ACPI and highlights it. A button press
 * writes the zero-based level back through ACPI_SetItemValue, broadcasts a registered window
 * message, and adds a CircleAnimation over that button. A level-up broadcast forwarded through
 * Command rereads the level and applies it on another one-shot timer. Timer callbacks run on pool
 * threads, so every UI change they make goes through Dispatcher.Invoke.
 */
using System.Runtime.InteropServices;
using System.Media;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using Timer = System.Timers.Timer;
using System.Timers;
using System;
using System.Windows.Media.Animation;


namespace TurboGearUI
{
    public partial class UserControl1 : UserControl
    {
        #region Declare DLL≫ACPI

        /// <summary>
        /// Native helper; InitialACPI_Elapsed is the only place in this class that calls it, and it
        /// does so just before its first ACPI read.
        /// </summary>
        [DllImport("AsSysHelper.dll")]
        public static extern bool ACPI_InitAndCheckSupport();

        /// <summary>
        /// Reads an item by id into pdwValue; callers start it at IntPtr.Zero and use the low 32
        /// bits plus one as the one-based level.
        /// </summary>
        [DllImport("AsSysHelper.dll")]
        public static extern bool ACPI_GetItemValue(int ID, ref IntPtr pdwValue);

        /// <summary>
        /// The click handlers write the zero-based level here: 0, 1 or 2 for buttons 1, 2 and 3.
        /// </summary>
        [DllImport("AsSysHelper.dll")]
        public static extern bool ACPI_SetItemValue(int ID, int dwValue);

        [DllImport("AsSysHelper.dll")]
        public static extern bool ACPI_UnInitACPI();
        #endregion

        #region "Declare DLL≫ Message Mechanism" 
        /// <summary>
        /// Win32 returns the same id for the same string in every process of the session, which
        /// lets this control compare incoming messages with an id it registered itself.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// SendBroadcastMessage passes 0xFFFF as hWnd, the Win32 HWND_BROADCAST value, so the
        /// message is posted to all top-level windows.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        #endregion

        #region Variables

        #region Turbp Mode Mouse Action Setting
        /// <summary>
        /// Codes for ClickTrubo: 1 to 3 draw a button as selected, 4 to 6 hover on a button that
        /// isn't selected, 7 to 9 hover on the selected one, 10 to 12 restore the normal look. 1 to
        /// 3 also serve as level numbers.
        /// </summary>
        public const int MoseDownTurbo1 = 1;
        public const int MoseDownTurbo2 = 2;
        public const int MoseDownTurbo3 = 3;
        public const int MoseNormalMoveTurbo1 = 4;
        public const int MoseNormalMoveTurbo2 = 5;
        public const int MoseNormalMoveTurbo3 = 6;
        public const int MoseDownMoveTurbo1 = 7;
        public const int MoseDownMoveTurbo2 = 8;
        public const int MoseDownMoveTurbo3 = 9;
        public const int NormalLeaveTurbo1 = 10;
        public const int NormalLeaveTurbo2 = 11;
        public const int NormalLeaveTurbo3 = 12;
        #endregion

        private const double INIT_TIMER_INTERVAL = 400.0;

        /// <summary>
        /// Ring step period in milliseconds.
        /// </summary>
        private const double TIMER_INTERVAL = 400.0;
        /// <summary>
        /// One-shot timer made on each execute command; it fires 100 ms later and its handler stops
        /// it.
        /// </summary>
        private Timer m_initialACPITimer;
        /// <summary>
        /// Replaced by a new timer on every level-up message; LevelUp_Elapsed stops and closes the
        /// one that fired.
        /// </summary>
        private Timer LevelUpTimer;
        /// <summary>
        /// Repeating timer that steps the ring glow; disposed by the stop command and before each
        /// new execute.
        /// </summary>
        private Timer RingTimer;
        /// <summary>
        /// Set by the init command.
        /// </summary>
        private bool initIF = false;

        /// <summary>
        /// After any click or ACPI apply exactly one of these three flags is true; before the first
        /// one all three are false. The hover and leave handlers use them to choose the selected or
        /// the normal look.
        /// </summary>
        public bool Turbo1ClickFlag = false;
        public bool Turbo2ClickFlag = false;
        public bool Turbo3ClickFlag = false;
        /// <summary>
        /// False from a click until the pointer leaves that button; while it is false, the
        /// mouse-move handlers leave the pressed look alone.
        /// </summary>
        public bool ClickLeaveFlag = true;
        /// <summary>
        /// ACPI item used both to read and to write the level; the value it holds is zero-based.
        /// </summary>
        private int SYSTEM_LEVEL_UP_ID = 0x0F080001;

        /// <summary>
        /// Id registered in the constructor and compared with msg.Msg in command 0x00010005.
        /// </summary>
        private uint GlobleRegMes;
        /// <summary>
        /// One-based level stored by Command before LevelUpTimer is created, then read by
        /// LevelUp_Elapsed.
        /// </summary>
        private int GlobleSystemLevelNumber;
        /// <summary>
        /// One player shared by all click handlers; each click reopens the click sound file before
        /// playing it.
        /// </summary>
        MediaPlayer MediaPlayerMain = new MediaPlayer();
        /// <summary>
        /// Passed to every CircleAnimation.RepeatAnimation call. Execute sets it from its argument,
        /// and InitialACPI_Elapsed sets it back to true once the first highlight is done.
        /// </summary>
        public bool PlayMusic = true;
        #endregion

        #region Main and Close

        public UserControl1()
        {
            InitializeComponent();

            // Registered once here; the id stays fixed for the session, so the comparison in
            // Command needs no further registration.
            GlobleRegMes = RegisterWindowMessage("WM_BRIVERIA_BROADCAST_MESSAGE");
        }

        /// <summary>
        /// Timer - IniTialACPI 
        /// </summary>
        protected void InitialACPI_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a pool thread about 100 ms after execute. ACPI is initialised here, before
            // the read in the delegate below; the returned bool is not checked.
            ACPI_InitAndCheckSupport();
            // The delegate changes WPF elements, so it must run on the UI thread; the ACPI read is
            // done inside it too.
            Action action = delegate
            {
                IntPtr pdwValue = IntPtr.Zero;
                ACPI_GetItemValue(SYSTEM_LEVEL_UP_ID, ref pdwValue);

                // Example: a stored 1 becomes level 2, so ClickTrubo(2) draws button 2 as selected
                // and ChangePointPNG(2) loads the level-2 ring images. The switch below handles
                // only 1 to 3.
                ClickTrubo(pdwValue.ToInt32() + 1);
                ChangePointPNG(pdwValue.ToInt32() + 1);

                // Each case marks one flag and adds a new CircleAnimation; the margins -270, 0 and
                // 270 centre it under buttons 1, 2 and 3.
                switch (pdwValue.ToInt32() + 1)
                {
                    case 1:
                        Turbo1ClickFlag = true;
                        Turbo2ClickFlag = false;
                        Turbo3ClickFlag = false;
                        var anim1 = new CircleAnimation(1);
                        anim1.Margin = new System.Windows.Thickness(-270, 30, 0, 0);
                        PointGrid.Children.Add(anim1);
                        anim1.RepeatAnimation(PlayMusic);
                        break;
                    case 2:
                        Turbo1ClickFlag = false;
                        Turbo2ClickFlag = true;
                        Turbo3ClickFlag = false;
                        var anim2 = new CircleAnimation(2);
                        anim2.Margin = new System.Windows.Thickness(0, 30, 0, 0);
                        PointGrid.Children.Add(anim2);
                        anim2.RepeatAnimation(PlayMusic);
                        break;
                    case 3:
                        Turbo1ClickFlag = false;
                        Turbo2ClickFlag = false;
                        Turbo3ClickFlag = true;
                        var anim3 = new CircleAnimation(3);
                        anim3.Margin = new System.Windows.Thickness(270, 30, 0, 0);
                        PointGrid.Children.Add(anim3);
                        anim3.RepeatAnimation(PlayMusic);
                        break;
                }
                // Reset after the first highlight, so later clicks and level-ups play with sound
                // until the next execute passes false.
                PlayMusic = true;
                // Visibility of the control itself, set apart from MainGrid, which
                // LoadTurboGearSettings may have hidden.
                Visibility = System.Windows.Visibility.Visible;
            };
            Dispatcher.Invoke(action, null);

            // Dispatcher.Invoke is synchronous, so the UI has been updated before the timer is
            // stopped. It is the timer that fired, which a newer execute may have replaced in
            // m_initialACPITimer.
            ((Timer)sender).Stop();
        }

        /// <summary>
        /// Timer - LevelUp
        /// </summary>
        protected void LevelUp_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Takes the same UI path as the initial apply, but reads no ACPI value and leaves
            // PlayMusic unchanged; the level comes from GlobleSystemLevelNumber, which Command set
            // before it created this timer.
            Action action = delegate
            {

                ClickTrubo(GlobleSystemLevelNumber);
                ChangePointPNG(GlobleSystemLevelNumber);

                switch (GlobleSystemLevelNumber)
                {
                    case 1:
                        Turbo1ClickFlag = true;
                        Turbo2ClickFlag = false;
                        Turbo3ClickFlag = false;
                        var anim1 = new CircleAnimation(1);
                        anim1.Margin = new System.Windows.Thickness(-270, 30, 0, 0);
                        PointGrid.Children.Add(anim1);
                        anim1.RepeatAnimation(PlayMusic);
                        break;
                    case 2:
                        Turbo1ClickFlag = false;
                        Turbo2ClickFlag = true;
                        Turbo3ClickFlag = false;
                        var anim2 = new CircleAnimation(2);
                        anim2.Margin = new System.Windows.Thickness(0, 30, 0, 0);
                        PointGrid.Children.Add(anim2);
                        anim2.RepeatAnimation(PlayMusic);
                        break;
                    case 3:
                        Turbo1ClickFlag = false;
                        Turbo2ClickFlag = false;
                        Turbo3ClickFlag = true;
                        var anim3 = new CircleAnimation(3);
                        anim3.Margin = new System.Windows.Thickness(270, 30, 0, 0);
                        PointGrid.Children.Add(anim3);
                        anim3.RepeatAnimation(PlayMusic);
                        break;
                }
            };
            Dispatcher.Invoke(action, null);
            // Fires once. A new timer is created for every level-up message, so this one, the
            // sender and not a newer one in LevelUpTimer, is closed after use.
            ((Timer)sender).Stop();
            ((Timer)sender).Close();
        }

        #endregion

        /// <summary>
        /// Host entry point. Returns true for the five known ids (except when 0x00010005 can't
        /// unpack its argument) and false for any other id.
        /// </summary>
        public bool Command(uint commandid, object arg)
        {
            switch (commandid)
            {
                // init power ui
                case 0x00010001:
                    if (!this.initIF)
                    {
                        this.initIF = true;
                    }
                    return true;

                // execute power ui
                case 0x00010002:
                    // arg must be a boxed bool, or this cast throws. This branch sets element
                    // properties directly, so it has to be called on the UI thread.
                    PlayMusic = (bool)arg;
                    // Shown first so the INI read in LoadTurboGearSettings can hide it again when
                    // count is "0".
                    MainGrid.Visibility = System.Windows.Visibility.Visible;


                    // Starting ramp of brightness around the ring. RingTimer_Elapsed rotates these
                    // values to make the moving glow.
                    Point2.Opacity = 0.200;
                    Point3.Opacity = 0.300;
                    Point4.Opacity = 0.500;
                    Point5.Opacity = 0.700;
                    Point6.Opacity = 0.900;
                    Point7.Opacity = 0.700;
                    Point8.Opacity = 0.500;
                    Point11.Opacity = 0.300;
                    Point12.Opacity = 0.500;
                    Point13.Opacity = 0.700;
                    Point14.Opacity = 0.900;
                    Point15.Opacity = 0.700;
                    Point16.Opacity = 0.500;
                    Point17.Opacity = 0.300;

                    // Enabled = true already starts the timer, so Start is redundant but harmless.
                    // Ticks every 400 ms until stopped; an earlier one ends first.
                    if (RingTimer != null) RingTimer.Dispose();
                    RingTimer = new Timer();
                    RingTimer.Interval = TIMER_INTERVAL;
                    RingTimer.Enabled = true;
                    RingTimer.AutoReset = true;
                    RingTimer.Elapsed += new ElapsedEventHandler(RingTimer_Elapsed);
                    RingTimer.Start();
                    // Loads the labels and the button count from the INI; it has to run after
                    // MainGrid is shown so that a count of "0" can hide it again.
                    LoadTurboGearSettings();
                    //Initial ACPI
                    this.m_initialACPITimer = new Timer();
                    // One-shot after 100 ms, so the ACPI read and the highlight run after this
                    // command returns, once the INI labels are in place.
                    this.m_initialACPITimer.Interval = 100.0;
                    this.m_initialACPITimer.Enabled = true;
                    this.m_initialACPITimer.AutoReset = false;
                    this.m_initialACPITimer.Elapsed += new ElapsedEventHandler(this.InitialACPI_Elapsed);
                    this.m_initialACPITimer.Start();
                    return true;

                // stop power ui
                case 0x00010003:
                    // Hides only MainGrid; the control's own Visibility, set by
                    // InitialACPI_Elapsed, is left as it is.
                    MainGrid.Visibility = System.Windows.Visibility.Hidden;
                    // The ring stops while hidden; the next execute starts a new timer.
                    if (RingTimer != null) RingTimer.Dispose();
                    return true;

                // Accepted and ignored.
                case 0x00010004:
                    return true;

                // The host passes the window message packed in arg; if Message.RetrieveValue can't
                // unpack it, the command is reported as not handled.
                case 0x00010005:
                    Message msg = new Message();
                    if (!msg.RetrieveValue(arg))
                    {
                        return false;
                    }

                    // Only the message registered in the constructor is acted on; any other
                    // message still returns true.
                    if (Convert.ToInt32(GlobleRegMes) == msg.Msg)
                    {
                        // Only this LParam value triggers the reread; other LParam values of the
                        // same message are ignored.
                        if ((int)msg.LParam == unchecked((int)0xA0060000)) //LEVEL UP
                        {
                            IntPtr pdwValue = IntPtr.Zero;
                            // The ACPI read happens now, on the caller's thread, and the timer
                            // only applies the result.
                            ACPI_GetItemValue(SYSTEM_LEVEL_UP_ID, ref pdwValue);
                            GlobleSystemLevelNumber = pdwValue.ToInt32() + 1;

                            // No Interval is set, so the System.Timers.Timer default of 100 ms
                            // applies before LevelUp_Elapsed runs once.
                            LevelUpTimer = new Timer();
                            LevelUpTimer.Enabled = true;
                            LevelUpTimer.AutoReset = false;
                            LevelUpTimer.Elapsed += new ElapsedEventHandler(LevelUp_Elapsed);
                            LevelUpTimer.Start();
                        }
                    }

                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Send broadcast message by message id
        /// </summary>        
        public static bool SendBroadcastMessage(uint msg, int wParam, int lParam)
        {
            // Returns true whenever the call did not throw; PostMessage's own bool result is
            // discarded.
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
        /// Register message.
        /// </summary>        
        public static uint GetRegisterWindowMessage(string msgString)
        {
            // Win32 RegisterWindowMessage also returns 0 on failure, so 0 means no id both when it
            // throws and when it fails.
            try
            {
                return RegisterWindowMessage(msgString);
            }
            catch (Exception)
            {
                return 0u;
            }
        }

        /// <summary>
        /// Read turbo gear settings from the INI file
        /// </summary>
        private void LoadTurboGearSettings()
        {
            // The INI path is built under the user's local application data folder; CheckMusicINI
            // reads the same file.
            INIClass myINIClass = new INIClass();
            string strINI = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";
            myINIClass.IniFile(strINI);

            // "0" hides MainGrid; "2" hides the third button and its ring half and shifts MainGrid
            // right by 130 to re-centre the rest; any other value, empty included, keeps all three
            // buttons.
            string myStr = myINIClass.IniReadValue("Turbo Gear", "count");

            //Check if turbo mode count=0 then hidden TurboGear
            if (myStr == "0")
            {
                MainGrid.Visibility = System.Windows.Visibility.Hidden;
            }
            if (myStr == "2")
            {
                HiddenGroup3();
                MainGrid.Margin = new System.Windows.Thickness(130,0,0,0);
            }

            // Keys "0", "1" and "2" of the same section give the labels of buttons 1, 2 and 3.
            TextTurbo1.Text = myINIClass.IniReadValue("Turbo Gear", "0");
            TextTurbo2.Text = myINIClass.IniReadValue("Turbo Gear", "1");
            TextTurbo3.Text = myINIClass.IniReadValue("Turbo Gear", "2");
        }

        /// <summary>
        /// Hides button 3's group and ring points 11 to 17. RingTimer still rotates their opacities
        /// while they are hidden.
        /// </summary>
        private void HiddenGroup3()
        {
            Group3Grid.Visibility = System.Windows.Visibility.Hidden;
            Point11.Visibility = System.Windows.Visibility.Hidden;
            Point12.Visibility = System.Windows.Visibility.Hidden;
            Point13.Visibility = System.Windows.Visibility.Hidden;
            Point14.Visibility = System.Windows.Visibility.Hidden;
            Point15.Visibility = System.Windows.Visibility.Hidden;
            Point16.Visibility = System.Windows.Visibility.Hidden;
            Point17.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Codes 1 to 3 restyle all three buttons and labels, with the chosen one drawn as pressed;
        /// codes 4 to 12 touch only one button. Colours are ARGB strings parsed on every call, and
        /// the first byte is alpha, so the 7F colours are about half transparent.
        /// </summary>
        private void ClickTrubo(int WhichTrubo)
        {
            BrushConverter bc = new BrushConverter();
            switch (WhichTrubo)
            {
                case 1:
                    // FindResource throws if a key is missing from the resources in scope.
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_d");
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_n");
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_n");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#FF00A4FF");//A4FF
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    break;
                case 2:
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_n");
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_d");
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_n");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#FFDD312D");//#FFDD312D
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    break;
                case 3:
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_n");
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_n");
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_d");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#FFDD312D");
                    break;
                // Hover on a button that is not selected.
                case 4:
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_o");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#CC189DD1");
                    break;
                case 5:
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_o");
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#CC189DD1");
                    break;
                case 6:
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_o");
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#CC189DD1");
                    break;
                // Hover on the selected button.
                case 7:
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_do");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#B200A4FF");
                    break;
                case 8:
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_do");
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#B2DD312D");
                    break;
                case 9:
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_do");
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#B2DD312D");
                    break;
                // Restores the normal look of one button when the pointer leaves it without it
                // being selected.
                case 10:
                    ButtonTurbo1.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo1_n");
                    TextTurbo1.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    break;
                case 11:
                    ButtonTurbo2.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo2_n");
                    TextTurbo2.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    break;
                case 12:
                    ButtonTurbo3.Background = (System.Windows.Media.Brush)this.FindResource("ImageTurbo3_n");
                    TextTurbo3.Foreground = (Brush)bc.ConvertFrom("#7F189DD1");
                    break;
            }
        }

        /// <summary>
        /// Order on press: optional sound, hover lock, visuals and flags, ACPI write, broadcast,
        /// then the animation.
        /// </summary>
        private void GridButton1_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI())
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/TurboGear/resource/Music/TurboGearClick.wav"));
                MediaPlayerMain.Play();
            }
            // Locks the pressed look against the mouse-move handler until MouseLeave sets the flag
            // back to true.
            ClickLeaveFlag = false;
            ClickTrubo(MoseDownTurbo1);
            Turbo1ClickFlag = true;
            Turbo2ClickFlag = false;
            Turbo3ClickFlag = false;
            ChangePointPNG(1);
            // Zero-based: button 1 writes 0, and the read paths add 1 to get level 1 back.
            ACPI_SetItemValue(SYSTEM_LEVEL_UP_ID, 0x00000000);//send turbo setting to system
            // Same name always yields the same id, so registering on every click is stable. Other
            // programs receive 0x00010001 through the broadcast.
            SendBroadcastMessage(RegisterWindowMessage("BRIVERIA AEGIS Message - Send Msg"), 0x00010001, 0);
            // Same animation and position that InitialACPI_Elapsed uses for level 1.
            var anim1 = new CircleAnimation(1);
            anim1.Margin = new System.Windows.Thickness(-270, 30, 0, 0);
            PointGrid.Children.Add(anim1);
            anim1.RepeatAnimation(PlayMusic);
        }

        private void GridButton1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            // Runs only while no click is pending on this button: code 7 if button 1 is selected,
            // code 4 if not.
            if (ClickLeaveFlag)
                if (Turbo1ClickFlag) ClickTrubo(MoseDownMoveTurbo1); else ClickTrubo(MoseNormalMoveTurbo1);

        }

        private void GridButton1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClickLeaveFlag = true;
            // Leaving redraws the selected button with code 1, which repaints all three buttons;
            // otherwise code 10 resets only this one.
            if (Turbo1ClickFlag) ClickTrubo(MoseDownTurbo1); else ClickTrubo(NormalLeaveTurbo1);
        }

        /// <summary>
        /// Same sequence as button 1, writing 2 and placing the animation at the right.
        /// </summary>
        private void ButtonTurbo3_Click(object sender, RoutedEventArgs e)
        {
            if (CheckMusicINI())
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/TurboGear/resource/Music/TurboGearClick.wav"));
                MediaPlayerMain.Play();
            }
            ClickLeaveFlag = false;
            ClickTrubo(MoseDownTurbo3);
            Turbo3ClickFlag = true;
            Turbo2ClickFlag = false;
            Turbo1ClickFlag = false;
            ChangePointPNG(3);
            ACPI_SetItemValue(SYSTEM_LEVEL_UP_ID, 0x00000002);//send turbo setting to system
            SendBroadcastMessage(RegisterWindowMessage("BRIVERIA AEGIS Message - Send Msg"), 0x00010001, 0);
            var anim1 = new CircleAnimation(3);
            anim1.Margin = new System.Windows.Thickness(270, 30, 0, 0);
            PointGrid.Children.Add(anim1);
            anim1.RepeatAnimation(PlayMusic);
        }

        /// <summary>
        /// Hover for button 3, listened to on its group: code 9 if selected, code 6 if not.
        /// </summary>
        private void Group3Grid_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (ClickLeaveFlag)
                if (Turbo3ClickFlag) ClickTrubo(MoseDownMoveTurbo3); else ClickTrubo(MoseNormalMoveTurbo3);

        }

        /// <summary>
        /// Leave for button 3: code 3 if selected, otherwise code 12.
        /// </summary>
        private void ButtonTurbo3_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClickLeaveFlag = true;
            if (Turbo3ClickFlag) ClickTrubo(MoseDownTurbo3); else ClickTrubo(NormalLeaveTurbo3);
        }

        /// <summary>
        /// Moves the ring glow one step per tick: Point17's opacity goes to Point2, Point2's to
        /// Point3, and so on through Point8 to Point11 and on to Point17. With the starting ramp,
        /// after one tick Point2 is 0.3 and Point3 is 0.2.
        /// </summary>
        protected void RingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Action action = delegate
            {
                // All values are read before any is written; shifting in place would copy one
                // value around the whole ring.
                double[] array = new double[14];
                array[0] = this.Point17.Opacity;
                array[1] = this.Point2.Opacity;
                array[2] = this.Point3.Opacity;
                array[3] = this.Point4.Opacity;
                array[4] = this.Point5.Opacity;
                array[5] = this.Point6.Opacity;
                array[6] = this.Point7.Opacity;
                array[7] = this.Point8.Opacity;
                array[8] = this.Point11.Opacity;
                array[9] = this.Point12.Opacity;
                array[10] = this.Point13.Opacity;
                array[11] = this.Point14.Opacity;
                array[12] = this.Point15.Opacity;
                array[13] = this.Point16.Opacity;
                this.Point2.Opacity = array[0];
                this.Point3.Opacity = array[1];
                this.Point4.Opacity = array[2];
                this.Point5.Opacity = array[3];
                this.Point6.Opacity = array[4];
                this.Point7.Opacity = array[5];
                this.Point8.Opacity = array[6];
                this.Point11.Opacity = array[7];
                this.Point12.Opacity = array[8];
                this.Point13.Opacity = array[9];
                this.Point14.Opacity = array[10];
                this.Point15.Opacity = array[11];
                this.Point16.Opacity = array[12];
                this.Point17.Opacity = array[13];
            };
            // Blocks the timer thread until the UI thread has applied the step.
            Dispatcher.Invoke(action, null);
        }

        /// <summary>
        /// Level 1 gives every listed point ImagePoint1; level 2 shades Point3 to Point8 from
        /// ImagePoint2 to ImagePoint5 and keeps the right half at ImagePoint1; level 3 uses the
        /// same left half and sets the right half to ImagePoint5. Point2 is never changed, and
        /// other values change nothing.
        /// </summary>
        private void ChangePointPNG(int TurboIndex)
        {
            switch (TurboIndex)
            {
                case 1:
                    Point3.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point4.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point5.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point6.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point7.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point11.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point12.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point13.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point14.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point15.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point16.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point17.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    break;
                case 2:
                    Point3.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint2");
                    Point4.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint3");
                    Point5.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint4");
                    Point6.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point7.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point11.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point12.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point13.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point14.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point15.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point16.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    Point17.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint1");
                    break;
                case 3:
                    Point3.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint2");
                    Point4.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint3");
                    Point5.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint4");
                    Point6.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point7.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point8.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");

                    Point11.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point12.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point13.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point14.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point15.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point16.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    Point17.Background = (System.Windows.Media.Brush)this.FindResource("ImagePoint5");
                    break;
            }
        }

        /// <summary>
        /// Button 2 reacts to the preview left-button press rather than a Click event; otherwise it
        /// follows button 1's sequence and writes 1.
        /// </summary>
        private void GridButton2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CheckMusicINI())
            {
                MediaPlayerMain.Open(new Uri("pack://siteoforigin:,,,/TurboGear/resource/Music/TurboGearClick.wav"));
                MediaPlayerMain.Play();
            }
            ClickLeaveFlag = false;
            ClickTrubo(MoseDownTurbo2);
            Turbo2ClickFlag = true;
            Turbo1ClickFlag = false;
            Turbo3ClickFlag = false;
            ChangePointPNG(2);
            ACPI_SetItemValue(SYSTEM_LEVEL_UP_ID, 0x00000001);//send turbo setting to system
            SendBroadcastMessage(RegisterWindowMessage("BRIVERIA AEGIS Message - Send Msg"), 0x00010001, 0);
            var anim1 = new CircleAnimation(2);
            anim1.Margin = new System.Windows.Thickness(0, 30, 0, 0);
            PointGrid.Children.Add(anim1);
            anim1.RepeatAnimation(PlayMusic);
        }

        /// <summary>
        /// Hover for button 2: code 8 if selected, code 5 if not.
        /// </summary>
        private void GridButton2_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (ClickLeaveFlag)
                if (Turbo2ClickFlag) ClickTrubo(MoseDownMoveTurbo2); else ClickTrubo(MoseNormalMoveTurbo2);

        }

        /// <summary>
        /// Leave for button 2: code 2 if selected, otherwise code 11.
        /// </summary>
        private void GridButton2_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ClickLeaveFlag = true;
            if (Turbo2ClickFlag) ClickTrubo(MoseDownTurbo2); else ClickTrubo(NormalLeaveTurbo2);
        }

        /// <summary>
        /// Rereads the INI on every click. Only the exact, case-sensitive value "ON" under
        /// SoundPlayer/Switch turns sound on; any other value, empty included, turns it off.
        /// </summary>
        private Boolean CheckMusicINI()
        {
            INIClass myINIClass = new INIClass();
            string strINI = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";
            myINIClass.IniFile(strINI);
            string strSwitch = myINIClass.IniReadValue("SoundPlayer", "Switch");
            if (strSwitch != "ON")
                return false;
            else
                return true;
        }
    }
}
