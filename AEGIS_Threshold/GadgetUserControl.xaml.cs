/*
 * Loads every enabled temperature sensor from System.ini into a list of ThresholdDial objects each
 * time the gadget is shown, and binds that list to the dial items control. Pressing on a dial
 * captures the mouse and sets its threshold from the pointer angle, and each captured move updates
 * it again. Releasing writes the value back as that sensor's Default and broadcasts a registered
 * message. ThresholdDial turns an angle into a whole number within Low..High and raises change
 * notices for both Threshold and Angle, so the bound view redraws the sector.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AEGIS_Threshold
{
    /// <summary>
    /// The Threshold Setting gadget: a dial for each enabled temperature sensor, dragged to set the
    /// sensor's warning threshold (Default) in System.ini.
    /// </summary>
    public partial class GadgetUserControl : UserControl
    {
        /// <summary>
        /// CharSet.Unicode makes the size argument a count of characters, which matches the
        /// 256-character StringBuilder buffers passed below.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, uint size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        /// <summary>
        /// The same string yields the same message id in every process that registers it, so
        /// listeners elsewhere can recognise the broadcast.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        private const double DIAL_RADIUS = 46.5;
        /// <summary>
        /// The same path is read on show and written on release.
        /// </summary>
        private string SystemIniPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\BRIVERIA\AEGIS\System.ini";

        public GadgetUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns false for an unknown code, or when show gets an arg that is not a bool.
        /// </summary>
        public bool Command(uint commandid, object arg)
        {
            try
            {
                switch (commandid)
                {
                    case Constants.CMD_START_GADGET:
                        return true;
                    case Constants.CMD_SHOW_GADGET:
                        // A null or non-bool arg throws here and the catch turns the call into
                        // false.
                        bool animation = (bool)arg;
                        // Each show rereads the file and replaces the dial objects, so changes
                        // made elsewhere appear.
                        DialItemsControl.ItemsSource = ReadTemperatureDials(SystemIniPath);
                        MainGrid.Visibility = Visibility.Visible;
                        return true;
                    case Constants.CMD_HIDE_GADGET:
                        MainGrid.Visibility = Visibility.Hidden;
                        return true;
                    case Constants.CMD_EXIT_GADGET:
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
            }

            // Reached only after an exception.
            return false;
        }

        /// <summary>
        /// The enabled sensors of [Temperature-0] to [Temperature-(Count-1)].
        /// </summary>
        static List<ThresholdDial> ReadTemperatureDials(string iniPath)
        {
            List<ThresholdDial> dials = new List<ThresholdDial>();
            // A missing Count reads as 0 and gives no dials; a fractional value is truncated, so
            // 3.7 gives 3 sections.
            int count = (int)ReadDouble("Temperature", "Count", iniPath);

            for (int i = 0; i < count; i++)
            {
                string section = "Temperature-" + i.ToString();
                // Enable must parse to exactly 1. A missing key reads as 0, so that sensor is
                // skipped.
                if (1 != ReadDouble(section, "Enable", iniPath))
                {
                    continue;
                }

                StringBuilder name = new StringBuilder(256);
                GetPrivateProfileString(section, "Name", "", name, 256, iniPath);
                // Default is the current value, while the Threshold and ThresholdHigh keys become
                // Low and High.
                dials.Add(new ThresholdDial(section, name.ToString(), ReadDouble(section, "Default", iniPath), ReadDouble(section, "Threshold", iniPath), ReadDouble(section, "ThresholdHigh", iniPath)));
            }

            return dials;
        }

        static double ReadDouble(string section, string key, string iniPath)
        {
            StringBuilder value = new StringBuilder(256);
            GetPrivateProfileString(section, key, "0", value, 256, iniPath);
            double result = 0;
            // A failed parse leaves 0, so an unparsable value reads the same as a missing one.
            double.TryParse(value.ToString(), out result);
            return result;
        }

        protected void Dial_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement dialGrid = (FrameworkElement)sender;
                // With the mouse captured, Move and Up keep reaching this dial after the pointer
                // leaves it.
                dialGrid.CaptureMouse();
                ((ThresholdDial)dialGrid.DataContext).SetFromAngle(MyHelper.GetAngleR(e.GetPosition(dialGrid), DIAL_RADIUS) * 180.0 / Math.PI);
            }
            catch (Exception)
            {
            }
        }

        protected void Dial_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                FrameworkElement dialGrid = (FrameworkElement)sender;
                if (dialGrid.IsMouseCaptured)
                {
                    ((ThresholdDial)dialGrid.DataContext).SetFromAngle(MyHelper.GetAngleR(e.GetPosition(dialGrid), DIAL_RADIUS) * 180.0 / Math.PI);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The new threshold is written on release, and the Send Msg broadcast tells the other
        /// parts to reread System.ini, as the alert gadget's Apply does.
        /// </summary>
        protected void Dial_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                FrameworkElement dialGrid = (FrameworkElement)sender;
                // A release with no press on this dial writes nothing.
                if (!dialGrid.IsMouseCaptured)
                {
                    return;
                }

                dialGrid.ReleaseMouseCapture();
                ThresholdDial dial = (ThresholdDial)dialGrid.DataContext;
                // SetFromAngle rounds the value, so it is written as a whole number such as 85.
                WritePrivateProfileString(dial.Section, "Default", dial.Threshold.ToString(), SystemIniPath);
                // 0xFFFF is HWND_BROADCAST, which posts to all top-level windows. The wParam has
                // the same value as GADGET_INIT in mkSystem.EventID.
                PostMessage((IntPtr)0xFFFF, RegisterWindowMessage(Constants.MSTR_SEND_MSG), 0x00010001, 0);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// One sensor's dial: its threshold within Low..High, and the sector angle that shows it.
    /// </summary>
    public class ThresholdDial : INotifyPropertyChanged
    {
        private double m_threshold;

        public ThresholdDial(string section, string name, double threshold, double low, double high)
        {
            Section = section;
            Name = name;
            Low = low;
            High = high;
            // Setting the field directly raises no notice during construction.
            m_threshold = threshold;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Section { get; private set; }
        public string Name { get; private set; }
        public double Low { get; private set; }
        public double High { get; private set; }

        public double Threshold
        {
            get { return m_threshold; }
            set
            {
                m_threshold = value;
                // With no subscribers, the value is still stored.
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Threshold"));
                    // Angle is derived from m_threshold, so a bound view must be told about both.
                    PropertyChanged(this, new PropertyChangedEventArgs("Angle"));
                }
            }
        }

        public double Angle
        {
            get { return MyHelper.GetAngle(m_threshold, High, Low); }
        }

        /// <summary>
        /// Turns a pointer angle (degrees from the bottom, clockwise) into a whole threshold within
        /// the range. Past the 310 degree sweep, the nearer end wins.
        /// </summary>
        public void SetFromAngle(double angle)
        {
            // With Low 40 and High 100, 155° gives 40 + 60 × 155 / 310 = 70. An angle of 320°
            // clamps to 310 and gives 100, and 340° gives 0 and so 40.
            double sweep = (angle > 335) ? 0 : Math.Min(angle, 310);
            // Math.Round rounds halves to even, so 70.5 becomes 70.
            Threshold = Math.Round(Low + (High - Low) * sweep / 310);
        }
    }
}
