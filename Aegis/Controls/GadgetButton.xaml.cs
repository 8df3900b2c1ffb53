/*
 * A circular gadget button that places its icon on a ring at a given angle, tracks hover, and on
 * click plays an optional sound, runs a storyboard and shows or hides the attached panel control.
 * In Single mode a click toggles selection. In Paired mode a click only selects, and first
 * deselects the partner button. Selection is read from DoneMaskGrid's visibility. The panel is
 * shown after a one-shot timer delay, and each change is written to a shared INI section by
 * GadgetButtonSetting, which also keeps paired ids mutually exclusive.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Timers;
using System.Diagnostics;
using System.Windows.Threading;
using System.Media;
using System.Runtime.InteropServices;

namespace Aegis.Controls
{
    /// <summary>
    /// GadgetButton.xaml 的互動邏輯
    /// </summary>
    public partial class GadgetButton : UserControl
    {
        #region  Public Enums.
        /// <summary>
        /// Single lets a click toggle the button on and off; Paired only ever selects, and
        /// deselects a partner button at the same time.
        /// </summary>
        public enum ClickAnimationType
        {
            Single,
            Paired,
        }

        /// <summary>
        /// Chosen in SetGadgetType from the panel control's Name; it decides which icon resource
        /// BtnIconImg shows.
        /// </summary>
        public enum GadgetType
        {
            None,
            LevelUp,
            Usage,
            Threshold,
            Alert,
            Info,
        }
        #endregion

        #region  Private Constants.
        /// <summary>
        /// Matched against MainDllControl.Name by an exact, case-sensitive switch, so any other
        /// spelling falls through to GadgetType.None and no icon.
        /// </summary>
        private const string GADGET_NAME_TURBO_GEAR = "Turbo Gear";
        private const string GADGET_NAME_THRESHOLD_SETTING = "Threshold Setting";
        private const string GADGET_NAME_PERFORMANCE = "Performance";
        private const string GADGET_NAME_ALERT_SETTING = "Alert Setting";
        private const string GADGET_NAME_CPU_INFORMATION = "CPU Information";
        /// <summary>
        /// Half of each icon dimension is subtracted in SetRotateAngle, so the icon's centre, not
        /// its corner, sits on the ring.
        /// </summary>
        private const double GADGET_ICON_WIDTH = 58.0;
        private const double GADGET_ICON_HEIGHT = 55.0;
        private const double GADGET_ICON_POSITION_RADIUS = 110.0;     // 按鈕點更寄到 Icon 的距離。

        /// <summary>
        /// Used by the mouse and touch handlers: a pointer event within this many units of the last
        /// touch-up point on both axes is ignored.
        /// </summary>
        private const double TOUCH_POINT_OFFSET_THRESHOLD = 7.0;      // Threshold 值若小於此值為有效 Touch。若攆出此值需檢查有無 Touch Drag。
        /// <summary>
        /// Delay in milliseconds before the panel is shown in Single mode; TIMER_INTERVAL_02 is the
        /// delay in Paired mode, and SetClickAnimationType switches between them.
        /// </summary>
        private const double TIMER_INTERVAL = 100.0;                  // Main Button 顯示出來的時間。
        private const double TIMER_INTERVAL_02 = 500.0;                // Main Button 顯示出來的時間。
        #endregion

        #region  Public Properties.
        // Setup dependency property for the rotate angle.
        private static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(double), typeof(GadgetButton));

        // Declare a property wrapper on the rotate angle to simplify access to the dependency property
        private double RotateAngle
        {
            get
            {
                return (double)GetValue(RotateAngleProperty);
            }
            set
            {
                SetValue(RotateAngleProperty, value);
            }
        }
        #endregion

        #region  Private Members.
        /// <summary>
        /// One player per click sound, opened fresh on each click in HandleClickEvent.
        /// </summary>
        private MediaPlayer MainButtonClickMusic;
        private MediaPlayer MainButtonClickOverMusic;

        /// <summary>
        /// Stays null until SetMainDllControl is given a control; most paths check for null and
        /// skip the Show, Hide and INI calls when it is missing.
        /// </summary>
        private MainDllControl m_mainDllControl = null;
        private GadgetType m_gadgetType = GadgetType.None;
        /// <summary>
        /// Last touch-up position, reset to (0,0) once the pointer moves farther than the
        /// threshold; while it is (0,0), events within 7 units of the origin are also ignored.
        /// </summary>
        private Point m_touchUpPoint = new Point(0.0, 0.0);
        private ClickAnimationType m_clickAnimationType = ClickAnimationType.Single;
        private Storyboard m_clickAnimation = null;

        /// <summary>
        /// Set only in Paired mode; this button deselects it before selecting itself.
        /// </summary>
        private GadgetButton m_pairedGadgetButton = null;

        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs off the UI thread and ControlTimer_Elapsed must
        /// marshal back through the Dispatcher.
        /// </summary>
        private Timer m_controlTimer;

        /// <summary>
        /// Per-user local application data path; it names the same System.ini that
        /// GadgetButtonSetting builds from its constants.
        /// </summary>
        private string SystemIniPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\BRIVERIA\\AEGIS\\System.ini";
        /// <summary>
        /// Reused output buffer for GetPrivateProfileString; its contents are overwritten on each
        /// read.
        /// </summary>
        private StringBuilder ReadIniTemp = new StringBuilder(256);
        #endregion

        #region  DLL Import from kernel32.dll.
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion

        #region  Public Method.
        /// <summary>
        /// Setting DataContext to itself lets XAML bindings in this control reach its own
        /// properties. The storyboard is fetched after InitializeComponent so the resources exist.
        /// </summary>
        public GadgetButton()
        {
            // Allows element to share DataContext with its child elements.
            this.DataContext = this;

            // 主模組啟動。
            this.InitializeComponent();

            MainButtonClickMusic = new MediaPlayer();
            MainButtonClickOverMusic = new MediaPlayer();

            // Initialize RotateAngle property.
            RotateAngle = 0.0;

            // Initializes the animation related member.
            m_clickAnimation = (Storyboard)this.FindResource("GadgetButtonClickAnimationSB");

            // AutoReset false makes the timer one-shot: each Start schedules exactly one Elapsed
            // unless Stop is called first.
            m_controlTimer = new Timer();

            // 設定 Timer 2。
            m_controlTimer.Interval = TIMER_INTERVAL;
            m_controlTimer.Enabled = false;
            m_controlTimer.AutoReset = false;
            m_controlTimer.Elapsed += new ElapsedEventHandler(ControlTimer_Elapsed);

            m_controlTimer.Stop();
        }

        // Get hit state.
        public bool MyHitTest(Point point)
        {
            // Returns true only for a point on GadgetBtn that is not on EllipseBtn, on an enabled,
            // visible button. The EllipseBtn test uses the point as given; the GadgetBtn test
            // first maps it through the inverse of ContainerGrid's render transform.
            try
            {
                //exclude button be hit when invalid
                if (!this.IsEnabled || Visibility.Visible != this.Visibility)
                {
                    return false;
                }

                //exclude key area
                if (null != EllipseBtn.InputHitTest(point))
                {
                    return false;
                }

                //point position to local grid
                bool hitTest = false;
                // Inverse is null when the transform cannot be inverted; the resulting exception
                // is caught and the method returns false.
                GeneralTransform inputConvert = ContainerGrid.RenderTransform.Inverse;
                point = inputConvert.Transform(point);
                hitTest = (null != GadgetBtn.InputHitTest(point)) ? true : false;

                return hitTest;
            }
            catch (Exception)
            {
            }

            return false;
        }

        // Raise Click event manually.
        public void MyRaiseEvent(RoutedEventArgs e)
        {
            try {
                // Raises the event on the inner GadgetBtn, so handlers attached there run as if it
                // had been clicked; any exception is swallowed.
                GadgetBtn.RaiseEvent(e);
            }
            catch (Exception)
            {
            }
        }

        public bool SetMainDllControl(MainDllControl mdc)
        {
            try
            {
                // The control is stored even when null, which clears a previous one; the method
                // then returns false without touching the icon.
                m_mainDllControl = mdc;

                if (null == mdc)
                {
                    return false;
                }

                // Sets the gadget type.
                SetGadgetType(mdc.Name);

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public bool SetRotateAngle(double angle)
        {
            try
            {
                // The icon moves clockwise from the top, since x uses sin and y subtracts cos.
                // Example with Width 300: angle 90 gives absX = 150 + 110·1 − 29 = 231 and absY =
                // Height/2 − 0 − 27.5, placing the icon right of centre; angle 0 places it 110
                // units straight above centre.
                RotateAngle = angle;

                // Subtracting half of the icon's own size centres the image on the circle point.
                double absX = this.Width / 2.0 + GADGET_ICON_POSITION_RADIUS * Math.Sin(angle / 180.0 * Math.PI) - GADGET_ICON_WIDTH / 2;
                double absY = this.Height / 2.0 - GADGET_ICON_POSITION_RADIUS * Math.Cos(angle / 180.0 * Math.PI) - GADGET_ICON_HEIGHT / 2;

                // Adjusts the image margin.
                BtnIconImg.Margin = new Thickness(absX, absY, 0, 0);

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Stops the running storyboard and swaps in the one for the chosen mode together with its
        /// timer delay. For Paired, obj must be a GadgetButton; otherwise the method returns false
        /// with the old storyboard already stopped and the mode unchanged.
        /// </summary>
        public bool SetClickAnimationType(ClickAnimationType type, object obj = null)
        {
            try
            {
                if (null != m_clickAnimation)
                {
                    m_clickAnimation.Stop();
                }

                if (ClickAnimationType.Single == type)
                {
                    // 設定 Timer 2 時間。
                    m_controlTimer.Interval = TIMER_INTERVAL;

                    // Initializes the animation related member.
                    m_clickAnimation = (Storyboard)this.FindResource("GadgetButtonClickAnimationSB");

                    m_clickAnimationType = ClickAnimationType.Single;
                }
                else if (ClickAnimationType.Paired == type)
                {
                    // The partner's RotateAngle must already be set, because the angle difference
                    // below is read from it.
                    m_pairedGadgetButton = obj as GadgetButton;
                    if (null == m_pairedGadgetButton)
                    {
                        return false;
                    }

                    // 設定 Timer 2 時間。
                    m_controlTimer.Interval = TIMER_INTERVAL_02;

                    // Initializes the animation related member.
                    m_clickAnimation = (Storyboard)this.FindResource("GadgetButtonClickAnimationSB_02");

                    // Children 1 to 3 of the paired storyboard must be DoubleAnimations; a
                    // different type gives null here, and the property sets then throw, so the
                    // method returns false.
                    var dAni1 = m_clickAnimation.Children[1] as DoubleAnimation;
                    var dAni2 = m_clickAnimation.Children[2] as DoubleAnimation;
                    var dAni3 = m_clickAnimation.Children[3] as DoubleAnimation;
                    // With diff = 40, the first animation runs 320 → −30, the second −30 → 0, and
                    // the third holds at 0. With diff = −40, the first runs −320 → 30 instead. The
                    // sign of diff picks the direction of the sweep.
                    Double diff = RotateAngle - m_pairedGadgetButton.RotateAngle;
                    if (diff >= 0.0)
                    {
                        dAni1.From = 360.0 - diff;
                        dAni1.To = -30.0;
                        dAni2.From = dAni1.To;
                        dAni2.To = 0;
                        dAni3.From = dAni2.To;
                        dAni3.To = 0.0;
                    }
                    else
                    {
                        dAni1.From = -360.0 - diff;
                        dAni1.To = 30.0;
                        dAni2.From = dAni1.To;
                        dAni2.To = 0;
                        dAni3.From = dAni2.To;
                        dAni3.To = 0.0;
                    }
                    m_clickAnimationType = ClickAnimationType.Paired;
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Only the selected case does anything: it shows the mask and returns the result of the
        /// panel's Show. Deselecting, or having no panel control, returns true with no change.
        /// </summary>
        public bool SetSelected(bool isSelected, bool bShowAnimation)
        {
            try
            {
                if (isSelected)
                {
                    if (null != m_mainDllControl)
                    {
                        DoneMaskGrid.Visibility = System.Windows.Visibility.Visible;
                        return m_mainDllControl.Show(bShowAnimation);
                    }
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
        #endregion

        #region  Protected Method.
        // Get Gadget type.
        protected bool SetGadgetType(string gadgetName)
        {
            try
            {
                // Resets to None first, so an unknown name clears both the type and the icon
                // rather than leaving the previous ones.
                m_gadgetType = GadgetType.None;

                switch (gadgetName) {
                    case GADGET_NAME_TURBO_GEAR:
                        m_gadgetType = GadgetType.LevelUp;
                        break;
                    case GADGET_NAME_THRESHOLD_SETTING:
                        m_gadgetType = GadgetType.Threshold;
                        break;
                    case GADGET_NAME_PERFORMANCE:
                        m_gadgetType = GadgetType.Usage;
                        break;
                    case GADGET_NAME_ALERT_SETTING:
                        m_gadgetType = GadgetType.Alert;
                        break;
                    case GADGET_NAME_CPU_INFORMATION:
                        m_gadgetType = GadgetType.Info;
                        break;
                    default:
                        m_gadgetType = GadgetType.None;
                        break;
                }

                // A missing resource, or one that is not a BitmapImage, leaves Source null through
                // the "as" cast.
                switch (m_gadgetType) {
                    case GadgetType.None:
                        BtnIconImg.Source = null;
                        break;
                    case GadgetType.LevelUp:
                        BtnIconImg.Source = this.Resources["LevelUpIconBI"] as BitmapImage;
                        break;
                    case GadgetType.Threshold:
                        BtnIconImg.Source = this.Resources["ThresholdIconBI"] as BitmapImage;
                        break;
                    case GadgetType.Usage:
                        BtnIconImg.Source = this.Resources["UsageIconBI"] as BitmapImage;
                        break;
                    case GadgetType.Alert:
                        BtnIconImg.Source = this.Resources["AlertIconBI"] as BitmapImage;
                        break;
                    case GadgetType.Info:
                        BtnIconImg.Source = this.Resources["InfoIconBI"] as BitmapImage;
                        break;
                    default:
                        BtnIconImg.Source = null;
                        break;
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        // Manage clcik event.
        protected bool HandleClickEvent()
        {
            try
            {
                // The click sound plays only when the button is not yet selected and the
                // SoundPlayer/Switch INI value is exactly "ON"; a missing key reads as "0".
                bool result = false;
                if (ClickAnimationType.Single == m_clickAnimationType)
                {
                    if (!(Visibility.Visible == DoneMaskGrid.Visibility))
                    {
                        // A size of 125 caps how many characters the read can return.
                        GetPrivateProfileString("SoundPlayer", "Switch", "0", ReadIniTemp, 125, SystemIniPath);
                        if (ReadIniTemp.ToString() == "ON")
                        {
                            MainButtonClickMusic.Open(new Uri("pack://siteoforigin:,,,/resource/Music/4_Main_Button_Click.wav"));
                            MainButtonClickMusic.Play();
                        }
                    }
                    // Single mode toggles: a visible mask means selected, so the click deselects;
                    // otherwise it selects.
                    result = HandleSelectedChangedEvent(!(Visibility.Visible == DoneMaskGrid.Visibility));
                }
                else if (ClickAnimationType.Paired == m_clickAnimationType)
                {
                    if (!(Visibility.Visible == DoneMaskGrid.Visibility))
                    {
                        GetPrivateProfileString("SoundPlayer", "Switch", "0", ReadIniTemp, 125, SystemIniPath);
                        if (ReadIniTemp.ToString() == "ON")
                        {
                            MainButtonClickOverMusic.Open(new Uri("pack://siteoforigin:,,,/resource/Music/4_Main_Button_Click+O.wav"));
                            MainButtonClickOverMusic.Play();
                        }
                    }
                    // Paired mode never deselects on its own click: when already selected it
                    // returns true with no change.
                    result = (Visibility.Visible == DoneMaskGrid.Visibility) ? true : HandleSelectedChangedEvent(true);
                }

                if (!result)
                {
                    Debug.WriteLine("[BRIVERIA AEGIS] GadgetButton.HandleClickEvent() : return false.");
                }

                return result;
            }
            catch (Exception)
            {
            }

            return false;
        }

        // Manage over event.
        protected bool HandleOverEvent(bool isOver)
        {
            try
            {
                // Changes visibility only when it differs. Hidden keeps OverImg's layout space,
                // unlike Collapsed.
                if (isOver && Visibility.Visible != OverImg.Visibility)
                {
                    OverImg.Visibility = System.Windows.Visibility.Visible;
                }
                else if (!isOver && Visibility.Visible == OverImg.Visibility)
                {
                    OverImg.Visibility = System.Windows.Visibility.Hidden;
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        // Manage selected changed event to show the dashboard.
        protected bool HandleSelectedChangedEvent(bool isSelected)
        {
            try
            {
                bool result = false;
                // 設定開啟與否。 A button with no panel control has no id to save, but still
                // animates and hides its mask below.
                if (null != m_mainDllControl && !GadgetButtonSetting.SetOpenState(m_mainDllControl.Id, isSelected))
                {
                    Debug.WriteLine("[BRIVERIA AEGIS] GadgetButton.HandleSelectedChangedEvent() : return false...");
                }

                // The open state is saved before the visual change. A failed save is only logged
                // and does not stop selection.
                if (isSelected)
                {
                    if (ClickAnimationType.Single == m_clickAnimationType)
                    {
                        m_clickAnimation.Stop();
                        // Stop before Begin restarts the storyboard from the start even if it is
                        // still running.
                        m_clickAnimation.Begin();

                        if (null != m_mainDllControl)
                        {
                            m_controlTimer.Stop();
                            // Restarting the one-shot timer delays the panel's Show by the mode's
                            // interval, 100 or 500 ms. Result is true only when a panel control
                            // exists.
                            m_controlTimer.Start();

                            result = true;
                        }
                    }
                    else if (ClickAnimationType.Paired == m_clickAnimationType)
                    {
                        if (null != m_pairedGadgetButton)
                        {
                            // The partner hides its mask, stops its timer and hides its panel, and
                            // it also saves its own closed state. When the two ids are 2/3 or 4/5,
                            // that write sets the same values this button just saved.
                            m_pairedGadgetButton.HandleSelectedChangedEvent(false);
                        }

                        m_clickAnimation.Stop();
                        m_clickAnimation.Begin();

                        if (null != m_mainDllControl)
                        {
                            m_controlTimer.Stop();
                            m_controlTimer.Start();

                            result = true;
                        }
                    }
                }
                else
                {
                    m_clickAnimation.Stop();
                    // Stopping the timer here keeps a pending delayed Show from firing after the
                    // button is deselected; result is the panel's Hide result.
                    DoneMaskGrid.Visibility = System.Windows.Visibility.Hidden;

                    if (null != m_mainDllControl)
                    {
                        m_controlTimer.Stop();
                        result = m_mainDllControl.Hide();
                    }
                }

                return result;
            }
            catch (Exception)
            {
            }

            return false;
        }
        #endregion

        #region  Internal Method.
        // Manage timer events to show the main dashboard.
        protected void ControlTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Runs on a thread-pool thread. Dispatcher.Invoke blocks until the Show has run on
                // the UI thread, and a false result from Show is only logged.
                Action aAction = new Action(() =>
                    {
                        if (null != m_mainDllControl)
                        {
                            if (!m_mainDllControl.Show(true))
                            {
                                Debug.WriteLine("[BRIVERIA AEGIS] GadgetButton.GadgetButton() : m_mainDllControl.Show() return false.");
                            }
                        }
                    });
                // 回到主執行緒以更新 UI 元素。
                this.Dispatcher.Invoke(aAction, null);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("[BRIVERIA AEGIS] GadgetButton.ControlTimer_Elapsed() : Exception : " + ex.ToString());
            }
        }

        // Manage button click event.
        protected void GadgetBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HandleClickEvent();
            }
            catch (Exception)
            {
            }
        }

        // Manage mouse over event.
        protected void GadgetBtn_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Example: touch up at (100,50). A move to (105,48) differs by 5 and 2, both ≤ 7,
                // so it is ignored. A move to (110,50) differs by 10, so the point is reset and
                // hover is updated.
                Point currentPos = e.GetPosition(sender as IInputElement);
                if (Math.Abs(currentPos.X - m_touchUpPoint.X) <= TOUCH_POINT_OFFSET_THRESHOLD &&
                    Math.Abs(currentPos.Y - m_touchUpPoint.Y) <= TOUCH_POINT_OFFSET_THRESHOLD)
                {
                    return;
                }
                m_touchUpPoint = new Point(0.0, 0.0);

                Point pos = e.GetPosition(sender as IInputElement);
                // Hover means over GadgetBtn but not over the inner EllipseBtn, which matches the
                // area MyHitTest accepts.
                bool isOver = ((null != GadgetBtn.InputHitTest(pos) && (null == EllipseBtn.InputHitTest(pos)))) ? true : false;
                HandleOverEvent(isOver);
            }
            catch (Exception)
            {
            }
        }

        // Manage mouse over event.
        protected void GadgetBtn_TouchMove(object sender, TouchEventArgs e)
        {
            try
            {
                // Same filter and hover rule as the mouse handler, using the touch position
                // relative to the sender.
                Point currentPos = e.GetTouchPoint(sender as IInputElement).Position;
                if (Math.Abs(currentPos.X - m_touchUpPoint.X) <= TOUCH_POINT_OFFSET_THRESHOLD &&
                    Math.Abs(currentPos.Y - m_touchUpPoint.Y) <= TOUCH_POINT_OFFSET_THRESHOLD)
                {
                    return;
                }
                m_touchUpPoint = new Point(0.0, 0.0);

                Point pos = e.GetTouchPoint(sender as IInputElement).Position;
                bool isOver = ((null != GadgetBtn.InputHitTest(pos) && (null == EllipseBtn.InputHitTest(pos)))) ? true : false;
                HandleOverEvent(isOver);
            }
            catch (Exception)
            {
            }
        }

        // Manage mouse enter event.
        protected void GadgetBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Enter skips the hit test and always lights OverImg, unless it falls within the
                // touch-up filter.
                Point currentPos = e.GetPosition(sender as IInputElement);
                if (Math.Abs(currentPos.X - m_touchUpPoint.X) <= TOUCH_POINT_OFFSET_THRESHOLD &&
                    Math.Abs(currentPos.Y - m_touchUpPoint.Y) <= TOUCH_POINT_OFFSET_THRESHOLD)
                {
                    return;
                }
                m_touchUpPoint = new Point(0.0, 0.0);

                HandleOverEvent(true);
            }
            catch (Exception)
            {
            }
        }

        // Manage mouse leave event.
        protected void GadgetBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Leaving always clears hover, with no touch-up filter.
                HandleOverEvent(false);
            }
            catch (Exception)
            {
            }
        }

        // Manage touch enter event.
        protected void GadgetBtn_TouchEnter(object sender, TouchEventArgs e)
        {
            try
            {
                Point currentPos = e.GetTouchPoint(sender as IInputElement).Position;
                if (Math.Abs(currentPos.X - m_touchUpPoint.X) <= TOUCH_POINT_OFFSET_THRESHOLD &&
                    Math.Abs(currentPos.Y - m_touchUpPoint.Y) <= TOUCH_POINT_OFFSET_THRESHOLD)
                {
                    return;
                }
                m_touchUpPoint = new Point(0.0, 0.0);

                HandleOverEvent(true);
            }
            catch (Exception)
            {
            }
        }

        // Manage touch leave event.
        protected void GadgetBtn_TouchLeave(object sender, TouchEventArgs e)
        {
            try
            {
                HandleOverEvent(false);
            }
            catch (Exception)
            {
            }
        }

        // Manage touch up event.
        protected void GadgetBtn_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                // Recorded so the pointer events that follow at the same spot, within 7 units, do
                // not light OverImg again.
                m_touchUpPoint = e.GetTouchPoint(sender as IInputElement).Position;

                HandleOverEvent(false);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }

    /// <summary>
    /// Reads and writes the per-button open state in the MainButtonOpenState section of System.ini.
    /// The keys are "1" to "5": id 1 stands alone, while 2/3 and 4/5 are pairs in which exactly one
    /// is stored as open.
    /// </summary>
    class GadgetButtonSetting
    {
        #region  Protected Constants.
        protected const string INI_RELATIVE_FOLDER = "\\BRIVERIA\\AEGIS\\";
        protected const string INI_SYSTEM_FILE_NAME = "System.ini";
        protected const string INI_SECTION_MAIN_BUTTON_OPEN_STATE = "MainButtonOpenState";
        protected const uint MAIN_BUTTON_MAX_COUNT = 5;
        #endregion

        #region  DLL Import from kernel32.dll.
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern uint GetPrivateProfileInt([MarshalAs(UnmanagedType.LPTStr)] string section, [MarshalAs(UnmanagedType.LPTStr)] string key, [MarshalAs(UnmanagedType.I4)] int defaultValue, [MarshalAs(UnmanagedType.LPTStr)] string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string iniFilePath);
        #endregion

        #region  Public Method.
        /// <summary>
        /// Returns 0 or 1 for ids 1 to 5, or whatever integer the file holds, and −1 for any other
        /// id or on an exception. A missing key falls back to 1 for ids 1, 3 and 5 and to 0 for ids
        /// 2 and 4.
        /// </summary>
        static public int GetOpenStateById(uint id)
        {
            string iniFolderPath;
            string iniFilePath;

            try
            {
                iniFolderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
                iniFilePath = iniFolderPath + INI_SYSTEM_FILE_NAME;

                int state;

                state = -1;
                if (1 == id)
                {
                    uint uId1State = GetPrivateProfileInt(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "1", 1, iniFilePath);

                    state = (int)uId1State;
                }
                else if (2 <= id && id <= 3)
                {
                    uint uId2State = GetPrivateProfileInt(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "2", 0, iniFilePath);
                    uint uId3State = GetPrivateProfileInt(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "3", 1, iniFilePath);

                    // If is equal, setting to default settings.
                    if (uId3State == uId2State)
                    {
                        // Equal values break the pair's exclusivity, so the defaults are used. For
                        // example, file values 2=1 and 3=1 make id 2 return 0 and id 3 return 1.
                        uId2State = 0;
                        uId3State = 1;
                    }

                    if (2 == id)
                    {
                        state = (int)uId2State;
                    }
                    else
                    {
                        state = (int)uId3State;
                    }
                }
                else if (4 <= id && id <= 5)
                {
                    uint uId4State = GetPrivateProfileInt(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "4", 0, iniFilePath);
                    uint uId5State = GetPrivateProfileInt(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "5", 1, iniFilePath);

                    // If is equal, setting to default settings.
                    if (uId5State == uId4State)
                    {
                        uId4State = 0;
                        uId5State = 1;
                    }

                    if (4 == id)
                    {
                        state = (int)uId4State;
                    }
                    else
                    {
                        state = (int)uId5State;
                    }
                }
                else
                {
                    // Covers id 0 and every id above 5.
                    return -1;
                }

                return state;
            }
            catch (Exception)
            {
            }

            return -1;
        }

        /// <summary>
        /// Each paired write stores both keys as opposites. For example, id 3 with isOpen false
        /// writes 2="1" and 3="0", so closing one member opens the other.
        /// </summary>
        static public bool SetOpenState(uint id, bool isOpen)
        {
            string iniFolderPath;
            string iniFilePath;

            try
            {
                iniFolderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
                iniFilePath = iniFolderPath + INI_SYSTEM_FILE_NAME;

                if (1U == id)
                {
                    string state = (isOpen) ? "1" : "0";

                    WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "1", state, iniFilePath);
                }
                else if (2U <= id && id <= 3U)
                {
                    if (2U == id)
                    {
                        string state2 = (isOpen) ? "1" : "0";
                        string state3 = (isOpen) ? "0" : "1";

                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "2", state2, iniFilePath);
                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "3", state3, iniFilePath);
                    }
                    else
                    {
                        string state2 = (isOpen) ? "0" : "1";
                        string state3 = (isOpen) ? "1" : "0";

                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "2", state2, iniFilePath);
                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "3", state3, iniFilePath);
                    }
                }
                else if (4U <= id && id <= 5U)
                {
                    if (4U == id)
                    {
                        string state4 = (isOpen) ? "1" : "0";
                        string state5 = (isOpen) ? "0" : "1";

                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "4", state4, iniFilePath);
                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "5", state5, iniFilePath);
                    }
                    else
                    {
                        string state4 = (isOpen) ? "0" : "1";
                        string state5 = (isOpen) ? "1" : "0";

                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "4", state4, iniFilePath);
                        WritePrivateProfileString(INI_SECTION_MAIN_BUTTON_OPEN_STATE, "5", state5, iniFilePath);
                    }
                }
                else
                {
                    return false;
                }

                // The write results are not checked, so true here means only that the id was in
                // the range 1 to 5.
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
        #endregion
    }
}
