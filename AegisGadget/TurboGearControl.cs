/*
 * Reads and writes one item value through a native ACPI helper library, but only if an INI file
 * under the user's local application data folder reports at least two modes. All state lives in
 * static fields shared by every caller. IsSupported loads the mode count on first use, and
 * Initialize calls it before starting the helper and caching the current value. GetValue and
 * SetValue refuse to act until Initialize has succeeded, and UnInitialize releases the helper and
 * resets the cache. The managed methods catch exceptions and return false instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AegisGadget
{
    class TurboGearControl
    {
        #region Member Variable
        /// <summary>
        /// Appended directly to the LocalApplicationData path, so the leading and trailing
        /// backslashes are needed; a base of C:\Local gives C:\Local\BRIVERIA\AEGIS\System.ini.
        /// </summary>
        protected const string INI_RELATIVE_FOLDER = "\\BRIVERIA\\AEGIS\\";
        protected const string INI_FILE_NAME       = "System.ini";
        protected const string INI_SECTION_TURBO_GEAR = "Turbo Gear";
        protected const string INI_KEY_MODE_COUNT = "count";

        /// <summary>
        /// A mode count of 1 is read successfully but still makes IsSupported return false.
        /// </summary>
        protected const int MIN_MODE_COUNT = 2;

        protected const int SYSTEM_LEVEL_UP_ID = 0x0F080001;
        public const string SYSTEM_LEVEL_UP_MESSAGE_STRING = "WM_BRIVERIA_BROADCAST_MESSAGE";
        public const int SYSTEM_LEVEL_UP_CHANGED_LPARAM = unchecked((int)0xa0060000);

        /// <summary>
        /// The three fields start at false or -1, and -1 means "not loaded or not read yet";
        /// IsSupported relies on a negative m_modeCount to trigger loading.
        /// </summary>
        private static bool m_isInitialized = false;
        private static Int32 m_itemValue = -1;
        private static Int32 m_modeCount = -1;
        #endregion

        #region DllImport
        /// <summary>
        /// The default passed in is 0, so a missing file, section or key comes back as 0, which
        /// LoadModeCount treats as failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        static extern uint GetPrivateProfileInt(
         [MarshalAs(UnmanagedType.LPTStr)] string section,
         [MarshalAs(UnmanagedType.LPTStr)] string key,
         [MarshalAs(UnmanagedType.I4)] int defaultValue,
         [MarshalAs(UnmanagedType.LPTStr)] string filePath);

        [DllImport("AsSysHelper.dll", EntryPoint = "ACPI_InitAndCheckSupport")]
        public static extern bool ACPI_InitAndCheckSupport();

        [DllImport("AsSysHelper.dll", EntryPoint = "ACPI_GetItemValue")]
        public static extern bool ACPI_GetItemValue(int ID, ref Int32 pdwValue);

        [DllImport("AsSysHelper.dll", EntryPoint = "ACPI_SetItemValue")]
        public static extern bool ACPI_SetItemValue(int ID, Int32 dwValue);

        [DllImport("AsSysHelper.dll", EntryPoint = "ACPI_UnInitACPI")]
        public static extern bool ACPI_UnInitACPI();
        #endregion

        #region Member Function
        public static bool IsSupported()
        {
            try
            {
                // If loading fails, m_modeCount stays -1, so the next call tries the INI file
                // again.
                if (m_modeCount < 0)
                {
                    if (!LoadModeCount())
                    {
                        return false;
                    }
                }

                if(m_modeCount < MIN_MODE_COUNT)
                {
                    return false;
                }

                return true;
            }
            catch(Exception)
            {

            }

            return false;
        }

        public static bool Initialize()
        {
            try
            {
                // Repeated calls succeed without starting the native helper a second time.
                if(m_isInitialized)
                {
                    return true;
                }

                if(!IsSupported())
                {
                    return false;
                }

                ACPI_InitAndCheckSupport();
                // The flag must be set before GetValue runs, because GetValue returns false until
                // it is true.
                m_isInitialized = true;

                // Refreshes the cached m_itemValue; Initialize returns true whether or not this
                // read succeeds.
                if(!GetValue(ref m_itemValue))
                {
                    
                }

                return true;
            }
            catch(Exception exception)
            {
                Debug.WriteLine("[BRIVERIA AEGIS GADGET] TurboGearControl.Initialize() : Exception : " + exception.ToString());
            }

            return false;
        }

        public static bool UnInitialize()
        {
            try
            {
                // Calling this without a prior Initialize is treated as success and does nothing.
                if(!m_isInitialized)
                {
                    return true;
                }

                ACPI_UnInitACPI();
                m_isInitialized = false;
                // Resets to the -1 sentinel, so ItemValue reports -1 after teardown.
                m_itemValue = -1;

                return true;
            }
            catch(Exception)
            {

            }

            return false;
        }

        public static bool GetValue(ref int itemValue)
        {
            try
            {
                if (!m_isInitialized)
                {
                    return false;
                }

                // set the member itemValue from ACPI
                ACPI_GetItemValue(SYSTEM_LEVEL_UP_ID, ref m_itemValue);
                // use the member itemValue as return value
                itemValue = m_itemValue;

                return true;
            }
            catch (Exception exception)
            {
                Debug.WriteLine("[BRIVERIA AEGIS GADGET] TurboGearControl.GetValue() : Exception : " + exception.ToString());
            }

            return false;
        }

        public static bool SetValue(int itemValue)
        {
            try
            {
                if(!m_isInitialized)
                {
                    return false;
                }

                // The cached m_itemValue is not updated here, so ItemValue shows the last value
                // read until GetValue is called again.
                ACPI_SetItemValue(SYSTEM_LEVEL_UP_ID, itemValue);

                return true;
            }
            catch(Exception)
            {

            }

            return false;
        }

        public static bool LoadModeCount()
        {
            try
            {
                string iniFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
                string iniFilePath = iniFolderPath + INI_FILE_NAME;

                uint resultCount = GetPrivateProfileInt(
                    INI_SECTION_TURBO_GEAR, 
                    INI_KEY_MODE_COUNT, 
                    0, 
                    iniFilePath);

                // On failure m_modeCount keeps its previous value, normally -1.
                if(0 == resultCount)
                {
                    return false;
                }

                // A stored count above int.MaxValue would wrap to a negative number, which
                // IsSupported then rejects.
                m_modeCount = (int)resultCount;

                return true;
            }
            catch (Exception exception)
            {
                Debug.WriteLine("[BRIVERIA AEGIS GADGET] TurboGearControl.GetModeCount() : Exception : " + exception.ToString());
            }

            return false;
        }
        #endregion

        #region Property
        /// <summary>
        /// These properties return the cached static state without calling into the native helper.
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                return m_isInitialized;
            }
        }

        public static int ItemValue
        {
            get
            {
                return m_itemValue;
            }
        }

        public static int ModeCount
        {
            get
            {
                return m_modeCount;
            }
        }
        #endregion
    }
}
