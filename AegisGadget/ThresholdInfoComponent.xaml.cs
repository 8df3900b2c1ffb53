/*
 * A WPF control that shows one hardware reading (temperature, voltage or fan speed) from an INI
 * file and colors its title and value by how close the reading is to warning thresholds. GetList
 * reads a section's Count, builds one control for each numbered subsection, and keeps those whose
 * Enable key is nonzero. Initialize loads the name, thresholds and current value for one
 * subsection. After that, UpdateFromIni rereads only the current value, and UpdateToUI pushes text
 * and colors through the control's Dispatcher. The INI path, the read buffer and the temperature
 * unit are static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace AegisGadget
{
    /// <summary>
    /// Interaction logic for ThresholdInfoComponent.xaml
    /// </summary>
    public partial class ThresholdInfoComponent : UserControl
    {
        /// <summary>
        /// Chooses which INI keys Initialize reads and which coloring rule UpdateForeground
        /// applies. Initialize and GetList reject None.
        /// </summary>
        public enum ThresholdInfoType
        {
            None = 0,
            Temperature = 1,
            Voltage = 2,
            Fan = 3,
        }

        /// <summary>
        /// What UpdateFromIni is told to read: Uptime is a value stored in thousandths (voltage).
        /// </summary>
        public enum UpdateValueType
        {
            All = 0,
            Uptime = 1,
        }

        #region member data

        /// <summary>
        /// LoadDefaultIniFilePath appends this folder to the local application data folder to build
        /// the default INI path.
        /// </summary>
        protected const string INI_RELATIVE_FOLDER = @"\BRIVERIA\AEGIS\";
        protected const string INI_FILE_NAME = "System.ini";

        protected const string INI_SECTION_TEMPERATURE = "Temperature";
        protected const string INI_SECTION_VOLTAGE = "Voltage";
        protected const string INI_SECTION_FAN = "Speed";

        protected const string INI_KEY_COUNT = "Count";
        protected const string INI_KEY_UNIT = "unit";

        protected const string INI_PARTIAL_SECTION_TEMPERATURE = "Temperature-";
        protected const string INI_PARTIAL_SECTION_VOLTAGE = "Voltage-";
        protected const string INI_PARTIAL_SECTION_FAN = "Speed-";

        protected const string INI_KEY_NAME = "Name";
        /// <summary>
        /// Initialize reads these keys per type: Threshold and ThresholdHigh give the range bounds,
        /// Default gives the single warning threshold for temperature and fan, Default_High and
        /// Default_Low give the voltage pair, and Current gives the reading.
        /// </summary>
        protected const string INI_KEY_MAX_VALUE = "ThresholdHigh";
        protected const string INI_KEY_MIN_VALUE = "Threshold";

        protected const string INI_KEY_THRESHOLD = "Default";

        protected const string INI_KEY_UPPER_THRESHOLD = "Default_High";
        protected const string INI_KEY_LOWER_THRESHOLD = "Default_Low";

        protected const string INI_KEY_ENABLE = "Enable";
        protected const string INI_KEY_INFO_DATA = "Current";

        /// <summary>
        /// Character capacity of the shared read buffer; a longer INI value comes back cut to fit.
        /// </summary>
        protected const uint BUFFER_SIZE = 256;

        /// <summary>
        /// Index of the first numbered subsection, so a voltage Count of 3 means Voltage-0,
        /// Voltage-1 and Voltage-2.
        /// </summary>
        protected const int INI_START_NUMBER = 0;


        /// <summary>
        /// One buffer shared by every instance and reused for each read. Each value is turned into
        /// a string right after it is read, before the next read overwrites it.
        /// </summary>
        private static StringBuilder m_tempRetVal = null;
        private static string m_iniFilePath = null;

        /// <summary>
        /// Only 1 switches the displayed text to Fahrenheit; any other value shows Celsius.
        /// </summary>
        private static uint m_temperatureUnit = 0;   // 0 : C, 1 : F

        private ThresholdInfoType m_infoType;

        private SolidColorBrush m_infoTitleTbkSCB_normal = null;
        private SolidColorBrush m_infoTitleTbkSCB_near = null;
        private SolidColorBrush m_infoTitleTbkSCB_warning = null;

        /// <summary>
        /// Static gray shared by all instances. It is used for both text blocks when a fan reading
        /// is negative.
        /// </summary>
        private static SolidColorBrush m_infoTitleTbkSCB_broken = new SolidColorBrush(Color.FromArgb(255, 142, 142, 142));

        private SolidColorBrush m_infoContentTbkSCB_normal = null;
        private SolidColorBrush m_infoContentTbkSCB_near = null;
        private SolidColorBrush m_infoContentTbkSCB_warning = null;
        
        //Ini Section code

        private string m_section;

        private string m_infoName;

        /// <summary>
        /// Near thresholds are never read from the INI. UpdateNearThreshold derives them as 70
        /// percent of the way from a reference value to the warning thresholds.
        /// </summary>
        private double m_upperNearThreshold;
        private double m_lowerNearThreshold;
        
        private double m_upperWarningThreshold;
        private double m_lowerWarningThreshold;

        /// <summary>
        /// Voltage values are stored as the INI numbers divided by 1000; temperature and fan values
        /// are stored as read.
        /// </summary>
        private double m_infoData;
        private double m_maxValue;
        private double m_minValue;

        //Ini End
        private double m_middleValue;
        #endregion

        #region register window component

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        static extern uint GetPrivateProfileInt([MarshalAs(UnmanagedType.LPTStr)] string section, [MarshalAs(UnmanagedType.LPTStr)] string key, [MarshalAs(UnmanagedType.I4)] int defaultValue, [MarshalAs(UnmanagedType.LPTStr)] string filePath);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.U4)]
        static extern uint GetPrivateProfileString([MarshalAs(UnmanagedType.LPTStr)] string section, [MarshalAs(UnmanagedType.LPTStr)] string key, [MarshalAs(UnmanagedType.LPTStr)] string defaultValue, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder returnValue, [MarshalAs(UnmanagedType.U4)] uint size, [MarshalAs(UnmanagedType.LPTStr)] string filePath);

        #endregion


        /// <summary>
        /// DataContext is the control itself, so the XAML bindings resolve InfoTitle and
        /// InfoContent on it.
        /// </summary>
        public ThresholdInfoComponent()
        {
            // DependencyProperty
            DataContext = this;

            this.InitializeComponent();

            // member data
            m_infoType = ThresholdInfoType.None;
			
			// These brushes come from resources loaded by InitializeComponent, so the lookups must
			// follow it. FindResource throws when a key is missing.
			m_infoTitleTbkSCB_normal = this.FindResource("ThresholdInfoTitleTbkSCB_normal") as SolidColorBrush;
            m_infoTitleTbkSCB_near = this.FindResource("ThresholdInfoTitleTbkSCB_near") as SolidColorBrush;
            m_infoTitleTbkSCB_warning = this.FindResource("ThresholdInfoTitleTbkSCB_warning") as SolidColorBrush;

            m_infoContentTbkSCB_normal = this.FindResource("ThresholdInfoContentTbkSCB_normal") as SolidColorBrush;
            m_infoContentTbkSCB_near = this.FindResource("ThresholdInfoContentTbkSCB_near") as SolidColorBrush;
            m_infoContentTbkSCB_warning = this.FindResource("ThresholdInfoContentTbkSCB_warning") as SolidColorBrush;

            m_section = "";
            m_infoName = "";

            // Extreme defaults keep every reading inside the bounds until Initialize replaces them
            // with INI values.
            m_upperNearThreshold = double.MaxValue;
            m_lowerNearThreshold = double.MinValue;
            m_upperWarningThreshold = double.MaxValue;
            m_lowerWarningThreshold = double.MinValue;

            m_infoData = 0.0;
            m_maxValue = double.MaxValue;
            m_minValue = double.MinValue;
            m_middleValue = 0.0;

            InfoTitle = "";
            InfoContent = "";
        }

        #region public methods

        /// <summary>
        /// Setting a path before the first GetList, Initialize or UpdateFromIni call keeps
        /// LoadDefaultIniFilePath from running. A null path is refused and the current path stays.
        /// </summary>
        public static bool SetIniFilePath(string iniFilePath)
        {
            try
            {
                if (null == iniFilePath)
                {
                    return false;
                }

                m_iniFilePath = iniFilePath;

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns null for None, an unknown type, a missing INI file or an exception. Otherwise it
        /// returns a list, which is empty when Count is 0 or no subsection is enabled.
        /// </summary>
        public static List<ThresholdInfoComponent> GetList(ThresholdInfoType type)
        {
            try
            {
                string section = "";
                string partialSection = "";

                if (null == m_iniFilePath)
                {
                    if (false == LoadDefaultIniFilePath())
                    {
                        return null;
                    }
                }

                if (null == m_tempRetVal)
                {
                    m_tempRetVal = new StringBuilder((int)BUFFER_SIZE);
                }

                List<ThresholdInfoComponent> list = new List<ThresholdInfoComponent>();

                if (ThresholdInfoType.None == type)
                {
                    return null;
                }
                else if (ThresholdInfoType.Temperature == type)
                {
                    section = INI_SECTION_TEMPERATURE;
                    partialSection = INI_PARTIAL_SECTION_TEMPERATURE;
                    // Only a temperature list refreshes the shared unit, so every temperature
                    // control shows the unit found by the most recent such call.
                    m_temperatureUnit = GetPrivateProfileInt(INI_SECTION_TEMPERATURE, INI_KEY_UNIT, 0, m_iniFilePath);
                }
                else if (ThresholdInfoType.Voltage == type)
                {
                    section = INI_SECTION_VOLTAGE;
                    partialSection = INI_PARTIAL_SECTION_VOLTAGE;
                }
                else if (ThresholdInfoType.Fan == type)
                {
                    section = INI_SECTION_FAN;
                    partialSection = INI_PARTIAL_SECTION_FAN;
                }
                else
                {
                    return null;
                }

                list.Clear();

                int number = INI_START_NUMBER;
                // A missing Count key reads as 0, so no controls are built.
                uint count = GetPrivateProfileInt(section, INI_KEY_COUNT, 0, m_iniFilePath);

                while (0 != count)
                {
                    ThresholdInfoComponent controlComponent = new ThresholdInfoComponent();

                    // section now holds the numbered subsection name; the plain section name was
                    // needed only for Count.
                    section = partialSection + number.ToString();

                    // A subsection that fails to read, or has Enable 0, is dropped. number still
                    // advances, so later subsections keep their own indexes.
                    if (false == controlComponent.Initialize(type, section))
                    {
                        // Reading INI fail.
                    }
                    else
                    {
                        if (false == controlComponent.IsEnabled)
                        {
                            // Just skip this.
                        }
                        else
                        {
                            list.Add(controlComponent);
                        }
                    }

                    count--;
                    number++;
                }

                return list;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("[BRIVERIA AEGIS GADGET] GetList() : Exception : " + ex.ToString());
            }
            return null;
        }

        public bool Initialize(ThresholdInfoType type, string section)
        {
            try
            {
                if (null == m_iniFilePath)
                {
                    if (false == LoadDefaultIniFilePath())
                    {
                        return false;
                    }
                }

                if (null == m_tempRetVal)
                {
                    m_tempRetVal = new StringBuilder((int)BUFFER_SIZE);
                }

                m_infoType = type;

                m_section = section;
                GetPrivateProfileString(m_section, INI_KEY_NAME, "", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                m_infoName = m_tempRetVal.ToString();

                // Enable is read before the type check, so IsEnabled is set even when false is
                // returned afterwards.
                IsEnabled = (0 == GetPrivateProfileInt(m_section, INI_KEY_ENABLE, 0, m_iniFilePath)) ? false : true;
                
                if (ThresholdInfoType.None == m_infoType)
                {
                    return false;
                }
                else if (ThresholdInfoType.Temperature == m_infoType)
                {
                    // Temperature has only an upper warning, and it is raised to the Threshold
                    // bound if that bound is higher. For example, Default 90 with Threshold 30
                    // gives a warning above 90 and a near threshold of 30 + (90 - 30) * 0.7 = 72.
                    GetPrivateProfileString(m_section, INI_KEY_THRESHOLD, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_upperWarningThreshold = Convert.ToDouble(m_tempRetVal.ToString());
                    
                    GetPrivateProfileString(m_section, INI_KEY_MIN_VALUE, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_minValue = Convert.ToDouble(m_tempRetVal.ToString());
                    if (m_minValue > m_upperWarningThreshold)
                    {
                        m_upperWarningThreshold = m_minValue;
                    }
                }
                else if (ThresholdInfoType.Voltage == m_infoType)
                {
                    // INI voltages are divided by 1000, so Default_High 1400 becomes 1.4. The
                    // warning pair and the range are each kept in order by raising the upper value
                    // when the lower one is higher.
                    GetPrivateProfileString(m_section, INI_KEY_UPPER_THRESHOLD, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_upperWarningThreshold = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;

                    GetPrivateProfileString(m_section, INI_KEY_LOWER_THRESHOLD, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_lowerWarningThreshold = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;
                    if (m_lowerWarningThreshold > m_upperWarningThreshold)
                    {
                        m_upperWarningThreshold = m_lowerWarningThreshold;
                    }

                    GetPrivateProfileString(m_section, INI_KEY_MAX_VALUE, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_maxValue = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;

                    GetPrivateProfileString(m_section, INI_KEY_MIN_VALUE, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_minValue = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;
                    if (m_minValue > m_maxValue)
                    {
                        m_maxValue = m_minValue;
                    }
                }
                else if (ThresholdInfoType.Fan == m_infoType)
                {
                    // Fan warns below a value: Default is the lower warning and ThresholdHigh is
                    // the top of the range. The warning is capped at that top.
                    GetPrivateProfileString(m_section, INI_KEY_THRESHOLD, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_lowerWarningThreshold = Convert.ToDouble(m_tempRetVal.ToString());

                    GetPrivateProfileString(m_section, INI_KEY_MAX_VALUE, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                    m_maxValue = Convert.ToDouble(m_tempRetVal.ToString());
                    if (m_maxValue < m_lowerWarningThreshold)
                    {
                        m_lowerWarningThreshold = m_maxValue;
                    }
                }
                else
                {
                    return false;
                }

                // The current voltage gets the same division by 1000 as the voltage thresholds, so
                // comparisons use one scale.
                GetPrivateProfileString(m_section, INI_KEY_INFO_DATA, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                if (ThresholdInfoType.Voltage == m_infoType)
                {
                    m_infoData = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;
                }
                else
                {
                    m_infoData = Convert.ToDouble(m_tempRetVal.ToString());
                }

                if (false == UpdateNearThreshold())
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Uptime divides the current value by 1000, as for voltage. Any other value type reads it
        /// as is. The caller must pass the value type that matches the reading, because the type is
        /// not checked here.
        /// </summary>
        public bool UpdateFromIni(uint valueType = (uint)UpdateValueType.All)
        {
            try
            {
                if (null == m_iniFilePath)
                {
                    if (false == LoadDefaultIniFilePath())
                    {
                        return false;
                    }
                }

                if (null == m_tempRetVal)
                {
                    m_tempRetVal = new StringBuilder((int)BUFFER_SIZE);
                }

                // Only the Current key is reread, using m_section set by Initialize. Colors stay
                // as they were until UpdateToUI or a setter calls UpdateForeground.
                GetPrivateProfileString(m_section, INI_KEY_INFO_DATA, "0", m_tempRetVal, BUFFER_SIZE, m_iniFilePath);
                if ((uint)UpdateValueType.Uptime == valueType)
                {
                    m_infoData = Convert.ToDouble(m_tempRetVal.ToString()) / 1000;
                }
                else
                {
                    m_infoData = Convert.ToDouble(m_tempRetVal.ToString());
                }

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        #region To UI

        /// <summary>
        /// Dispatcher.Invoke runs the action synchronously on the control's thread, so bResult
        /// holds the action's result when it is returned. This lets the method be called from
        /// another thread.
        /// </summary>
        public bool UpdateToUI()
        {
            try
            {
                bool bResult = false;

                Action action = delegate
                {
                    // A title that is already set, by a caller or an earlier call, is kept; only
                    // an empty title takes the INI name.
                    if (null == InfoTitle || "" == InfoTitle)
                    {
                        InfoTitle = m_infoName;
                    }

                    InfoContent = GetInfoContentText();
                    bResult = UpdateForeground();
                };

                this.Dispatcher.Invoke(action, null);

                return bResult;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        #endregion

        #endregion

        #region protected methods

        /// <summary>
        /// m_infoData stays in Celsius. Only the displayed text is converted, so the thresholds are
        /// compared in Celsius. For example, 50 C shows as 122. A negative fan speed shows "--".
        /// </summary>
        protected string GetInfoContentText()
        {
            if ((ThresholdInfoType.Temperature == m_infoType) && 1 == m_temperatureUnit)
            {
                // f=9/5C+32
                return ((m_infoData * 9 / 5) + 32).ToString();
            }
            else if (ThresholdInfoType.Fan == m_infoType && m_infoData < 0)
            {
                return "--";
            }

            return m_infoData.ToString();
        }

        /// <summary>
        /// Builds the path under the local application data folder and creates the folder if
        /// needed, but returns false unless the INI file itself already exists. m_iniFilePath is
        /// assigned before the checks, so it stays set after a false result and later callers no
        /// longer see null.
        /// </summary>
        protected static bool LoadDefaultIniFilePath()
        {
            try
            {
                string relativePath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                relativePath += INI_RELATIVE_FOLDER;

                m_iniFilePath = relativePath + INI_FILE_NAME;

                if (false == System.IO.Directory.Exists(relativePath))
                {
                    // We must ensure that the folder exists!!!
                    // We will create if the folder isn't existent.
                    System.IO.Directory.CreateDirectory(relativePath);
                }

                if ((false == System.IO.Directory.Exists(relativePath)) || (false == System.IO.File.Exists(m_iniFilePath)))
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Recomputes the near thresholds first so the colors use the current range, then picks the
        /// warning, near or normal brushes. It sets the text blocks' Foreground directly, so it
        /// must run on the control's thread; otherwise WPF throws and false is returned.
        /// </summary>
        protected bool UpdateForeground()
        {
            try
            {
                if (false == UpdateNearThreshold())
                {
                    return false;
                }

                if (ThresholdInfoType.None == m_infoType)
                {
                    return true;
                }
                else if (ThresholdInfoType.Temperature == m_infoType)
                {
                    // The comparisons are strict. With warning 90 and near 72, a reading of 95 is
                    // warning, 90 and 80 are near, and 72 or below is normal.
                    if (m_upperWarningThreshold < m_infoData)
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_warning;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_warning;
                    }
                    else if (m_upperNearThreshold < m_infoData)
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_near;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_near;
                    }
                    else
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_normal;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_normal;
                    }
                }
                else if (ThresholdInfoType.Voltage == m_infoType)
                {
                    // Voltage is checked on both sides. With range 1.0 to 1.5, warnings 1.1 and
                    // 1.4, and near thresholds 1.145 and 1.355, a reading of 1.05 is warning, 1.12
                    // is near and 1.25 is normal.
                    if (m_infoData < m_lowerWarningThreshold || m_upperWarningThreshold < m_infoData)
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_warning;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_warning;
                    }
                    else if (m_infoData < m_lowerNearThreshold || m_upperNearThreshold < m_infoData)
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_near;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_near;
                    }
                    else
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_normal;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_normal;
                    }
                }
                else if (ThresholdInfoType.Fan == m_infoType)
                {
                    // Fan coloring only separates a negative reading, shown in gray, from all
                    // others. The fan thresholds do not affect the color here.
                    if (m_infoData < 0)
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_broken;
                        InfoContentTbk.Foreground = m_infoTitleTbkSCB_broken;
                    }
                    else
                    {
                        InfoTitleTbk.Foreground = m_infoTitleTbkSCB_normal;
                        InfoContentTbk.Foreground = m_infoContentTbkSCB_normal;
                    }
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Places each near threshold 70 percent of the way from a reference value toward its
        /// warning threshold. The reference is the lower bound for temperature, the middle of the
        /// range for voltage, and the top of the range for fan.
        /// </summary>
        protected bool UpdateNearThreshold()
        {
            try
            {
                if (ThresholdInfoType.None == m_infoType)
                {
                    return true;
                }
                else if (ThresholdInfoType.Temperature == m_infoType)
                {
                    m_upperNearThreshold = m_minValue + ((m_upperWarningThreshold - m_minValue) * 0.7);
                }
                else if (ThresholdInfoType.Voltage == m_infoType)
                {
                    // Example: a range of 1.0 to 1.5 gives a middle of 1.25. Warnings of 1.4 and
                    // 1.1 then give near thresholds of 1.25 + 0.15 * 0.7 = 1.355 and 1.25 - 0.15 *
                    // 0.7 = 1.145.
                    m_middleValue = (m_maxValue + m_minValue) / 2;

                    m_upperNearThreshold = m_middleValue + ((m_upperWarningThreshold - m_middleValue) * 0.7);
                    m_lowerNearThreshold = m_middleValue - ((m_middleValue - m_lowerWarningThreshold) * 0.7);
                }
                else if (ThresholdInfoType.Fan == m_infoType)
                {
                    // Example: a top of 5000 and a warning of 1000 give 5000 - 4000 * 0.7 = 2200.
                    m_lowerNearThreshold = m_maxValue - ((m_maxValue - m_lowerWarningThreshold) * 0.7);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
            }
            return false;
        }

        #endregion

        #region public accessors

        /// <summary>
        /// Static, so setting it changes the displayed unit of every temperature control at its
        /// next text update.
        /// </summary>
        public static uint TemperatureUnit
        {
            get { return ThresholdInfoComponent.m_temperatureUnit; }
            set { ThresholdInfoComponent.m_temperatureUnit = value; }
        }

        /// <summary>
        /// Changing the type recolors the control at once by the new type's rule.
        /// </summary>
        public ThresholdInfoType InfoType
        {
            get { return m_infoType; }
            set
            {
                m_infoType = value;
                UpdateForeground();
            }
        }

        public string Section
        {
            get { return m_section; }
            set { m_section = value; }
        }

        public string InfoName
        {
            get { return m_infoName; }
            set { m_infoName = value; }
        }

        //Ini code
        public double UpperWarningThreshold
        {
            get { return m_upperWarningThreshold; }
            set
            {
                // Clamped to at least the lower warning, so with a lower warning of 1.1, setting
                // 1.0 stores 1.1. Each threshold setter recolors the control at once.
                m_upperWarningThreshold = (value > m_lowerWarningThreshold) ? value : m_lowerWarningThreshold;
                UpdateForeground();
            }
        }

        public double LowerWarningThreshold
        {
            get { return m_lowerWarningThreshold; }
            set
            {
                // Clamped to at most the upper warning, the mirror of UpperWarningThreshold.
                m_lowerWarningThreshold = (value < m_upperWarningThreshold) ? value : m_upperWarningThreshold;
                UpdateForeground();
            }
        }
        //Ini End

        public double InfoData
        {
            get { return m_infoData; }
            // Unlike UpdateToUI, this setter does not go through the Dispatcher, so it must be
            // used on the control's thread. Exceptions are swallowed, and the value stays stored
            // even if the text or color update fails.
            set
            {
                try
                {
                    m_infoData = value;
                    // Shown as UpdateToUI shows it.
                    InfoContent = GetInfoContentText();
                    UpdateForeground();
                }
                catch (System.Exception ex)
                {
                }
            }
        }
        
        public double MaxValue
        {
            get { return m_maxValue; }
            set
            {
                try
                {
                    // Lowering the top below the bottom pulls the bottom down with it, so MinValue
                    // never exceeds MaxValue; the MinValue setter does the reverse.
                    m_maxValue = value;
                    if (m_minValue > m_maxValue)
                    {
                        m_minValue = m_maxValue;
                    }

                    m_middleValue = (m_maxValue + m_minValue) / 2;
                    UpdateForeground();
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        public double MinValue
        {
            get { return m_minValue; }
            set
            {
                try
                {
                    m_minValue = value;
                    if (m_maxValue < m_minValue)
                    {
                        m_maxValue = m_minValue;
                    }

                    m_middleValue = (m_maxValue + m_minValue) / 2;
                    UpdateForeground();
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        public double MiddleValue
        {
            get { return m_middleValue; }
            set
            {
                // For voltage, UpdateForeground recomputes the middle from MaxValue and MinValue,
                // so a value set here is replaced at once. For other types the value is kept.
                m_middleValue = value;
                UpdateForeground();
            }
        }

        #endregion

        #region DependencyProperty

        /// <summary>
        /// Registered without metadata, so the default is null. The constructor sets it to an empty
        /// string, and UpdateToUI treats both null and empty as unset.
        /// </summary>
        public static readonly DependencyProperty InfoTitleProperty = DependencyProperty.Register("InfoTitle", typeof(string), typeof(ThresholdInfoComponent));
        public string InfoTitle
        {
            get { return (string)GetValue(InfoTitleProperty); }
            set { SetValue(InfoTitleProperty, value); }
        }

        public static readonly DependencyProperty InfoContentProperty = DependencyProperty.Register("InfoContent", typeof(string), typeof(ThresholdInfoComponent));
        public string InfoContent
        {
            get { return (string)GetValue(InfoContentProperty); }
            set { SetValue(InfoContentProperty, value); }
        }

        #endregion
    }
}
