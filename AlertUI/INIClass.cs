/*
 * Thin wrapper over the Windows profile-string functions. IniFile stores the path that the read
 * and write calls then use, so it must be called before either of them.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Management;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace AlertUI
{
    /// <summary>
    /// INI檔案讀寫
    /// </summary>
    class INIClass
    {
        public String path;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        //宣告INI檔案位置
        public void IniFile(string INIPath)
        {
            path = INIPath;
        }
        //寫入INI檔案
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        //讀出INI檔案
        public string IniReadValue(string Section, string Key)
        {
            // A missing section, key or file reads back as an empty string. Values longer than 254
            // characters are cut to 254, because the buffer holds 255 including the terminator.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
