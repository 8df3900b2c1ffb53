/*
 * Thin wrapper over the Win32 private-profile functions in kernel32. IniFile stores the .ini path
 * in the public path field, and every read or write passes that path on each call, so IniFile must
 * be called first.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace PCinfoUI
{
    internal class INIClass
    {
        #region externals
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion
        public string path;//INI文件名  

        //INIPath为文件路径
        public void IniFile(string INIPath)
        {
            path = INIPath;
        }
        //写INI文件
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        //读INI文件 
        public string IniReadValue(string Section, string Key)
        {
            // The value is read into a 255-character buffer, so longer values come back truncated.
            // A missing file, section or key yields the empty default, which callers test for.
            StringBuilder returnValue = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", returnValue, 255, path);
            return returnValue.ToString();
        }
    }

}//end of namespace
