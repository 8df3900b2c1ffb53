/*
 * Chooses a translation INI file from the system default locale and then looks up strings in it.
 * IniInitial maps the locale ID to a language name through the Languages section of an index file
 * and builds the file path. Translate reads keys from the Translations section of that file, so it
 * depends on IniInitial having set the path first.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace AlertUI
{
    /// <summary>
    /// 轉換字串使用，要讀取的文字
    /// </summary>
    class Multi_Language
    {
        // API declaration
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern UInt32 GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, UInt32 nSize, string lpFileName);

        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        // Constant declaration of INI files
        const string _MainSection_ = "Languages";
        const string _Translations_ = "Translations";
        const string _DefaultLanguage_ = "English";

        static string m_LanguageFile;
        public static string g_szLCID;
        public static string g_szCountryName = null;


        public static bool IniInitial()
        {
            // Get the Program Files (x86) path
            StringBuilder szPath = new StringBuilder(260);
            SHGetFolderPath(IntPtr.Zero, 0x002a, IntPtr.Zero, 0, szPath);

            string exeFormPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            string exeFormPath1 = szPath + "\\BRIVERIA\\AEGIS\\Alert\\LangFiles";
            string szLangIni = exeFormPath1 + "\\AsMultiLang.ini";
            string szLangFile = exeFormPath1;

            // Dwonload system default LCID
            try
            {
                int dwLCID = GetSystemDefaultLCID();
                // The locale ID in hex, padded with one zero when it is shorter than four digits.
                // For example, 1033 gives "409", which becomes "0409".
                g_szLCID = Convert.ToString(dwLCID, 16);

                if (g_szLCID.Length < 4)
                    g_szLCID = "0" + g_szLCID;

                // The last two hex digits serve as a fallback key, for example "09" from "0409",
                // tried only when the full ID has no entry.
                string szLC = g_szLCID.Substring(2, 2);

                // Search by LCID	
                StringBuilder szBufferA = new StringBuilder(255);

                if (GetPrivateProfileString(_MainSection_, g_szLCID, "", szBufferA, 255, szLangIni) != 0)
                {
                    // The found name is used as both folder and file name, so a value X leads to
                    // LangFiles\X\X.ini.
                    m_LanguageFile = szLangFile + "\\" + szBufferA + "\\" + szBufferA + ".ini";
                    g_szCountryName = szBufferA.ToString();
                }
                else if (GetPrivateProfileString(_MainSection_, szLC, "", szBufferA, 255, szLangIni) != 0)
                {
                    m_LanguageFile = szLangFile + "\\" + szBufferA + "\\" + szBufferA + ".ini";
                    g_szCountryName = szBufferA.ToString();
                }


                // If neither key matched, m_LanguageFile keeps its earlier value. On a first call
                // that value is null, and File.Exists on null returns false.
                if (!File.Exists(m_LanguageFile))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        public static string Translate(string szString)
        {
            // szString is the key, it will returns the value of key if key is found in the INI file
            StringBuilder szBufferA = new StringBuilder(255);
            // The key doubles as the default, so an unknown key or an unreadable file returns the
            // key unchanged. Results are cut at 254 characters.
            GetPrivateProfileString(_Translations_, szString, szString, szBufferA, 255, m_LanguageFile);

            return szBufferA.ToString();
        }
    }
}
