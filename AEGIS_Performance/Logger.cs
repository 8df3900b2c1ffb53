/*
 * Static error log whose path comes from init and whose level comes from enable; log_error writes
 * a line only after both have been set, one with a non-null path and one with a level above 0.
 */
using System;
using System.IO;

namespace AEGIS_Performance
{
    /// <summary>
    /// Appends error lines to &lt;folder&gt;&lt;name&gt;.log while enabled. Logging never throws.
    /// </summary>
    public static class Logger
    {
        static string m_logFilePath = null;
        static int m_level = 0;

        public static void init(string name, string folder)
        {
            // Joined with no separator, so folder must end in one: folder "C:\Logs\" and name
            // "app" give "C:\Logs\app.log".
            m_logFilePath = folder + name + ".log";
        }

        /// <summary>
        /// 0 turns logging off; any higher level logs errors.
        /// </summary>
        public static void enable(int level)
        {
            m_level = level;
        }

        /// <summary>
        /// Returns true only when a line was appended; any IO failure is swallowed and reported as
        /// false.
        /// </summary>
        public static bool log_error(string message, int code, string source, string function)
        {
            try
            {
                if (m_level <= 0 || null == m_logFilePath)
                {
                    return false;
                }

                // Example line: "2024/01/05 09:30:00 [ERROR] Load (Reader, 5) : file missing".
                File.AppendAllText(m_logFilePath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " [ERROR] " + function + " (" + source + ", " + code.ToString() + ") : " + message + Environment.NewLine);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
