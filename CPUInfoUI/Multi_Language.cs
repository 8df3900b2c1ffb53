/*
 * Chooses a translation INI file from the system default locale ID and then looks up display
 * strings in that file's Translations section through the Win32 GetPrivateProfileString call.
 * IniInitial must run first, because it sets the static language file path that Translate reads.
 * An index file, AsMultiLang.ini, maps locale keys in its Languages section to a language folder
 * name.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;

namespace CPUInfoUI
{
    class Multi_Language
    {
        private const string _MainSection_ = "Languages";
        private const string _Translations_ = "Translations";
        private const string _DefaultLanguage_ = "English";
        private static string m_LanguageFile;
        /// <summary>
        /// Both fields are set by IniInitial: the padded hexadecimal locale ID, and the language
        /// name read from the index.
        /// </summary>
        public static string g_szLCID, g_szCountryName;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("shell32.dll", EntryPoint = "SHGetFolderPath", SetLastError = false)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        public static bool IniInitial()
        {
            string szAllLanguageFile, szFilePath;
            StringBuilder sbPath = new StringBuilder(260);

            SHGetFolderPath(IntPtr.Zero, 0x2a, IntPtr.Zero, 0, sbPath);

            szFilePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            szAllLanguageFile = sbPath + "\\BRIVERIA\\AEGIS\\CPUID\\LangFiles";
            
            string szIniFile = szAllLanguageFile + "\\AsMultiLang.ini";

            try
            {
                int nLCID = GetSystemDefaultLCID();
                // Worked example: LCID 1033 becomes "409", is padded to "0409", and gives the
                // two-character fallback key "09" through Substring(2, 2).
                g_szLCID = Convert.ToString(nLCID, 16);

                if (g_szLCID.Length < 4) g_szLCID = "0" + g_szLCID;

                string szLCID = g_szLCID.Substring(2, 2);

                StringBuilder szLanguage = new StringBuilder(255);

                // A nonzero return means the key was found, since the empty default copies no
                // characters. The full locale key is tried first, then the two-character fallback,
                // and the file path is folder\name\name.ini.
                if (GetPrivateProfileString(_MainSection_, g_szLCID, "", szLanguage, 255, szIniFile) != 0)
                {
                    m_LanguageFile = szAllLanguageFile + "\\" + szLanguage + "\\" + szLanguage + ".ini";
                    g_szCountryName = szLanguage.ToString();
                }
                else
                {
                    if (GetPrivateProfileString(_MainSection_, szLCID, "", szLanguage, 255, szIniFile) != 0)
                    {
                        m_LanguageFile = szAllLanguageFile + "\\" + szLanguage + "\\" + szLanguage + ".ini";
                        g_szCountryName = szLanguage.ToString();
                    }
                }

                // If neither key matched, m_LanguageFile keeps its earlier value, which is null on
                // a first call, and File.Exists returns false for null.
                if (!File.Exists(m_LanguageFile))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public static string Translate(string szString)
        {
            StringBuilder szTranslation = new StringBuilder(255);

            // The key is passed as the default, so a missing translation returns the original
            // string. Results are capped by the 255-character buffer.
            GetPrivateProfileString(_Translations_, szString, szString, szTranslation, 255, m_LanguageFile);

            return szTranslation.ToString();
        }
    }
}
