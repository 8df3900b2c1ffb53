/*
 * Before the application starts, the static constructor takes a named semaphore keyed on the
 * assembly name, so a second process finds it already created and exits at once. The first process
 * then polls System.ini under the local application data folder until its System/finish key reads
 * 1. If that never happens, it shows a message and exits. CheckIsIniReady does the polling and
 * turns any exception into false.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Aegis
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		protected const string INI_RELATIVE_FOLDER = "\\BRIVERIA\\AEGIS\\";
		protected const string INI_SYSTEM_FILE_NAME = "System.ini";
		private static readonly Semaphore singleInstanceWatcher_;
		private static readonly bool createdNew_;
		
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern uint GetPrivateProfileInt(
			[MarshalAs(UnmanagedType.LPTStr)] string section,
			[MarshalAs(UnmanagedType.LPTStr)] string key,
			[MarshalAs(UnmanagedType.I4)] int defaultValue,
			[MarshalAs(UnmanagedType.LPTStr)] string filePath
		);

		static App()
		{
			// Only one instance can access per time.
			singleInstanceWatcher_ = new Semaphore(0, 1, Assembly.GetExecutingAssembly().GetName().Name, out createdNew_);
			// createdNew_ is false when another process already holds a semaphore with this name.
			if (false == createdNew_)
			{
				Environment.Exit(-1);
			}
			else if (false == CheckIsIniReady())
			{
				Debug.WriteLine("[BRIVERIA AEGIS] App() : CheckIsIniReady() return false...");
				System.Windows.MessageBox.Show("System is busy, please try again.");
				Environment.Exit(-1);
			}
		}
		
		protected static bool CheckIsIniReady()
		{
			try
			{
				string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + INI_RELATIVE_FOLDER;
				string path = folder + INI_SYSTEM_FILE_NAME;
				uint state = 0;

				//7 seconds timeout
				for (var i = 0; i < 14; ++i)
				{
					// A missing file, section or key yields the default 0, which counts as not
					// ready.
					state = GetPrivateProfileInt("System", "finish", 0, path);

					if (1 == state)
					{
						break;
					}
					else
					{
						// A miss on the fourteenth try still sleeps, so the worst case is 14 × 500
						// ms before giving up.
						Thread.Sleep(500);
					}
				}

				// Only the last value read decides the result.
				return (1 == state) ? true : false;
			}
			catch (Exception)
			{
			}

			return false;
		}
	}
}
